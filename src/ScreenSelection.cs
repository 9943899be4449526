/*
 * Level select screen that cycles through six levels, numbered 0 to 5 here and 1 to 6 in player
 * data and GlobalController. Two LevelSelectionUI cards take turns: the visible one slides off
 * while the other is filled with the new level and slides in, after which they swap roles through
 * currSelection. Each change also reloads the level's progress data into two text labels and two
 * bars. Play stores the chosen level and opens the Loading screen.
 */
using DG.Tweening;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenSelection : Screen
{
    #region Private_Fields
    [SerializeField]
    private LevelSelectionUI uiButton; //On/off based on current select
    [SerializeField]
    private LevelSelectionUI uiButton2;
    [SerializeField]
    private TextMeshPro textProgressNormal;
    [SerializeField]
    private TextMeshPro textProgressPractice;
    [SerializeField]
    private TextMeshPro textCoinsCount;
    [SerializeField]
    private RectTransform progressNormal;
    [SerializeField]
    private RectTransform progressPractice;

    /// <summary>
    /// The card currently on screen; always uiButton or uiButton2.
    /// </summary>
    private LevelSelectionUI currSelection;
    private int selectedLevel;
    private bool animInProgress;
    /// <summary>
    /// Progress for selectedLevel; InitProgressBars reads it, so it must be updated first.
    /// </summary>
    private LevelProgressData currentLevelData;
    #endregion

    #region Screen
    protected override void BeforeAnimationShow()
    {
        this.imgSplash.color = Util.SetAlphaColor(this.imgSplash, 0.6f);
        this.textCoinsCount.text = DataController.PlayerData.GetCoinsCount().ToString();
        //Init all data
        this.selectedLevel = 0;
        this.animInProgress = false;
        this.uiButton.gameObject.SetActive(true);
        this.uiButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, this.uiButton.GetComponent<RectTransform>().anchoredPosition.y);
        this.currSelection = this.uiButton;
        this.uiButton2.gameObject.SetActive(false);
        // Player data is indexed from 1, so level 0 is fetched as 1.
        this.currentLevelData = DataController.PlayerData.GetLevelData(this.selectedLevel + 1);
        this.currSelection.Init(this.selectedLevel, DataController.PlayerData.GetClaimedCoinsAtLevel(this.selectedLevel + 1));
        this.currSelection.StartAnimate();
        this.InitProgressBars();
    }

    protected override IEnumerator AnimationShow()
    {
        if (!this.bg.gameObject.activeInHierarchy)
        {
            this.bg.gameObject.SetActive(true);
            this.bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000f, this.bg.GetComponent<RectTransform>().anchoredPosition.y);
            this.bg.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f);
        }
        this.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(2000f, this.transform.GetComponent<RectTransform>().anchoredPosition.y);
        yield return this.transform.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f).WaitForCompletion();
    }

    protected override IEnumerator AnimationHide()
    {
        this.sounds.PlaySounds(this.sounds.soundAnimOut);
        yield return this.transform.GetComponent<RectTransform>().DOAnchorPosX(2000f, 0.3f).WaitForCompletion();
    }

    protected override void AfterAnimationHide()
    {

    }

    protected override void OnBackPressed()
    {
        this.manager.changeScreen(ScreenManager.ScreenType.MainMenu);
    }
    #endregion

    #region Public
    public void OnXPressed()
    {
        this.OnBackPressed();
    }

    public void OnPlayPressed()
    {
        this.sounds.PlaySounds(this.sounds.soundAnimIn);
        // e.g. the first level, selectedLevel 0, is passed on as 1.
        GlobalController.Instance.currentLevel = this.selectedLevel + 1;
        this.manager.changeScreen(ScreenManager.ScreenType.Loading);
    }

    public void OnLeftPressed()
    {
        // The coroutine sets the flag synchronously when it starts, so presses during a slide are
        // ignored, sound included.
        if (!this.animInProgress)
        {
            this.sounds.PlaySounds(this.sounds.soundAnimSmall);
            if (this.selectedLevel > 0)
            {
                this.selectedLevel--;
            }
            else
            {
                // Wraps around: left from level 0 goes to 5, and right from 5 goes to 0.
                this.selectedLevel = 5;
            }
            StartCoroutine(this.AnimChangeLevel(true));
        }
    }
    public void OnRightPressed()
    {
        if (!this.animInProgress)
        {
            this.sounds.PlaySounds(this.sounds.soundAnimSmall);
            if (this.selectedLevel < 5)
            {
                this.selectedLevel++;
            }
            else
            {
                this.selectedLevel = 0;
            }
            StartCoroutine(this.AnimChangeLevel(false));
        }
    }
    #endregion
    #region Private
    private IEnumerator AnimChangeLevel(bool isLeft)
    {

        this.animInProgress = true;

        // Right sends the old card to -2000 and brings the new one in from +2000; left reverses
        // both.
        float anim = -2000f;
        if (isLeft)
        {
            anim *= -1;
        }

        // Not awaited: the outgoing card moves while the incoming one is prepared.
        this.currSelection.GetComponent<RectTransform>().DOAnchorPosX(anim, 0.3f);

        this.currentLevelData = DataController.PlayerData.GetLevelData(this.selectedLevel + 1);

        if (this.currSelection == this.uiButton)
        {
            this.uiButton.StopAnimate();
            this.uiButton2.gameObject.SetActive(true);
            // Fills the hidden card with the new level and its claimed coins before placing it off
            // screen.
            this.uiButton2.Init(this.selectedLevel, DataController.PlayerData.GetClaimedCoinsAtLevel(this.selectedLevel + 1));
            this.uiButton2.GetComponent<RectTransform>().anchoredPosition = new Vector2(anim * -1, this.uiButton2.GetComponent<RectTransform>().anchoredPosition.y);
            this.InitProgressBars();
            // Waits for the 0.3 second slide before starting the card's animation and hiding the
            // old card.
            yield return this.uiButton2.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f).WaitForCompletion();
            this.uiButton2.StartAnimate();
            this.currSelection = this.uiButton2;
            this.uiButton.gameObject.SetActive(false);
        }
        else
        {
            this.uiButton2.StopAnimate();
            this.uiButton.gameObject.SetActive(true);
            this.uiButton.Init(this.selectedLevel, DataController.PlayerData.GetClaimedCoinsAtLevel(this.selectedLevel + 1));
            this.uiButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(anim * -1, this.uiButton2.GetComponent<RectTransform>().anchoredPosition.y);
            this.InitProgressBars();
            yield return this.uiButton.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f).WaitForCompletion();
            this.uiButton.StartAnimate();
            this.currSelection = this.uiButton;
            this.uiButton2.gameObject.SetActive(false);
        }


        // Cleared only after the swap, which re-enables the arrows.
        this.animInProgress = false;
    }


    private void InitProgressBars()
    {
        // The localized templates receive the percentage through string.Format.
        this.textProgressNormal.text = string.Format(LanguageManager.Instance.GetTextValue("Menu.Progress.Normal"), this.currentLevelData.progressNormal);
        this.textProgressPractice.text = string.Format(LanguageManager.Instance.GetTextValue("Menu.Progress.Practice"), this.currentLevelData.progressPractice);
        // Bars are 636 units wide at 100 percent, e.g. 50 gives 318.
        this.progressNormal.sizeDelta = new Vector2(636 * (this.currentLevelData.progressNormal / 100f), this.progressNormal.sizeDelta.y);
        this.progressPractice.sizeDelta = new Vector2(636 * (this.currentLevelData.progressPractice / 100f), this.progressPractice.sizeDelta.y);
    }
    #endregion
}
