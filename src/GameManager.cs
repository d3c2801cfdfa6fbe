using UnityEngine;

/// <summary>
/// Holds the game state, GAMEPLAY at start. Sound states are played through SoundManager.
/// </summary>
public class GameManager : SingeltonBase<GameManager>
{
    public enum GameState
    {
        GAMEPLAY, PAUSED, LEVELCOMPLETE, CRASHED, BUSTED, STORE, UNLOCKALLLEVELS, LOCKEDLEVELUNLOCK, LEVELNOTUNLOCKED, OUTOFCOINS
    }

    public enum SoundState
    {
        BUTTONCLICKSOUND, LEVELSUCCESSSOUND, LEVELFAILSOUND
    }

    public bool CPShown;
    private GameState currentState = GameState.GAMEPLAY;

    public void ChangeState(SoundState soundState)
    {
        SoundManager.Instance.PlaySound(soundState);
    }

    public void ChangeState(GameState newState)
    {
        currentState = newState;
        Debug.Log("GameState: " + newState);
    }

    public void ChangeState(SoundState soundState, GameState newState)
    {
        ChangeState(soundState);
        ChangeState(newState);
    }

    public GameState GetCurrentGameState()
    {
        return currentState;
    }

    /// <summary>
    /// A negative amount spends coins. The new total is saved at once.
    /// </summary>
    public void AddCoins(int coins)
    {
        UserPrefs.totalCoins += coins;
        UserPrefs.Save();
    }
}
