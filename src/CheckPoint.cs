/*
 * Tile element at grid coordinates x and y. Its antenna sprite shows id 95 at half scale each time
 * it is enabled, and switches to id 34 when an object named PlayerCube or PlayerRocket enters its
 * trigger.
 */
using UnityEngine;

[System.Serializable]
public class CheckPoint : MonoBehaviour, ITileElement
{
    [SerializeField]
    private int _x;
    [SerializeField]
    private int _y;
	[SerializeField] private tk2dSprite sprAntena;

    // Use this for initialization
    void Start()
    {
    }

	void OnEnable()
	{
		sprAntena.spriteId = 95;
		sprAntena.scale = new Vector3(0.5f, 0.5f, 1f);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// The player is recognised by GameObject name, so renaming either player object stops the
		// switch.
		if (other.name == "PlayerCube" || other.name == "PlayerRocket")
		{
		    sprAntena.spriteId = 34;
		    sprAntena.scale = new Vector3(0.5f, 0.5f, 1f);
		}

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
