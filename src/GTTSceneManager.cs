using UnityEngine;

public enum SceneName
{
    none,
    main
}

/// <summary>
/// Holds which scene the game is in. instance is set only while this is enabled.
/// </summary>
public class GTTSceneManager : MonoBehaviour
{
    public static GTTSceneManager instance;

    public SceneName currentScene = SceneName.main;
    public SceneName previousScene;

    void OnEnable()
    {
        instance = this;
    }

    void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
