/*
 * Covers the menu scene's screens by clicking handler names and reading the show output: the
 * splash and the sliding main menu, the sound and music toggles, quitting, languages, the two
 * instruction pages, level selection with loading, and buying avatars and ships. Saved state is
 * checked by starting a new Play with the previous Prefs. After does the same around direct
 * DataController calls, so the second game starts from data written outside the menu. Width reads
 * a bar's RectTransform size.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The "menu" scene's jobs: splash, main menu, languages, instructions, level selection, avatars.</summary>
public class MenuTests
{
    /// <summary>
    /// activeInHierarchy skips inactive objects that share the name, and First throws if none is
    /// active.
    /// </summary>
    static float Width(string name) => Engine.Objects.First(g => g.name == name && g.activeInHierarchy).GetComponent<RectTransform>().sizeDelta.x;

    /// <summary>A game whose saved data the level end has given: the set-up runs, then the game starts again.</summary>
    static Play After(System.Action setUp)
    {
        // setUp runs between the two games, so the second game starts from what setUp saved into
        // first.Prefs.
        var first = new Play("menu");
        setUp();
        return new Play("menu", first.Prefs);
    }

    [Fact]
    public void SplashThenMainMenuSlidesInWithMusic()
    {
        var play = new Play("menu");
        // At 0.5 s only the splash is up.
        var splash = play.Run("wait 0.5", "show Canvas/");
        Assert.Contains("Canvas/Splash pos", splash);
        Assert.DoesNotContain("MainMenu", splash);
        // The menu is shown once: it only comes in from the right, with the background.
        play.Run("wait 0.5");
        // 2000 bounds the first sample. Each of the 8 samples, taken 0.05 s apart, must be at or
        // left of the one before and not below 0, so the menu only moves in from the right.
        var last = 2000f;
        for (var i = 0; i < 8; i++)
        {
            play.Run("wait 0.05");
            var x = Play.Find<ScreenMenu>().GetComponent<RectTransform>().anchoredPosition.x;
            Assert.InRange(x, 0, last);
            last = x;
        }
        var menu = play.Run("wait 0.6", "show");
        // By 2 s the splash is gone, the menu and background rest at 0, and the menu music plays.
        Assert.DoesNotContain("Canvas/Splash pos", menu);
        Assert.Contains("Canvas/MainMenu pos=(0, 0, 0)", menu);
        Assert.Contains("Canvas/Background pos=(0, 0, 0)", menu);
        Assert.Contains("MenuAudio pos=(0, 0, 0) audio=menu_music", menu);
    }

    [Fact]
    public void SoundAndMusicTogglesAreSavedAndHeardAtOnce()
    {
        var play = new Play("menu");
        // Both toggles show off, and the music stops at once.
        var off = play.Run("wait 2", "click ScreenMenu.OnMusicClicked", "click ScreenMenu.OnSoundsClicked", "show MainMenu/", "show MenuAudio");
        Assert.Contains("Music pos=(0, 0, 0) sprite=off", off);
        Assert.Contains("Sounds pos=(0, 0, 0) sprite=off", off);
        Assert.DoesNotContain("menu_music", off);
        var again = new Play("menu", play.Prefs);
        // In a new game both stay off and nothing plays.
        var saved = again.Run("wait 2", "show MainMenu/", "show MenuAudio");
        Assert.Contains("Music pos=(0, 0, 0) sprite=off", saved);
        Assert.Contains("Sounds pos=(0, 0, 0) sprite=off", saved);
        Assert.DoesNotContain("audio=", saved);
        // Music starts at once; the click makes no sound while sounds are off.
        var on = again.Run("click ScreenMenu.OnMusicClicked", "show MenuAudio");
        Assert.Contains("audio=menu_music", on);
        Assert.DoesNotContain("button", on);
    }

    [Theory]
    [InlineData("key Escape")]
    [InlineData("click ScreenMenu.OnXPressed")]
    public void BackOnMainMenuQuits(string back)
    {
        var play = new Play("menu");
        // Escape and the X button both ask to quit from the main menu.
        play.Run("wait 2", back);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ChosenLanguageIsMarkedSavedAndAppliedAtOnce()
    {
        var play = new Play("menu");
        // English is marked until another language is chosen.
        Assert.Contains("Selected_en pos", play.Run("wait 2", "click ScreenMenu.OnLanguagesPresed", "wait 1", "show Languages/"));
        // Choosing de moves the mark at once.
        var chosen = play.Run("click ScreenLanguages.SetLanguage de", "show Languages/");
        Assert.Contains("Selected_de pos", chosen);
        Assert.DoesNotContain("Selected_en", chosen);
        Assert.Contains("Canvas/MainMenu pos=(0, 0, 0)", play.Run("key Escape", "wait 1", "show Canvas/MainMenu"));
        // Without a restart, the new language reaches the instructions title and the loading
        // screen.
        Assert.Contains("text=\"Spielanleitung\"", play.Run("click ScreenMenu.OnInstructionsPressed", "wait 1", "show Instructions/Title"));
        Assert.Contains("text=\"Wird geladen\"", play.Run("key Escape", "wait 1", "click ScreenMenu.OnPlayPressed", "wait 1",
            "click ScreenSelection.OnPlayPressed", "wait 0.45", "show Loading/"));

        var again = new Play("menu", play.Prefs);
        // A new game reads the saved language: level selection and the language list show German.
        Assert.Contains("text=\"Normaler Modus: 0 %\"", again.Run("wait 2", "click ScreenMenu.OnPlayPressed", "wait 1", "show TextNormal"));
        Assert.Contains("Selected_de pos", again.Run("key Escape", "wait 1", "click ScreenMenu.OnLanguagesPresed", "wait 1", "show Languages/"));
    }

    [Fact]
    public void InstructionArrowsSlideBetweenTwoPages()
    {
        var play = new Play("menu");
        // The first page shows How to play with only the right arrow.
        var first = play.Run("wait 2", "click ScreenMenu.OnInstructionsPressed", "wait 1", "show Instructions/");
        Assert.Contains("Instructions/Instructions pos=(0, 0, 0)", first);
        Assert.Contains("ArrowRight", first);
        Assert.DoesNotContain("About", first);
        Assert.Contains("text=\"How to play\"", first);
        // 0.1 s after the right arrow, the first page is moving left and About is coming in.
        var sliding = play.Run("click ScreenInstructions.OnRightArrowClick", "wait 0.1", "show Instructions/");
        Assert.Contains("Instructions/Instructions pos=(-", sliding);
        Assert.Contains("Instructions/About pos=(", sliding);
        // The left arrow shows at once; a click on it during the slide starts the same slide again.
        var about = play.Run("click ScreenInstructions.OnLeftArrowClick", "wait 0.4", "show Instructions/");
        // After the slide only About shows, with the left arrow alone.
        Assert.Contains("Instructions/About pos=(0, 0, 0)", about);
        Assert.DoesNotContain("Instructions/Instructions", about);
        Assert.Contains("ArrowLeft", about);
        Assert.DoesNotContain("ArrowRight", about);
        Assert.Contains("text=\"About us\"", about);
        // The left arrow slides back to the first page.
        var back = play.Run("click ScreenInstructions.OnLeftArrowClick", "wait 0.4", "show Instructions/");
        Assert.Contains("Instructions/Instructions pos=(0, 0, 0)", back);
        Assert.DoesNotContain("About", back);
        Assert.Contains("text=\"How to play\"", back);
    }

    [Fact]
    public void LevelSelectionShowsEachLevelWrapsAndPlayLoadsIt()
    {
        var play = After(() =>
        {
            // Level 6 gets one coin, 50% normal progress and 25% practice progress.
            DataController.PlayerData.SetCoinAtLevel(6, 1);
            DataController.PlayerData.SetProgressNormalAtLevel(6, 50);
            DataController.PlayerData.SetProgressPracticeAtLevel(6, 25);
        });
        var first = play.Run("wait 2", "click ScreenMenu.OnPlayPressed", "wait 1", "show LevelSelection/");
        Assert.Contains("Level/Number pos=(0, 0, 0) text=\"1\"", first);
        // Level 1 shows 0% normal progress, while the coin total of 1 comes from level 6.
        Assert.Contains("Coins pos=(0, 0, 0) text=\"1\"", first);
        Assert.Contains("text=\"Normal mode: 0%\"", first);
        // Left from level 1 wraps to level 6, shown in the Level2 slot with coin 0 found and coin
        // 1 faded.
        var six = play.Run("click ScreenSelection.OnLeftPressed", "wait 0.5", "show LevelSelection/");
        Assert.Contains("Level2/Number pos=(0, 0, 0) text=\"6\"", six);
        Assert.Contains("Level2/Coin0 pos=(0, 0, 0) sprite=coin alpha=1", six);
        Assert.Contains("Level2/Coin1 pos=(0, 0, 0) sprite=coin alpha=0.3", six);
        Assert.Contains("text=\"Normal mode: 50%\"", six);
        Assert.Contains("text=\"Practice mode: 25%\"", six);
        // Bar widths scale with progress: 318 for 50% and 159 for 25%, so a full bar is 636 wide.
        Assert.Equal(318f, Width("BarNormal"));
        Assert.Equal(159f, Width("BarPractice"));
        // Right wraps from 6 back to 1, and one more right selects level 2.
        Assert.Contains("text=\"1\"", play.Run("click ScreenSelection.OnRightPressed", "wait 0.5", "show LevelSelection/Level/Number"));
        play.Run("click ScreenSelection.OnRightPressed", "wait 0.5");

        var loading = play.Run("click ScreenSelection.OnPlayPressed", "wait 0.45", "show Loading/");
        Assert.Contains("text=\"Loading\"", loading);
        // Play stores level 2 in GlobalController.
        Assert.Equal(2, GlobalController.Instance.currentLevel);
        // A dot every 0.7 s while the level loads.
        Assert.Contains("text=\"Loading.\"", play.Run("wait 0.8", "show Loading/"));
        Assert.Contains("text=\"Loading..\"", play.Run("wait 0.7", "show Loading/"));
        // The level scene has not loaded 1.95 s after Play, but it has by 2.45 s.
        Assert.DoesNotContain("scene: testLevel", play.Log);
        play.Run("wait 0.5");
        Assert.Contains("scene: testLevel", play.Log);
    }

    [Fact]
    public void AvatarsAndShipsAreSelectedAndBoughtForOneCoin()
    {
        var play = After(() =>
        {
            // Two coins of level 1 give two coins to spend.
            DataController.PlayerData.SetCoinAtLevel(1, 0);
            DataController.PlayerData.SetCoinAtLevel(1, 1);
        });
        var shown = play.Run("wait 2", "click ScreenMenu.OnAvatarPressed", "wait 1", "show SelectAvatar/");
        // avatar_0 is current, avatar 3 is locked and 2 coins show.
        Assert.Contains("Selected pos=(0, 0, 0) sprite=avatar_0", shown);
        Assert.Contains("AvatarsItem3/Lock", shown);
        Assert.Contains("SelectAvatar/Coins pos=(0, 0, 0) text=\"2\"", shown);
        var locked = play.Run("click ScreenSelectAvatar.OnItemClicked 3", "show SelectAvatar/");
        // A locked avatar is only previewed: shifted to x -120 at alpha 0.6, with price 1 and a
        // Buy button.
        Assert.Contains("Selected pos=(-120, 0, 0) sprite=avatar_3 alpha=0.6", locked);
        Assert.Contains("Coin/Price pos=(0, 0, 0) text=\"1\"", locked);
        Assert.Contains("SelectAvatar/Buy pos", locked);
        // Buying takes one coin, unlocks and selects avatar 3, and plays the coin sound.
        var bought = play.Run("click ScreenSelectAvatar.OnBuyPressed", "show SelectAvatar/", "show MenuAudio");
        Assert.Contains("Selected pos=(0, 0, 0) sprite=avatar_3 alpha=1", bought);
        Assert.DoesNotContain("AvatarsItem3/Lock", bought);
        Assert.DoesNotContain("Buy pos", bought);
        Assert.Contains("SelectAvatar/Coins pos=(0, 0, 0) text=\"1\"", bought);
        Assert.Contains("audio=coin", bought);

        // Right switches to the ship list with ship_0 selected.
        var ships = play.Run("click ScreenSelectAvatar.OnRightPressed", "wait 0.5", "show SelectAvatar/");
        Assert.DoesNotContain("Avatars", ships);
        Assert.Contains("Ships/ShipsItem0", ships);
        Assert.Contains("Selected pos=(0, 0, 0) sprite=ship_0", ships);
        Assert.Contains("text=\"Select ship\"", ships);
        // Ship 2 takes the last coin.
        play.Run("click ScreenSelectAvatar.OnItemClicked 2", "click ScreenSelectAvatar.OnBuyPressed");
        // No coin left: only the button sound.
        var poor = play.Run("click ScreenSelectAvatar.OnItemClicked 4", "wait 1.1", "click ScreenSelectAvatar.OnBuyPressed", "show SelectAvatar/", "show MenuAudio");
        Assert.Contains("ShipsItem4/Lock", poor);
        Assert.Contains("SelectAvatar/Buy pos", poor);
        Assert.Contains("SelectAvatar/Coins pos=(0, 0, 0) text=\"0\"", poor);
        Assert.Contains("audio=button", poor);
        // An owned avatar becomes current, saved by that click alone.
        play.Run("click ScreenSelectAvatar.OnLeftPressed", "wait 0.5", "click ScreenSelectAvatar.OnItemClicked 0");

        // The new game shows avatar_0 as current with avatar 3 still owned, and ship 2 as owned
        // and current.
        var again = new Play("menu", play.Prefs);
        var avatar = again.Run("wait 2", "click ScreenMenu.OnAvatarPressed", "wait 1", "show SelectAvatar/");
        Assert.Contains("Selected pos=(0, 0, 0) sprite=avatar_0", avatar);
        Assert.DoesNotContain("AvatarsItem3/Lock", avatar);
        var ship = again.Run("click ScreenSelectAvatar.OnLeftPressed", "wait 0.5", "show SelectAvatar/");
        Assert.Contains("Selected pos=(0, 0, 0) sprite=ship_2", ship);
        Assert.DoesNotContain("ShipsItem2/Lock", ship);
    }
}
