using UnityEngine;
using DG.Tweening;

/// <summary>
/// Coin tile placed at a grid cell.
/// </summary>
public class Coin : MonoBehaviour, ITileElement
{

    [SerializeField]
    private int _x;
    [SerializeField]
    private int _y;

    private bool isClaiming = false;

    private tk2dSpriteAnimator anim;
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

    public void AnimateClaim()
    {
        // The guard keeps the claim from being handled twice if it is called again. The claim is
        // recorded by x, which HandleCollectedCoins matches against the level's coins.
        if (!isClaiming)
        {
            isClaiming = true;
            if (!LevelController.claimedCoins.Contains(x))
            {
                LevelController.claimedCoins.Add(x);
            }
            gameObject.SetActive(false);
        }
    }

    void Awake()
    {
    }

    /// <summary>
    /// A pooled coin placed again can be claimed again.
    /// </summary>
    void OnEnable()
    {
        isClaiming = false;
    }
}
