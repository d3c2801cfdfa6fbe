/*
 * Drives one car through whichever vehicle physics component physType selects. Steer and throttle
 * reach that component only while driversCar is set. Every input call also feeds a stuck detector
 * that shows a respawn button. The class also animates the left door with a coroutine and steers
 * toward a point by converting direction into inputs. It switches physics off by making the body
 * kinematic, which Start schedules one second after launch, and it tags the car and its listed
 * colliders.
 */
using UnityEngine;
using System.Collections;


namespace GoToTown
{
    public class CarController : MonoBehaviour
    {
        public bool driversCar = true;
        public int carIndex;
        public bool isAICar;
        public Transform leftDoor;
        public Transform driversPos;
        public Transform beforeDoorOpeningPos;
        public Transform afterDoorOpeningPos;	
        public PhysType physType = PhysType.RCK;
        public float timeToOpenDoor = 1;
        public float timeToCloseDoor = 1;
        private EVP.VehicleController vcEVP;
        private VehicleControl vcRCK;
        private float initialDrag;
        private float initialMass;
        public Transform targetTransform;
        private ManagerOperations managerOperations;	
        private float angerMeasure;
       
        [HideInInspector]
        public Rigidbody objectRigidbody;

        private float currentForwardSpeedLimit;
        private float currentBackwardSpeedLimit;
        public Transform frontLeftCorner;
        public Transform backLeftCorner;

        public LookAtTarget arrow;

        public Collider[] taggedColliders;

        /// <summary>
        /// Awake caches the physics component and the Rigidbody before it resets the inputs. The
        /// reset calls CheckIfStuck, which reads objectRigidbody.
        /// </summary>
        void Awake()
        {
            switch (physType)
            {
                case PhysType.EVP:
                    vcEVP = GetComponent<EVP.VehicleController>();
                    break;
                case PhysType.RCK:
                    vcRCK = GetComponent<VehicleControl>();

                    break;
            }

            objectRigidbody = GetComponent<Rigidbody>();

            ResetVehicleControllerControls();
        }


        void Start()
        {
            managerOperations = ManagerOperations.instance;
            initialDrag = GetComponent<Rigidbody>().drag;
            initialMass = GetComponent<Rigidbody>().mass;

            Invoke("DisablePhysics", 1);
        }


        public void AssignTarget(Transform target)
        {
            targetTransform = target;
        }

        /// <summary>
        /// The neutral state is no steering and no throttle, with full brake and handbrake. Only
        /// the EVP path uses the brake values.
        /// </summary>
        public void ResetVehicleControllerControls()
        {
            SetVehicleControllerControls(0, 0, 1, 1);
        }


        public void SetVehicleControllerControls(float steerInput, float throttleInput, float brakeInput, float handbrakeInput)
        {				
            if (driversCar)
            {				
                CheckIfStuck(throttleInput);
                switch (physType)
                {
                    case PhysType.EVP:
                        vcEVP.steerInput = steerInput;
                        vcEVP.throttleInput = throttleInput;
                        vcEVP.brakeInput = brakeInput;
                        vcEVP.handbrakeInput = handbrakeInput;
                        break;
                    case PhysType.RCK:
                        // RCK takes throttle as two signed parts. For example, throttle -0.5 gives
                        // accelFwd 0 and accelBack -0.5, while 0.8 gives 0.8 and 0.
                        vcRCK.accelFwd = Mathf.Max(0, throttleInput);
                        vcRCK.accelBack = Mathf.Min(0, throttleInput);
                        vcRCK.steerAmount = steerInput;

                        break;
                }
            }
        }
	
        /// <summary>
        /// While speed stays below 1 unit per second, angerMeasure creeps 0.01 per call toward the
        /// throttle value. Holding full throttle (±1) for about 99 calls reaches the 0.99
        /// threshold. Throttle with a magnitude below 0.99 never triggers it, and any movement
        /// resets it to 0.
        /// </summary>
        private void CheckIfStuck(float throttleValue)
        {
            if (objectRigidbody.velocity.sqrMagnitude < 1)
            {
                angerMeasure = Mathf.MoveTowards(angerMeasure, throttleValue, 0.01f);
            }
            else
            {
                angerMeasure = 0;
            }
		
            if (Mathf.Abs(angerMeasure) >= 0.99f)
            {
                RespawnPlayerButton();
                angerMeasure = 0;
            }
        }


        /// <summary>
        /// The button is shown only when a PersonController sits under this car, and it appears on
        /// whichever HUD exists in the scene.
        /// </summary>
        public void RespawnPlayerButton()
        {
            if (GetComponentInChildren<PersonController>())
            {
                if (managerOperations)
                {
                    managerOperations.HUD.ShowRespawnButton();
                }

                if (StuntsManager.instance)
                {
                    StuntsManager.instance.hud.ShowRespawnButton();
                }
            }
        }


