using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the player's data for the screen menu flow and keeps it as XML in one PlayerPrefs string.
/// PlayerData is null until LoadPlayer runs.
/// </summary>
public static class DataController
{
    private const string Key = "playerData";
    private const int LevelCount = 6;
    private const int CoinsPerLevel = 3;

    private static readonly XmlSerializer serializer = new XmlSerializer(typeof(PlayerData));

    public static PlayerData PlayerData { get; private set; }

    /// <summary>
    /// Reads the saved data, or makes and saves the defaults: English, sounds and music on, no
    /// coins, avatar 0 and ship 0 owned and current, every level at 0 with empty coin slots.
    /// </summary>
    public static void LoadPlayer()
    {
        if (PlayerPrefs.HasKey(Key))
        {
            PlayerData = (PlayerData)serializer.Deserialize(new StringReader(PlayerPrefs.GetString(Key)));
            return;
        }

        PlayerData data = new PlayerData();
        data.language = "en";
        data.sounds = true;
        data.music = true;
        data.avatars = new List<int> { 0 };
        data.ships = new List<int> { 0 };
        data.levels = new List<LevelProgressData>();
        for (int i = 0; i < LevelCount; i++)
        {
            data.levels.Add(new LevelProgressData { coins = new bool[CoinsPerLevel] });
        }
        PlayerData = data;
        Save();
    }

    public static void Save()
    {
        StringWriter writer = new StringWriter();
        serializer.Serialize(writer, PlayerData);
        PlayerPrefs.SetString(Key, writer.ToString());
    }
}
