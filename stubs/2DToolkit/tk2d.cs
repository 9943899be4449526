// Stand-in for 2D Toolkit: sprites (colour, scale, sprite by id or name), clipped sprite, sprite animator, tile map.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    // One name table for every sprite: a named sprite's id is Named plus its name's index, above
    // the small ids the scripts set directly.
    const int Named = 1000;
    static readonly List<string> names = new List<string>();

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId = -1;

    /// <summary>The shown sprite's name: blank while none is set, "#id" for an id never named.</summary>
    public string CurrentSprite => spriteId < 0 ? "" : spriteId >= Named && spriteId - Named < names.Count ? names[spriteId - Named] : "#" + spriteId;

    /// <summary>The name's id; an unknown name is added to the table.</summary>
    public int GetSpriteIdByName(string name)
    {
        if (!names.Contains(name)) names.Add(name);
        return Named + names.IndexOf(name);
    }

    public void SetSprite(string name) => spriteId = GetSpriteIdByName(name);
    public void SetSprite(int id) => spriteId = id;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
    /// <summary>The visible part, in normalized units of the sprite.</summary>
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public string CurrentClip { get; private set; }
    public void Play(string clip) => CurrentClip = clip;
}

public class tk2dTileMap : MonoBehaviour { }
