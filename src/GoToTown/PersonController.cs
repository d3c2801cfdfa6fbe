/*
 * Moves the player between walking on foot, walking toward a car, a Busy transition and driving,
 * using personMode as a small state machine. SitButtonPressed is the single entry point for
 * mounting and dismounting. The door and bike trigger methods first store which vehicle is nearby
 * in carControl or bikeControl. Boarding and leaving a car run as coroutines that parent the
 * person to the car and move them between the car's door and seat points. Bikes are mounted and
 * left instantly. FixedUpdate turns keyboard, HUD and joystick input either into vehicle controls
 * or into camera-relative walking. Update changes the HUD button sprite while driving, and
 * ManagerOperations.instance toggles between HUD and joystick input on each change of mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Utility;
using Prime31;
using CnControls;
using EVP;
using UnityStandardAssets.Vehicles.Car;
using Practical.Pedestrian;

namespace GoToTown
{
    /// <summary>
    /// Ensures a ThirdPersonCharacter is always present, so the GetComponent in Start cannot come
    /// back empty.
    /// </summary>
    [RequireComponent(typeof(ThirdPersonCharacter))]
    public class PersonController : MonoBehaviour
    {
        private ThirdPersonCharacter m_Character;   // A reference to the ThirdPersonCharacter on the object
        private Transform m_Cam;                  // A reference to the main camera in the scenes transform
        private Vector3 m_CamForward;             // The current forward direction of the camera
        private Vector3 m_Move;                   // the world-relative desired move direction, calculated from the camForward and user input.
        private bool m_Jump;

        /// <summary>
        /// Taken from the main camera in Start and may stay null, so every use below is checked
        /// first.
        /// </summary>
        CameraController cameraController;

        /// <summary>
        /// Busy has no branch in Update, FixedUpdate or SitButtonPressed, so while a boarding or
        /// exit coroutine runs, input and button presses are ignored.
        /// </summary>
        public PersonMode personMode;
        /// <summary>
        /// Only one of carControl and bikeControl is set by the trigger methods, which null the
        /// other; FixedUpdate checks the car first.
        /// </summary>
        public CarController carControl;
        public BikeController bikeControl;
        public SkinnedMeshRenderer personMesh;
        /// <summary>
        /// Steering value kept between physics steps and passed to the vehicle in Drive mode.
        /// </summary>
        float inputH;


        // Use this for initialization
        private void Start()
        {
            // get the transform of the main camera


            if (Camera.main != null)
            {
                m_Cam = Camera.main.transform;
                cameraController = m_Cam.GetComponent<CameraController>();
            }
            else
            {
                Debug.LogWarning(
                    "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
            }

            // get the third person character ( this should never be null due to require component )
            m_Character = GetComponent<ThirdPersonCharacter>();
            // The person starts on foot, so the joystick is shown for walking.
            if (ManagerOperations.instance)
            {
                ManagerOperations.instance.joystick.SetActive(true);
            }
           
        }
        /// <summary>
        /// What the sit button does depends on the current mode: FreeWalk mounts the stored
        /// vehicle, Drive dismounts it, WalkTowardsCar cancels the approach. isBike selects whether
        /// bikeControl or carControl is used.
        /// </summary>
        public void SitButtonPressed(bool isBike = false)
        {
            switch (personMode)
            {
                case PersonMode.FreeWalk:
                    if (isBike)
                    {
                        SoundManager.Instance.MuteMusic();
                        RideOnBike();
                        AssignBikeValues();

                    }
                    else
                    {
                        // Car physics is switched on before boarding so the car can be driven once
                        // the person is seated.
                        carControl.SetPhysicsState(true);
                        AssignCarValues();
                        if (UserPrefs.currentLevel == 1)
                        {
                            GAManager.Instance.LogDesignEvent("Gameplay:Tutorial:EnterCar_FreeWalk");
                        }
                        CheckForNearestCarAndEnterit();
                    }
                   
                    break;
                case PersonMode.Drive:
                    // Switching to Busy first stops Update from changing the button sprite and
                    // makes further presses do nothing while the exit runs.
                    personMode = PersonMode.Busy;
                    ManagerOperations.instance.HUD.ToggleButtonForSit(personMode);
                    if (isBike)
                    {
                        SoundManager.Instance.UnMuteMusic();
                        Debug.LogError("SitButtonPressed: Drive");                        
                        bikeControl.SetPhysicsState(false);
                        bikeControl.ResetVehicleControllerControls();
                        ExitFromBike();                       
                    }
                    else
                    {
                        // A car carrying TSCarControl is given back to traffic by re-enabling its
                        // three AI components and isAICar, instead of having its physics switched
                        // off.
                        if (carControl.GetComponent<TSCarControl>())
                        {
                            carControl.GetComponent<TSCarControl>().enabled = true;
                            carControl.GetComponent<TSTrafficAI>().enabled = true;
                            carControl.GetComponent<TSNavigation>().enabled = true;
                            carControl.isAICar = true;
                        }
                        else
                        {
                            carControl.SetPhysicsState(false);
                            carControl.ResetVehicleControllerControls();
                        }
                        if (UserPrefs.currentLevel == 1)
                        {
                            GAManager.Instance.LogDesignEvent("Gameplay:Tutorial:EnterCar_Drive");
                        }
                        StartCoroutine(GetOutCat());
                    }
                   
                    
                    break;
                case PersonMode.WalkTowardsCar:
                    if (isBike)
                    {
                        Debug.LogError("SitButtonPressed: WalkTowardsCar");
                    }
                    else
                    {
                        carControl.ResetVehicleControllerControls();
                    }
                    personMode = PersonMode.FreeWalk;
                    break;
            }
        }
        /// <summary>
        /// Cancels an approach started by CheckForNearestCarAndEnterit and returns to normal
        /// walking.
        /// </summary>
        public void StopWalkingTowardsCar()
        {
           
                carControl.ResetVehicleControllerControls();
                personMode = PersonMode.FreeWalk;

        }
        /// <summary>
        /// Records the car whose door trigger was entered and clears any bike, so the next sit
        /// press boards this car.
        /// </summary>
        public void EnteringDoorTrigger(CarController newCarControl)
        {
            carControl = newCarControl;
            bikeControl = null;
            ManagerOperations.instance.HUD.EnterButtonSprite();
        }
        public void ExitingDoorTrigger()
        {
            ManagerOperations.instance.HUD.stopButtonSprite();
        }
        /// <summary>
        /// While a task is assigned, only the three listed tasks allow a bike; any other task
        /// returns before the bike is stored. For example, with Home_WifeToWork active the bike is
        /// recorded; with another task nothing changes.
        /// </summary>
        public void RideOnMotorBike(BikeController newBikeControl)
        {
            if (Constants.isTaskAssigned) {
                switch (Constants.currentTask)
                {
                    case TaskName.Home_WifeToWork:
                    case TaskName.Home_WifeToDanceClub:
                    case TaskName.PedestrianToLunch:
                        break;
                    default:
                        return;
                }
            }

            bikeControl = newBikeControl;
            carControl = null;
            ManagerOperations.instance.HUD.EnterButtonSprite();
        }
        public void ExitFromMotorBike()
        {
            ManagerOperations.instance.HUD.stopButtonSprite();
        }

        /// <summary>
        /// While driving, the HUD shows the exit sprite only when the vehicle is almost still: a
        /// squared speed below 1 means under 1 unit per second. For example, a velocity of (0.6, 0,
        /// 0.6) gives 0.72, so exit is shown.
        /// </summary>
        void Update()
        {
            switch (personMode)
            {
                case PersonMode.Drive:
                    if (ManagerOperations.instance)
                    {
                        if (carControl != null)
                        {
                            if (carControl.objectRigidbody.velocity.sqrMagnitude < 1)
                            {
                                ManagerOperations.instance.HUD.ExitButtonSprite();
                            }
                            else
                            {
                                ManagerOperations.instance.HUD.stopButtonSprite();
                            }
                        }
                        else if (bikeControl != null)
                        {
                            if (bikeControl.objectRigidbody.velocity.sqrMagnitude < 1)
                            {
                                ManagerOperations.instance.HUD.ExitButtonSprite();
                            }
                            else
                            {
                                ManagerOperations.instance.HUD.stopButtonSprite();
                            }
                        }
                    }
                    break;
            }
            
        }
        /// <summary>
        /// Mounts instantly with no animation: physics is turned off, the person is parented to the
        /// bike, the mesh and animator are hidden, and the mode becomes Drive in the same frame.
        /// </summary>
        void RideOnBike()
        {
            GetComponent<DoorHelper>().bikeTriggerCount = 0;

            bikeControl.AssignPlayerTag();

            DisableColliderAndGravity();

            if (cameraController) {
                cameraController.ChangeCameraType(CameraType.FollowCar, bikeControl.transform);
            }

            if (ManagerOperations.instance) {
                ManagerOperations.instance.SwitchInputMethod(true);
            }
            transform.SetParent(bikeControl.transform);
            transform.localRotation = Quaternion.identity;
            personMesh.enabled = false;
            GetComponent<Animator>().enabled = false;
            bikeControl.SetPhysicsState(true);

            personMode = PersonMode.Drive;
            
        }
        void CheckForNearestCarAndEnterit()
        {
            // Resets the DoorHelper car trigger counter, as RideOnBike does for its bike counter.
            GetComponent<DoorHelper>().carTriggerCount = 0;
            // Taking over a traffic car turns off its AI components and alerts the police cars.
            if (carControl.GetComponent<TSCarControl>())
            {
                carControl.GetComponent<TSCarControl>().enabled = false;
                carControl.GetComponent<TSTrafficAI>().enabled = false;
                carControl.GetComponent<TSNavigation>().enabled = false;
                carControl.isAICar = false;
                PoliceStation.instance.AlertAllPoliceCars();
            }
            carControl.AssignPlayerTag();
            carControl.ResetVehicleControllerControls();
            // The person is moved onto the outer door point, and the distance is then checked
            // against that same point to choose between boarding at once and walking toward the
            // car, which FixedUpdate handles.
            transform.position = carControl.beforeDoorOpeningPos.position;
            if (Vector3.Distance(transform.position, carControl.beforeDoorOpeningPos.position) < 1)
            {
                StartCoroutine(GetInCar());
                personMode = PersonMode.Busy;
            }
            else
            {
                personMode = PersonMode.WalkTowardsCar;
            }
           
        }
        /// <summary>
        /// Boarding sequence: physics off, camera and input switched, door opened, and the
        /// door-point collider disabled. The person is then parented to the car and moved in local
        /// space, first to the open-door point and then to the driver's seat. The door closes, and
        /// after 0.3 seconds the mode becomes Drive and car physics is enabled.
        /// </summary>
        IEnumerator GetInCar()
        {
            DisableColliderAndGravity();
            if (cameraController)
            {
                cameraController.ChangeCameraType(CameraType.FollowCar, carControl.transform);
            }

            if (ManagerOperations.instance)
            {
                ManagerOperations.instance.SwitchInputMethod(true);
            }
            
            GetComponent<Animator>().SetBool("InCar", true);
            carControl.OpenDoor();
            if (carControl.beforeDoorOpeningPos.GetComponent<Collider>())
            {
                carControl.beforeDoorOpeningPos.GetComponent<Collider>().enabled = false;

            }

            transform.SetParent(carControl.transform);
            transform.localPosition = carControl.beforeDoorOpeningPos.localPosition;
            Vector3 currentPos = transform.localPosition;
            Quaternion currentRot = transform.localRotation;
            Vector3 nextPos = carControl.afterDoorOpeningPos.localPosition;
            Quaternion nextRot = carControl.afterDoorOpeningPos.localRotation;
            // Waits 0.4 seconds after OpenDoor before the person starts moving.
            yield return new WaitForSeconds(0.4f);
            float t = 0;
            while (t < 1)
            {
                // t grows by twice the frame time, so this leg takes about 0.5 seconds (about 30
                // frames at 60 fps); Lerp clamps t, so a final overshoot past 1 still lands
                // exactly on the target.
                t += Time.deltaTime * 2;
                transform.localPosition = Vector3.Lerp(currentPos, nextPos, t);
                transform.localRotation = Quaternion.Lerp(currentRot, nextRot, t);
                yield return null;
            }
            currentPos = carControl.afterDoorOpeningPos.localPosition;
            currentRot = carControl.afterDoorOpeningPos.localRotation;
            nextPos = carControl.driversPos.localPosition;
            nextRot = carControl.driversPos.localRotation;
            t = 0;
            while (t < 1)
            {
                // Tripled rate, so the move into the seat takes about a third of a second.
                t += Time.deltaTime * 3;
                transform.localPosition = Vector3.Lerp(currentPos, nextPos, t);
                transform.localRotation = Quaternion.Lerp(currentRot, nextRot, t);
                yield return null;
            }
            carControl.CloseDoor();
            yield return new WaitForSeconds(0.3f);
            personMode = PersonMode.Drive;
            if (cameraController)
            {
                cameraController.cameraType = CameraType.FollowCar;
                cameraController.targetToFollow = carControl.transform;
                cameraController.ChangeCameraType(CameraType.FollowCar, carControl.transform );
            }

            if (ManagerOperations.instance)
            {
                ManagerOperations.instance.SwitchInputMethod(true);
                ManagerOperations.instance.HUD.ToggleButtonForSit(personMode);
            }
            personMesh.enabled = false;
            GetComponent<Animator>().enabled = false;
            carControl.SetPhysicsState(true) ;
        }
        /// <summary>
        /// Leaves the bike instantly: the person is unparented, physics restored, set upright, and
        /// the camera and joystick return to walking.
        /// </summary>
        void ExitFromBike()
        {
            personMesh.enabled = true;
            GetComponent<Animator>().enabled = true;
            bikeControl.AssignITSTag();
            transform.SetParent(null);

            EnableColliderAndGravity();
            transform.rotation = Quaternion.identity;

            personMode = PersonMode.FreeWalk;

            if (cameraController) {
                cameraController.ChangeCameraType(CameraType.FollowPerson, transform);
            }
            ManagerOperations.instance.SwitchInputMethod(false);
            personMode = PersonMode.FreeWalk;
        }
        /// <summary>
        /// Reverse of GetInCar: from the seat to the open-door point, then to the outer door point,
        /// each leg about 0.5 seconds at double rate. Only after that is the person unparented and
        /// physics restored.
        /// </summary>
        IEnumerator GetOutCat()
        {
            personMesh.enabled = true;
            GetComponent<Animator>().enabled = true;
            
            GetComponent<Animator>().SetBool("InCar", false);
            carControl.OpenDoor();

            Vector3 currentPos = carControl.driversPos.localPosition;
            Quaternion currentRot = carControl.driversPos.localRotation;
            Vector3 nextPos = carControl.afterDoorOpeningPos.localPosition;
            Quaternion nextRot = carControl.afterDoorOpeningPos.localRotation;
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime * 2;
                transform.localPosition = Vector3.Lerp(currentPos, nextPos, t);
                transform.localRotation = Quaternion.Lerp(currentRot, nextRot, t);
                yield return null;
            }
            currentPos = carControl.afterDoorOpeningPos.localPosition;
            currentRot = carControl.afterDoorOpeningPos.localRotation;
            nextPos = carControl.beforeDoorOpeningPos.localPosition;
            nextRot = carControl.beforeDoorOpeningPos.localRotation;
            t = 0;
            while (t < 1)
            {
                t += Time.deltaTime * 2;
                transform.localPosition = Vector3.Lerp(currentPos, nextPos, t);
                transform.localRotation = Quaternion.Lerp(currentRot, nextRot, t);
                yield return null;
            }
            yield return null;
            carControl.CloseDoor();
            if (carControl.beforeDoorOpeningPos.GetComponent<Collider>())
            {
                // Re-enables the collider that GetInCar switched off on the door point.
                carControl.beforeDoorOpeningPos.GetComponent<Collider>().enabled = true;

            }
            transform.SetParent(null);
            // Keeps only the yaw from the car's orientation, so after unparenting the person
            // stands upright even if the car was tilted.
            Vector3 tempEulerAngles = transform.eulerAngles;
            tempEulerAngles.x = 0;
            tempEulerAngles.z = 0;
            transform.eulerAngles = tempEulerAngles;
            EnableColliderAndGravity();
            personMode = PersonMode.FreeWalk;
            carControl.AssignITSTag();

            if (cameraController) {
                cameraController.ChangeCameraType(CameraType.FollowPerson, transform);
            }
            ManagerOperations.instance.SwitchInputMethod(false);

            ManagerOperations.instance.HUD.ToggleButtonForSit(personMode);
        }

        // Fixed update is called in sync with physics
        private void FixedUpdate()
        {
            switch (personMode)
            {
                case PersonMode.WalkTowardsCar:
                    // A squared distance below 2 means within about 1.41 units of the door point,
                    // which starts boarding.
                    if (Vector3.SqrMagnitude(transform.position - carControl.beforeDoorOpeningPos.position) < 2)
                    {
                        StartCoroutine(GetInCar());
                        personMode = PersonMode.Busy;
                        ManagerOperations.instance.HUD.ToggleButtonForSit(personMode);
                    }
                    break;
                case PersonMode.Drive:
                    float vMove = 0.0f;
                    // Keyboard and HUD buttons give throttle: forward wins when both are held;
                    // with neither, the value is 0.
                    if (Input.GetKey(KeyCode.W) || HUDMenuEventListner.isAccel)
                        vMove = 1.0f;
                    else if (Input.GetKey(KeyCode.S) || HUDMenuEventListner.isBrakePressed)
                        vMove = -1.0f;
                    else
                        vMove = 0.0f;


                    // With accelerometerFactor 2, steering is taken from keys or HUD buttons as
                    // -1, 0 or 1; otherwise it is read from HUDMenuEventListner.steerPressedTime.
                    if (UserPrefs.accelerometerFactor == 2)
					{
                        if (Input.GetKey(KeyCode.D) || HUDMenuEventListner.isRight)
                        {
                            inputH = Mathf.MoveTowards(inputH, 1, Time.fixedDeltaTime);

                            inputH = 1;
                        }
                        else if (Input.GetKey(KeyCode.A) || HUDMenuEventListner.isLeft)
                        {
                            inputH = Mathf.MoveTowards(inputH, -1, Time.fixedDeltaTime);
                            inputH = -1;
                        }
                        else
                        {
                            inputH = Mathf.MoveTowards(inputH, 0, 4f * Time.fixedDeltaTime);
                            inputH = 0;
                        }
                    }
                    else
					{
                        inputH = HUDMenuEventListner.steerPressedTime;

                    }

                    if (Constants.userCanControl)
                    {
                        if (carControl)
                        {
                            // A negative product means the input opposes the current motion along
                            // the car's forward axis. For example, rolling forward at 5 with S
                            // pressed gives -1 × 5 = -5, below -0.1, so the third argument is 1;
                            // pressing W while rolling backward at -3 gives the same case.
                            if (vMove * Vector3.Dot(carControl.objectRigidbody.velocity, carControl.transform.forward) < -0.1f)
                            {
                                carControl.SetVehicleControllerControls(inputH, vMove, 1, 0);

                            }
                            else
                            {
                                carControl.SetVehicleControllerControls(inputH, vMove, 0, 0);

                            }

                        }
                        else if (bikeControl)
                        {
                            bikeControl.SetVehicleControllerControls(inputH, vMove, 0, false);
                        }

                    }
                    else
                    {
                        // When control is locked, steering and throttle are zeroed and the other
                        // arguments are set to 1 or true.
                        if (carControl)
                        {
                            carControl.SetVehicleControllerControls(0, 0, 1, 1);

                        }
                        else if (bikeControl)
                        {
                            bikeControl.SetVehicleControllerControls(0, 0, 1, true);

                        }
                    }

                    break;
                case PersonMode.FreeWalk:
                    float h = 0.0f;
                    float v = 0.0f;

                    if (HUDMenuEventListner.isAccel)
                        v = 1.0f;
                    else if (HUDMenuEventListner.isBrakePressed)
                        v = -1.0f;
                    else
                        v = 0.0f;

                    if (HUDMenuEventListner.isRight)
                        h = 1.0f;
                    else if (HUDMenuEventListner.isLeft)
                        h = -1.0f;
                    else
                        h = 0.0f;

                    // The joystick axes give the values used for walking.
                    h = CnControls.CnInputManager.GetAxis("Horizontal");
                    v = CnControls.CnInputManager.GetAxis("Vertical");

                    // Without running, input is halved, so a full forward push of 1 becomes 0.5.
                    if (!Constants.isRun) {
                        v *= 0.5f;
                        h *= 0.5f;
                    }

                    bool c = Input.GetKey(KeyCode.C);
                    // read inputs
                    // calculate move direction to pass to character
                    if (m_Cam != null)
                    {
                        // calculate camera relative direction to move:
                        m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
                        m_Move = v * m_CamForward + h * m_Cam.right;
                    }
                    else
                    {
                        // we use world-relative directions in the case of no main camera
                        m_Move = v * Vector3.forward + h * Vector3.right;
                        // Tries again each physics step to find a main camera, so camera-relative
                        // movement starts once one appears.
                        if (Camera.main)
                        {
                            m_Cam = Camera.main.transform;
                        }
                    }
                    // pass all parameters to the character control script
                    if (Constants.userCanControl)
                    {
                        m_Character.Move(m_Move, false, false);
                    }
                    else
                    {
                        // Move is still called with zero while control is locked, so the character
                        // keeps updating and stops.
                        m_Character.Move(Vector3.zero, false, false);
                    }

                    m_Jump = false;
                    break;
            }
        }
        
        /// <summary>
        /// Sets the car to the identity rotation and shifts it by up to 4 units in X and Z. For
        /// example, rolls of -2.5 and 3.1 move it by (-2.5, 0, 3.1).
        /// </summary>
        public void ResetVehicle()
        {
            if (carControl) {
                carControl.transform.rotation = Quaternion.identity;
                carControl.transform.position += new Vector3(Random.Range(-4f, 4f), 0 , Random.Range(-4f, 4f));
            }
        }

        /// <summary>
        /// A kinematic body without gravity or a collider lets the parent vehicle carry the person
        /// without physics pushing back; EnableColliderAndGravity undoes each of these settings.
        /// </summary>
        void DisableColliderAndGravity()
        {
            GetComponent<CapsuleCollider>().enabled = false;
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().isKinematic = true;
        }
        void EnableColliderAndGravity()
        {
            GetComponent<CapsuleCollider>().enabled = true;
            GetComponent<Rigidbody>().useGravity = true;
            GetComponent<Rigidbody>().isKinematic = false;
        }

        /// <summary>
        /// Sets a closer, lower follow camera with faster rotation damping for bikes than
        /// AssignCarValues sets for cars, which uses distance 6.5, height 3 and damping 2.
        /// </summary>
        void AssignBikeValues()
        {
            if (Camera.main) {
                var cameraView = Camera.main.GetComponent<EVP.VehicleCameraController>();

                if (cameraView) {
                    cameraView.smoothFollow.distance = 3.5f;
                    cameraView.smoothFollow.height = 1.9f;
                    cameraView.smoothFollow.rotationDamping = 6f;
                }
            }
        }
       
        void AssignCarValues()
        {
            if (Camera.main) {
                var cameraView = Camera.main.GetComponent<EVP.VehicleCameraController>();

                if (cameraView) {
                    cameraView.smoothFollow.distance = 6.5f;
                    cameraView.smoothFollow.height = 3.0f;
                    cameraView.smoothFollow.rotationDamping = 2f;
                }
            }
        }
    }
}
