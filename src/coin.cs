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
        // The guard keeps the claim from being handled twice if it is called again.
        if (!isClaiming)
        {
            isClaiming = true;
        }
    }

    void Awake()
    {
    }
}
