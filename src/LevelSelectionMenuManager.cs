/*
 * Runs the level-selection screen. Left and Right change a target x in MoveVector, and Update
 * copies that x to dragPanel on every frame. RefreshStatus computes the page for the current
 * episode's unlock count and gathers the active level buttons into levelsArray. The remaining
 * buttons switch menus or change the GameManager state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionMenuManager : MonoBehaviour
{
    int currentPanel;
    public static LevelSelectionMenuListnerNew[] levelsArray;
    public RectTransform dragPanel;
    int levelsPerPanel = 8;
    Vector2 MoveVector = Vector2.zero;

    void Start()
    {
        MoveVector.x = dragPanel.anchoredPosition.x;

        RefreshStatus();
    }

    public void RefreshStatus()
    {
        // This uses the current episode's unlock count. With 8 levels per panel, 9 unlocked levels
        // gives panel 1.
        int CurrentPanel = (UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] - 1) / levelsPerPanel;
        currentPanel = CurrentPanel;

        // FindObjectsOfType returns only active objects, so hidden level buttons are not included.
        levelsArray = FindObjectsOfType<LevelSelectionMenuListnerNew>();
        
    }

    void Update()
    {
        // The x position is overwritten on every frame, so any other horizontal movement of the
        // panel is undone.
        dragPanel.anchoredPosition = new Vector2(MoveVector.x, dragPanel.anchoredPosition.y);
    }
    public void Back()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
        SingeltonBase<MenuManager>.Instance.SwitchPreviousMenu();
    }
    public void Shop()
    {
        Resources.UnloadUnusedAssets();
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.STORE);
    }
    public void UnlockAllLevels()
    {
        SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.UNLOCKALLLEVELS);
    }
    public void Left()
    {
        // Each page moves 900 units, and the offset is clamped to 0..-3400. Update moves dragPanel
        // to MoveVector.
        MoveVector.x = Mathf.Clamp(MoveVector.x + (900), -3400, 0);
    }

    public void Right()
    {
        // Moves one page further. Because of the clamp, a press at -2700 stops at -3400 instead of
        // reaching -3600.
        MoveVector.x = Mathf.Clamp(MoveVector.x - (900), -3400, 0);
    }

}
