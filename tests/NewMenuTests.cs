/*
 * Tests the "New Menu" scene through Play: each test loads the scene on its own prefs file, drives
 * it with host commands ("wait", "click", "show", "key") and checks the printed object lines,
 * component state and the log. A second Play on the same Prefs path is a restart, so each test
 * ends by checking what survived. Menu is re-evaluated on every access, so after a restart it
 * finds the newly loaded manager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The "New Menu" scene's jobs: level carousel, skin shop, settings.</summary>
public class NewMenuTests
{
    static NewMenuManager Menu => Play.Find<NewMenuManager>();

    /// <summary>The "New Menu" started again on saved data that holds these PlayerPrefs ints.</summary>
    internal static Play With(params (string key, int value)[] saved)
    {
        // The first Play creates the prefs file and the keys are written through PlayerPrefs while
        // it is current; the second Play reopens that file, so the scene starts with the values
        // already saved.
        var first = new Play("New Menu");
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        return new Play("New Menu", first.Prefs);
    }

    [Fact]
    public void CarouselShowsEachLevelWrapsSavesAndPlays()
    {
        // Index 23 is the 24th level, the one a single left step from Level 1 reaches.
        var play = With(("levelStars23", 2), ("levelProgress23", 5000));
        var first = play.Run("wait 1", "show Holder0/");
        Assert.Contains("Holder0/LevelName pos=(640, 720, 0) text=\"Level 1\"", first);
        // Level 1 has no saved stars, so no star objects are shown.
        Assert.DoesNotContain("Star", first);
        // One left click from Level 1 wraps round to the last level; 2.2 seconds lets the slide
        // finish.
        var last = play.Run("click NewMenuManager.LeftButton", "wait 2.2", "show Holder0/");
        Assert.Contains("Holder0/LevelName pos=(640, 720, 0) text=\"Level 24\"", last);
        Assert.Contains("sprite=level_23", last);
        Assert.Contains("Holder0/Star1 pos", last);
        Assert.DoesNotContain("Star2", last);
        // A saved progress of 5000 gives a panel width of 265, checked to one decimal place.
        Assert.Equal(265f, Menu.levelProgressPanel.GetComponent<RectTransform>().sizeDelta.x, 1);
        // A right click from Level 24 wraps forward to Level 1.
        Assert.Contains("text=\"Level 1\"", play.Run("click NewMenuManager.RightButton", "wait 1.1", "show Holder0/LevelName"));
        // Stepping back to Level 24 is what gets saved for the restart below.
        play.Run("click NewMenuManager.LeftButton", "wait 1.1");

        var again = new Play("New Menu", play.Prefs);
        Assert.Contains("text=\"Level 24\"", again.Run("wait 1", "show Holder0/LevelName"));
        // Called directly rather than through a click command, so the button sound can be checked
        // right away.
        Menu.Play();
        Assert.True(AudioManager.instance.sounds.First(s => s.name == "button_sound").source.isPlaying);
        again.Run("wait 0.1");
        // Playing from the saved carousel position loads the scene for index 23 and stores that
        // zero-based index as currentLevel.
        Assert.Contains("scene: 23dup", again.Log);
        Assert.Equal(23, PlayerPrefs.GetInt("currentLevel"));
    }

    [Fact]
    public void ShopBuysWhatTheStarsCoverEquipsOneAndBlinksTheRest()
    {
        // Five stars are enough for skin 1 but not for skin 2.
        var play = With(("starCounter", 5));
        // The 0.6 second wait lets the shop panel slide into view.
        var open = play.Run("wait 1", "click NewMenuManager.Shop", "wait 0.6", "show Canvas/");
        Assert.Contains("Canvas/Shop pos=(0, 360, 0)", open);
        Assert.Contains("Shop/StarCount pos=(0, 360, 0) text=\"5\"", open);
        Assert.Contains("CurrentPlayer pos=(0, 360, 0) sprite=k01x", open);
        Assert.Contains("Skin1/Lock", open);
        // Skin 2 costs 10: the tile blinks and no popup opens.
        play.Run("click NewMenuManager.TriggerSkinButton 2");
        Assert.True(Menu.buyAblePlayer[2].transform.GetChild(0).GetComponent<Animator>().GetBool("canBlink"));
        Assert.DoesNotContain("PopUp", play.Run("show PopUp"));
        // Skin 1 costs exactly the 5 stars.
        Assert.Contains("Price pos=(0, 0, 0) text=\"Buy for 5 stars\"", play.Run("click NewMenuManager.TriggerSkinButton 1", "show PopUp"));
        // Buying spends all five stars, updates both star counters, unlocks skin 1 and equips it.
        var bought = play.Run("click NewMenuManager.BuySkin", "show Canvas/");
        Assert.DoesNotContain("PopUp", bought);
        Assert.Contains("Shop/StarCount pos=(0, 360, 0) text=\"0\"", bought);
        Assert.Contains("Main/StarCount pos=(0, 720, 0) text=\"0\"", bought);
        Assert.Contains("Skin1/Highlight pos=(0, 360, 0) sprite=frame_selected", bought);
        Assert.Contains("Skin0/Highlight pos=(0, 360, 0) sprite=frame alpha", bought);
        Assert.DoesNotContain("Skin1/Lock", bought);
        Assert.Contains("CurrentPlayer pos=(0, 360, 0) sprite=k02x", bought);
        // Clicking owned skin 0 moves the selected frame and the player sprite back to it.
        var equipped = play.Run("click NewMenuManager.TriggerSkinButton 0", "show Shop/");
        Assert.Contains("Skin0/Highlight pos=(0, 360, 0) sprite=frame_selected", equipped);
        Assert.Contains("Skin1/Highlight pos=(0, 360, 0) sprite=frame alpha", equipped);
        Assert.Contains("CurrentPlayer pos=(0, 360, 0) sprite=k01x", equipped);
        Assert.Contains("Canvas/Main pos=(0, 0, 0)", play.Run("click NewMenuManager.Shop", "wait 0.6", "show Canvas/Main"));

        var again = new Play("New Menu", play.Prefs);
        Assert.Contains("text=\"0\"", again.Run("wait 1", "show Main/StarCount"));
        // After the restart, skin 0 (last equipped) is 2, bought skin 1 is 1 and the rest are 0.
        Assert.Equal(new[] { 2, 1, 0, 0, 0, 0 }, CommonScript.i.playerSkinStatus);
    }

    [Fact]
    public void SettingsMuteAndAreSavedPanelsSlideAndEscapeQuits()
    {
        var play = new Play("New Menu");
        var muted = play.Run("wait 1", "click NewMenuManager.ToggleMusic", "click NewMenuManager.ToggleSounds", "show Settings/");
        Assert.Contains("MusicMute pos", muted);
        Assert.Contains("SoundMute pos", muted);
        Assert.All(AudioManager.instance.music.Concat(AudioManager.instance.sounds), s => Assert.True(s.source.mute));
        // Fetched once; each ToggleSettings flips its "show" bool.
        var settings = Menu.settingsButton.GetComponent<Animator>();
        play.Run("click NewMenuManager.ToggleSettings");
        Assert.True(settings.GetBool("show"));
        play.Run("click NewMenuManager.ToggleSettings");
        Assert.False(settings.GetBool("show"));
        // Info slides Instructions down to the centre and pushes Main below the screen.
        var info = play.Run("click NewMenuManager.ToggleInfo", "wait 0.6", "show Canvas/");
        Assert.Contains("Canvas/Instructions pos=(0, 0, 0)", info);
        Assert.Contains("Canvas/Main pos=(0, -720, 0)", info);
        Assert.Contains("Canvas/Instructions pos=(0, 720, 0)", play.Run("click NewMenuManager.ToggleInfo", "wait 0.6", "show Canvas/Instructions"));
        play.Run("click NewMenuManager.ChangeNoStop");
        // noStop is static and each Play resets it to false, so this holds only for the current
        // run.
        Assert.True(LevelController.noStop);

        // The saved state applies to the next AudioManager.
        var again = new Play("New Menu", play.Prefs);
        Assert.Contains("SoundMute pos", again.Run("wait 1", "show Settings/"));
        // After the restart both saved mutes apply to the new AudioManager's sources.
        Assert.All(AudioManager.instance.music, s => Assert.True(s.source.mute));
        again.Run("click NewMenuManager.ToggleMusic");
        // Music and sounds are muted separately: unmuting music leaves the sounds muted.
        Assert.All(AudioManager.instance.music, s => Assert.False(s.source.mute));
        Assert.All(AudioManager.instance.sounds, s => Assert.True(s.source.mute));
        // Escape requests a quit and logs the farewell message.
        again.Run("key Escape");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("Thanks for playing", again.Log);
    }
}
