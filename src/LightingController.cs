using UnityEngine;

/// <summary>
/// The level's lighting: puts its background back at the level start or at a practice point. The
/// scene gives: background.
/// </summary>
public class LightingController : MonoBehaviour
{
    public LightingBackground background;

    public void Restart()
    {
        background.ResetPosition();
    }

    public void RestartOnPosition(PracticeModePoint point)
    {
        background.ResetPositionPractice(point.position);
    }
}
