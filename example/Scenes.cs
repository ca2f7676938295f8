using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TELVEREN.Foundation;
using TELVEREN.Game;
using TELVEREN.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene and prefab files hold, built in code and registered with the engine: the ball
/// prefabs, the island scenes, the main menu and one scene per level.
/// </summary>
public static class Scenes
{
    public const float FrameLength = 0.05f;

    static readonly Dictionary<string, float> islandLengths = new Dictionary<string, float> {
        { "Island1", 20 }, { "Island2", 25 }, { "Island3", 15 } };
    static readonly Dictionary<int, string[]> levelIslands = new Dictionary<int, string[]> {
        { 1, new[] { "Island1", "Island2" } }, { 2, new[] { "Island3", "Island1", "Island2" } } };
    static bool registered;

    /// <summary>The big coins of the level scene built last.</summary>
    public static readonly List<CollectBigCoin> BigCoins = new List<CollectBigCoin>();

    /// <summary>Where the level scene built last ends.</summary>
    public static float EndZ { get; private set; }

    public static void Register()
    {
        if (registered)
            return;
        registered = true;
        foreach (KeyValuePair<string, object> ball in ConfigManager.I.GetConfig("Balls"))
            Host.RegisterPrefab("Balls/" + ((Dbase)ball.Value).QueryString("prefab"), BuildBall());
        foreach (var island in islandLengths)
            Host.RegisterScene(island.Key, () => BuildIsland(island.Value));
        Host.RegisterScene("MainMenu", BuildMainMenu);
        foreach (string level in ConfigManager.I.GetConfig("GameLevels").Keys)
            Host.RegisterScene("Level" + level, () => BuildLevel(int.Parse(level)));
    }

