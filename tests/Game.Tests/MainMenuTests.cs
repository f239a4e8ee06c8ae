/*
 * Drives the main-menu flow through the test world: the splash fade and the first panel choice,
 * nickname entry and its Firestore record, the level and restart buttons, and the saved language.
 * Each fact builds its own objects with Make and the private builders. It then steps frames or
 * simulated seconds through Engine and asserts on active flags, texts, PlayerPrefs and the
 * Firestore data under DataPath. Holder is made before any frame runs, so NickNameHolder.Instance
 * exists for the selection and the login listener to read. Menu sets the build list before any
 * load, so MainMenu is the scene the level tests start from.
 */
using System.IO;
using Firebase.Firestore;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : World
{
    /// <summary>
    /// Gives the holder a fresh TimeHolderISO as totalTime; the J2 tests read
    /// NickNameHolder.Instance.NickName back, and the quiz test in RecycleWarriorsTests compares
    /// its stored finish time with this asset's Time.
    /// </summary>
    static NickNameHolder Holder() => Make<NickNameHolder>("NickNameHolder", null, ("totalTime", ScriptableObject.CreateInstance<TimeHolderISO>()));

    /// <summary>A text under an inactive panel with a title setter showing the given MainMenu entry, as the scene holds it.</summary>
    static (GameObject panel, TextMeshProUGUI text, LocalizationTitleSetter title) Titled(string entry)
    {
        var panel = new GameObject(entry + "Panel");
        // The panel starts inactive; J5 activates it and only then reads the localized text, so
        // the setter is checked when its panel is enabled.
        panel.SetActive(false);
        var text = Make<TextMeshProUGUI>(entry, panel.transform);
        var title = text.gameObject.AddComponent<LocalizationTitleSetter>();
        // A single title entry whose pointer argument the login listener fills, giving "Your
        // nickname will be Ada. Do you confirm?" in J2.
        Engine.Set(title, "Titles", new[] { new TitleData { Title = new LocalizedString("MainMenu", entry), TargetPointer = "pointer" } });
        return (panel, text, title);
    }

    [Fact]
    public void J1_splash_fades_hides_the_intro_and_the_login_shows_without_a_nickname()
    {
        var intro = new GameObject("IntroScreen");
        var black = Make<Image>("Black");
        // The splash fades this black image and toggles IntroScreen; the alpha check below shows
        // it starts fully black.
        Make<SplashController>("Splash", null, ("blackImage", black), ("IntroScreen", intro));
        Holder();
        GameObject login = new GameObject("Login"), introPanel = new GameObject("Intro"), later = new GameObject("Later");
        later.SetActive(false);
        Make<OpenSelection>("Selection", null, ("LoginPanel", login), ("IntroPanel", introPanel));
        // Later starts inactive; the checks after Frames(3) and Frames(1) show the opener turns it
        // on one frame after the panels are chosen.
        Make<SceneObjectOpener>("Opener", null, ("LoadableObjects", new[] { later }));

        Assert.Equal(1f, black.canvasRenderer.GetAlpha());
        Frames(3);
        Assert.True(login.activeSelf);
        Assert.False(introPanel.activeSelf);
        Assert.False(later.activeSelf);
        Frames(1);
        Assert.True(later.activeSelf);

        // The four frames already stepped are taken off at 1/60 s each, so this check lands 1.5 s
        // after start, when the black has faded out and the intro is up.
        Engine.Run(1.5f - 4 / 60f);
        Assert.Equal(0f, black.canvasRenderer.GetAlpha(), 3);
        Assert.True(intro.activeSelf);
        // After 4 s more the black is back to full and blocks raycasts while the intro is switched
        // off; after 4 s beyond that it is clear again and lets clicks through.
        Engine.Run(4f);
        Assert.Equal(1f, black.canvasRenderer.GetAlpha(), 3);
        Assert.False(intro.activeSelf);
        Assert.True(black.raycastTarget);
        Engine.Run(4f);
        Assert.Equal(0f, black.canvasRenderer.GetAlpha(), 3);
        Assert.False(black.raycastTarget);
    }

    [Fact]
    public void J1_a_kept_nickname_opens_the_intro_instead_of_the_login()
    {
        // A nickname already in the holder makes OpenSelection skip the login panel on its first
        // frame.
        Holder().SetNickName("Ada");
        GameObject login = new GameObject("Login"), introPanel = new GameObject("Intro");
        introPanel.SetActive(false);
        Make<OpenSelection>("Selection", null, ("LoginPanel", login), ("IntroPanel", introPanel));
        Frames(1);
        Assert.False(login.activeSelf);
        Assert.True(introPanel.activeSelf);
    }

    /// <summary>
    /// Bundles the login scene's parts, so the J2 tests can type into the field, submit and click
    /// against them.
    /// </summary>
    class Login { public LoginInputListener Listener; public TMP_InputField Field; public GameObject Intro, Warning; public TextMeshProUGUI Text; public Button Apply, Cancel; }

    static Login LoginScene()
    {
        Holder();
        var s = new Login { Field = Make<TMP_InputField>("Input"), Intro = new GameObject("Intro"), Apply = Make<Button>("Apply"), Cancel = Make<Button>("Cancel") };
        s.Intro.SetActive(false);
        // The warning panel comes inactive from Titled; the listener shows it only on an accepted
        // submit.
        var (warning, text, title) = Titled("NicknameWarning");
        (s.Warning, s.Text) = (warning, text);
        s.Listener = Make<LoginInputListener>("Login", null, ("inputField", s.Field), ("IntroScene", s.Intro), ("titleSetter", title),
            ("WarningArea", s.Warning), ("WarningText", s.Text), ("ApplyButton", s.Apply), ("CancelButton", s.Cancel));
        return s;
    }

    /// <summary>
    /// Path of the Firestore data file under DataPath; the second J2 test checks that a cancelled
    /// entry never creates it.
    /// </summary>
    string Store => Path.Combine(DataPath, "firestore.json");

    [Fact]
    public void J2_nickname_confirmed_is_written_to_firestore_kept_and_the_intro_shown()
    {
        var s = LoginScene();
        // Apply is disabled on the first frame and enabled on the second; the early submit in the
        // next test shows input is refused before then.
        Frames(1);
        Assert.False(s.Apply.interactable);
        Frames(1);
        Assert.True(s.Apply.interactable);

        s.Field.text = "Ada";
        // Only the Performed phase submits, and the warning text takes the typed name through its
        // pointer argument.
        s.Listener.GetInput(new InputAction.CallbackContext(InputActionPhase.Performed));
        Assert.True(s.Warning.activeSelf);
        Assert.Equal("Your nickname will be Ada. Do you confirm?", s.Text.text);
        // Two frames let the write and the panel switch finish before the checks.
        s.Apply.onClick.Invoke();
        Frames(2);

        Assert.Equal("Ada", NickNameHolder.Instance.NickName);
        Assert.False(s.Listener.gameObject.activeSelf);
        Assert.False(s.Warning.activeSelf);
        Assert.True(s.Intro.activeSelf);

        // Reading after a reset over the same DataPath checks the record as it was stored in that
        // folder.
        Engine.Reset(DataPath);
        var doc = FirebaseFirestore.DefaultInstance.Collection("User_Score").Document("Ada").GetSnapshotAsync().Result;
        Assert.True(doc.Exists);
        Assert.Equal("Ada", doc.GetValue<string>("Username"));
        // A new user starts with a finish time of zero and no wrong answers.
        Assert.Equal(0.0, doc.GetValue<double>("FinishTime"));
        Assert.Equal(0L, doc.GetValue<long>("WrongCount"));
    }

    [Fact]
    public void J2_early_blank_or_unperformed_input_is_ignored_and_cancel_clears()
    {
        var s = LoginScene();
        s.Field.text = "Ada";
        // Submitting before the second frame only logs the not-ready message and shows no warning.
        s.Listener.GetInputMobile();
        Assert.True(Logged("Firebase henüz hazır değil"));
        Assert.False(s.Warning.activeSelf);
        Frames(2);

        // A Started phase is not a submit, and empty or all-space names are rejected before any
        // warning appears.
        s.Listener.GetInput(new InputAction.CallbackContext(InputActionPhase.Started));
        Assert.False(s.Warning.activeSelf);
        foreach (var blank in new[] { "", "   " })
        {
            s.Field.text = blank;
            s.Listener.GetInputMobile();
            Assert.False(s.Warning.activeSelf);
        }

        s.Field.text = "A/B"; // not a document id: the lookup throws (the event system logs it) and both buttons stay usable
        s.Listener.GetInputMobile();
        Assert.ThrowsAny<System.ArgumentException>(() => s.Apply.onClick.Invoke());
        Assert.True(s.Apply.interactable && s.Cancel.interactable);
        s.Cancel.onClick.Invoke();
        s.Field.text = "Ada";
        s.Listener.GetInputMobile();
        // Cancel hides the warning, clears the field and leaves Apply enabled.
        s.Cancel.onClick.Invoke();
        Assert.False(s.Warning.activeSelf);
        Assert.Equal("", s.Field.text);
        Assert.True(s.Apply.interactable);
        // Apply with no confirmed name writes nothing: there is no store file and no nickname, and
        // the intro stays hidden.
        s.Apply.onClick.Invoke();
        Frames(2);
        Assert.False(File.Exists(Store));
        Assert.Null(NickNameHolder.Instance.NickName);
        Assert.False(s.Intro.activeSelf);
    }

    static (LevelCommunication level, QuestISO quest, MainMenuButtonController menu) Menu()
    {
        // MainMenu is first in the build list, so it is the active scene at start; the other three
        // are the scene names the menu maps levels to.
        SceneManager.BuildList = new[] { "MainMenu", "WaterScene", "EnergyScene", "ColorsScene" };
        var level = ScriptableObject.CreateInstance<LevelCommunication>();
        Make<LevelCommunitionHolder>("LevelHolder", null, ("LevelDataHolder", level));
        var quest = Quest("Bath");
        // The reset tool holds the single quest that Restart must clear.
        var reset = Make<MissionResetTool>("Reset", null, ("Quests", new[] { quest }));
        // No scene name is given for Climate_Heroes, which gives J3 its no-load case.
        var menu = Make<MainMenuButtonController>("Menu", null, ("reset", reset), ("WaterSceneName", "WaterScene"),
            ("EnergySceneName", "EnergyScene"), ("ColorsOfLifeSceneName", "ColorsScene"));
        Make<SceneLoadManager>("SceneLoadManager");
        return (level, quest, menu);
    }

    [Fact]
    public void J3_a_level_button_loads_its_scene()
    {
        var (level, _, _) = Menu();
        var button = Make<Button>("Energy");
        Engine.Set(button.gameObject.AddComponent<ButtonLevelTypeSender>(), "levelType", LevelType.Energy_Revolution);
        var noScene = Make<Button>("Climate");
        Engine.Set(noScene.gameObject.AddComponent<ButtonLevelTypeSender>(), "levelType", LevelType.Climate_Heroes);
        Frames(1);

        noScene.onClick.Invoke(); // a level without a scene loads nothing
        Frames(10);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        button.onClick.Invoke();
        // The level type is stored in the shared LevelCommunication asset at the click, before the
        // load completes.
        Assert.Equal(LevelType.Energy_Revolution, level.ActiveLevelType);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "EnergyScene", 5f));
    }

    [Fact]
    public void J3_restart_resets_missions_and_score_and_loads_water_and_exit_quits()
    {
        var (_, quest, menu) = Menu();
        quest.isActive = quest.isCompleted = true;
        // A saved score of 40, which Restart must set to zero.
        PlayerPrefs.SetInt(GameManager.ScoreSaveKey, 40);
        Frames(1);

        menu.Restart();
        Assert.False(quest.isActive || quest.isCompleted);
        // The -1 default tells a stored 0 apart from a key that is gone.
        Assert.Equal(0, PlayerPrefs.GetInt(GameManager.ScoreSaveKey, -1));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "WaterScene", 5f));

        // Restart has loaded WaterScene, so a fresh menu is built there before ExitGame is tested.
        menu = Menu().menu;
        Frames(1);
        menu.ExitGame();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J5_chosen_language_is_saved_restored_at_start_and_texts_follow()
    {
        var lang = Make<LanguageManager>("LanguageManager");
        Frames(2);
        lang.ChangeLocale("tr");
        Frames(2);
        Assert.Equal("tr", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal("tr", PlayerPrefs.GetString(LanguageManager.LanguageSaveKey));

        // The reset drops the selection back to en, while the saved code stays in PlayerPrefs; the
        // new manager restores it within three frames.
        Engine.Reset(DataPath);
        Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
        Make<LanguageManager>("LanguageManager");
        Frames(3);
        Assert.Equal("tr", LocalizationSettings.SelectedLocale.Identifier.Code);
        // A titled text activated after the restore shows the Turkish Play entry, so title setters
        // follow the selected locale.
        var (panel, text, _) = Titled("Play");
        panel.SetActive(true);
        Assert.Equal("Oyna", text.text);
    }

    [Fact]
    public void J5_unknown_language_code_changes_and_saves_nothing()
    {
        // A saved code with no matching locale is ignored at start, which leaves en selected.
        PlayerPrefs.SetString(LanguageManager.LanguageSaveKey, "xx");
        var lang = Make<LanguageManager>("LanguageManager");
        Frames(3);
        Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
        // de is not an available locale here, so neither the selection nor the saved code changes.
        lang.ChangeLocale("de");
        Frames(2);
        Assert.Equal("en", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal("xx", PlayerPrefs.GetString(LanguageManager.LanguageSaveKey));
    }
}
