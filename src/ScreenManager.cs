/*
 * Switches the menu between Screen objects, one active at a time, picked by ScreenType. Awake
 * makes sure player data is loaded and applies its saved language; Start hides every screen and
 * shows the start screen that GlobalController names. changeScreen waits until the current screen
 * has fully hidden, records it as the previous screen, then starts showing the new one.
 */
using System.Collections;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public enum ScreenType {
        None,
        MainMenu,
        LevelSelection,
        Languages,
        Instructions,
        SelectAvatar,
        Splash,
        Loading,
    }

    [SerializeField] private Screen[] screens;
    private Screen activeScreenObject;
    /// <summary>
    /// Stays None until the first screen change.
    /// </summary>
    private ScreenType prevScreen = ScreenType.None;

    [HideInInspector] public ScrData extras;

    public ScreenType PrevScreen
    {
        get { return prevScreen; }
    }

    private void Awake() {
        // Player data is loaded here if nothing has loaded it yet, because the language is read
        // from it on the next line.
        if (DataController.PlayerData == null) {
            DataController.LoadPlayer();
        }

        SmartLocalization.LanguageManager.Instance.ChangeLanguage(DataController.PlayerData.GetLanguage());
    }

    private void Start()
    {
        // Every screen is switched off first, so only the start screen becomes visible.
        foreach (var screen in screens)
        {
            screen.gameObject.SetActive(false);
        }

        extras = new ScrData();
        prevScreen = ScreenType.None;
        activeScreenObject = GetScreenByType(GlobalController.Instance.startMenuScreen);
        StartCoroutine(activeScreenObject.Show());
    }

    public void changeScreen(ScreenType newScreen) {
        StartCoroutine(ChangeScreenAnimation(newScreen));
    }

    private IEnumerator ChangeScreenAnimation(ScreenType type)
    {
        // The old screen's hide must finish before the new one is shown, so the two never animate
        // at once.
        yield return StartCoroutine(activeScreenObject.Hide());
        prevScreen = activeScreenObject.getScreenType();
        activeScreenObject = GetScreenByType(type);
        StartCoroutine(activeScreenObject.Show());
    }

    /// <summary>
    /// Returns the first screen with the given type; if none matches it logs an error and returns
    /// null.
    /// </summary>
    private Screen GetScreenByType(ScreenType type)
    {
        foreach (Screen s in screens)
        {
            if (s.getScreenType() == type)
            {
                return s;
            }
        }

        Debug.LogError("ScreenManager.GetScreenType :: Unknown screen type");
        return null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }
}
