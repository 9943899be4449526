/*
 * Drives the testLevel scene by the player's x and checks the run: the start, the cube's jumps and
 * bounces, stars, portals that change form and gravity, and hits and death. Level holds helpers
 * shared with LevelEndTests. Each helper reads the current player through PlayerController and
 * advances time in "wait 0.017" steps, bounded by a step count so that a player who never gets
 * there ends the loop. Alpha, Count and Find read the text that show steps return, or the engine's
 * object list.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Plays the level scene by the player's x (its layout is in host/LevelScene.cs).</summary>
static class Level
{
    public static Player Player => Play.Find<PlayerController>().CurrentPlayerObject;
    /// <summary>
    /// With no player X is -1, below any target, so To keeps running frames until a player exists
    /// again.
    /// </summary>
    public static float X => Player == null ? -1 : Player.transform.position.x;

    /// <summary>Runs frames until the player reaches x (20 s at most).</summary>
    public static void To(Play play, float x)
    {
        // 1200 frames of 0.017 s come to about 20.4 s; the bound ends the loop if the player never
        // reaches x.
        for (int n = 0; n < 1200 && X < x; n++) play.Run("wait 0.017");
    }

    /// <summary>Taps over the first spike at 22.8, then runs frames until the player reaches x.</summary>
    public static void PastSpikeTo(Play play, float x)
    {
        // Tapping at the moment 22.8 is reached clears the spike; without the tap the player is
        // hit there.
        To(play, 22.8f);
        play.Run("tap");
        To(play, x);
    }

    /// <summary>Runs frames for the seconds given; returns the player's highest y.</summary>
    public static float Peak(Play play, float seconds)
    {
        float top = Player.transform.position.y;
        // The frame count is seconds × 60, so 0.3 s runs 18 frames, and y is read after each
        // frame.
        for (int n = 0; n < seconds * 60; n++) { play.Run("wait 0.017"); top = System.Math.Max(top, Player.transform.position.y); }
        return top;
    }

    /// <summary>Runs frames until health wraps back to 5: the player died (hurt before).</summary>
    public static void UntilDeath(Play play, string step = "wait 0.1")
    {
        var level = Play.Find<LevelController>();
        // If health is already below 5, hurt starts true and the loop ends at the next wrap to 5.
        // Otherwise a drop must come first, for example 5, 4, 3, 2, 1, then 5. At most 300 steps
        // run.
        bool hurt = level.health < 5;
        for (int n = 0; n < 300 && !(hurt && level.health == 5); n++) { play.Run(step); hurt |= level.health < 5; }
    }

    public static float Alpha(string shown, string path)
        => float.Parse(Regex.Match(shown, Regex.Escape(path) + " .*alpha=([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

    /// <summary>
    /// First throws if no object has that name.
    /// </summary>
    public static GameObject Find(string name) => Engine.Objects.First(g => g.name == name);

    /// <summary>
    /// The text is escaped so that it is counted literally, and the counted matches do not overlap.
    /// </summary>
    public static int Count(string shown, string text) => Regex.Matches(shown, Regex.Escape(text)).Count;
}

public class LevelPlayTests
{
    [Fact]
    public void StartFadesInOnPlayerFollowersAttemptAndBar()
    {
        var play = new Play("testLevel");
        var first = play.Run("wait 0.1", "show");
        // At 0.1 s the start overlay is partly faded, the player stands at (0, 2.9), four
        // followers exist, the music plays and no portal is placed yet.
        Assert.InRange(Level.Alpha(first, "GameUI/Overlay"), 0.3f, 0.9f);
        Assert.Contains("\nPlayer(Clone) pos=(0, 2.9, 0)", first);
        Assert.Equal(4, Level.Count(first, "\ntarget(Clone) pos"));
        Assert.Contains("audio=level_music", first);
        Assert.Contains("Coins/Coin1 pos=(32.3", first);
        Assert.DoesNotContain("Portals/Portal", first);
        // The progress bar starts at y 12.5 and has slid down to 10 by 2.2 s.
        Assert.Matches(@"Top/ProgressBar pos=\(\S+ 12.5,", first);
        var shown = play.Run("wait 0.3", "show GameUI");
        Assert.Contains("text=\"Attempt 1\"", shown);
        // By 0.4 s the overlay is gone and the attempt text is up.
        Assert.DoesNotContain("Overlay", shown);
        Assert.Matches(@"Top/ProgressBar pos=\(\S+ 10, 0\)", play.Run("wait 1.8", "show ProgressBar"));
    }

    [Fact]
    public void CubeJumpsBouncesAndEarnsStarsAsItRuns()
    {
        var play = new Play("testLevel");
        Level.To(play, 22.8f);
        play.Run("tap");
        // The jump height is the peak over 0.7 s minus the start height 2.9. It is read in two
        // parts so that the cube's air state and turn can be checked in between.
        float jump = Level.Peak(play, 0.3f);
        var cube = Play.Find<PlayerCube>();
        Assert.False(cube.isGrounded);
        Assert.NotEqual(0, cube.Image.transform.eulerAngles.z);
        jump = System.Math.Max(jump, Level.Peak(play, 0.4f)) - 2.9f;
        Level.To(play, 36);
        // It landed turned about 200 degrees and settles on the nearest face.
        Assert.Equal(180, cube.Image.transform.eulerAngles.z, 1);
        var behind = Engine.Objects.Where(g => g.name == "target(Clone)").Select(g => Level.X - g.transform.position.x);
        // The followers trail at steps of 1.5: they stand 1.5, 3, 4.5 and 6 units behind the
        // player.
        Assert.Equal(new[] { 1.5f, 3, 4.5f, 6 }, behind.Select(d => (float)System.Math.Round(d, 1)));
        Assert.InRange(Camera.main.transform.position.x, Level.X - 1, Level.X + 1);
        // Chunks have been placed ahead of the player, and the camera keeps within 1 unit of x.
        Assert.True(Engine.Objects.Where(g => g.name.StartsWith("Chunk")).Max(g => g.transform.position.x) > Level.X);
        Assert.InRange(Play.Find<tk2dClippedSprite>().ClipRect.width, 0.32f, 0.34f);
        // One star is saved by x 36.
        Assert.Equal(1, PlayerPrefs.GetInt("levelStars0"));

        // The ground platform sends the cube more than 1.5 times as high as the plain jump.
        Assert.True(Level.Peak(play, 1.2f) - 2.9f > 1.5f * jump, "ground platform bounce");
        Level.To(play, 49.3f);
        play.Run("tap", "wait 0.15", "tap");
        // Tapping on the fly platform lifts the cube more than one unit above the plain jump.
        Assert.True(Level.Peak(play, 0.6f) - 2.9f > jump + 1, "fly platform jump");
        Assert.Equal(2, Play.Find<PlayerController>().GetJumps());
        Level.To(play, 66.5f);
        play.Run("wait 0.05");
        // Passing x 66.5 saves a second star, both for the level and in starCounter.
        Assert.Equal(2, PlayerPrefs.GetInt("levelStars0"));
        Assert.Equal(2, PlayerPrefs.GetInt("starCounter"));
        Assert.InRange(PlayerPrefs.GetInt("levelProgress0"), 6000, 6200);
    }

    [Fact]
    public void PortalsSwitchFormAndGravityOfPlayerAndFollowers()
    {
        var play = new Play("testLevel");
        // By x 60 the player is a rocket, so no cube exists.
        Level.PastSpikeTo(play, 60);
        var rocket = Play.Find<PlayerRocket>();
        Assert.Null(Play.Find<PlayerCube>());
        // Holding for 0.4 s climbs above y 5, with the image tilted 20 to 35 degrees.
        play.Run("hold 0.4");
        Assert.True(rocket.transform.position.y > 5, "climbs while held");
        Assert.InRange(rocket.Image.transform.eulerAngles.z, 20, 35);
        Level.To(play, 64);
        // All four followers take the rocket's sprite.
        Assert.Equal(4, Level.Count(play.Run("show target"), "sprite=rocket_1"));

        Level.To(play, 81);
        // By x 81 the player is a cube again, and so are its followers.
        Assert.Null(Play.Find<PlayerRocket>());
        Assert.Equal(4, Level.Count(play.Run("show target"), ") sprite=k01x"));
        Level.To(play, 90);
        // By x 90 gravity is upside down and the cube runs at y 6.1, turned 180 degrees. By 101 it
        // is back at 2.9 with gravity pointing down.
        Assert.Equal(6.1f, Level.Player.transform.position.y, 1);
        Assert.Equal(180, Level.Player.transform.eulerAngles.z, 1);
        Assert.True(Physics2D.gravity.y > 0);
        Level.To(play, 101);
        Assert.Equal(2.9f, Level.Player.transform.position.y, 1);
        Assert.True(Physics2D.gravity.y < 0);
    }

    [Fact]
    public void HitsReturnToTheCheckpointAndDeathRestartsTheLevel()
    {
        var play = new Play("testLevel");
        Level.To(play, 10.6f);
        // Passing x 10.6 lights the checkpoint at 10.2 and plays its sound.
        Assert.Contains("Antena pos=(10.2, 3.9, 0) sprite=#34", play.Run("show Antena"));
        Assert.Contains("zapinanie_checkpointu", play.Run("show AudioManager"));
        Level.To(play, 24.7f);
        var level = Play.Find<LevelController>();
        play.Run("wait 0.1");
        // The spike hit takes health from 5 to 4 and plays the crash sound.
        Assert.Equal(4, level.health);
        Assert.Contains("audio=crash", play.Run("show AudioManager"));
        // About 1.15 s later the player is back at 10.2 with one follower fewer, and the
        // checkpoint sound does not play again.
        play.Run("wait 1.05");
        Assert.Equal(10.2f, Level.X, 1);
        Assert.Equal(3, Level.Count(play.Run("show target"), "target(Clone) pos"));
        Assert.DoesNotContain("zapinanie", play.Run("show AudioManager"));
        // The hand hint waits for a tap, and the player stays at 10.2 until the tap sets it
        // running.
        Assert.Contains("Canvas/Hand", play.Run("wait 1.5", "show Canvas/Hand"));
        Assert.Equal(10.2f, Level.X, 1);
        play.Run("tap", "wait 0.3");
        Assert.True(Level.X > 12);

        LevelController.noStop = true;
        // UntilDeath keeps the player hitting the spike until health wraps back to 5.
        Level.UntilDeath(play);
        var dying = play.Run("wait 0.3", "show PlayerCube/Image");
        // On death, ImageDead replaces the cube's Image.
        Assert.Contains("ImageDead", dying);
        Assert.DoesNotContain("PlayerCube/Image ", dying);
        // The die animation ends its fade before the black overlay comes in.
        Assert.DoesNotContain("Overlay", play.Run("wait 1.1", "show Overlay"));
        // The restart counts attempt 2, starts near x 0 and brings back all four followers.
        var again = play.Run("wait 1", "show GameUI/Attempt");
        Assert.Contains("text=\"Attempt 2\"", again);
        Assert.InRange(Level.X, 0, 8);
        Assert.Equal(4, Level.Count(play.Run("show target"), "target(Clone) pos"));
    }
}