        public void OpenDoor()
        {
            if (driversCar)
            {
                if (SoundManager.Instance)
                {
                    SoundManager.Instance.PlayCarDoorOpen();
                }
            }

            StartCoroutine(DoorServant(2, Vector3.zero, new Vector3(0,60,0)));
        }


        public void CloseDoor()
        {
            if (driversCar)
            {
                SoundManager.Instance.PlayCarDoorClose();
            }
            StartCoroutine(DoorServant(2, new Vector3(0,60,0), Vector3.zero));
        }





        /// <summary>
        /// The rotation snaps to the start angle first and to the end angle last, because the
        /// loop's final lerp step has t just under 1. With speed 2 the swing takes about half a
        /// second.
        /// </summary>
        IEnumerator DoorServant(float speed, Vector3 startLocalRotation, Vector3 endLocalRotation)
        {
            leftDoor.localEulerAngles = startLocalRotation;

            float t = 0;
            while (t < 1)
            {
                leftDoor.localEulerAngles = Vector3.Lerp(startLocalRotation, endLocalRotation, t);

                yield return null;

                t += Time.deltaTime * speed;
            }

            leftDoor.localEulerAngles = endLocalRotation;
        }


		
        public void TryMoveTowards(Vector3 targetPos)
        {			
            Vector3 directionToTarget = targetPos - transform.position;
            directionToTarget.Normalize();

            float steerInput = 0;
            float throttleInput = 0;
            float brakeInput = 0;
            float handBrakeInput = 0;

            // The dot product with transform.right is the sine of the signed angle to the target.
            // Asin times 2/π makes this linear, so 90° maps to 1. Example: 30° to the right gives
            // 0.5, then 1/3, and doubling gives 0.67. Any angle of 45° or more steers at full
            // lock.
            steerInput = Vector3.Dot(transform.right.normalized, directionToTarget);

            steerInput = Mathf.Asin(steerInput) * 2 / Mathf.PI;		

            if (Vector3.Dot(transform.forward.normalized, directionToTarget) > 0)
            {
                throttleInput = 1;
            }
            else
            {
                // When the target is behind, the car reverses, and the steering is mirrored so the
                // car still turns toward the target.
                throttleInput = -1;
                steerInput = -steerInput;
            }
		

            steerInput = Mathf.Clamp(steerInput * 2, -1, 1);

            SetVehicleControllerControls(steerInput, throttleInput, brakeInput, handBrakeInput);
        }

        private void DisablePhysics()
        {
            SetPhysicsState(false);
        }

        /// <summary>
        /// AI cars are left untouched. In the main scene the guide arrow shows only on levels up to
        /// 1, and only while physics is off. It is pointed at managerOperations.player, so
        /// ManagerOperations must exist there.
        /// </summary>
        public void SetPhysicsState(bool status)
        {
            if (isAICar) return;

            if (GTTSceneManager.instance && GTTSceneManager.instance.currentScene == SceneName.main)
            {
                if (arrow && GTTSceneManager.instance && GTTSceneManager.instance.currentScene == SceneName.main)
                {
                    if (UserPrefs.currentLevel <= 1)
                    {
                        arrow.gameObject.SetActive(!status);

                    }
                    else
                    {
                        arrow.gameObject.SetActive(false);
                    }

                    arrow.SetTarget(managerOperations.player.transform);
                }
            }
            else
            {
                if (arrow)
                {
                    arrow.gameObject.SetActive(false);
                }
            }

            switch( physType)
            {
                case PhysType.EVP:
                    vcEVP = GetComponent<EVP.VehicleController>();
                    vcEVP.enabled = status;
                    break;
                case PhysType.RCK:
                    vcRCK = GetComponent<VehicleControl>();
                    vcRCK.enabled = status;
                    break;
            }

            // A kinematic body stops responding to forces, so turning physics off also freezes the
            // car in place.
            GetComponent<Rigidbody>().isKinematic = !status;
        }

        private void DisableCarPhysics()
        {
            objectRigidbody.drag = 300;
            objectRigidbody.mass = 10000;
        }


        public void AssignPlayerTag()
        {
            AssignTag(Constants.tagPlayerVehicle);
        }


        public void AssignITSTag()
        {
            AssignTag(Constants.tagTrafficVehicle);
        }

        /// <summary>
        /// Child colliders get the same tag as the root, so tag checks on any of those colliders
        /// give the same result. taggedColliders must not be null.
        /// </summary>
        public void AssignTag(string newTag)
        {
            gameObject.tag = newTag;

            for (int i = 0; i < taggedColliders.Length; i++)
            {
                taggedColliders[i].gameObject.tag = newTag;
            }
        }

    }
}
