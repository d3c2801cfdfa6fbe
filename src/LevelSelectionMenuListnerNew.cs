/*
 * Each level button takes its level number from its GameObject name, so "5" means level 5. Start
 * uses that number to show the level's stars, to hide the lock once the level is unlocked and to
 * highlight the current level. OnClick starts an unlocked level, offers to unlock the level just
 * after the last unlocked one, and otherwise reports that the level is not unlocked. A name that
 * is not numeric makes int.Parse throw.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionMenuListnerNew : MonoBehaviour {
    public GameObject lockedSprite;
    public GameObject SelectedSprite;
    public static int CurrentLevelClicked;
    public GameObject[] Stars = new GameObject[3];

    void Start()
    {
        CurrentLevelClicked = 1;
        RefreshStatus();
        // The 1-based level name becomes a 0-based index. For example, "5" reads
        // starsAgainstLevel[4]. A star count other than 1, 2 or 3 shows no stars.
        if (UserPrefs.starsAgainstLevel[int.Parse(this.gameObject.name) - 1] == 3)
        {
            Stars[0].SetActive(true);
            Stars[1].SetActive(true);
            Stars[2].SetActive(true);
        }
        else if (UserPrefs.starsAgainstLevel[int.Parse(this.gameObject.name) - 1] == 2)
        {
            Stars[0].SetActive(true);
            Stars[1].SetActive(true);
            Stars[2].SetActive(false);
        }
        else if (UserPrefs.starsAgainstLevel[int.Parse(this.gameObject.name) - 1] == 1)
        {

            Stars[0].SetActive(true);
            Stars[1].SetActive(false);
            Stars[2].SetActive(false);
        }
        else
        {

            Stars[0].SetActive(false);
            Stars[1].SetActive(false);
            Stars[2].SetActive(false);
        }
        if (UserPrefs.currentLevel == int.Parse(gameObject.name))
            SelectedSprite.SetActive(true);
        else
            SelectedSprite.SetActive(false);
    }

    /// <summary>
    /// This only hides the lock. It never shows the lock again.
    /// </summary>
    public void RefreshStatus()
    {
        if (UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] >= int.Parse(this.gameObject.name))
        {
            if (lockedSprite != null)
                lockedSprite.SetActive(false);
        }
 
    }

    void Update()
    {

    }

    public void OnClick()
    {
        if (this.gameObject.CompareTag("btnLevel"))
        {
            CurrentLevelClicked = int.Parse(this.gameObject.name);
            if (UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1] >= int.Parse(this.gameObject.name))
            {
                SingeltonBase<AdsManager>.Instance.isLevelStart = true;
                UserPrefs.currentLevel = int.Parse(this.gameObject.name);
                SingeltonBase<GAManager>.Instance.LogDesignEvent("LevelSelectionMenu:Level" + UserPrefs.currentLevel + ":Selected");
                SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND);
                SingeltonBase<MenuManager>.Instance.SwitchNextMenu();
            }

            else if (CurrentLevelClicked-1 == UserPrefs.unlockLevelsArrays[UserPrefs.currentEpisode - 1])
            {
                SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LOCKEDLEVELUNLOCK);
            }
            else
            {
                SingeltonBase<GameManager>.Instance.ChangeState(GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.LEVELNOTUNLOCKED);
            }
        }
    }

}
