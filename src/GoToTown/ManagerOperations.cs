/*
 * Runs the level's start, end and revive flow and acts as the one scene-wide access point that
 * other scripts reach through the static instance. The instance registers itself in OnEnable and
 * clears itself in OnDisable. LevelComplete and LevelFail turn levelPlaying off at once and use
 * Invoke to run their Real counterparts two seconds later. The Real methods hide the map, HUD and
 * joystick and pass sound and game state to GameManager. The revive methods turn levelPlaying back
 * on, show the map again and enable the HUD one second later through DelayedRevivePerson.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using EVP;
using UnityStandardAssets.Vehicles.Car;

namespace GoToTown
{
	public class ManagerOperations : MonoBehaviour
	{
        /// <summary>
        /// Set only by OnEnable and cleared only by OnDisable, so it is null while no enabled
        /// ManagerOperations exists; callers such as PersonController check it before use.
        /// </summary>
        public static ManagerOperations instance;

        [HideInInspector] public CarWaypoints carWaypoints;
        
        public bool isDemoScene;
        public bool gamePaused = true;
        /// <summary>
        /// Guards the end-of-level methods: the first call turns it off, so later calls do nothing
        /// until a revive turns it back on.
        /// </summary>
        public bool levelPlaying = true;

        public HUDMenuEventListner HUD;
        public GameObject joystick;
        public GameObject Map;
        public PersonController player;
        public EnterTrafficCar currentPlayerTrafficCar;

        #region Unity functions

        void Awake()
        {
            gamePaused = false;
            
        }
		void Start()
		{
            UserPrefs.isWithPedistrian = false;
            GameManager.Instance.CPShown = false;            
        }

        void OnEnable()
        {
            // Reassigning when the reference already equals this keeps a disable and re-enable of
            // the same object from logging an error.
            if (instance == null || instance == this)
            { //if reference is null or already referencing this script, make this the reference 
                instance = this;
            }
            else
            {
                Debug.LogError("Unexpected: reference to ManagerOperations already exists.");
            }
        }

        void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
            else
            {
                Debug.LogError("Unexpected: reference to ManagerOperations is not 'this'.");
            }
        }
        #endregion

        /// <summary>
        /// True shows the HUD controls and hides the joystick; false does the reverse, so exactly
        /// one input method is visible.
        /// </summary>
        public void SwitchInputMethod(bool isHud)
        {
            HUD.ToggleSwitchableObjects(isHud);
            joystick.SetActive(!isHud);
        }

        public void LevelCompleteReal()
        {
            if (!ManagerOperations.instance.isDemoScene)
            {
                Map.SetActive(false);
                HUD.gameObject.SetActive(false);
                joystick.SetActive(false);
                GameManager.Instance.ChangeState(GameManager.SoundState.LEVELSUCCESSSOUND, GameManager.GameState.LEVELCOMPLETE);
                levelPlaying = false;
            }
        }
        /// <summary>
        /// Clears levelPlaying before the delay, so a second completion or a failure within the two
        /// seconds cannot schedule another ending.
        /// </summary>
        public void LevelComplete()
        {
            if (levelPlaying && !ManagerOperations.instance.isDemoScene)
            {
                levelPlaying = false;
                Invoke("LevelCompleteReal", 2.0f);
            }

        }

        public void LevelFailReal()
        {
            if (!ManagerOperations.instance.isDemoScene)
            {
                Map.SetActive(false);
                HUD.gameObject.SetActive(false);
                joystick.SetActive(false);
                GameManager.Instance.ChangeState(GameManager.SoundState.LEVELFAILSOUND, GameManager.GameState.CRASHED);
            }

        }

        public void LevelFail()
        {
            if (levelPlaying)
            {
                levelPlaying = false;
                Invoke("LevelFailReal", 2.0f);
            }

        }

        /// <summary>
        /// Hides the gameplay UI and stops play at once, without a delay and without calling
        /// GameManager.
        /// </summary>
        public void LevelFailUpgradeVehicle()
        {
            if (levelPlaying)
            {
                if (!ManagerOperations.instance.isDemoScene)
                {
                    Map.SetActive(false);
                    HUD.gameObject.SetActive(false);
                    joystick.SetActive(false);
                    levelPlaying = false;
                }
            }

        }
        public void VideoAdWatchedRevivePlayer()
        {
            levelPlaying = true;
            Map.SetActive(true);
            HUD.gameObject.SetActive(true);
            SubMenusManager.Instance.EnableHud();
            Invoke("DelayedRevivePerson", 1.0f);           
        }
        public void ReviveCarNew()
        {
            levelPlaying = true;
            Map.SetActive(true);
            Invoke("DelayedRevivePerson", 1.0f);
        }

        IEnumerator DelayRespawn()
        {
            yield return new WaitForSeconds(1.0f);
        }
        /// <summary>
        /// Invoked by name from both revive methods one second after they run.
        /// </summary>
        void DelayedRevivePerson()
        {
            SubMenusManager.Instance.EnableHud();
        }
    }
}
