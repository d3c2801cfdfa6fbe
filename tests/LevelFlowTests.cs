/*
 * Checks that LevelComplete waits two seconds before it switches to LEVELCOMPLETE, hides the map,
 * HUD and joystick and plays the success sound once. It also checks that calling it again after
 * returning to GAMEPLAY changes nothing.
 */
using GoToTown;
using Xunit;

public class LevelFlowTests : SceneTest
{
    [Fact]
    public void LevelCompleteEndsTheLevelAfterTwoSecondsOnce()
    {
        var game = GameManager.Instance;
        ManagerOperations.instance.LevelComplete();
        Run(1.9f);
        Assert.Equal(GameManager.GameState.GAMEPLAY, game.GetCurrentGameState());
        Assert.True(Find("Map").activeSelf);

        Run(0.2f);
        Assert.Equal(GameManager.GameState.LEVELCOMPLETE, game.GetCurrentGameState());
        Assert.False(Find("Map").activeSelf);
        Assert.False(Find("HUD").activeSelf);
        Assert.False(Find("Joystick").activeSelf);
        Assert.Equal(new[] { "LevelSuccess" }, Get<SoundManager>("SoundManager").GetComponent<UnityEngine.AudioSource>().played);

        game.ChangeState(GameManager.GameState.GAMEPLAY);
        ManagerOperations.instance.LevelComplete();
        Run(3);
        Assert.Equal(GameManager.GameState.GAMEPLAY, game.GetCurrentGameState());
    }
}
