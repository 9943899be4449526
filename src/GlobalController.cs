using UnityEngine;

/// <summary>
/// Kept across scene loads: the level being played in the screen menu flow (from 1) and the menu
/// screen to open first. The first instance stays; a later one (LevelController makes one in every
/// level) destroys itself and leaves Instance on the first. The scene sets nothing.
/// </summary>
public class GlobalController : MonoBehaviour
{
    public static GlobalController Instance { get; private set; }

    public int currentLevel = 1;
    public ScreenManager.ScreenType startMenuScreen = ScreenManager.ScreenType.Splash;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
