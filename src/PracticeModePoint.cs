using UnityEngine;

/// <summary>
/// A practice respawn point: where the player was, its form and whether gravity was flipped.
/// </summary>
public class PracticeModePoint
{
    public Vector3 position;
    public PlayerController.PlayerType type;
    public bool isNegativeGravity;
}
