using UnityEngine;

[System.Serializable]
public class CarStats
{
    public string name;
    public int price;
}

/// <summary>
/// On a car offered for sale; the HUD's buy popup reads its name and price.
/// </summary>
public class CarForSale : MonoBehaviour
{
    public CarStats carStats = new CarStats();

    /// <summary>
    /// The car becomes the player's: it takes driving input from now on, and this offer is removed
    /// so it is not sold again.
    /// </summary>
    public void VehiclePurchaseSuccessful()
    {
        GetComponent<GoToTown.CarController>().driversCar = true;
        Destroy(this);
    }
}
