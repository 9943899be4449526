/*
 * Level-complete dialog. Init writes the attempt and jump counts and hides the coin star images in
 * practice mode. Outside practice, it shows stars for coins claimed in earlier runs as filled and
 * the rest as empty. Show then animates, one after another, the stars for coins claimed in this
 * run. Init has to run before Show, because Show starts from alreadyClaimed. Retry hides and
 * restarts in normal mode, while Menu and Back load the menu scene on level selection.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using SmartLocalization;

public class DialogWin : Dialog
{
    [SerializeField] private TextMeshPro textDesc;
	[SerializeField] private Image[] imgStars;
	[SerializeField] private Sprite[] sprStars;
	private int alreadyClaimed;

    public void Init(int jumps, int attempts, int coins)
    {
        textDesc.text = string.Format(LanguageManager.Instance.GetTextValue("LevelComplete.Attempts"), attempts) + "\n" + string.Format(LanguageManager.Instance.GetTextValue("LevelComplete.Jumps"), jumps);
		foreach(var i in imgStars)
		{
			i.gameObject.SetActive(!LevelController.isPracticeMode);
		}
		if (!LevelController.isPracticeMode)
		{
			// Saved coin count for the level minus this run's claims. For example, a saved total
			// of 3 with 1 claimed this run gives 2 prefilled stars, and the third is animated by
			// Show.
			alreadyClaimed = DataController.PlayerData.GetClaimedCoinsAtLevel(GlobalController.Instance.currentLevel) - LevelController.claimedCoins.Count;
			for(int i = 0; i < alreadyClaimed; i++)
			{
				imgStars[i].sprite = sprStars[1];
			}
			for(int i = alreadyClaimed; i < imgStars.Length; i++)
			{
				imgStars[i].sprite = sprStars[0];
			}
		}
    }

    public override void Show()
    {
        base.Show();
		if (LevelController.claimedCoins.Count > 0)
		{
			int j = 0;
        	// Covers the stars right after the prefilled ones, one per coin claimed this run.
        	for(int i = alreadyClaimed; i < alreadyClaimed + LevelController.claimedCoins.Count; i++)
        	{
				// Staggers the starts at 0.5 s plus 0.2 s per star, so three stars begin at 0.5,
				// 0.7 and 0.9 s.
				StartCoroutine(claimCoinAnim(imgStars[i], 0.5f + j * 0.2f));
				j++;
        	}
		}
    }

	private IEnumerator claimCoinAnim(Image img, float delay)
	{
		// Fades the empty star out, swaps in the filled sprite at 0.8 scale, then fades it back in
		// and pops it to full size with an overshoot.
		yield return img.DOFade(0, 0.15f).SetDelay(delay).WaitForCompletion();
		img.sprite = sprStars[1];
		img.rectTransform.localScale = Vector3.one * 0.8f;
		img.DOFade(1, 0.2f);
		img.rectTransform.DOScale(1, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
	}

    private IEnumerator HideRestart()
    {
        rect.DOAnchorPos(hidePos, 0.2f).SetEase(Ease.InBack);
        yield return imgBlackBg.DOFade(0, 0.2f).WaitForCompletion();
        imgBlackBg.gameObject.SetActive(false);
        controller.SetPracticeMode(false);
        yield return StartCoroutine(controller.OnRetryPressed());
        gameObject.SetActive(false);
        controller.HideCanvas();
    }

    public IEnumerator Hide()
    {
        rect.DOAnchorPos(hidePos, 0.2f).SetEase(Ease.InBack);
        yield return imgBlackBg.DOFade(0, 0.2f).WaitForCompletion();
        imgBlackBg.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnRetryPressed()
    {
        StartCoroutine(HideRestart());
    }

    public void OnMenuPressed()
    {
        GlobalController.Instance.startMenuScreen = ScreenManager.ScreenType.LevelSelection;
        Application.LoadLevel("New Menu");
    }

    protected override void OnBackPressed()
    {
        OnMenuPressed();
    }
}
