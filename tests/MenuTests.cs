/*
 * Covers level failure and revival, the level menu and its paging, and scene behaviours: skid
 * marks, a blinking indicator, a rear look-at, a gizmo object and saved progress. State reads the
 * game state, and Played lists the clip names played by the sound manager's audio source. Shown is
 * true when any of the named objects is active.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoToTown;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    static GameManager.GameState State => GameManager.Instance.GetCurrentGameState();

    static string[] Played => Get<AudioSource>("SoundManager").played.ToArray();

    static bool Shown(params string[] names) => names.Any(n => Find(n).activeSelf);

    [Fact]
    public void LevelFailEndsPlayOnceAndRevivesBringItBack()
    {
        var ops = ManagerOperations.instance;
        // Two fail calls end play only once: the HUD stays for 1.9 s, then CRASHED hides the map,
        // HUD and joystick. A third call plays no second fail sound.
        ops.LevelFail();
        ops.LevelFail();
        Run(1.9f);
        Assert.True(Shown("HUD"));
        Run(0.2f);
        Assert.Equal(GameManager.GameState.CRASHED, State);
        Assert.False(Shown("Map", "HUD", "Joystick"));
        ops.LevelFail();
        Run(3);
        Assert.Equal(new[] { "LevelFail" }, Played);

        // A watched ad revives at once. Reviving after an upgrade shows the map right away, but
        // the HUD only between 0.9 and 1.1 seconds later.
        ops.VideoAdWatchedRevivePlayer();
        Assert.True(ops.levelPlaying && Shown("Map") && Shown("HUD"));
        Run(1.1f);
        ops.LevelFailUpgradeVehicle();
        Assert.False(Shown("Map", "HUD", "Joystick"));
        ops.ReviveCarNew();
        Assert.True(Shown("Map"));
        Run(0.9f);
        Assert.False(Shown("HUD"));
        Run(0.2f);
        Assert.True(Shown("HUD"));
        ops.LevelComplete();
        Run(2.1f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, State);
    }

    [Fact]
    public void LevelButtonsShowProgressAndOnlyUnlockedLevelsAreSelected()
    {
        // Set before the scene is rebuilt. With a first entry of 3, levels 1 to 3 are open and
        // level 4 shows its lock. Stars follow starsAgainstLevel, and only the current level 2 is
        // marked selected.
        UserPrefs.unlockLevelsArrays = new[] { 3, 1 };
        UserPrefs.starsAgainstLevel = new int[40];
        UserPrefs.starsAgainstLevel[0] = 3;
        UserPrefs.starsAgainstLevel[1] = 2;
        UserPrefs.starsAgainstLevel[2] = 1;
        UserPrefs.currentLevel = 2;
        Engine.Clear();
        CityScene.Build();
        Engine.Frame();
        Assert.Equal(new[] { "***", "**-", "*--", "---" }, Enumerable.Range(1, 4).Select(l =>
            string.Concat(Enumerable.Range(1, 3).Select(k => Shown("Star" + l + "_" + k) ? '*' : '-'))));
        Assert.False(Shown("Lock3", "Selected1", "Selected3"));
        Assert.True(Shown("Lock4") && Shown("Selected2"));

        // Level 5 reports that it is not unlocked, and level 4 offers to unlock it; neither leaves
        // the menu. Level 3 becomes current, logs a design event and opens the vehicle menu, and
        // each click plays the click sound.
        Get<LevelSelectionMenuListnerNew>("5").OnClick();
        Assert.Equal(GameManager.GameState.LEVELNOTUNLOCKED, State);
        Get<LevelSelectionMenuListnerNew>("4").OnClick();
        Assert.Equal(GameManager.GameState.LOCKEDLEVELUNLOCK, State);
        Assert.True(Shown("LevelMenu"));

        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        Get<LevelSelectionMenuListnerNew>("3").OnClick();
        Console.SetOut(console);
        Assert.Equal(3, UserPrefs.currentLevel);
        Assert.Contains("Design event: LevelSelectionMenu:Level3:Selected", log.ToString());
        Assert.Equal(new[] { "Click", "Click", "Click" }, Played);
        Assert.False(Shown("LevelMenu"));
        Assert.True(Shown("VehicleMenu"));
    }

    [Fact]
    public void LevelMenuPagesTheLevelsAndOpensItsOffers()
    {
        var menu = Get<LevelSelectionMenuManager>("LevelMenu");
        var panel = Get<RectTransform>("DragPanel");
        // Left from the start leaves the panel where one Right puts it, at -900. Four more Rights
        // and one Left leave it at -2500.
        menu.Left();
        menu.Right();
        Engine.Frame();
        Assert.Equal(-900, panel.anchoredPosition.x);
        for (int i = 0; i < 4; i++) menu.Right();
        menu.Left();
        Engine.Frame();
        Assert.Equal(-2500, panel.anchoredPosition.x);

        UserPrefs.unlockLevelsArrays = new[] { 1, 1 };
        menu.Shop();
        Assert.Equal(GameManager.GameState.STORE, State);
        // UnlockAllLevels only moves to the UNLOCKALLLEVELS state, and the unlock array stays as
        // it was.
        menu.UnlockAllLevels();
        Assert.Equal(GameManager.GameState.UNLOCKALLLEVELS, State);
        Assert.Equal(new[] { 1, 1 }, UserPrefs.unlockLevelsArrays);
        menu.Back();
        Assert.Equal(new[] { "Click", "Click" }, Played);
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("LevelMenu"));
    }

    [Fact]
    public void LevelMenuOpensOnThePanelOfTheCurrentEpisodesLastUnlockedLevel()
    {
        var menu = Get<LevelSelectionMenuManager>("LevelMenu");
        // Nine levels are unlocked in episode 2, and the menu opens on panel 1, read through
        // reflection from the private currentPanel field.
        UserPrefs.unlockLevelsArrays = new[] { 1, 9 };
        UserPrefs.currentEpisode = 2;
        menu.RefreshStatus();
        Assert.Equal(1, typeof(LevelSelectionMenuManager).GetField("currentPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu));
    }

    [Fact]
    public void SlippingWheelLeavesJoinedMarksAndTheRingWraps()
    {
        var wheel = Get<WheelCollider>("CarWheel");
        var mesh = Get<MeshFilter>("Skidmarks").mesh;
        // A sideways slip of 2 for 12 frames builds 9 quads of 4 vertices. A slip of 0.4 adds
        // none, and a slip of 2 again adds 4 more. After 22 seconds the count holds at 1022 quads
        // while the ring wraps.
        wheel.sidewaysSlip = 2;
        Run(0.2f);
        Assert.Equal(9 * 4, mesh.vertices.Length);
        wheel.sidewaysSlip = 0.4f;
        Run(0.1f);
        Assert.Equal(9 * 4, mesh.vertices.Length);
        wheel.sidewaysSlip = 2;
        Run(0.1f);
        Assert.Equal(13 * 4, mesh.vertices.Length);
        Run(22);
        Assert.Equal(1022 * 4, mesh.vertices.Length);
    }

    [Fact]
    public void IndicatorBlinks()
    {
        var renderer = Get<MeshRenderer>("Indicator");
        // Each pair gives the seconds to run and whether the renderer is then on: off at 0.02 s
        // and 0.32 s, on at 0.37 s and 1.32 s, and off again at 1.42 s.
        foreach (var (seconds, shown) in new[] { (0.02f, false), (0.3f, false), (0.05f, true), (0.95f, true), (0.1f, false) })
        {
            Run(seconds);
            Assert.Equal(shown, renderer.enabled);
        }
    }

    [Fact]
    public void RearLookAtFacesAwayFromThePlayer()
    {
        // Moving the player to +x turns the look-at object to face -x, away from him.
        Find("Player").transform.position = new Vector3(5, 0, 0);
        Engine.Frame();
        Assert.Equal(new Vector3(-1, 0, 0), Find("RearLookAt").transform.forward);
    }

    [Fact]
    public void GizmoObjectDrawsItsRayAndCube()
    {
        // A size of 2 draws a ray from (0,0,2) with direction (0,0,0.5) and a cube of edge 4.
        Get<GizmoObject>("GizmoObject").GSize = 2;
        Engine.Frame();
        Assert.Contains("Ray (0.00, 0.00, 2.00) (0.00, 0.00, 0.50) RGBA(1.000, 1.000, 1.000, 1.000)", Gizmos.drawn);
        Assert.Contains("Cube (0.00, 0.00, 2.00) (4.00, 4.00, 4.00) RGBA(1.000, 1.000, 1.000, 1.000)", Gizmos.drawn);
    }

    [Fact]
    public void SavedProgressComesBackAtTheNextStart()
    {
        UserPrefs.unlockLevelsArrays = new[] { 5, 1 };
        UserPrefs.totalCoins = 0;
        // Deleting the prefs file first means only this test's level 4 selection and 123 coins
        // reach the example started by Play, which shows them on its first frame.
        File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Get<LevelSelectionMenuListnerNew>("4").OnClick();
        GameManager.Instance.AddCoins(123);
        var shown = Play("frames 1\nshow Selected4\nshow Lock5\nshow CoinText\n");
        Assert.Contains("Selected4 active=True", shown);
        Assert.Contains("Lock5 active=False", shown);
        Assert.Contains("Text.text = $123", shown);
    }
}
