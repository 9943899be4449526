using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// "Prefabs/Player": PlayerController over its two forms, PlayerCube (child 0, whose child 0 is
    /// its image) and PlayerRocket (its image's child 1 is the rider sprite), and the shadow.
    /// </summary>
    static GameObject PlayerPrefab()
    {
        var root = Go("Player");
        var cube = Form<PlayerCube>("PlayerCube", root.transform, 4f);
        var rocket = Form<PlayerRocket>("PlayerRocket", root.transform, 2.5f);
        Set(cube, "particlesRun", Add<ParticleSystem>("ParticlesRun", cube.transform, 0, -0.4f),
            "particlesRunNegative", Add<ParticleSystem>("ParticlesRunNegative", cube.transform, 0, -0.4f),
            "groundCheck", new[] { Go("GroundCheck0", cube.transform, -0.3f, -0.38f).transform, Go("GroundCheck1", cube.transform, 0.3f, -0.5f).transform },
            "jumpHeight", 12f);
        var image = rocket.Image.transform;
        Add<tk2dSprite>("Flame", image, -0.5f, 0);
        Set(rocket, "playerImage", Add<tk2dSprite>("Rider", image, 0.08f, 0.3f), "tapSpeed", 5f);
        Set(root.AddComponent<PlayerController>(), "plCube", cube, "plRocket", rocket,
            "startPlayerType", PlayerController.PlayerType.Cube, "sprShadowDecor", Add<tk2dSprite>("Shadow", root.transform, 0, -0.4f).gameObject);
        return root;
    }

    /// <summary>One player form: a body under gravityScale, a 0.4 collider, its image, death effects and front check.</summary>
    static T Form<T>(string name, Transform parent, float gravityScale) where T : Player
    {
        var go = Go(name, parent);
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = gravityScale;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        go.AddComponent<CircleCollider2D>().radius = 0.4f;
        var player = go.AddComponent<T>();
        var image = Add<tk2dSprite>("Image", go.transform);
        player.imageRotation = image.transform;
        return Set(player, "image", image, "imageDead", Add<tk2dSprite>("ImageDead", go.transform),
            "particlesDead", Add<ParticleSystem>("ParticlesDead", go.transform),
            "frontCheck", Go("FrontCheck", go.transform, 0.45f, 0), "frontCheckSize", new Vector2(0.1f, 0.5f), "speed", 8.5f);
    }

    /// <summary>"Prefabs/target": a follower, its sprite on the root and three children (rider, rocket parts).</summary>
    static GameObject TargetPrefab()
    {
        var root = Add<tk2dSprite>("target");
        foreach (var part in new[] { "Rider", "Window", "Flame" }) Add<tk2dSprite>(part, root.transform);
        return root.gameObject;
    }

    /// <summary>"Prefabs/CheckPoint": the level's checkpoint pool, children named "CheckPoint" with tall triggers.</summary>
    static GameObject CheckPointPrefab()
    {
        var root = Go("CheckPoints");
        for (int n = 0; n < 2; n++)
        {
            var cp = Go("CheckPoint", root.transform);
            Trigger(cp, 0.5f, 4f, 1.5f);
            Set(cp.AddComponent<CheckPoint>(), "sprAntena", Add<tk2dSprite>("Antena", cp.transform, 0, 1));
        }
        return root;
    }

    /// <summary>"Prefabs/AudioManager": the named sounds (2 the result star, 7 the level end) and the level music.</summary>
    static GameObject AudioManagerPrefab()
    {
        var manager = Go("AudioManager").AddComponent<AudioManager>();
        Sounds[] List(bool loop, params string[] names) => names.Select(n => new Sounds { name = n, clip = new AudioClip(n), volume = 1, pitch = 1, loop = loop }).ToArray();
        manager.sounds = List(false, "button_sound", "whoosh", "result_star", "crash", "zapinanie_checkpointu",
            "swoosh_prep_levelov", "vyber_skinu_hologram2", "level_end", "odmietnutie", "pouzitie_hviezdiciek");
        manager.music = List(true, "level_music");
        return manager.gameObject;
    }

    /// <summary>A trigger box of w by h, its centre dy above the object.</summary>
    static BoxCollider2D Trigger(GameObject go, float w, float h, float dy = 0)
    {
        var box = Box(go, w, h);
        box.isTrigger = true;
        box.offset = new Vector2(0, dy);
        return box;
    }

    static BoxCollider2D Box(GameObject go, float w, float h)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }
}
