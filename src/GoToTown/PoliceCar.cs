/*
 * Switches a car between ordinary traffic driving and pursuit of the player, and registers it with
 * the police station. On Start it retries registration every 0.1 seconds until a station instance
 * exists. ActivatePoliceVehicle aims the follow input at the player, turns on busting, following
 * and lights, turns off the traffic components, and adds a map indicator and a HitTrafficCar
 * component. Deactivation runs from OnDisable and undoes each of those steps.
 */
using UnityEngine;

namespace GoToTown
{
    [RequireComponent(typeof(TSTrafficAI))]
    [RequireComponent(typeof(VehicleFollowInput))]
    [RequireComponent(typeof(PoliceBustingBehavior))]
    [RequireComponent(typeof(TSCarControl))]
    [RequireComponent(typeof(PoliceLights))]
    [RequireComponent(typeof(TSNavigation))]
    public class PoliceCar : MonoBehaviour
    {
        /// <summary>
        /// Guards both activation and deactivation, so repeated calls in the same state do nothing
        /// and the indicator and HitTrafficCar are added or removed only once per switch.
        /// </summary>
        private bool isActive = false;
        private bool isRegistered = false;
        private bool isRegistering = false;

        void OnCollisionEnter(Collision collision)
        {
        }

        public void ActivatePoliceVehicle()
        {
            if (isActive == true) { return; }
            isActive = true;
            //Set target to player transform
            this.GetComponent<VehicleFollowInput>().targetTransform = ManagerOperations.instance.player.transform;
            this.GetComponent<PoliceBustingBehavior>().enabled = true;
            this.GetComponent<VehicleFollowInput>().enabled = true;
            this.GetComponent<PoliceLights>().enabled = true;
            // Disabling TSCarControl unsubscribes it from the traffic AI's control events, so only
            // the follow input steers the car while it is chasing the player.
            this.GetComponent<TSCarControl>().enabled = false;
            this.GetComponent<TSNavigation>().enabled = false;
            this.GetComponent<TSTrafficAI>().enabled = false;
            Map.MapBusStopIndicator.instance.AddPoliceVehicleIndicator(transform);
            gameObject.AddComponent<HitTrafficCar>();
        }
        void DeactivatePoliceVehicle()
        {
            if (isActive == true)
            {
                isActive = false;
                this.GetComponent<PoliceBustingBehavior>().enabled = false;
                this.GetComponent<VehicleFollowInput>().enabled = false;
                this.GetComponent<PoliceLights>().enabled = false;
                this.GetComponent<TSCarControl>().enabled = true;
                this.GetComponent<TSNavigation>().enabled = true;
                this.GetComponent<TSTrafficAI>().enabled = true;
                Map.MapBusStopIndicator.instance.RemovePoliceVehicleIndicator(transform);
                // Removes the HitTrafficCar that activation added, so a later activation can add
                // it again without leaving two copies.
                Destroy(this.gameObject.GetComponent<HitTrafficCar>());
            }
        }

        void Start()
        {
            isRegistering = true;
            RegisterThis();
        }

        void OnDisable()
        {
            DeactivatePoliceVehicle();
        }

        /// <summary>
        /// Called by name through Invoke, which is why it takes no arguments and relies on the
        /// isRegistering flag instead.
        /// </summary>
        void RegisterThis()
        {
            if (isRegistering == false) { return; }
            if (isRegistered == true)
            {
                isRegistering = false;
                return;
            }

            if(PoliceStation.instance)
            {
                PoliceStation.instance.RegisterPoliceCar(this);
                isRegistered = true;
                isRegistering = false;
            }
            else
            {
                // The station sets its instance in OnEnable, which may not have run yet, so the
                // call repeats until registration succeeds.
                Invoke("RegisterThis", 0.1F);
            }
        }
    }
}
