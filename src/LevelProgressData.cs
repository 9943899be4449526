/// <summary>
/// Saved state of one level of the screen menu: best progress (0 to 100) in normal and practice
/// play, and one flag per coin slot, indexed by LevelElementData.coinIndex.
/// </summary>
[System.Serializable]
public class LevelProgressData
{
    public int progressNormal;
    public int progressPractice;
    public bool[] coins;
}
