/*
 * Connects the traffic AI to the car physics. It passes the AI's steering, throttle and brake to
 * CarController and reports the car's forward speed back through an out parameter. It subscribes
 * to the AI's events in OnEnable and unsubscribes in OnDisable, so disabling this component cuts
 * the AI off from the car.
 */
using UnityEngine;

namespace GoToTown
{
    [RequireComponent(typeof(CarController))]
    public class TSCarControl : MonoBehaviour
    {
        private CarController carControl;

        private TSTrafficAI trafficAI;
        private Rigidbody myRB;

        void Awake()
        {
            trafficAI = GetComponent<TSTrafficAI>();
            myRB = GetComponent<Rigidbody>();
            carControl = GetComponent<CarController>();
        }

        public void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
        {
            if (isUpSideDown)
            {
                return;
            }
            else
            {
                // The single brake value is passed to both brake inputs. When the car is upside
                // down, no new controls are sent.
                carControl.SetVehicleControllerControls(steering, throttle, brake, brake);

            }
        }

        public void UpdateCarSpeed(out float carSpeed)
        {
            // This is a signed speed along the car's facing. For example, a velocity of (0,0,-5)
            // with forward (0,0,1) gives -5 while reversing.
            carSpeed = Vector3.Dot(myRB.velocity, transform.forward);
        }

        void OnTurnLeft(bool isTurning)
        {
        }

        void OnTurnRight(bool isTurning)
        {
        }
        void OnEnable()
        {
            // The traffic AI reference is null when the object has no TSTrafficAI, and then no
            // events are wired. Awake runs before OnEnable, so the reference is already set here.
            if (trafficAI != null)
            {
                trafficAI.OnUpdateAI += OnAIUpdate;
                trafficAI.UpdateCarSpeed += UpdateCarSpeed;
                trafficAI.OnTurnLeft += OnTurnLeft;
                trafficAI.OnTurnRight += OnTurnRight;
            }
        }
        void OnDisable()
        {
            if (trafficAI != null)
            {
                trafficAI.OnUpdateAI -= OnAIUpdate;
                trafficAI.UpdateCarSpeed -= UpdateCarSpeed;
                trafficAI.OnTurnLeft -= OnTurnLeft;
                trafficAI.OnTurnRight -= OnTurnRight;
            }
        }
    }
}
