/*
 * Builds the "New Menu" scene around a NewMenuManager: a canvas with a 1280 by 720 main panel
 * holding the level carousel and settings, a shop with six skin tiles and a buy pop-up. The
 * objects are made first, then placed in the manager's fields along with sprite lists from
 * Sprites. The pop-up starts off, and Engine.MakePrefab is given a factory that builds a
 * CommonScript object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// "New Menu": NewMenuManager with its level carousel (two holders, 24 level images, stars and
    /// progress bar), the shop with its skin tiles (highlight, image and lock children), the buy
    /// popup, the settings button and the instructions panel.
    /// </summary>
    static void NewMenu()
    {
        var m = Go("NewMenuManager").AddComponent<NewMenuManager>();
        var canvas = Rect("Canvas", null);
        var main = Rect("Main", canvas);
        // Fixes the panel at 1280 by 720, the width the two holder positions below are laid out
        // on.
        main.sizeDelta = new Vector2(1280, 720);
        var carousel = Rect("Level", main);
        // Holders stand at the carousel's centre and right positions, in screen pixels.
        var holder = Rect("Holder0", carousel, 640, 720);
        // 1920 is 640 plus the panel's 1280 width, one full panel to the right of Holder0.
        var holder1 = Rect("Holder1", carousel, 1920, 720);
        var settings = Rect("Settings", main);
        settings.gameObject.AddComponent<Animator>();
        var shop = Rect("Shop", canvas);
        var popUp = Rect("PopUp", canvas);
        var tiles = new List<GameObject>();
        // Each tile gets Highlight (with an Animator), Image and Lock children in that order; the
        // tile list becomes buyAblePlayer.
        for (int n = 0; n < 6; n++)
        {
            var tile = Rect("Skin" + n, shop);
            Add<Image>("Highlight", tile).gameObject.AddComponent<Animator>();
            Add<Image>("Image", tile);
            Add<Image>("Lock", tile).sprite = new Sprite("lock");
            tiles.Add(tile.gameObject);
        }
        m.starCountTextMain = Add<Text>("StarCount", main);
        m.level = carousel.gameObject;
        // Both holders get a LevelName text, but the image, stars and progress bar sit only under
        // Holder0.
        m.levelNameText = Add<Text>("LevelName", holder);
        m.levelNameText1 = Add<Text>("LevelName", holder1);
        m.levelHolder = new[] { holder.gameObject, holder1.gameObject };
        m.levelImageHolder = Add<Image>("LevelImage", holder);
        m.levelImage = Sprites(24, n => "level_" + n);
        m.stars = Many<Image>(3, "Star", holder).Select(s => s.gameObject).ToArray();
        m.levelProgressPanel = Bar("Progress", holder).gameObject;
        m.settingsButton = settings.gameObject;
        m.musicMute = Add<Image>("MusicMute", settings).gameObject;
        m.soundMute = Add<Image>("SoundMute", settings).gameObject;
        m.main = main.gameObject;
        m.instructions = Rect("Instructions", canvas).gameObject;
        m.shop = shop.gameObject;
        m.starCountText = Add<Text>("StarCount", shop);
        m.playerShopObject = Go("PlayerTab", shop, ui: true);
        m.rocketShopObject = Go("RocketTab", shop, ui: true);
        // Each shop tab gets its own "Selected" image child.
        Add<Image>("Selected", m.playerShopObject.transform);
        Add<Image>("Selected", m.rocketShopObject.transform);
        m.currentPlayerSkin = Add<Image>("CurrentPlayer", shop);
        m.currentRocketSkin = Add<Image>("CurrentRocket", shop);
        m.buyAblePlayer = tiles;
        m.playerSkins = Sprites(6, n => "k0" + (n + 1) + "x");
        m.rocketSkins = Sprites(6, n => "rocket_" + (n + 1));
        m.popUp = Off(popUp.gameObject);
        m.skinPrice = Add<Text>("Price", popUp);
        m.skinImage = Add<Image>("Skin", popUp);
        // The plain frame comes first, the selected frame second.
        m.highlight = new[] { new Sprite("frame"), new Sprite("frame_selected") };
        // Passes a factory rather than a built object, so the CommonScript object is made by
        // MakePrefab.
        m.prefabCommon = Engine.MakePrefab(() => Go("CommonScript").AddComponent<CommonScript>().gameObject);
    }
}
