using UnityEngine;

/// <summary>
/// On a traffic car the player can take from the HUD.
/// </summary>
public class EnterTrafficCar : MonoBehaviour
{
    /// <summary>
    /// Records this car as the player's traffic car and seats the player through his own entering:
    /// the car is selected as at its door, then the sit button is pressed.
    /// </summary>
    public void GetInCarHandling()
    {
        GoToTown.ManagerOperations.instance.currentPlayerTrafficCar = this;
        GoToTown.PersonController player = GoToTown.ManagerOperations.instance.player;
        player.EnteringDoorTrigger(GetComponent<GoToTown.CarController>());
        player.SitButtonPressed();
    }
}
