using UnityEngine;

namespace GoToTown
{
    /// <summary>
    /// Added to a chasing police car: a traffic vehicle it hits stops, with its traffic AI off and
    /// its brakes held.
    /// </summary>
    public class HitTrafficCar : MonoBehaviour
    {
        void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.CompareTag(Constants.tagTrafficVehicle))
            {
                TSTrafficAI trafficAI = collision.gameObject.GetComponent<TSTrafficAI>();
                if (trafficAI)
                {
                    trafficAI.enabled = false;
                }
                CarController car = collision.gameObject.GetComponent<CarController>();
                if (car)
                {
                    car.ResetVehicleControllerControls();
                }
            }
        }
    }
}
