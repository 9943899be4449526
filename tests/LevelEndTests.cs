/*
 * Plays the testLevel scene to its end, to death, or through the pause, practice and level-changer
 * menus, and checks what each path saves and which scene it loads. Movement goes through the Level
 * helpers, which run frames until the player's x reaches a mark. Scene loads are read from
 * play.Log lines such as "scene: 1dup". Saved values are read back from PlayerPrefs, from
 * DataController.PlayerData, or from a new Play given the old Prefs.
 */
using UnityEngine;
using Xunit;

public class LevelEndTests
{
    [Fact]
    public void ClaimedCoinsAreSavedAtTheEndAndNoLongerShown()
    {
        var play = new Play("testLevel");
        // By x 16 coin 0 is picked up: it leaves the Coins list, and its id 18 is held in
        // LevelController.claimedCoins.
        Level.To(play, 16);
        Assert.DoesNotContain("Coin0", play.Run("show Coins/"));
        Assert.Equal(new[] { 18 }, LevelController.claimedCoins);
        // A hit sends the player back before the coin, which is placed again and claimed again.
        Level.To(play, 24.7f);
        // 1.2 s after the hit the player is back at the checkpoint, and coin 0 stands again at x
        // 15.3.
        Assert.Contains("Coin0 pos=(15.3", play.Run("wait 1.2", "show Coins/"));
        play.Run("tap");
        Level.To(play, 16);
        Assert.DoesNotContain("Coin0", play.Run("show Coins/"));
        // Picking the coin up a second time leaves one 18 in the list, not two.
        Assert.Equal(new[] { 18 }, LevelController.claimedCoins);
        // Reaching x 109.5 ends the level, and all three coins are then counted in PlayerData.
        Level.PastSpikeTo(play, 109.5f);
        Assert.Equal(3, DataController.PlayerData.GetCoinsCount());

        var again = new Play("testLevel", play.Prefs);
        // A fresh start of the level with the saved Prefs places none of the three claimed coins.
        Assert.DoesNotContain("Coins/Coin", again.Run("wait 0.5", "show Coins/"));
        Assert.Equal(3, DataController.PlayerData.GetClaimedCoinsAtLevel(1));
    }

    [Fact]
    public void DeathSavesTheBestProgressShownInPauseAndLevelSelection()
    {
        var play = new Play("testLevel");
        LevelController.noStop = true;
        Level.UntilDeath(play);
        // The run to death logs "new Best", and the pause dialog then shows that best as 22% while
        // practice stays at 0%.
        Assert.Contains("new Best", play.Log);
        var pause = play.Run("wait 2.5", "click LevelController.OnPausePressed", "wait 0.4", "show DialogPause");
        Assert.Contains("text=\"Normal mode: 22%\"", pause);
        Assert.Contains("text=\"Practice mode: 0%\"", pause);
        // Leaving through the pause dialog loads the menu scene, whose level selection shows the
        // same 22%, so the value was saved and was not only held by the level.
        var menu = play.Run("click DialogPause.OnMenuPressed", "wait 0.5", "show LevelSelection/Text");
        Assert.Contains("scene: menu", play.Log);
        Assert.Contains("text=\"Normal mode: 22%\"", menu);
    }

    [Fact]
    public void EndPlaysAnimationThenResultScreenAndWinDialog()
    {
        var play = new Play("testLevel");
        Level.PastSpikeTo(play, 109.5f);
        // The level_end sound starts within 0.1 s of reaching the end.
        Assert.Contains("audio=level_end", play.Run("wait 0.1", "show AudioManager"));
        // 1.5 s after the end the cube is gone. The end animation shows Light2 faded in with its
        // rays, and Light2's colour is (0, 1, 1).
        var end = play.Run("wait 1.4", "show");
        Assert.DoesNotContain("PlayerCube", end);
        Assert.True(Level.Alpha(end, "End/Light2") > 0);
        Assert.Contains("End/Rays/Ray0", end);
        var light2 = Level.Find("Light2").GetComponent<tk2dSprite>().color;
        Assert.Equal((0f, 1f, 1f), (light2.r, light2.g, light2.b));

        // 4.5 s later the result screen shows three stars with their sound, one attempt, one jump
        // and three full coins. The run has also saved levelStars0 as 3 and level 1's normal
        // progress as 100.
        var shown = play.Run("wait 4.5", "show Result/", "show DialogWin/", "show AudioManager");
        Assert.Contains("Result/Star2", shown);
        Assert.Contains("audio=result_star", shown);
        Assert.Contains("text=\"Attempts: 1\\nJumps: 1\"", shown);
        Assert.Equal(3, Level.Count(shown, "sprite=coin_full alpha=1"));
        Assert.Equal(3, PlayerPrefs.GetInt("levelStars0"));
        Assert.Equal(100, DataController.PlayerData.GetLevelData(1).progressNormal);

        // The win dialog's Retry restarts the run in this scene, with the result screen gone.
        var retry = play.Run("click DialogWin.OnRetryPressed", "wait 1", "show Canvas/", "show Attempt");
        Assert.DoesNotContain("Canvas/Black", retry);
        Assert.DoesNotContain("Canvas/Result", retry);
        Assert.Contains("text=\"Attempt 1\"", retry);
        // The retried run starts at attempt 1 near x 0, at the first checkpoint and as a cube, as
        // a fresh start would.
        Assert.InRange(Level.X, 0, 10);
        var level = Play.Find<LevelController>();
        Assert.Same(level.firstActiveCheckPoint, level.activeCheckPoint);
        Assert.Equal(PlayerController.PlayerType.Cube, Play.Find<PlayerController>().checkPointPlayerType);
        Level.PastSpikeTo(play, 109.5f);
        // A second finish followed by the win dialog's Menu button loads the New Menu scene.
        play.Run("wait 6", "click DialogWin.OnMenuPressed", "wait 0.1");
        Assert.Contains("scene: New Menu", play.Log);
    }

