/*
 * Pause dialog for a level. Show refreshes the sound and music check icons and the normal and
 * practice progress bars from the saved level data. Every button first plays the click sound. Each
 * hide coroutine slides the panel out and fades the black background over 0.2 s, then tells the
 * controller to resume, start practice, or restart in normal mode. Only after that does it
 * deactivate itself and hide the canvas. The practice button toggles: from normal play it starts
 * practice, and from practice it restarts normal play. Back behaves like Play.
 */
using DG.Tweening;
using SmartLocalization;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class DialogPause : Dialog
{
    [SerializeField] private GameObject objCrossPractice;
    [SerializeField] private RectTransform progressNormal;
    [SerializeField] private RectTransform progressPractice;
    [SerializeField] private TextMeshPro textProgressNormal;
    [SerializeField] private TextMeshPro textProgressPractice;
    [SerializeField] private Sprite[] sprsChecks;
    [SerializeField] private Image imgSound;
    [SerializeField] private Image imgMusic;

    public override void Show()
    {
        base.Show();
        SetSoundsSprite();
        SetMusicSprite();
		var data = DataController.PlayerData.GetLevelData(GlobalController.Instance.currentLevel);
        textProgressNormal.text = string.Format(LanguageManager.Instance.GetTextValue("Menu.Progress.Normal"), data.progressNormal);
        textProgressPractice.text = string.Format(LanguageManager.Instance.GetTextValue("Menu.Progress.Practice"), data.progressPractice);
        // Saved progress is a percentage, scaled onto a 636-wide bar. For example, 50 gives 318,
        // and 100 fills it.
        progressNormal.sizeDelta = new Vector2(636 * (data.progressNormal / 100f), progressNormal.sizeDelta.y);
        progressPractice.sizeDelta = new Vector2(636 * (data.progressPractice / 100f), progressPractice.sizeDelta.y);
        // The cross over the practice option shows only while practice mode is on.
        objCrossPractice.SetActive(LevelController.isPracticeMode);
    }

    public IEnumerator Hide()
    {
        // The slide runs alongside the fade, and only the fade is waited on, so the rest starts
        // after 0.2 s.
        rect.DOAnchorPos(hidePos, 0.2f).SetEase(Ease.InBack);
        yield return imgBlackBg.DOFade(0, 0.2f).WaitForCompletion();
        imgBlackBg.gameObject.SetActive(false);
        controller.Resume();
        // The remaining statement still runs after deactivation, because a stopped coroutine only
        // ends at its next yield.
        gameObject.SetActive(false);
        controller.HideCanvas();
    }

    public IEnumerator HideAndPractice()
    {
        rect.DOAnchorPos(hidePos, 0.2f).SetEase(Ease.InBack);
        yield return imgBlackBg.DOFade(0, 0.2f).WaitForCompletion();
        imgBlackBg.gameObject.SetActive(false);
        controller.StartPracticeMode();
        gameObject.SetActive(false);
        controller.HideCanvas();
    }

    public IEnumerator HideAndRestartNormal()
    {
        rect.DOAnchorPos(hidePos, 0.2f).SetEase(Ease.InBack);
        yield return imgBlackBg.DOFade(0, 0.2f).WaitForCompletion();
        imgBlackBg.gameObject.SetActive(false);
        controller.SetPracticeMode(false);
        // The retry is awaited before deactivating, because deactivating this object would stop
        // the coroutine running on it.
        yield return StartCoroutine(controller.OnRetryPressed());
        gameObject.SetActive(false);
        controller.HideCanvas();
    }

    private void SetSoundsSprite()
    {
        // sprsChecks index 0 is shown when the setting is on, and index 1 when it is off.
        if (DataController.PlayerData.IsSounds())
            imgSound.sprite = sprsChecks[0];
        else
            imgSound.sprite = sprsChecks[1];
    }

    private void SetMusicSprite()
    {
        if (DataController.PlayerData.IsMusic())
            imgMusic.sprite = sprsChecks[0];
        else
            imgMusic.sprite = sprsChecks[1];
    }

    public void OnPlayPressed()
    {
        AudioController.Instance.PlaySound(AudioController.Instance.soundButton);
        StartCoroutine(Hide());
    }

    public void OnMenuPressed()
    {
        AudioController.Instance.PlaySound(AudioController.Instance.soundButton);
        // Makes the menu scene open on level selection instead of its default screen.
        GlobalController.Instance.startMenuScreen = ScreenManager.ScreenType.LevelSelection;
        Application.LoadLevel("menu");
    }

    public void OnMusicPressed()
    {
        AudioController.Instance.PlaySound(AudioController.Instance.soundButton);
        DataController.PlayerData.ToggleMusic();
        SetMusicSprite();
    }

    public void OnSoundsPressed()
    {
        AudioController.Instance.PlaySound(AudioController.Instance.soundButton);
        DataController.PlayerData.ToggleSounds();
        SetSoundsSprite();
    }

    public void OnPracticePressed()
    {
        AudioController.Instance.PlaySound(AudioController.Instance.soundButton);
        if (!LevelController.isPracticeMode)
            StartCoroutine(HideAndPractice());
        else
            StartCoroutine(HideAndRestartNormal());
    }

    protected override void OnBackPressed()
    {
        OnPlayPressed();
    }
}
