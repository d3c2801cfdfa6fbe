using UnityEngine;

/// <summary>
/// Keeps the HUD that registered itself, so it can be shown again after a revive.
/// </summary>
public class SubMenusManager : SingeltonBase<SubMenusManager>
{
    private GameObject hud;

    public void SetHud(GameObject newHud)
    {
        hud = newHud;
    }

    public void EnableHud()
    {
        if (hud)
        {
            hud.SetActive(true);
        }
    }
}
