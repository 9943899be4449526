using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Type = LevelElementData.Type;

public static partial class Scenes
{
    const float Cell = 0.85f, Ground = 2.5f, Run = Ground + 0.4f, PortalY = 5.5f;

    /// <summary>
    /// The level scene (every level name loads it): camera with ProCamera2D, CameraController and
    /// the level UI; LevelController with PracticeModeController; LevelData with its pools and a
    /// short level; CanvasManager with pause and result screens; the dialogs; lighting, ground
    /// chunks, AudioController, CommonScript and MyLevelChanger. The level, x in cells of 0.85:
    /// start 0, checkpoint 12, coin 18, spike 30, coin 38, ground platform 46, fly platform 60,
    /// cube to rocket 68 (ceiling at y 9 over 66..92), checkpoint 72, a spike hanging from the
    /// ceiling down to y 7.6 at 82 (hit only by a rocket held up), rocket to cube 88, negative
    /// gravity 98 (ceiling at y 6.5 over 94..120, coin 106), normal gravity 114, end 130; ground
    /// top at y 2.5. The cube runs 10 cells a second from x 0: a tap 2.6 to 2.8 s after the start
    /// clears the spike, and the level is then run to the end without input.
    /// </summary>
    static void Level()
    {
        Go("CommonScript").AddComponent<CommonScript>();

        var cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 6, -10);
        var camera = cam.AddComponent<Camera>();
        cam.AddComponent<ProCamera2D>();
        cam.AddComponent<ProCamera2DNumericBoundaries>().BottomBoundary = 1;
        var cameraController = cam.AddComponent<CameraController>();

        var controller = Go("LevelController").AddComponent<LevelController>();
        Set(controller.gameObject.AddComponent<PracticeModeController>(), "timeBetweenCheckpoins", 2f, "imgCheckPoin", Add<tk2dSprite>("PracticeMarker").gameObject);
        var levelData = Go("LevelData").AddComponent<LevelData>();
        var end = EndObject();
        var ui = GameUI(cam.transform, controller);

        // Static tiles: the ground, the rocket's ceiling, the flipped-gravity ceiling and a spike.
        var tiles = Go("TileMap");
        levelData.tileMap = tiles.AddComponent<tk2dTileMap>();
        void Block(string name, string layer, float x0, float x1, float bottom, float h)
        {
            var go = Go(name, tiles.transform, (x0 + x1) / 2, bottom + h / 2);
            go.layer = LayerMask.NameToLayer(layer);
            Box(go, x1 - x0, h);
            go.AddComponent<tk2dSprite>();
        }
        Block("Ground", "tiles", -20, 130, Ground - 1, 1);
        Block("Spike", "obstacles", 30 * Cell - 0.3f, 30 * Cell + 0.3f, Ground, 0.7f);
        Block("RocketCeiling", "tiles", 66 * Cell, 92 * Cell, 9, 1);
        Block("HangingSpike", "obstacles", 82 * Cell - 0.3f, 82 * Cell + 0.3f, 7.6f, 1.4f);
        Block("Ceiling", "tiles", 94 * Cell, 120 * Cell, 6.5f, 1);

        // Pools, all off until LevelData places them.
        var coins = Pool<Coin>(3, "Coin", "coin", go => { Trigger(go, 0.6f, 0.6f); go.AddComponent<tk2dSprite>(); go.AddComponent<tk2dSpriteAnimator>(); });
        var portals = Pool<Portal>(4, "Portal", "portal", go => Trigger(go, 0.6f, 7f));
        foreach (var p in portals)
            Set(p, "sprBg", Add<tk2dSprite>("Bg", p.transform), "sprAnim", Add<tk2dSpriteAnimator>("Anim", p.transform), "part", Add<ParticleSystem>("Particles", p.transform));
        var grounds = Pool<PlatformGround>(1, "PlatformGround", null, go => { go.layer = LayerMask.NameToLayer("platform"); Trigger(go, 0.8f, 0.4f); });
        Set(grounds[0], "sprImageCircle", Off(Add<tk2dSprite>("Circle", grounds[0].transform).gameObject).GetComponent<tk2dSprite>());
        var flies = Pool<PlatformFly>(1, "PlatformFly", null, go => { go.layer = LayerMask.NameToLayer("platformFly"); Trigger(go, 0.5f, 0.5f); });
        Set(flies[0], "sprImageSmall", Add<tk2dSprite>("Small", flies[0].transform), "sprImageBig", Add<tk2dSprite>("Big", flies[0].transform),
            "sprJump", Add<tk2dSprite>("Jump", flies[0].transform));

