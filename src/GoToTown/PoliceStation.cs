/*
 * Keeps a registry of police cars and decides when they all start chasing the player. Cars
 * register themselves. AlertAllPoliceCars ignores alerts while a task is assigned and forgives the
 * first noOfChances alerts, then activates every registered car that still exists and is active.
 * PlayerBusted switches to the BUSTED state and clears task, reward and scene fields, but only
 * during gameplay. The static instance is set in OnEnable and cleared in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GoToTown
{
    public class PoliceStation : MonoBehaviour
    {
        public static PoliceStation instance;

        private List<PoliceCar> allPoliceCars;
        /// <summary>
        /// With 1, the first alert outside a task only lowers this to 0. The second and every later
        /// alert activate the cars, because nothing shown restores the count.
        /// </summary>
        private int noOfChances = 1;

        void Awake()
        {
            // Awake runs before this object's OnEnable publishes the instance, so the list exists
            // before any car can call RegisterPoliceCar.
            allPoliceCars = new List<PoliceCar>();
        }

        public void PlayerBusted()
        {
            if (SingeltonBase<GameManager>.Instance.GetCurrentGameState() == GameManager.GameState.GAMEPLAY)
            {
                SingeltonBase<GAManager>.Instance.LogDesignEvent("Busted:Level" + UserPrefs.currentLevel);
                Constants.isTaskAssigned = false;
                SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.BUSTED);
                Constants.currentTask = TaskName.none;
                Constants.rewardLevelComplete=0;
                GTTSceneManager.instance.currentScene = SceneName.main;
        GTTSceneManager.instance.previousScene = SceneName.none;
            }
        }

        public void AlertAllPoliceCars()
        {
            if (Constants.isTaskAssigned)
            {
                return;
            }
            if (noOfChances > 0)
            {
                noOfChances--;
                return;
            }
            for (int i = 0; i < allPoliceCars.Count; i++)
            {
                // A destroyed car compares false as a Unity object, so stale entries are skipped
                // rather than throwing, and disabled cars are left in traffic mode.
                if (allPoliceCars[i] && allPoliceCars[i].gameObject.activeInHierarchy)
                {
                    allPoliceCars[i].ActivatePoliceVehicle();
                }
            }
        }

        public void RegisterPoliceCar(PoliceCar newPoliceCar)
        {
            // A duplicate registration is logged and ignored, so each car is activated once per
            // alert.
            if (allPoliceCars.Contains(newPoliceCar))
            {
                Debug.LogError("Unexpected: PoliceCar is already registered");
                return;
            }
            allPoliceCars.Add(newPoliceCar);
        }

        public void UnRegisterPoliceCar(PoliceCar oldPoliceCar)
        {
            // Remove returns false when the car was never in the list, which is the only case that
            // logs.
            if (allPoliceCars.Remove(oldPoliceCar) == true)
            {
                //Removed
            }
            else
            {
                Debug.LogError("Unexpected: PoliceCar is already not registered");
            }
        }

        void OnEnable()
        {
            // The first enabled station keeps the reference. A second one logs an error and does
            // not replace it.
            if (instance == null || instance == this)
            {
                instance = this;
                return;
            }
            
            Debug.LogError("Unexpected: reference to PoliceStation already exists.");
            
        }
        void OnDisable()
        {
            if(instance==this)
            {
                instance = null;
                return;
            }

            Debug.LogError("Unexpected: reference to PoliceStation is not 'this'.");
        }
    }
}
