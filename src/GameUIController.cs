/*
 * Drives the in-game HUD: the attempt banner, the progress bar, a black overlay, and the pause and
 * win dialogs on a separate canvas. Awake hides the overlay, attempt text, progress bar and
 * new-best text, so each appears only when its show method runs. The overlay coroutines are meant
 * to be yielded on so a caller can wait for the 0.2 s fade.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;

public class GameUIController : MonoBehaviour {
	[SerializeField]
	private DialogPause dialogPause;
	[SerializeField]
	private DialogWin dialogWin;
	[SerializeField]
	private TextMeshPro textAttempt;
	[SerializeField]
	private TextMeshPro textNewBestScore;
	[SerializeField]
	private tk2dClippedSprite rectProgressBar;
	[SerializeField]
	private Transform rectProgressBarObject;
	[SerializeField]
	private tk2dSprite imageBlackOverlay;
	[SerializeField]
	private Transform practiceMode;
	[SerializeField]
	private GameObject canvas;

	private void Awake() {
		imageBlackOverlay.gameObject.SetActive(false);
		textAttempt.gameObject.SetActive(false);
		rectProgressBarObject.gameObject.SetActive(false);
		textNewBestScore.gameObject.SetActive(false);
	}

	public void ShowAttempt(int number) {
		textAttempt.gameObject.SetActive(true);
		// The localized "ATTEMPTS" text is followed by a space and the number; for example, 5
		// appends " 5".
		textAttempt.text = LocalizationManager.i.GetText("ATTEMPTS") + " " + number;
		StartCoroutine(AttemptCoroutine());
	}

	/// <summary>
	/// Only logs and yields one non-null value, so a caller yielding on it resumes a frame later.
	/// The value and textNewBestScore are not touched here.
	/// </summary>
	public IEnumerator ShowNewBest(float value) {
		Debug.Log("new Best");
		yield return " ";
	}
	public void HideNewBest() {
		if (textNewBestScore.gameObject.activeSelf) {
			textNewBestScore.gameObject.SetActive(false);
		}
	}

	private IEnumerator AttemptCoroutine() {
		// Setting the whole local position also resets x from the previous slide-out, so each
		// banner starts at (0, 8).
		textAttempt.transform.localPosition = new Vector3(0, 8, 0);
		// The banner drops to y = 0 in 0.3 s with overshoot, waits 0.8 s as a tween delay, slides
		// to x = -15 in 0.3 s, and is then hidden.
		yield return textAttempt.transform.DOLocalMoveY(0, 0.3f)
			.SetEase(Ease.OutBack).WaitForCompletion();
		yield return textAttempt.transform.DOLocalMoveX(-15, 0.3f)
			.SetDelay(0.8f).WaitForCompletion();
		textAttempt.gameObject.SetActive(false);
		yield break;
	}
	public void ShowProgressBar(float delay) {
		rectProgressBarObject.gameObject.SetActive(true);

		// Keeps the bar's depth while x and y are reset.
		var posZ = rectProgressBarObject.localPosition.z;
		rectProgressBarObject.localPosition = new Vector3(0, 2, posZ);

		// The bar starts at local y = 2 and drops to -0.5 over 0.5 s after the given delay.
		rectProgressBarObject
			.DOLocalMoveY(-0.5f, 0.5f)
			.SetEase(Ease.OutBack)
			.SetDelay(delay);
	}
	public void SetProgressBar(float percentage) {
		// The clip starts at the left edge with full height, so percentage is a fraction of the
		// width; 0.25 shows the left quarter.
		rectProgressBar.ClipRect = new Rect(0, 0, percentage, 1);
	}

	/// <summary>
	/// Shows the overlay opaque at once; the animated version below fades it to opaque in 0.2 s.
	/// </summary>
	public void OverlayIn() {
		imageBlackOverlay.gameObject.SetActive(true);
		imageBlackOverlay.color = new Color(imageBlackOverlay.color.r, imageBlackOverlay.color.g, imageBlackOverlay.color.b, 1);
	}

	public IEnumerator AnimOverlayIn() {
		imageBlackOverlay.gameObject.SetActive(true);
		// Alpha is forced to 0 first, so the fade always runs its full range even if the overlay
		// was already showing.
		imageBlackOverlay.color = new Color(imageBlackOverlay.color.r, imageBlackOverlay.color.g, imageBlackOverlay.color.b, 0);
		yield return imageBlackOverlay.DOFade(1, .2f).WaitForCompletion();
	}

	public IEnumerator AnimOverlayOut() {
		// The object stays active until the fade completes; it fades from whatever alpha the
		// overlay currently has.
		yield return imageBlackOverlay.DOFade(0, .2f).WaitForCompletion();
		imageBlackOverlay.gameObject.SetActive(false);
	}

	public void PausePressed() {
		// Both dialogs activate the canvas and hide the practice-mode marker before showing.
		canvas.SetActive(true);
		SetPracticeMode(false);
		dialogPause.Show();
	}
	public void ShowCompleteDialog(int jumps, int attempts, int coins) {
		canvas.SetActive(true);
		SetPracticeMode(false);
		// Init fills the win dialog with the counts before Show displays it.
		dialogWin.Init(jumps, attempts, coins);
		dialogWin.Show();
	}
	public void SetPracticeMode(bool enable) {
		practiceMode.gameObject.SetActive(enable);
	}

	public GameObject GetCanvas() {
		return canvas;
	}
}