        LevelElementData El(Type type, int x, float y, int coin = 0)
            => new LevelElementData { type = type, x = x, y = (int)System.Math.Round(y / Cell), pos = new Vector3(x * Cell, y, 0), coinIndex = coin };
        levelData.elements = new List<LevelElementData>
        {
            El(Type.Checkpoint, 12, Run), El(Type.Coin, 18, Run, 0), El(Type.Coin, 38, Run, 1),
            El(Type.PlatformGround, 46, Ground), El(Type.PlatformFly, 60, Ground + 1.8f),
            El(Type.PortalCubeToRocket, 68, PortalY), El(Type.Checkpoint, 72, Run), El(Type.PortalRocketToCube, 88, PortalY),
            El(Type.PortalNegativeGravity, 98, PortalY), El(Type.Coin, 106, 6.5f - 0.4f, 2), El(Type.PortalNormalGravity, 114, PortalY),
        };
        levelData.playerPositon = new Vector2(0, Run);
        levelData.playerX = 0;
        levelData.end = end;
        end.pos = new Vector2(130, 0);
        Set(levelData, "poolPlFly", flies.ToList(), "poolPlGround", grounds.ToList(), "poolCoins", coins.ToList(),
            "poolEqDecors", new List<EqualizerDecor>(), "poolCheckPoint", new List<CheckPoint>(), "poolPortal", portals.ToList());

        var lighting = Go("Lighting").AddComponent<LightingController>();
        lighting.background = Add<LightingBackground>("Background", lighting.transform, 0, 6);
        lighting.background.gameObject.AddComponent<tk2dSprite>();

        var ground = Go("GroundControl").AddComponent<GroundControl>();
        Set(ground, "chunks", Enumerable.Range(0, 5).Select(n => Add<tk2dSprite>("Chunk" + n, ground.transform, -10.2f + 5.1f * n, Ground - 0.5f).transform).ToList(),
            "mainCam", camera);

        Go("AudioController").AddComponent<AudioController>().soundButton = new AudioClip("button");

        var changer = Go("LevelChanger").AddComponent<MyLevelChanger>();
        changer.canvas = Rect("LevelChangerCanvas", null).gameObject;
        changer.pauseMenu = Rect("PauseMenu", changer.canvas.transform).gameObject;

