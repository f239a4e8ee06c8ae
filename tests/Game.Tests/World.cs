using System;
using System.IO;
using System.Text.Json.Nodes;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the tests: each starts on an empty world with its own persistent-data folder.</summary>
public abstract class World
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>The string tables the game ships (src/StringTables.json) plus a Test table for quest texts.</summary>
    static World()
    {
        var tables = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StringTables.json")));
        foreach (var locale in tables.AsObject())
            locale.Value["Test"] = JsonNode.Parse("{\"Title\":\"{0} title\",\"Description\":\"{0} description\"}");
        string path = Path.Combine(Path.GetTempPath(), "game-tests-tables.json");
        File.WriteAllText(path, tables.ToJsonString());
        LocalizationSettings.LoadTables(path);
    }

    protected World()
    {
        Debug.Quiet = true;
        Engine.Reset(DataPath);
    }

    /// <summary>A new object with the given component, its serialized fields set before Awake as a scene file would.</summary>
    protected static T Make<T>(string name = null, Transform parent = null, params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(c, field, value);
        go.SetActive(true);
        return c;
    }

    static GameObject prefabs;

    /// <summary>An object with the component to be cloned by the game (a prefab): active itself, kept under an inactive holder.</summary>
    protected static T Prefab<T>(string name = null) where T : Component
    {
        if (prefabs == null) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
        var go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(prefabs.transform, false);
        return go.AddComponent<T>();
    }

    protected static void Frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Frame(); }

    /// <summary>Presses the key for one frame and releases it in the next.</summary>
    protected static void Key(KeyCode key)
    {
        Input.Press(key); Engine.Frame();
        Input.Release(key); Engine.Frame();
    }

    protected static bool Logged(string text) => Debug.Logs.Exists(l => l.message.Contains(text));

    /// <summary>A quest whose texts come from the Test table.</summary>
    protected static QuestISO Quest(string name)
    {
        var q = ScriptableObject.CreateInstance<QuestISO>();
        q.name = name;
        foreach (var field in new[] { "localizedQuestTitle", "localizedInfoTitle" })
            Engine.Set(q, field, new LocalizedString("Test", "Title") { Arguments = new object[] { name } });
        foreach (var field in new[] { "localizedQuestDescription", "localizedInfoDescription" })
            Engine.Set(q, field, new LocalizedString("Test", "Description") { Arguments = new object[] { name } });
        return q;
    }

    /// <summary>What every play scene holds: the player, GameManager, score effects, quest panels and giver, guide, messages.</summary>
    protected class PlayScene
    {
        public Transform Player, QuestArea, InfoArea, Guide;
        public TextMeshProUGUI ScoreText, Message;
        public GameManager Game;
        public QuestGiver Giver;
    }

    protected static PlayScene Play(params QuestISO[] quests)
    {
        var s = new PlayScene();
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        s.Player = new GameObject("Player") { tag = "Player" }.transform;
        s.ScoreText = Make<TextMeshProUGUI>("Score", canvas.transform);
        var effect = Prefab<TextMeshProUGUI>("ScoreEffect");
        Make<FloatingScoreManager>("Score Effects", null, ("canvasRect", canvas.transform), ("scoreEffectPrefab", effect), ("scoreText", s.ScoreText));
        s.Game = Make<GameManager>("GameManager", null, ("Player", s.Player));

        var panel = Prefab<QuestCanvasUIHolder>("QuestPanel");
        panel.QuestHeader = Make<TextMeshProUGUI>("Header", panel.transform);
        panel.QuestDescription = Make<TextMeshProUGUI>("Description", panel.transform);
        panel.Animator = panel.gameObject.AddComponent<Animator>();
        s.QuestArea = new GameObject("Quests").transform;
        s.InfoArea = new GameObject("Infos").transform;
        Make<QuestManager>("QuestManager", null, ("QuestPanelPrefab", panel), ("QuestArea", s.QuestArea), ("InfoArea", s.InfoArea));
        s.Giver = Make<QuestGiver>("QuestGiver", null, ("Quests", quests));

        s.Guide = new GameObject("Guide").transform;
        Make<PathController>("PathController", null, ("Guide", s.Guide.gameObject));
        var messagePanel = new GameObject("MessagePanel");
        s.Message = Make<TextMeshProUGUI>("Text", messagePanel.transform);
        Make<UIController>("UIController", null, ("interactMessagePanel", messagePanel));
        Make<NickNameHolder>("NickNameHolder", null, ("totalTime", ScriptableObject.CreateInstance<TimeHolderISO>()));
        return s;
    }
}
