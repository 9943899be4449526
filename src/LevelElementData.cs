using UnityEngine;

/// <summary>
/// One element of a level's data: its kind, grid cell, world position, z rotation and, for coins,
/// the coin slot it fills.
/// </summary>
[System.Serializable]
public class LevelElementData
{
    public enum Type
    {
        Coin,
        EqualizerDecor,
        Checkpoint,
        PlatformFly,
        PlatformGround,
        PortalCubeToRocket,
        PortalRocketToCube,
        PortalNegativeGravity,
        PortalNormalGravity
    }

    public Type type;
    public int x;
    public int y;
    public Vector3 pos;
    public float rotation;
    public int coinIndex;
}
