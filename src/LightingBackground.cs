using UnityEngine;

/// <summary>
/// The lights behind a level: while paralax is on they drift right, slower than the player, so they
/// seem far away. The scene gives: speed (world units a second; 2 unless set).
/// </summary>
public class LightingBackground : MonoBehaviour
{
    [SerializeField] private float speed = 2f;

    private Vector3 startPos;

    private void Awake()
    {
        startPos = transform.position;
    }

    private void Update()
    {
        if (CameraController.paralax)
        {
            transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
        }
    }

    /// <summary>
    /// Back where it was when the level started.
    /// </summary>
    public void ResetPosition()
    {
        transform.position = startPos;
    }

    /// <summary>
    /// At the x of pos, at its starting height and depth.
    /// </summary>
    public void ResetPositionPractice(Vector3 pos)
    {
        transform.position = new Vector3(pos.x, startPos.y, startPos.z);
    }
}
