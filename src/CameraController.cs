using System.Collections;
using UnityEngine;

/// <summary>
/// Level camera settings read by the players and the ground, and the camera shakes. Init measures
/// Camera.main and turns paralax on. The scene sets nothing; it must be on an active object of the
/// level, as the shakes run as its coroutines.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// While false the camera-driven scrolling (ground chunks, background) stands still.
    /// </summary>
    public static bool paralax;
    /// <summary>
    /// Half the visible width in world units.
    /// </summary>
    public static float cameraWidthPol;
    /// <summary>
    /// How far the camera stays ahead of the player.
    /// </summary>
    public static float cameraPlayerDx;
    /// <summary>
    /// The camera's base height.
    /// </summary>
    public static float cameraPlayerStart;

    private static CameraController current;

    private void Awake()
    {
        current = this;
    }

    /// <summary>
    /// The player is kept half way between the left edge and the centre; the base height is where
    /// the camera starts.
    /// </summary>
    public void Init()
    {
        Camera cam = Camera.main;
        cameraWidthPol = cam.orthographicSize * cam.aspect;
        cameraPlayerDx = cameraWidthPol / 2f;
        cameraPlayerStart = cam.transform.position.y;
        paralax = true;
    }

    public static void ShakeOnPlayerDead()
    {
        current.StartCoroutine(current.Shake(0.3f, 0.15f));
    }

    public void ShakeOnEnd()
    {
        StartCoroutine(Shake(0.5f, 0.25f));
    }

    /// <summary>
    /// Each frame the camera jumps to the other side, weaker as the time runs out; the previous
    /// offset is taken back first, so the camera ends where it would have been.
    /// </summary>
    private IEnumerator Shake(float duration, float strength)
    {
        Transform cam = Camera.main.transform;
        float offset = 0f;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            float next = (offset > 0f ? -strength : strength) * (1f - t / duration);
            Vector3 p = cam.position;
            cam.position = new Vector3(p.x + next - offset, p.y + next - offset, p.z);
            offset = next;
            yield return null;
        }
        Vector3 end = cam.position;
        cam.position = new Vector3(end.x - offset, end.y - offset, end.z);
    }
}
