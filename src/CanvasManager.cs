/*
 * Runs the in-level pause menu and result screen. Start sets the localized titles. After that,
 * every frame grows the visible progress bar toward the level's progress and lights stars at fixed
 * widths. TriggerPause toggles pause and the global time scale. TriggerResultScreen switches
 * Update into result mode, which plays a sound per star in order. The shared time field is the
 * interpolation parameter for whichever bar is showing, and it resets to zero whenever neither
 * screen is active. The menu, retry and next-level buttons reload scenes, and next-level advances
 * the saved level index through CommonScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{
    LevelController levelController;

    /// <summary>
    /// Interpolation parameter for the bar width. It rises by 0.01 per Update call rather than per
    /// second, and Lerp clamps it at 1, so the bar reaches its target after about 100 frames. It
    /// keeps advancing while Time.timeScale is 0.
    /// </summary>
    public float time;
    public GameObject black;
    public GameObject hand;
    public GameObject hand2;

    [Header("Pause")]
    public GameObject pauseMenu;
    public GameObject[] pauseStars;
    public GameObject pauseProgresBarPanel;
    public bool pauseIsActive;

    [Header("ResultScreen")]
    public GameObject resultScreen;
    public GameObject[] resultScreenStars;
    public GameObject resultScreenProgresBarPanel;
    bool resultScreenIsActive;
    /// <summary>
    /// Number of result stars already lit. It makes each result star light and play its sound
    /// exactly once.
    /// </summary>
    int resultStarsShown;

    public Text pause;
    public Text result;

    void Start()
    {
        resultStarsShown = 0;

        levelController = FindObjectOfType<LevelController>();

        pause.text = LocalizationManager.i.GetText("PAUSE");
        result.text = LocalizationManager.i.GetText("RESULT");

        // Only one language name can match, so the checks never overwrite each other. Italian gets
        // 110, the other listed languages get 90, and any other language keeps the size set in the
        // scene.
        if (LocalizationManager.GetApplicationSystemLanguage().ToString() == "German")
        {
            result.fontSize = 90;
        }

        if (LocalizationManager.GetApplicationSystemLanguage().ToString() == "French")
        {
            result.fontSize = 90;
        }

        if (LocalizationManager.GetApplicationSystemLanguage().ToString() == "Spanish")
        {
            result.fontSize = 90;
        }

        if (LocalizationManager.GetApplicationSystemLanguage().ToString() == "Portuguese")
        {
            result.fontSize = 90;
        }

        if (LocalizationManager.GetApplicationSystemLanguage().ToString() == "Italian")
        {
            result.fontSize = 110;
        }

        if (LocalizationManager.GetApplicationSystemLanguage().ToString() == "Russian")
        {
            result.fontSize = 90;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (pauseIsActive == true)
        {
            time = time + 0.01f;
            // Target width is 900 times actProgress. For example, progress 0.5 aims at 450, and at
            // time 0.5 the width is 225, which already passes the first star's 180.
            pauseProgresBarPanel.GetComponent<RectTransform>().sizeDelta = Vector2.Lerp(new Vector2(0, 100), new Vector2(900 * levelController.actProgress, 100), time);

            // 180 and 540 are 20% and 60% of the full 900 width. The pause view only shows two
            // stars.
            if (pauseProgresBarPanel.GetComponent<RectTransform>().sizeDelta.x >= 180)
            {
                pauseStars[0].SetActive(true);
            }

            if (pauseProgresBarPanel.GetComponent<RectTransform>().sizeDelta.x >= 540)
            {
                pauseStars[1].SetActive(true);
            }

        }
        else if (resultScreenIsActive == true)
        {
            time = time + 0.01f;
            resultScreenProgresBarPanel.GetComponent<RectTransform>().sizeDelta = Vector2.Lerp(new Vector2(0, 100), new Vector2(900 * levelController.actProgress, 100), time);

            // Stars must be earned in order; because resultStarsShown gates each step, a bar past 540
            // still lights star one before star two, one star per frame.
            if (resultScreenProgresBarPanel.GetComponent<RectTransform>().sizeDelta.x >= 180 && resultStarsShown == 0)
            {
                resultScreenStars[0].SetActive(true);
                AudioManager.instance.sounds[2].source.Play();
                resultStarsShown++;
            }

            if (resultScreenProgresBarPanel.GetComponent<RectTransform>().sizeDelta.x >= 540 && resultStarsShown == 1)
            {
                resultScreenStars[1].SetActive(true);
                AudioManager.instance.sounds[2].source.Play();
                resultStarsShown++;
            }

            // The third star needs the bar at 899 or more, which means actProgress of at least
            // 899/900.
            if (resultScreenProgresBarPanel.GetComponent<RectTransform>().sizeDelta.x >= 899 && resultStarsShown == 2)
            {
                resultScreenStars[2].SetActive(true);
                AudioManager.instance.sounds[2].source.Play();
                resultStarsShown++;
            }
        }
        else
        {
            // With neither screen open, the pause stars are hidden and time is zeroed, so the next
            // pause replays the bar from an empty width.
            pauseStars[0].SetActive(false);
            pauseStars[1].SetActive(false);
            time = 0;
        }
    }

    public void TriggerResultScreen()
    {
        resultScreenIsActive = true;
        resultScreen.SetActive(true);
        black.SetActive(true);
    }

    public void TriggerPause()
    {
        // Pausing sets the time scale to 0, which halts physics and scaled time, while this
        // component's Update keeps animating the bar.
        pauseIsActive = !pauseIsActive;
        if (pauseIsActive == true)
        {
            black.SetActive(true);
            pauseMenu.SetActive(true);
            Time.timeScale = 0;
        }
        else if (pauseIsActive == false)
        {
            black.SetActive(false);
            pauseMenu.SetActive(false);
            Time.timeScale = 1;
        }
    }

    public void LoadMenu()
    {
        StartCoroutine(LoadMenuIE());   
    }

    IEnumerator LoadMenuIE()
    {
        // Time.timeScale is global and survives a scene load, so it is restored before leaving a
        // paused level.
        Time.timeScale = 1;
        SceneManager.LoadScene("New Menu");
        yield return null;
    }

    public void Retry()
    {
        // Retry from the pause menu unpauses first, which restores the time scale to 1 before the
        // reload.
        if(pauseIsActive == true)
        {
            TriggerPause();
        }
        black.SetActive(false);
        resultScreen.SetActive(false);
        // Reloads the scene listed at the index stored in the currentLevel preference.
        SceneManager.LoadScene(CommonScript.i.levelSceneName[PlayerPrefs.GetInt("currentLevel")]);
    }

    public void NextLevel()
    {
        StartCoroutine(LoadLevel());  
    }

    IEnumerator LoadLevel()
    {
        // Settings are loaded before reading the selected level, so the increment starts from the
        // stored value. After level index 23 there is no next level, and the menu is loaded
        // instead.
        CommonScript.i.LoadSettings();

        int levelNum = CommonScript.i.currentSelectedLevel;
        levelNum++;
 
        if (levelNum > 23)
        {
            LoadMenu();
            yield break;
        }

        CommonScript.i.currentSelectedLevel = levelNum;       
        CommonScript.i.SaveSettings();

        CommonScript.i.LoadSettings();

        // Copies the currentSelectedLevel preference into currentLevel, so a later Retry reloads
        // the level just advanced to. The same preference picks the scene to load.
        PlayerPrefs.SetInt("currentLevel", PlayerPrefs.GetInt("currentSelectedLevel"));
        // Progress is cleared so the next level's bars start empty.
        levelController.actProgress = 0;
        SceneManager.LoadScene(CommonScript.i.levelSceneName[PlayerPrefs.GetInt("currentSelectedLevel")]);
        yield return null;
    }

}
