/*
 * Decorative tile element with grid coordinates. It sets its antenna sprite to half scale on
 * Start. When destroyed, it unregisters itself from every Koreographer event if a Koreographer
 * instance still exists.
 */
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class EqualizerDecor : MonoBehaviour, ITileElement
{

    [SerializeField]
    private int _x;
    [SerializeField]
    private int _y;
	[SerializeField] private tk2dSprite sprAntena;
	private Tweener tw;

    // Use this for initialization
    void Start()
    {
	    sprAntena.scale = new Vector3(0.5f, 0.5f, 1f);
    }

    void OnDestroy()
    {
        if (Koreographer.Instance != null)
        {
            Koreographer.Instance.UnregisterForAllEvents(this);
        }
    }

    /// <summary>
    /// The body is empty, so any event routed here has no effect.
    /// </summary>
    void HandleEvent(KoreographyEvent koreoEvent)
    {
    }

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
}