        controller.endController = end;
        controller.uiController = ui;
        controller.cameraController = cameraController;
        controller.levelData = levelData;
        controller.lightsController = lighting;
        controller.ground = ground;
        controller.trackPositions = new List<Vector3>();
        controller.trackDistance = new List<float>();
        controller.trackRotation = new List<Quaternion>();
        CanvasManagerObject();
    }

    /// <summary>count objects with a T and tag, each made by setup; they start off.</summary>
    static T[] Pool<T>(int count, string name, string tag, System.Action<GameObject> setup) where T : Component
    {
        var parent = Go(name + "s").transform;
        return Enumerable.Range(0, count).Select(n =>
        {
            var go = Go(name + n, parent);
            if (tag != null) go.tag = tag;
            setup(go);
            return go.AddComponent<T>();
        }).ToArray();
    }

    /// <summary>The end: a tall "end" trigger with its lights (the second one cyan), rays and circles.</summary>
    static EndController EndObject()
    {
        var go = Go("End", null, 130 * Cell, 6);
        go.tag = "end";
        Trigger(go, 1, 8);
        var light2 = Add<tk2dSprite>("Light2", go.transform);
        light2.color = Color.cyan;
        return Set(go.AddComponent<EndController>(), "sprLight", Add<tk2dSprite>("Light", go.transform), "sprLight2", light2,
            "sprRays", Many<tk2dSprite>(4, "Ray", Go("Rays", go.transform).transform), "sprCircles", Many<tk2dSprite>(3, "Circle", Go("Circles", go.transform).transform));
    }

    /// <summary>
    /// The level UI: attempt and new-best texts, progress bar, black overlay and practice buttons
    /// in front of the camera; the dialog canvas (off) with DialogPause, DialogWin and their backdrop.
    /// </summary>
    static GameUIController GameUI(Transform cam, LevelController controller)
    {
        var gameUi = Go("GameUI", cam);
        gameUi.transform.localPosition = new Vector3(0, 0, 10);
        var bar = Go("ProgressBar", Go("Top", gameUi.transform, 0, 4.5f).transform);
        var overlay = Add<tk2dSprite>("Overlay", gameUi.transform);
        overlay.color = Color.black;
        var practice = Go("PracticeMode", gameUi.transform);
        Add<tk2dSprite>("AddButton", practice.transform, 7, -3.5f);
        Add<tk2dSprite>("RemoveButton", practice.transform, 5.5f, -3.5f);

        var canvas = Off(Rect("DialogCanvas", null).gameObject).transform;
        var backdrop = Off(Add<Image>("BlackBg", canvas).gameObject).GetComponent<Image>();
        backdrop.color = Color.black;
        T Dialog<T>(string name) where T : Dialog
        {
            var dialog = Off(Rect(name, canvas).gameObject).AddComponent<T>();
            return Set(dialog, "rect", (RectTransform)dialog.transform, "hidePos", new Vector2(0, 1000), "imgBlackBg", backdrop, "controller", controller);
        }
        var pause = Dialog<DialogPause>("DialogPause");
        Set(pause, "objCrossPractice", Add<Image>("CrossPractice", pause.transform).gameObject,
            "progressNormal", Bar("BarNormal", pause.transform), "progressPractice", Bar("BarPractice", pause.transform),
            "textProgressNormal", Add<TextMeshPro>("TextNormal", pause.transform), "textProgressPractice", Add<TextMeshPro>("TextPractice", pause.transform),
            "sprsChecks", new[] { new Sprite("check_on"), new Sprite("check_off") },
            "imgSound", Add<Image>("Sound", pause.transform), "imgMusic", Add<Image>("Music", pause.transform));
        var win = Dialog<DialogWin>("DialogWin");
        Set(win, "textDesc", Add<TextMeshPro>("Desc", win.transform), "imgStars", Many<Image>(3, "Coin", win.transform),
            "sprStars", new[] { new Sprite("coin_empty"), new Sprite("coin_full") });

        return Set(gameUi.AddComponent<GameUIController>(), "dialogPause", pause, "dialogWin", win,
            "textAttempt", Add<TextMeshPro>("Attempt", gameUi.transform), "textNewBestScore", Add<TextMeshPro>("NewBest", gameUi.transform),
            "rectProgressBar", Add<tk2dClippedSprite>("Fill", bar.transform), "rectProgressBarObject", bar.transform,
            "imageBlackOverlay", overlay, "practiceMode", practice.transform, "canvas", canvas.gameObject);
    }

    /// <summary>CanvasManager's screen UI: black backdrop, hint hands, pause and result screens with bars and stars, all off.</summary>
    static void CanvasManagerObject()
    {
        var canvas = Rect("Canvas", null);
        var m = canvas.gameObject.AddComponent<CanvasManager>();
        m.black = Off(Add<Image>("Black", canvas).gameObject);
        m.hand = Off(Add<Image>("Hand", canvas).gameObject);
        m.hand2 = Off(Add<Image>("Hand2", canvas).gameObject);
        var pause = Off(Rect("Pause", canvas).gameObject).transform;
        m.pauseMenu = pause.gameObject;
        m.pause = Add<Text>("Title", pause);
        m.pauseProgresBarPanel = Bar("Bar", pause).gameObject;
        m.pauseStars = Many<Image>(2, "Star", pause).Select(s => Off(s.gameObject)).ToArray();
        var result = Off(Rect("Result", canvas).gameObject).transform;
        m.resultScreen = result.gameObject;
        m.result = Add<Text>("Title", result);
        m.resultScreenProgresBarPanel = Bar("Bar", result).gameObject;
        m.resultScreenStars = Many<Image>(3, "Star", result).Select(s => Off(s.gameObject)).ToArray();
    }
}
