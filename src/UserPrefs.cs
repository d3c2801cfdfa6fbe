/*
 * The static constructor fills these fields from PlayerPrefs the first time any member is used.
 * After that, the game reads and changes them only in memory, and nothing reaches PlayerPrefs
 * until Save is called. A key missing from PlayerPrefs takes the default given to its GetInt.
 */
using UnityEngine;

/// <summary>
/// Player progress and settings, read from PlayerPrefs at first use. Save writes them all back.
/// Bools are stored as 1 or 0.
/// </summary>
public static class UserPrefs
{
    /// <summary>Per episode (index episode - 1), the highest unlocked level.</summary>
    public static int[] unlockLevelsArrays = new int[2];
    /// <summary>Per level (index level - 1), the stars earned.</summary>
    public static int[] starsAgainstLevel = new int[40];
    public static int currentLevel;
    public static int currentEpisode;
    public static int totalCoins;
    /// <summary>Steering mode: 0 wheel, 1 tilt, 2 buttons.</summary>
    public static int accelerometerFactor;
    public static int currentVehicle;
    public static bool isMusic;
    public static bool isWithPedistrian;

    static UserPrefs()
    {
        for (int i = 0; i < unlockLevelsArrays.Length; i++)
        {
            // Each key is the prefix plus the zero-based index, so the two episodes use
            // unlockLevels0 and unlockLevels1, and a new player has level 1 unlocked in both.
            unlockLevelsArrays[i] = PlayerPrefs.GetInt("unlockLevels" + i, 1);
        }
        for (int i = 0; i < starsAgainstLevel.Length; i++)
        {
            // There are forty keys, stars0 to stars39; the stars for level 5 sit under stars4.
            starsAgainstLevel[i] = PlayerPrefs.GetInt("stars" + i, 0);
        }
        currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
        currentEpisode = PlayerPrefs.GetInt("currentEpisode", 1);
        totalCoins = PlayerPrefs.GetInt("totalCoins", 0);
        accelerometerFactor = PlayerPrefs.GetInt("accelerometerFactor", 2);
        currentVehicle = PlayerPrefs.GetInt("currentVehicle", 1);
        // Any stored value other than 1 reads as false, so isMusic is off only after a 0 has been
        // saved.
        isMusic = PlayerPrefs.GetInt("isMusic", 1) == 1;
        isWithPedistrian = PlayerPrefs.GetInt("isWithPedistrian", 0) == 1;
    }

    public static void Save()
    {
        // Only indexes below each array's current length are written. If an array shrinks, the
        // keys past its end stay in PlayerPrefs unchanged.
        for (int i = 0; i < unlockLevelsArrays.Length; i++)
        {
            PlayerPrefs.SetInt("unlockLevels" + i, unlockLevelsArrays[i]);
        }
        for (int i = 0; i < starsAgainstLevel.Length; i++)
        {
            PlayerPrefs.SetInt("stars" + i, starsAgainstLevel[i]);
        }
        PlayerPrefs.SetInt("currentLevel", currentLevel);
        PlayerPrefs.SetInt("currentEpisode", currentEpisode);
        PlayerPrefs.SetInt("totalCoins", totalCoins);
        PlayerPrefs.SetInt("accelerometerFactor", accelerometerFactor);
        PlayerPrefs.SetInt("currentVehicle", currentVehicle);
        PlayerPrefs.SetInt("isMusic", isMusic ? 1 : 0);
        PlayerPrefs.SetInt("isWithPedistrian", isWithPedistrian ? 1 : 0);
        // PlayerPrefs.Save writes the values to disk now rather than waiting for the application
        // to quit.
        PlayerPrefs.Save();
    }
}
