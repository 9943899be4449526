using UnityEngine;

/// <summary>
/// Shared data of the "New Menu" flow and of every level: 24 levels (scene, music clip, progress
/// 0 to 1, stars 0 to 3), total stars, selected level, music and sound (1 on, 2 muted) and the
/// player and rocket skins (0 locked, 1 owned, 2 equipped). One instance is kept across scenes; a
/// later one destroys itself. Everything is made and loaded from PlayerPrefs in Awake, which also
/// starts LocalizationManager in the device's language. The scene sets nothing.
/// </summary>
public class CommonScript : MonoBehaviour
{
    private const int LevelCount = 24;
    private const int SkinCount = 6;

    public static CommonScript instance;

    public static CommonScript i { get { return instance; } }

    public string[] levelSceneName;
    /// <summary>
    /// Index into AudioManager.music for each level; every level plays the first clip.
    /// </summary>
    public int[] levelClipId;
    public float[] levelProgress;
    public int[] levelStarsUnlocked;
    public int starCounter;
    public int currentSelectedLevel;
    public int music;
    public int sound;

    public int[] playerSkinStatus;
    public int[] rocketSkinStatus;
    public int[] playerSkinPrice = { 0, 5, 10, 15, 20, 25 };
    public int[] rocketSkinPrice = { 0, 5, 10, 15, 20, 25 };

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());

        levelSceneName = new string[LevelCount];
        levelClipId = new int[LevelCount];
        levelProgress = new float[LevelCount];
        levelStarsUnlocked = new int[LevelCount];
        for (int n = 0; n < LevelCount; n++)
        {
            levelSceneName[n] = n + "dup";
            // Progress is kept as an int in ten-thousandths.
            levelProgress[n] = Load("levelProgress" + n, 0) / 10000f;
            levelStarsUnlocked[n] = Load("levelStars" + n, 0);
        }

        // Skin 0 of each kind is equipped until something else is saved.
        playerSkinStatus = new int[SkinCount];
        rocketSkinStatus = new int[SkinCount];
        for (int n = 0; n < SkinCount; n++)
        {
            playerSkinStatus[n] = Load("playerSkin" + n, n == 0 ? 2 : 0);
            rocketSkinStatus[n] = Load("rocketSkin" + n, n == 0 ? 2 : 0);
        }

        starCounter = Load("starCounter", 0);
        LoadSettings();
    }

    private static int Load(string key, int defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
    }

    /// <summary>
    /// Writes only a changed value: every write rewrites the prefs file, and LevelController saves
    /// the levels every frame the progress grows.
    /// </summary>
    private static void Save(string key, int value)
    {
        if (!PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) != value)
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    public void LoadSettings()
    {
        currentSelectedLevel = Load("currentSelectedLevel", 0);
        music = Load("music", 1);
        sound = Load("sound", 1);
    }

    public void SaveSettings()
    {
        Save("currentSelectedLevel", currentSelectedLevel);
        Save("music", music);
        Save("sound", sound);
    }

    public void SaveLevels()
    {
        for (int n = 0; n < LevelCount; n++)
        {
            Save("levelProgress" + n, (int)(levelProgress[n] * 10000f));
            Save("levelStars" + n, levelStarsUnlocked[n]);
        }
    }

    public void SaveStars()
    {
        Save("starCounter", starCounter);
    }

    public void SavePlayerSkins()
    {
        for (int n = 0; n < SkinCount; n++)
        {
            Save("playerSkin" + n, playerSkinStatus[n]);
            Save("rocketSkin" + n, rocketSkinStatus[n]);
        }
    }

    public int GetSelectedPlayerSkin()
    {
        return GetEquipped(playerSkinStatus);
    }

    public int GetSelectedRocketSkin()
    {
        return GetEquipped(rocketSkinStatus);
    }

    /// <summary>
    /// Index of the skin with status 2, or 0 when none is equipped.
    /// </summary>
    private static int GetEquipped(int[] status)
    {
        for (int n = 0; n < status.Length; n++)
        {
            if (status[n] == 2)
            {
                return n;
            }
        }
        return 0;
    }
}