    /// <summary>Runs frames for the given time; a big coin that the ball reaches gets OnTriggerEnter, as the physics would send it.</summary>
    public static void Play(float seconds)
    {
        for (int frame = (int)System.Math.Round(seconds / FrameLength); frame > 0; --frame)
        {
            Host.Frame(FrameLength);
            foreach (var coin in BigCoins.Where(c => c.gameObject.activeInHierarchy && GameLevel.Ball.position.z >= c.transform.position.z))
                coin.gameObject.SendMessage("OnTriggerEnter", GameLevel.BallCollider);
        }
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        if (parent != null)
            go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component with its serialized fields set, given as name and value pairs.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        var component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            var type = typeof(T);
            FieldInfo field = null;
            for (; field == null; type = type.BaseType)
                field = type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(component, fields[i + 1]);
        }
        return component;
    }

    static GameObject BuildBall()
    {
        var root = Make("Ball", new Vector3(0, 0.5f, 0));
        var sphere = Make("Sphere", new Vector3(0, 0.5f, 0), root.transform);
        Add<AutoRotate>(sphere, "speed", 360f, "direction", new Vector3(1, 0, 0));
        Add<ObjectScaler>(sphere);
        var buff = Make("BuffEffect", new Vector3(0, 0.5f, 0), root.transform, false);
        Add<BallProperties>(root, "ball", sphere.transform, "ballCollider", Add<SphereCollider>(sphere),
            "ballRigidbody", Add<Rigidbody>(sphere), "ballMeshRenderer", Add<MeshRenderer>(sphere),
            "buffEffect", buff, "fader", Add<FadeObjectInOut>(sphere));
        return root;
    }

    static void BuildIsland(float length)
    {
        var island = Make("Island", Vector3.zero);
        Add<IslandLength>(island, "startMarker", Make("Start", new Vector3(0, 0, -length / 2), island.transform).transform,
            "endMarker", Make("End", new Vector3(0, 0, length / 2), island.transform).transform);
    }

    static ConfirmWindow BuildConfirmWindow(Transform canvas)
    {
        var window = Make("ConfirmWindow", Vector3.zero, canvas, false);
        return Add<ConfirmWindow>(window, "message", Add<Text>(Make("Message", Vector3.zero, window.transform)));
    }

    static void BuildMainMenu()
    {
        Add<LogListener>(Make("LogListener", Vector3.zero));
        Add<LocaleLoader>(Make("LocaleLoader", Vector3.zero));
        Add<SaveData>(Make("SaveData", Vector3.zero));
        Add<ClientInit>(Make("ClientInit", Vector3.zero));
        Add<AutoReportLeaderboard>(Make("AutoReportLeaderboard", Vector3.zero));
        Add<AdStartAppHelpler>(Make("AdStartAppHelpler", Vector3.zero));
        Add<CanvasSwitcher>(Make("CanvasSwitcher", Vector3.zero), "canvasPhone", Make("CanvasPhone", Vector3.zero),
            "canvasTablet", Make("CanvasTablet", Vector3.zero));
        var menu = Make("MainMenuUI", Vector3.zero);
        Add<MainMenuUI>(menu, "confirmWindow", BuildConfirmWindow(menu.transform));
        var background = Make("Background", Vector3.zero);
        Add<ColorLerp>(background, "colors", new[] { new Color(0.2f, 0.6f, 1f), new Color(1f, 0.8f, 0.4f), new Color(0.4f, 0.2f, 0.6f) },
            "targetSprite", Add<Image>(background));
        var promo = Make("GetURL", Vector3.zero);
        var panel = Make("PromoPanel", Vector3.zero, promo.transform);
        var getURL = Add<GetURL>(promo);
        getURL.prefab_CrossPromotion = panel;
        getURL.promoPic = Add<Image>(Make("PromoPicture", Vector3.zero, panel.transform));
        getURL.promoText = Add<Text>(Make("PromoText", Vector3.zero, panel.transform));
    }

    static void BuildLevel(int levelIdx)
    {
        Add<LogListener>(Make("LogListener", Vector3.zero));
        Add<SaveData>(Make("SaveData", Vector3.zero));
        Add<InterstitialAd>(Make("InterstitialAd", Vector3.zero));

        var player = Make("Player", Vector3.zero);
        var autoMove = Add<AutoMove>(player, "speed", 6f, "direction", new Vector3(0, 0, 1));
        var horizontalMove = Add<HorizontalMove>(player, "rightDir", new Vector3(1, 0, 0), "speed", 8f);
        var verticalJump = Add<VerticalJump>(player, "autoMove", autoMove);
        var camera = Make("MainCamera", new Vector3(0, 4, -8));
        var playerControl = Add<PlayerControl>(player, "myCamera", Add<Camera>(camera), "horizontalMove", horizontalMove,
            "editorMapDist", 10f, "mobileMapDist", 10f, "editorSensitivity", 1f, "mobileSensitivity", 0.01f,
            "minEditorSens", 0.5f, "minMobileSens", 0.005f, "editorSwitchDist", 0.5f, "mobileSwitchDist", 0.5f);
        var cameraControl = Add<CameraXPosition>(camera, "cameraXRange", 2f, "minMovement", 0.05f, "moveScale", 0.5f, "moveSpeed", 5f);
        Add<MaintainDistance>(camera);

        var level = Make("GameLevel", Vector3.zero);
        Add<GameLevel>(level, "deadEffect", Make("DeadEffect", Vector3.zero, null, false).transform, "player", player.transform,
            "autoMove", autoMove, "horizontalMove", horizontalMove, "verticalJump", verticalJump, "playerControl", playerControl,
            "cameraControl", cameraControl, "cameraShake", Add<CameraShake>(camera), "audioSource", Add<AudioSource>(level),
            "soundEffect", Add<SoundEffectControl>(level));

        var sidekick = Make("Sidekick", new Vector3(1.5f, 0, -1));
        Add<SidekickControl>(sidekick, "anim", Add<Animator>(sidekick));
        Add<MaintainDistance>(sidekick);

        var canvas = Make("InGameCanvas", Vector3.zero);
        Add<InGameCanvas>(canvas, "confirmWindow", BuildConfirmWindow(canvas.transform));

        var islands = levelIslands[levelIdx].ToList();
        var loader = Add<IslandLoader>(Make("IslandLoader", Vector3.zero), "islands", islands);
        EndZ = loader.StartZ + islands.Sum(i => islandLengths[i]) - 1;
        var info = Make("LevelInfo", Vector3.zero);
        int coinCount = LevelInfo.GetConfigValue<int>(levelIdx, "big_coin_count");
        BigCoins.Clear();
        for (int i = 0; i < coinCount; ++i)
        {
            var coin = Make("BigCoin" + i, new Vector3(0, 0.5f, EndZ * (i + 1) / (coinCount + 1)), info.transform);
            Add<SphereCollider>(coin);
            BigCoins.Add(Add<CollectBigCoin>(coin));
        }
        Add<LevelInfo>(info, "levelIdx", levelIdx, "startPoint", Make("Start", Vector3.zero, info.transform).transform,
            "endPoint", Make("End", new Vector3(0, 0, EndZ), info.transform).transform, "bigCoins", BigCoins.ToArray());
    }
}
