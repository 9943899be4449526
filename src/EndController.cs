/*
 * Plays the level-end sequence. Init hides the lights, rays and circles. StartAnimation stores the
 * player and camera, then runs Animate to completion. Animate first zeroes the alpha and scale of
 * the rays and lights. It then pulls the player 7 units past the right edge of this object's
 * collider bounds while shrinking it and turning its image. Once the turn finishes, it shakes the
 * camera, hides the player and staggers in the rays, circles and lights. The bounds come from a
 * BoxCollider2D on this object in Awake, so that component is required.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class EndController : MonoBehaviour {
	[SerializeField]
	private tk2dBaseSprite sprLight;
	[SerializeField]
	private tk2dBaseSprite sprLight2;
	[SerializeField]
	private tk2dBaseSprite[] sprRays;
	[SerializeField]
	private tk2dBaseSprite[] sprCircles;
	[HideInInspector]
	public Vector2 pos;

	private Bounds bounds;
	private Player player;
	private CameraController cameraController;

	private void Awake() {
		bounds = GetComponent<BoxCollider2D>().bounds;
	}

	public void Init() {
		sprLight.gameObject.SetActive(false);
		sprLight2.gameObject.SetActive(false);
		// Rays and circles are toggled through the parent of their first element, so both arrays
		// need at least one entry.
		sprRays[0].transform.parent.gameObject.SetActive(false);
		sprCircles[0].transform.parent.gameObject.SetActive(false);
	}

	public IEnumerator StartAnimation(Player player, CameraController camera) {
		this.player = player;
		cameraController = camera;
		yield return StartCoroutine(Animate());
	}

	private IEnumerator Animate() {
		sprLight.gameObject.SetActive(true);
		sprLight2.gameObject.SetActive(true);
		sprRays[0].transform.parent.gameObject.SetActive(true);

		for (int i = 0; i < sprRays.Length; i++) {
			sprRays[i].color = new Color(sprRays[i].color.r, sprRays[i].color.g, sprRays[i].color.b, 0);
			sprRays[i].transform.localScale = Vector3.zero;
		}
		sprLight.color = new Color(sprLight.color.r, sprLight.color.g, sprLight.color.b, 0);
		sprLight2.color = new Color(sprLight2.color.r, sprLight2.color.g, sprLight2.color.b, 0);
		sprLight.transform.localScale = Vector3.zero;
		sprLight2.transform.localScale = Vector3.zero;

		yield return null;

		player.transform.DOMove(new Vector3(bounds.max.x + 7f, bounds.center.y, player.transform.position.z), 1)
			.SetEase(Ease.InCubic);
		player.transform.DOScale(0.8f, 1).SetEase(Ease.InCubic);

		// The target is a half-turn from the image's current z; for example, z = 30 gives -150.
		var angle = player.Image.transform.rotation.eulerAngles.z - 180;


		// Only the rotation is awaited; the move and the scale use the same 1-second duration, so
		// they end together.
		yield return player.Image.transform
			.DORotate(new Vector3(0, 0, angle), 1, RotateMode.Fast)
			.SetEase(Ease.InBack)
			.WaitForCompletion();
		cameraController.ShakeOnEnd();
		player.gameObject.SetActive(false);

		for (int i = 0; i < sprRays.Length; i++) {
			// Ray i waits 0.2 + 0.1·i seconds; for example, the third ray (i = 2) starts at 0.4 s.
			sprRays[i].DOFade(1, 0.15f).SetDelay(0.2f + i * 0.1f);
			sprRays[i].transform.DOScale(Vector3.one, 0.3f).SetDelay(0.2f + i * 0.1f);
		}

		sprCircles[0].transform.parent.gameObject.SetActive(true);

		// Indexes 0–2 are fixed, so sprCircles needs three entries. Circles start at 0, 0.15 and
		// 0.3 s and grow to scales 3, 2 and 1.5.
		ShowCircle(sprCircles[0], 0f, 3);
		ShowCircle(sprCircles[1], 0.15f, 2);
		ShowCircle(sprCircles[2], 0.3f, 1.5f);

		sprLight.transform.DOScale(Vector3.one, 0.4f);
		sprLight2.transform.DOScale(Vector3.one, 0.4f);
		sprLight.DOFade(1, 1);
		// Only the second light's fade is awaited; both fades last 1 s. The sequence then holds
		// 0.8 s more before the caller resumes.
		yield return sprLight2.DOFade(1, 1).WaitForCompletion();

		yield return new WaitForSeconds(0.8f);
	}

	private void ShowCircle(tk2dBaseSprite spr, float delay, float scale) {
		spr.scale = Vector3.zero;
		spr.color = Util.SetAlphaColor(spr, 0);
		spr.DOFade(1, 0.2f).SetDelay(delay);
		// Each circle pops in over 0.2 s, and only when that scale tween completes does it fade
		// back out over 0.8 s.
		spr.DOScale(Vector3.one * scale, 0.2f).SetDelay(delay).OnComplete(() => {
			spr.DOFade(0, 0.8f);
		});
	}
}
