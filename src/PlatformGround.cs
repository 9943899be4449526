/*
 * Ground platform tile element. Each JumpAnimation call restarts a ring effect: a circle sprite
 * grows from zero to full scale over 0.3 s while fading out over 0.8 s, and is then hidden.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

[System.Serializable]
public class PlatformGround : MonoBehaviour, ITileElement
{
	[SerializeField] private tk2dSprite sprImageCircle;

	[SerializeField]
	private int _x;
	[SerializeField]
	private int _y;

	public int x
	{
		get
		{
			return _x;
		}

		set
		{
			_x = value;
		}
	}

	public int y
	{
		get
		{
			return _y;
		}

		set
		{
			_y = value;
		}
	}

	void Start () 
	{
	}

	public void JumpAnimation()
	{
		StopAllCoroutines();
		StartCoroutine(AnimateOnPlayerCollision());
	}

	IEnumerator AnimateOnPlayerCollision()
	{
		sprImageCircle.gameObject.SetActive(true);
        // Alpha is reset because the previous ring ended fully transparent.
        sprImageCircle.color = new Color(sprImageCircle.color.r, sprImageCircle.color.g, sprImageCircle.color.b, 1f);
		sprImageCircle.scale = Vector3.zero;
		sprImageCircle.DOScale(Vector3.one, 0.3f);
        yield return sprImageCircle.DOFade(0, 0.8f).WaitForCompletion();
		sprImageCircle.gameObject.SetActive(false);
	}
}
