/// <summary>
/// Game-wide values shared by the HUD, the player and the police.
/// </summary>
public static class Constants
{
    public static bool isTaskAssigned;
    public static TaskName currentTask = TaskName.none;
    public static int rewardLevelComplete;
    /// <summary>Time.time at which the active task runs out.</summary>
    public static float endTimeForActiveTask;
    public static bool userCanControl = true;
    public static bool isRun;
    public static string tagPlayerVehicle = "PlayerVehicle";
    public static string tagTrafficVehicle = "TrafficVehicle";
}
