using UnityEngine;

/// <summary>
/// The stunts scene's manager: its HUD and the player car's respawn. instance is set only while
/// this is enabled.
/// </summary>
public class StuntsManager : MonoBehaviour
{
    public static StuntsManager instance;

    public HUDMenuEventListner hud;
    public GoToTown.CarController playerCar;
    public Transform respawnPoint;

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
    /// Puts the car on the respawn point, upright with the point's yaw only, and stops it.
    /// </summary>
    public void RepositionPlayerCar()
    {
        playerCar.transform.position = respawnPoint.position;
        playerCar.transform.rotation = Quaternion.Euler(0, respawnPoint.eulerAngles.y, 0);
        playerCar.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
}