    [Fact]
    public void NextLevelLoadsTheNextLevelOrTheMenuAfterTheLast()
    {
        var play = new Play("testLevel");
        // From testLevel, NextLevel loads scene 1dup and saves 1 as currentLevel.
        play.Run("wait 0.1", "click CanvasManager.NextLevel", "wait 0.1");
        Assert.Contains("scene: 1dup", play.Log);
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));

        play = new Play("testLevel");
        // With currentSelectedLevel at 23, NextLevel loads New Menu instead, and the log must show
        // no exception.
        PlayerPrefs.SetInt("currentSelectedLevel", 23);
        play.Run("wait 0.1", "click CanvasManager.NextLevel", "wait 0.1");
        Assert.Contains("scene: New Menu", play.Log);
        Assert.DoesNotContain("Exception", play.Log);
    }

    [Fact]
    public void EscapePausesWithBarAndStarsThenQuits()
    {
        var play = new Play("testLevel");
        Level.PastSpikeTo(play, 26);
        // Escape past the spike pauses the game.
        play.Run("key Escape");
        float x = Level.X;
        var shown = play.Run("wait 2", "show Canvas/");
        // After 2 s the time scale is still 0 and the player has not moved.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(x, Level.X);
        Assert.Contains("Canvas/Pause/Title pos=(0, 0, 0) text=\"Pause\"", shown);
        // Only one star has been earned by x 26, so Star0 shows and Star1 does not.
        Assert.Contains("Pause/Star0", shown);
        Assert.DoesNotContain("Pause/Star1", shown);
        // At x 26 the pause progress bar's width lies between 200 and 225.
        Assert.InRange(Play.Find<CanvasManager>().pauseProgresBarPanel.GetComponent<RectTransform>().sizeDelta.x, 200, 225);
        // A second Escape while paused asks the engine to quit.
        play.Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void BackgroundPausesOnceAndRetryAndLoadMenuLoadScenes()
    {
        var play = new Play("testLevel");
        // Two background events before one foreground still leave a single pause screen up.
        play.Run("wait 0.5", "background", "background", "foreground", "wait 0.5");
        Assert.Contains("Canvas/Pause", play.Run("show Canvas/Pause"));
        Assert.Equal(0, Time.timeScale);
        // Retry loads scene 0dup and puts the time scale back to 1, and no pause screen shows in
        // the new scene.
        play.Run("click CanvasManager.Retry", "wait 0.1");
        Assert.Contains("scene: 0dup", play.Log);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("Canvas/Pause", play.Run("show Canvas/Pause"));
        play.Run("click CanvasManager.LoadMenu", "wait 0.1");
        Assert.Contains("scene: New Menu", play.Log);
    }

    [Fact]
    public void PauseDialogStopsPlayTogglesSavedSettingsAndResumes()
    {
        var play = new Play("testLevel");
        play.Run("wait 0.5", "click LevelController.OnPausePressed");
        float x = Level.X;
        // Both toggles turn off and show check_off, and the AudioController plays the button
        // sound.
        var shown = play.Run("wait 0.5", "click DialogPause.OnSoundsPressed", "click DialogPause.OnMusicPressed", "show");
        // Compared to one decimal, the player stays put while the dialog is open.
        Assert.Equal(x, Level.X, 1);
        Assert.Contains("DialogPause/Sound pos=(0, 0, 0) sprite=check_off", shown);
        Assert.Contains("DialogPause/Music pos=(0, 0, 0) sprite=check_off", shown);
        Assert.Contains("AudioController pos=(0, 0, 0) audio=button", shown);
        // Play hides the dialog, and the player moves on more than 3 units in 1 s.
        Assert.DoesNotContain("DialogPause", play.Run("click DialogPause.OnPlayPressed", "wait 1", "show DialogPause"));
        Assert.True(Level.X > x + 3);

        // A new game with the same Prefs reads both settings as off.
        new Play("testLevel", play.Prefs);
        Assert.False(DataController.PlayerData.IsSounds());
        Assert.False(DataController.PlayerData.IsMusic());
    }

    [Fact]
    public void PracticeDeathReturnsToTheLastPointInItsForm()
    {
        var play = new Play("testLevel");
        // Practice is turned on from the pause dialog, which brings up the practice buttons.
        play.Run("wait 0.1", "click LevelController.OnPausePressed", "click DialogPause.OnPracticePressed", "wait 1");
        Assert.True(LevelController.isPracticeMode);
        Assert.Contains("GameUI/PracticeMode/AddButton", play.Run("show PracticeMode"));
        Level.PastSpikeTo(play, 62);
        var practice = Play.Find<PracticeModeController>();
        var marker = Level.Find("PracticeMarker").transform;
        var timed = practice.GetLastCheckpoint();
        // By x 62 a point has been placed on its own, at the marker's position.
        Assert.Equal(timed.position, marker.position);
        // The add button stores a point at the player, here in rocket form and at most 0.3 behind
        // x.
        play.Run("click PracticeModeController.OnAddButtonClicked");
        Assert.Equal(PlayerController.PlayerType.Rocket, practice.GetLastCheckpoint().type);
        Assert.InRange(Level.X - practice.GetLastCheckpoint().position.x, 0, 0.3f);

        // Holding the rocket up runs it into the hanging spike: four hits, the last point taken
        // back, then the fifth.
        var level = Play.Find<LevelController>();
        // Each 0.1 s hold climbs into the spike. Up to 100 steps run until health reaches 1, which
        // is four hits from 5.
        for (int n = 0; n < 100 && level.health > 1; n++) play.Run("hold 0.1");
        var removed = practice.GetLastCheckpoint();
        // Removing the added point makes the marker's point the last one again.
        play.Run("click PracticeModeController.OnRemoveButtonClicked");
        Assert.NotSame(removed, practice.GetLastCheckpoint());
        Assert.Equal(practice.GetLastCheckpoint().position, marker.position);
        // The fifth hit is a death, seen as health wrapping back to 5.
        Level.UntilDeath(play, "hold 0.1");
        var last = practice.GetLastCheckpoint();
        play.Run("wait 1.5");
        // After death the player first shows as a cube, so up to 60 frames are waited for the
        // rocket form of the last point.
        for (int n = 0; n < 60 && Level.Player is PlayerCube; n++) play.Run("wait 0.017");
        Assert.IsType<PlayerRocket>(Level.Player);
        // The point in use after death is a later one than the marker's, past x 62, and the player
        // restarts within 0.2 of it.
        Assert.Same(last, practice.GetLastCheckpoint());
        Assert.InRange(Level.X - last.position.x, 0, 0.2f);
        Assert.True(last.position.x > 62, "a point in the rocket's stretch");

        var pause = play.Run("click LevelController.OnPausePressed", "wait 0.4", "show DialogPause");
        // Practice deaths leave normal progress at 0%, while practice progress shows 63%.
        Assert.Contains("Normal mode: 0%", pause);
        Assert.Contains("Practice mode: 63%", pause);
        // Turning practice off hides its buttons and sends the player back near the start.
        play.Run("click DialogPause.OnPracticePressed", "wait 1");
        Assert.False(LevelController.isPracticeMode);
        Assert.DoesNotContain("PracticeMode", play.Run("show PracticeMode"));
        Assert.InRange(Level.X, 0, 8);
    }

    [Fact]
    public void LevelChangerPausesPlaysAndLoadsLevels()
    {
        var play = new Play("testLevel");
        // MyLevelChanger.Pause stops the player and shows its PauseMenu. Play then moves the
        // player more than 3 units in 0.5 s and hides the menu.
        play.Run("wait 0.2", "click MyLevelChanger.Pause");
        float x = Level.X;
        Assert.Contains("LevelChangerCanvas/PauseMenu", play.Run("wait 0.5", "show PauseMenu"));
        Assert.Equal(x, Level.X);
        play.Run("click MyLevelChanger.Play", "wait 0.5");
        Assert.True(Level.X > x + 3);
        Assert.DoesNotContain("PauseMenu", play.Run("show PauseMenu"));
        // changeLevel 5, called while paused, loads 5dup with the time scale back at 1.
        play.Run("click MyLevelChanger.Pause", "click MyLevelChanger.changeLevel 5", "wait 0.1");
        Assert.Contains("scene: 5dup", play.Log);
        Assert.Equal(1, Time.timeScale);
    }
}
