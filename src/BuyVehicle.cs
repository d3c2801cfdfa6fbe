using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The buy popup: shows the offer in its child Text; Buy and Cancel pass the answer to the HUD and
/// close the popup.
/// </summary>
public class BuyVehicle : MonoBehaviour
{
    public void UpdateText(string message)
    {
        GetComponentInChildren<Text>().text = message;
    }

    public void OnBuyButtonClicked()
    {
        HUDMenuEventListner hud = FindObjectOfType<HUDMenuEventListner>();
        if (hud)
        {
            hud.OnBuyVehicleClicked();
        }
        Destroy(gameObject);
    }

    public void OnCancelButtonClicked()
    {
        HUDMenuEventListner hud = FindObjectOfType<HUDMenuEventListner>();
        if (hud)
        {
            hud.OnCancelVehicleClicked();
        }
        Destroy(gameObject);
    }
}
