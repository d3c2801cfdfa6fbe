using UnityEngine;

/// <summary>
/// Shows its menus one at a time, in order. Switching past either end does nothing.
/// </summary>
public class MenuManager : SingeltonBase<MenuManager>
{
    public GameObject[] menus = new GameObject[0];
    public int currentMenu;

    public void SwitchNextMenu()
    {
        ShowMenu(currentMenu + 1);
    }

    public void SwitchPreviousMenu()
    {
        ShowMenu(currentMenu - 1);
    }

    private void ShowMenu(int index)
    {
        if (index < 0 || index >= menus.Length)
        {
            return;
        }
        menus[currentMenu].SetActive(false);
        currentMenu = index;
        menus[currentMenu].SetActive(true);
    }
}
