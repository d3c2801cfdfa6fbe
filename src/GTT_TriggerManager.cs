using UnityEngine;

/// <summary>
/// Holds one destination trigger per task, indexed by (int)TaskName, and the pedestrian going
/// with the player.
/// </summary>
public class GTT_TriggerManager : MonoBehaviour
{
    public static GTT_TriggerManager instance;

    public GameObject[] taskTriggers = new GameObject[0];
    public GameObject pedestrianWithPlayer;

    void OnEnable()
    {
        instance = this;
    }

    void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Only the current task's trigger stays active, and none while no task is assigned. Empty
    /// entries are skipped.
    /// </summary>
    public void ResetTriggers()
    {
        for (int i = 0; i < taskTriggers.Length; i++)
        {
            if (taskTriggers[i] != null)
            {
                taskTriggers[i].SetActive(Constants.isTaskAssigned && i == (int)Constants.currentTask);
            }
        }
    }

    /// <summary>
    /// Keeps the pedestrian as the one going with the player and takes it off the street.
    /// </summary>
    public void enablepedistarian(GameObject pedestrian)
    {
        pedestrianWithPlayer = pedestrian;
        pedestrian.SetActive(false);
    }
}
