// The start: the engine's part for the main menu. It sets the build list, builds the objects the
// main-menu scene holds, runs the frame loop, and plays the player's input from the command line:
//   dotnet run --project example -- <nickname> [level] [locale]
// e.g. dotnet run --project example -- Deniz Water_Missions tr
// Saved data (PlayerPrefs, the Firestore file, scene-load logs) goes to UNITY_PERSISTENT_DATA_PATH,
// else to example-data/ in the current folder.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Returns 2 when the level argument names no LevelType member, otherwise 0 after the chosen
    /// level's scene has been opened. The arguments are positional, so a locale can only be given
    /// after a level.
    /// </summary>
    static int Main(string[] args)
    {
        string nickname = args.Length > 0 ? args[0] : "Player";
        // The level must match a LevelType member name exactly in case, such as Energy_Revolution;
        // with no argument the first member, Water_Missions, is used.
        string level = args.Length > 1 ? args[1] : nameof(LevelType.Water_Missions);
        if (!Enum.TryParse(level, out LevelType levelType))
        {
            Console.Error.WriteLine("Unknown level " + level + "; one of: " + string.Join(", ", Enum.GetNames(typeof(LevelType))));
            return 2;
        }

        LocalizationSettings.LoadTables(Path.Combine(AppContext.BaseDirectory, "StringTables.json"));
        Engine.Reset(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "example-data");
        string[] scenes = { "MainMenu", "MainScene", "EnergyScene", "SchoolScene", "Recycle Warriors" };
        SceneManager.BuildList = scenes;
        // Each scene of the build list gets a builder that only logs its name. The foreach
        // variable is fresh on every pass, so each lambda logs its own scene and not the last one.
        foreach (var scene in scenes) SceneManager.RegisterBuilder(scene, () => Debug.Log("[host] scene " + scene + " is open"));

        var menu = BuildMainMenu(levelType);
        // Frames run before the panels are read, so the components' first frame callbacks have had
        // their turn.
        Engine.Run(1f);
        Debug.Log("[host] splash shown, login panel active: " + menu.Login.activeSelf + ", intro active: " + menu.Intro.activeSelf);
        // The optional third argument is handed as it stands to LanguageManager as the locale to
        // switch to.
        if (args.Length > 2) menu.Language.ChangeLocale(args[2]);

        // The player types the nickname and presses Enter (the input action's performed callback), then Apply.
        menu.Input.text = nickname;
        menu.Listener.GetInput(new InputAction.CallbackContext(InputActionPhase.Performed));
        // One frame lets the listener's reaction to Enter show before the warning text is logged.
        Engine.Frame();
        Debug.Log("[host] warning: " + menu.WarningText.text);
        menu.Apply.onClick.Invoke();
        // Waits at most 5 seconds for Apply to lead to the intro panel.
        Engine.RunUntil(() => menu.Intro.activeSelf, 5f);
        Debug.Log("[host] nickname kept: " + NickNameHolder.Instance.NickName + ", intro active: " + menu.Intro.activeSelf);

        // The splash ends; then the level button of the chosen type.
        Engine.Run(8f);
        Debug.Log("[host] splash over, black image alpha: " + menu.Black.canvasRenderer.GetAlpha());
        // The index of a button is its LevelType value, because the buttons were stored by
        // (int)type when they were built.
        menu.LevelButtons[(int)levelType].onClick.Invoke();
        // Waits at most 30 seconds for the level button to leave the main menu.
        Engine.RunUntil(() => SceneManager.GetActiveScene().name != "MainMenu", 30f);
        Engine.Run(1f);
        Debug.Log("[host] active scene: " + SceneManager.GetActiveScene().name);
        return 0;
    }

    class MainMenu
    {
        public GameObject Login, Intro;
        public TMP_InputField Input;
        public TextMeshProUGUI WarningText;
        public LoginInputListener Listener;
        public LanguageManager Language;
        public Button Apply;
        public Image Black;
        public Button[] LevelButtons;
    }

    /// <summary>
    /// The object is switched off while the component is added and its fields are set by name. As a
    /// result, Awake and OnEnable only see the filled fields once the old active state comes back.
    /// An object that was inactive stays inactive, so its component does not wake until the object
    /// is shown.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        bool active = go.activeSelf;
        go.SetActive(false);
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(c, field, value);
        go.SetActive(active);
        return c;
    }

    /// <summary>
    /// Passing false to SetParent keeps the new RectTransform's local values instead of keeping its
    /// world position.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The persistent services are built first, then the intro, login and splash objects in the
    /// order their references are needed. For example, the listener needs the intro panel, so the
    /// intro comes before the login.
    /// </summary>
    static MainMenu BuildMainMenu(LevelType chosen)
    {
        var m = new MainMenu();
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;

        // Services kept across scenes.
        Add<NickNameHolder>(new GameObject("NickNameHolder"), ("totalTime", ScriptableObject.CreateInstance<TimeHolderISO>()));
        Add<SceneLoadManager>(new GameObject("SceneLoadManager"));
        var levelData = ScriptableObject.CreateInstance<LevelCommunication>();
        Add<LevelCommunitionHolder>(new GameObject("LevelCommunitionHolder"), ("LevelDataHolder", levelData));
        var reset = Add<MissionResetTool>(new GameObject("MissionResetTool"), ("time", ScriptableObject.CreateInstance<TimeHolderISO>()));
        Add<MainMenuButtonController>(new GameObject("MainMenuButtonController"), ("reset", reset),
            ("WaterSceneName", "MainScene"), ("EnergySceneName", "EnergyScene"), ("ColorsOfLifeSceneName", "SchoolScene"));
        m.Language = Add<LanguageManager>(new GameObject("LanguageManager"));
        var messagePanel = Ui("InteractMessage", canvas);
        Add<TextMeshProUGUI>(Ui("Text", messagePanel.transform));
        Add<UIController>(new GameObject("UIController"), ("interactMessagePanel", messagePanel));

        // Intro with the level buttons.
        m.Intro = Ui("Intro", canvas, false);
        // The array has one slot per LevelType member, five here, filled in enum order below.
        m.LevelButtons = new Button[Enum.GetValues(typeof(LevelType)).Length];
        foreach (LevelType type in Enum.GetValues(typeof(LevelType)))
        {
            // Each button object is named after its level type and also carries a
            // ButtonLevelTypeSender for that type.
            var go = Ui(type.ToString(), m.Intro.transform);
            m.LevelButtons[(int)type] = Add<Button>(go);
            Add<ButtonLevelTypeSender>(go, ("levelType", type));
        }

        // Login with its confirmation panel.
        m.Login = Ui("Login", canvas, false);
        m.Input = Add<TMP_InputField>(Ui("NicknameInput", m.Login.transform));
        // The warning panel starts hidden; Apply and Cancel sit inside it.
        var warning = Ui("Warning", m.Login.transform, false);
        var warningTextObject = Ui("WarningText", warning.transform);
        m.WarningText = Add<TextMeshProUGUI>(warningTextObject);
        var title = new TitleData { Title = new LocalizedString("MainMenu", "NicknameWarning"), TargetPointer = "pointer" };
        var titleSetter = Add<LocalizationTitleSetter>(warningTextObject, ("Titles", new[] { title }));
        m.Apply = Add<Button>(Ui("Apply", warning.transform));
        var cancel = Add<Button>(Ui("Cancel", warning.transform));
        // The listener sits on the inactive Login object, so it only wakes when the login panel is
        // shown.
        m.Listener = Add<LoginInputListener>(m.Login, ("inputField", m.Input), ("IntroScene", m.Intro), ("titleSetter", titleSetter),
            ("WarningArea", warning), ("WarningText", m.WarningText), ("ApplyButton", m.Apply), ("CancelButton", cancel));
        Add<OpenSelection>(new GameObject("OpenSelection"), ("LoginPanel", m.Login), ("IntroPanel", m.Intro));

        // Splash over everything.
        m.Black = Add<Image>(Ui("Black", canvas));
        // Black is the canvas's last UI child, so it draws over the other panels.
        Add<SplashController>(new GameObject("Splash"), ("blackImage", m.Black), ("IntroScreen", Ui("IntroScreen", canvas)));
        return m;
    }
}
