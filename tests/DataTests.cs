/*
 * Checks the saved-data rules through the menu and shop scripts. Each test plays a scene, changes
 * data by clicks or by DataController calls, then starts a new Play with the old Prefs so that
 * only what was saved carries over. Assertions read the text that show steps return, and the
 * static instances CommonScript.i and GlobalController.Instance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The saved-data rules the menus rest on, through the scripts that use them.</summary>
public class DataTests
{
    [Fact]
    public void CoinCountsOnceAndSpendingKeepsTheLevelsClaim()
    {
        var first = new Play("menu");
        // Two level ends that both found coin 2 of level 1.
        DataController.PlayerData.SetCoinAtLevel(1, 2);
        // Saving the same coin twice must count it once. Level 1 then shows one coin held, with
        // coin 0 found at alpha 1 and coin 1 still faded at 0.3.
        DataController.PlayerData.SetCoinAtLevel(1, 2);
        var play = new Play("menu", first.Prefs);
        var level = play.Run("wait 2", "click ScreenMenu.OnPlayPressed", "wait 1", "show LevelSelection/");
        Assert.Contains("Coins pos=(0, 0, 0) text=\"1\"", level);
        Assert.Contains("Level/Coin0 pos=(0, 0, 0) sprite=coin alpha=1", level);
        Assert.Contains("Level/Coin1 pos=(0, 0, 0) sprite=coin alpha=0.3", level);
        // Buying avatar 1 spends that one coin.
        play.Run("key Escape", "wait 1", "click ScreenMenu.OnAvatarPressed", "wait 1",
            "click ScreenSelectAvatar.OnItemClicked 1", "click ScreenSelectAvatar.OnBuyPressed");

        var again = new Play("menu", play.Prefs);
        var spent = again.Run("wait 2", "click ScreenMenu.OnPlayPressed", "wait 1", "show LevelSelection/");
        // The coins held drop to 0 while level 1 still marks coin 0 as found, so spending does not
        // undo a level's claim.
        Assert.Contains("Coins pos=(0, 0, 0) text=\"0\"", spent);
        Assert.Contains("Level/Coin0 pos=(0, 0, 0) sprite=coin alpha=1", spent);
    }

    [Fact]
    public void OneSkinOfEachKindIsEquipped()
    {
        var play = NewMenuTests.With(("starCounter", 10));
        play.Run("wait 1", "click NewMenuManager.Shop", "wait 0.6", "click NewMenuManager.TriggerSkinButton 1", "click NewMenuManager.BuySkin",
            "click NewMenuManager.SpawnRocketSkin", "click NewMenuManager.TriggerSkinButton 1", "click NewMenuManager.BuySkin",
            "click NewMenuManager.TriggerSkinButton 0");

        var again = new Play("New Menu", play.Prefs);
        var shop = again.Run("wait 1", "click NewMenuManager.Shop", "wait 0.6", "show Shop/");
        // Each list keeps a single 2 beside 1 for other owned skins. Player skin 1 (sprite k02x)
        // stays current after rocket skin 0 is chosen again, and the two buys used all 10 stars.
        Assert.Equal(new[] { 1, 2, 0, 0, 0, 0 }, CommonScript.i.playerSkinStatus);
        Assert.Equal(new[] { 2, 1, 0, 0, 0, 0 }, CommonScript.i.rocketSkinStatus);
        Assert.Equal(0, CommonScript.i.starCounter);
        Assert.Contains("CurrentPlayer pos=(0, 360, 0) sprite=k02x", shop);
        Assert.Contains("CurrentRocket pos=(0, 360, 0) sprite=rocket_1", shop);
    }

    [Fact]
    public void GlobalControllerKeepsTheFirstInstanceAcrossScenes()
    {
        var play = new Play("menu");
        play.Run("wait 2", "click ScreenMenu.OnPlayPressed", "wait 1", "click ScreenSelection.OnLeftPressed", "wait 0.5",
            "click ScreenSelection.OnPlayPressed", "wait 3");
        var first = GlobalController.Instance;
        // LevelController makes a second one and sets its level to 1.
        Assert.Equal(6, first.currentLevel);
        Assert.Single(Engine.Objects, g => g.GetComponent<GlobalController>() != null);
        // Back to the menu from the pause dialog: the menu's own one goes, and it opens on the levels.
        var menu = play.Run("click LevelController.OnPausePressed", "wait 0.5", "click DialogPause.OnMenuPressed", "wait 1", "show Canvas/");
        Assert.Same(first, GlobalController.Instance);
        Assert.Single(Engine.Objects, g => g.GetComponent<GlobalController>() != null);
        Assert.Contains("Canvas/LevelSelection pos=(0, 0, 0)", menu);
        Assert.DoesNotContain("Canvas/Splash ", menu);
    }
}
