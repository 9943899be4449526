using System.Collections.Generic;

/// <summary>
/// The player's saved data for the screen menu flow: language, sound and music, coins to spend,
/// owned and current avatar and ship, and the progress of each level. Public fields are what
/// XmlSerializer stores; every change is saved at once through DataController.
/// </summary>
public class PlayerData
{
    public string language;
    public bool sounds;
    public bool music;
    /// <summary>
    /// Coins that can be spent: each coin found at a level adds one, once.
    /// </summary>
    public int coins;
    public List<int> avatars;
    public List<int> ships;
    public int currAvatar;
    public int currShip;
    /// <summary>
    /// Level 1 is at index 0.
    /// </summary>
    public List<LevelProgressData> levels;

    public int CurrAvatar { get { return currAvatar; } }

    public int CurrShip { get { return currShip; } }

    public string GetLanguage()
    {
        return language;
    }

    public void SetLanguage(string code)
    {
        language = code;
        DataController.Save();
    }

    public bool IsSounds()
    {
        return sounds;
    }

    public bool IsMusic()
    {
        return music;
    }

    public void ToggleSounds()
    {
        sounds = !sounds;
        DataController.Save();
    }

    public void ToggleMusic()
    {
        music = !music;
        DataController.Save();
    }

    public LevelProgressData GetLevelData(int level)
    {
        return levels[level - 1];
    }

    public int GetClaimedCoinsAtLevel(int level)
    {
        int count = 0;
        foreach (bool coin in GetLevelData(level).coins)
        {
            if (coin)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// A coin already set at this level is not counted again.
    /// </summary>
    public void SetCoinAtLevel(int level, int coinIndex)
    {
        LevelProgressData data = GetLevelData(level);
        if (!data.coins[coinIndex])
        {
            data.coins[coinIndex] = true;
            coins++;
            DataController.Save();
        }
    }

    public void SetProgressNormalAtLevel(int level, int value)
    {
        GetLevelData(level).progressNormal = value;
        DataController.Save();
    }

    public void SetProgressPracticeAtLevel(int level, int value)
    {
        GetLevelData(level).progressPractice = value;
        DataController.Save();
    }

    public int GetCoinsCount()
    {
        return coins;
    }

    public void SubtractCoins(int count)
    {
        coins -= count;
        DataController.Save();
    }

    public void UnlockAvatar(int index)
    {
        if (!avatars.Contains(index))
        {
            avatars.Add(index);
        }
        DataController.Save();
    }

    public void UnlockShip(int index)
    {
        if (!ships.Contains(index))
        {
            ships.Add(index);
        }
        DataController.Save();
    }

    public void SetCurrentAvatar(int index)
    {
        currAvatar = index;
        DataController.Save();
    }

    public void SetCurrentShip(int index)
    {
        currShip = index;
        DataController.Save();
    }
}
