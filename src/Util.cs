using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the scripts.
/// </summary>
public static class Util
{
    /// <summary>
    /// Returns the image's current colour with only the alpha replaced; the caller assigns it back.
    /// </summary>
    public static Color SetAlphaColor(Image img, float a)
    {
        Color c = img.color;
        return new Color(c.r, c.g, c.b, a);
    }

    public static Color SetAlphaColor(tk2dBaseSprite spr, float a)
    {
        Color c = spr.color;
        return new Color(c.r, c.g, c.b, a);
    }
}
