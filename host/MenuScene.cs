/*
 * Builds the "menu" scene: a GlobalController, a canvas with a shared background and splash image,
 * a MenuAudioController with its clips, and a ScreenManager with seven screens. The local Make
 * helper creates each screen as a canvas child and hands the manager, background, splash and
 * sounds to Set by field name. Each screen's own fields are filled right after it is made, and the
 * manager's screen array is set last. Bar makes the progress-bar fill used here and by the other
 * scene builders.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// "menu": ScreenManager with its seven screens over a shared background and splash image, the
    /// menu sounds, the two level panels, the avatar and ship lists and a GlobalController.
    /// </summary>
    static void Menu()
    {
        Go("GlobalController").AddComponent<GlobalController>();
        var canvas = Rect("Canvas", null);
        var bg = Add<Image>("Background", canvas);
        bg.sprite = new Sprite("menu_bg");
        var splash = Add<Image>("SplashImage", canvas);
        splash.sprite = new Sprite("splash");
        var sounds = Set(Go("MenuAudio").AddComponent<MenuAudioController>(), "music", new AudioClip("menu_music"));
        sounds.soundAnimOut = new AudioClip("anim_out");
        sounds.soundAnimIn = new AudioClip("anim_in");
        sounds.soundButton = new AudioClip("button");
        sounds.soundAnimSmall = new AudioClip("anim_small");
        sounds.soundCoin = new AudioClip("coin");
        var manager = Go("ScreenManager").AddComponent<ScreenManager>();

        // The screen's object is named after its enum value, so ScreenType.MainMenu gives
        // "MainMenu"; Set takes alternating field names and values.
        T Make<T>(ScreenManager.ScreenType type) where T : Screen
            => Set(Rect(type.ToString(), canvas).gameObject.AddComponent<T>(), "Type", type, "manager", manager, "bg", bg, "imgSplash", splash, "sounds", sounds);

        var splashScreen = Make<ScreenSplash>(ScreenManager.ScreenType.Splash);

        var main = Make<ScreenMenu>(ScreenManager.ScreenType.MainMenu);
        // sprButtons holds the "on" sprite first and "off" second.
        Set(main, "imgSounds", Add<Image>("Sounds", main.transform), "imgMusic", Add<Image>("Music", main.transform),
            "sprButtons", new[] { new Sprite("on"), new Sprite("off") }, "btnPlay", Rect("Play", main.transform));

        var selection = Make<ScreenSelection>(ScreenManager.ScreenType.LevelSelection);
        // Builds one LevelSelectionUI with a TextMeshPro number and three coin images, all using
        // the "coin" sprite; it is called twice, for the two level buttons.
        LevelSelectionUI Panel(string name)
        {
            var panel = Rect(name, selection.transform).gameObject.AddComponent<LevelSelectionUI>();
            var coins = Many<Image>(3, "Coin", panel.transform);
            foreach (var c in coins) c.sprite = new Sprite("coin");
            return Set(panel, "textLevel", Add<TextMeshPro>("Number", panel.transform), "imgCoins", coins);
        }
        Set(selection, "uiButton", Panel("Level"), "uiButton2", Panel("Level2"),
            "textProgressNormal", Add<TextMeshPro>("TextNormal", selection.transform),
            "textProgressPractice", Add<TextMeshPro>("TextPractice", selection.transform),
            "textCoinsCount", Add<TextMeshPro>("Coins", selection.transform),
            "progressNormal", Bar("BarNormal", selection.transform), "progressPractice", Bar("BarPractice", selection.transform));

        var languages = Make<ScreenLanguages>(ScreenManager.ScreenType.Languages);
        // Six selector images, one per language code in array order, named "Selected_en",
        // "Selected_de" and so on.
        languages.imgsSelectors = new[] { "en", "de", "es", "fr", "it", "pt" }.Select(code => Add<Image>("Selected_" + code, languages.transform)).ToArray();

        var instructions = Make<ScreenInstructions>(ScreenManager.ScreenType.Instructions);
        Set(instructions, "rectInstructions", Rect("Instructions", instructions.transform), "rectAbout", Rect("About", instructions.transform),
            "arrowLeft", Rect("ArrowLeft", instructions.transform), "arrowRight", Rect("ArrowRight", instructions.transform),
            "textTitle", Add<TextMeshPro>("Title", instructions.transform));

        var avatar = Make<ScreenSelectAvatar>(ScreenManager.ScreenType.SelectAvatar);
        // Builds an AvatarSetter with six item images named avatar_0 to avatar_5, or ship_0 to
        // ship_5 when ships is true, and one "Lock" image under each item in the same order.
        AvatarSetter List(string name, bool ships)
        {
            var list = Rect(name, avatar.transform).gameObject.AddComponent<AvatarSetter>();
            var items = Many<Image>(6, name + "Item", list.transform);
            for (int n = 0; n < items.Length; n++) items[n].sprite = new Sprite((ships ? "ship_" : "avatar_") + n);
            return Set(list, "isShips", ships, "imgItems", items, "imgLocks", items.Select(i => Add<Image>("Lock", i.transform)).ToArray());
        }
        // The price text is made as a child of this coin image.
        var coin = Add<Image>("Coin", avatar.transform);
        Set(avatar, "avatars", List("Avatars", false), "ships", List("Ships", true),
            "imgSelected", Add<Image>("Selected", avatar.transform), "selectedCoin", coin,
            "selectedPrice", Add<TextMeshPro>("Price", coin.transform), "totalCoinsCount", Add<TextMeshPro>("Coins", avatar.transform),
            "textTitle", Add<TextMeshPro>("Title", avatar.transform), "rectBuyBtn", Rect("Buy", avatar.transform));

        var loading = Make<ScreenLoading>(ScreenManager.ScreenType.Loading);
        // The loading screen's text is a TextMeshProUGUI, while the other screens use TextMeshPro.
        Set(loading, "text", Add<TextMeshProUGUI>("Text", loading.transform));

        // Holds the seven screens in the order made above, from Splash to Loading.
        Set(manager, "screens", new Screen[] { splashScreen, main, selection, languages, instructions, avatar, loading });
    }

    /// <summary>A progress bar's fill, its width set by the scripts.</summary>
    static RectTransform Bar(string name, Transform parent)
    {
        var bar = Add<Image>(name, parent).rectTransform;
        // Zero width and height 40, so a bar shows nothing until a script widens it.
        bar.sizeDelta = new Vector2(0, 40);
        return bar;
    }
}
