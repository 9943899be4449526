/*
 * Floating platform tile element. On Start, it hides the jump sprite and loops its two image
 * sprites growing and shrinking forever. JumpAnimation shows a burst in which the jump sprite
 * grows from zero to 0.9 scale in 0.25 s while fading out over 0.4 s, and is then hidden.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PlatformFly : MonoBehaviour, ITileElement
{
	[SerializeField] private tk2dSprite sprImageSmall;
	[SerializeField] private tk2dSprite sprImageBig;
    [SerializeField] private tk2dSprite sprJump;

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
        sprJump.gameObject.SetActive(false);

		sprImageBig.DOScale(Vector3.one * 0.25f, 0.3f).SetLoops(-1, LoopType.Yoyo);
		sprImageSmall.DOScale(Vector3.one * 0.3f, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void JumpAnimation()
    {
        // Stopping the running burst first means a quick second jump restarts the effect. The
        // earlier coroutine then no longer hides the sprite when its own fade finishes.
        StopAllCoroutines();
        StartCoroutine(JumpCoroutine());
    }

    IEnumerator JumpCoroutine()
    {
        sprJump.gameObject.SetActive(true);
        sprJump.scale = Vector3.zero;
        // Alpha goes back to 1 because the previous burst left the sprite fully faded.
        sprJump.color = new Color(sprJump.color.r, sprJump.color.g, sprJump.color.b, 1f);
        sprJump.DOScale(Vector3.one * 0.9f, 0.25f);
        yield return sprJump.DOFade(0, 0.4f).WaitForCompletion();
        sprJump.gameObject.SetActive(false);
    }
}
