using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EnergyTests : World
{
    // The base adds its Test table to the last locale of the shipped file only.
    public EnergyTests() => LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("tr");

    static LocalizedString Text(string name, string key = "Title") => new LocalizedString("Test", key) { Arguments = new object[] { name } };

    /// <summary>An inactive object on layer 8 with a box collider and the component, its fields set; the caller wakes it.</summary>
    static T At<T>(string name, Vector3 at, Transform parent = null, bool trigger = false, params (string, object)[] fields) where T : Component
    {
        var go = new GameObject(name) { layer = 8 };
        go.transform.SetParent(parent);
        go.transform.position = at;
        go.SetActive(false);
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        var c = go.AddComponent<T>();
        foreach (var (f, v) in fields) Engine.Set(c, f, v);
        return c;
    }
    static T Live<T>(T c) where T : Component { c.gameObject.SetActive(true); return c; }
    static string Header(Transform area, int i) => area.GetChild(i).GetComponent<QuestCanvasUIHolder>().QuestHeader.text;

    static void Interactor(Transform player)
    {
        LayerMask.SetLayerName(8, "Interactable");
        player.gameObject.AddComponent<BoxCollider>();
        var checker = player.gameObject.AddComponent<PlayerInteractableChecker>();
        checker.detectionCenter = player;
        checker.interactableLayer = LayerMask.GetMask("Interactable");
    }

    [Fact]
    public void J17_computers_to_eco_mode_one_by_one_then_quest_done()
    {
        QuestISO quest = Quest("Computers"), next = Quest("Next");
        var s = Play(quest, next);
        Interactor(s.Player);
        var mission = Make<ComputerMissionController>("Mission", null, ("myQuest", quest));
        int done = 0;
        Engine.Get<UnityEvent>(mission, "OnMissionDone").AddListener(() => done++);
        var screens = new SpriteRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            var pc = At<ComputerController>("PC" + i, new Vector3(10 * i, 0, 5), null, false, ("localizedInteractionText", Text("Eco")));
            screens[i] = new GameObject("Screen").AddComponent<SpriteRenderer>();
            screens[i].transform.SetParent(pc.transform);
            Live(pc);
        }
        s.Giver.GiveQuest();
        s.Player.position = new Vector3(0, 0, 4);
        Frames(2);
        Assert.Equal("Eco title", s.Message.text);
        Assert.Equal(Color.red, screens[0].color);

        Key(KeyCode.E);
        Assert.False(screens[0].enabled);
        Assert.True(s.Guide.gameObject.activeSelf);
        Assert.True(Vector3.Dot(s.Guide.forward, Vector3.right) > 0.9f);
        Assert.False(quest.isCompleted);

        s.Player.position = new Vector3(10, 0, 4);
        Key(KeyCode.E);
        Assert.True(quest.isCompleted && next.isActive && !screens[1].enabled);
        Assert.Equal(1, done);
        Assert.Equal("Computers title", Header(s.InfoArea, 0));
        Assert.Equal("Next title", Header(s.QuestArea, 1));
    }

    /// <summary>The street-lamp scene: sun, four lamps in a row at z 10, quest, setter, power readout, first-person lamp finder.</summary>
    static (PlayScene play, Light sun, LightProbInteractable[] lamps, StreetLambQuestController quest, CameraLightInteraction finder, TextMeshProUGUI readout, GameObject glass) Lamps(params QuestISO[] quests)
    {
        var sun = Make<Light>("Sun");
        Make<WorldController>("World", null, ("Sun", sun));
        var play = Play(quests);
        var lamps = new LightProbInteractable[4];
        for (int i = 0; i < 4; i++)
        {
            lamps[i] = At<LightProbInteractable>("Lamp" + i, new Vector3(5 * i, 2, 10));
            Engine.Set(lamps[i], "lightSource", lamps[i].gameObject.AddComponent<Light>());
            Live(lamps[i]);
        }
        var quest = Make<StreetLambQuestController>("LampQuest", null, ("myQuest", quests[0]), ("lightProbInteractables", lamps));
        Make<LightSetter>("LightSetter", null, ("lights", lamps), ("questController", quest), ("FixableLightColor", Color.red));
        var readout = Make<TextMeshProUGUI>("Readout");
        Make<CanvasInformationPrinter>("Printer", null, ("textArea", readout), ("InfoHolder", new GameObject("Info")),
            ("LocalizedPowerLevelText", Text("Power")), ("LocalizedPowerLevelNone", Text("None", "Description")));
        var glass = new GameObject("Glass");
        var changer = Make<TPS_FPS_Changer>("Changer", null, ("GlassEffect", glass), ("BoyPlayerModel", new GameObject("Boy")),
            ("CameraController", Make<vThirdPersonCamera>("FollowCamera")));
        var cam = new GameObject("Camera").transform;
        cam.SetParent(play.Player);
        var finder = Make<CameraLightInteraction>("Finder", cam, ("tpsFpsChanger", changer), ("CamTransform", cam), ("LightLayer", (LayerMask)(1 << 8)));
        return (play, sun, lamps, quest, finder, readout, glass);
    }

    static void Aim(CameraLightInteraction finder, Vector3 at)
    {
        var cam = finder.transform.parent;
        cam.position = new Vector3(at.x, 2, 0);
        cam.rotation = Quaternion.LookRotation(at - cam.position);
        Frames();
    }

    [Fact]
    public void J18_night_street_lamps_found_in_first_person_and_fixed_then_quest_done()
    {
        QuestISO quest = Quest("Lamps"), next = Quest("Next");
        var l = Lamps(quest, next);
        l.play.Giver.GiveQuest();
        Frames(2);
        Assert.False(l.sun.enabled);
        var bright = System.Array.FindAll(l.lamps, x => x.isThisBright);
        Assert.InRange(bright.Length, 3, 4);
        Assert.All(bright, x => Assert.Equal((255f, Color.red), (x.GetComponent<Light>().intensity, x.GetComponent<Light>().color)));
        Assert.True(Vector3.Angle(l.play.Guide.forward, bright[0].transform.position) < 1f);

        Aim(l.finder, bright[0].transform.position);
        Key(KeyCode.E);
        Assert.True(bright[0].isThisBright);

        Key(KeyCode.N);
        Assert.True(l.glass.activeSelf);
        Aim(l.finder, new Vector3(0, 50, 0));
        Assert.Equal("None description", l.readout.text);
        Aim(l.finder, bright[0].transform.position);
        Assert.Equal("Power title 255", l.readout.text);
        Key(KeyCode.E);
        Assert.Equal((1f, Color.white), (bright[0].GetComponent<Light>().intensity, bright[0].GetComponent<Light>().color));
        Assert.Equal("Power title 1", l.readout.text);
        Assert.True(Vector3.Angle(l.play.Guide.forward, bright[1].transform.position - l.play.Guide.position) < 1f);

        for (int i = 1; i < bright.Length; i++)
        {
            Aim(l.finder, bright[i].transform.position);
            l.finder.InteractLamb();
        }
        Assert.True(quest.isCompleted && next.isActive);
        Assert.False(l.quest.gameObject.activeSelf);
    }

    static Button Answer(QuestController_GreenEnergy quiz, bool right)
    {
        var b = Make<Button>();
        var answer = b.gameObject.AddComponent<IsAnswerTrue>();
        answer.isTrue = right;
        UnityEventTools.AddObjectPersistentListener<IsAnswerTrue>(b.onClick, quiz.AmITrue, answer);
        return b;
    }

    [Fact]
    public void J19_green_energy_quiz_then_solar_panels_rise_turbine_spins_and_school_loads()
    {
        SceneManager.BuildList = new[] { "MainScene", "EnergyScene", "SchoolScene" };
        QuestISO quest = Quest("Energy"), next = Quest("Next");
        var s = Play(quest, next);
        Make<SceneLoadManager>();
        var panel = Make<PanelController_EnergyQuest>("QuizPanel");
        var anim = panel.gameObject.AddComponent<Animator>();
        var area = new GameObject("Solar");
        area.SetActive(false);
        var solarPanel = new GameObject("SolarPanel").transform;
        solarPanel.SetParent(area.transform);
        solarPanel.localPosition = new Vector3(0, -1, 0);
        var solar = Make<SolarPanelPlacement>("Placement", area.transform, ("solarPanels", new[] { solarPanel.gameObject }));
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform, blades = new GameObject("Blades").transform, place = new GameObject("Place").transform;
        (a.position, b.position, place.position) = (new Vector3(3, 0, 0), new Vector3(-3, 0, 0), new Vector3(0, 0, 20));
        var rotator = Make<Rotator>("Rotator", area.transform, ("pointA", a), ("pointB", b), ("moveDuration", 1f));
        var turbine = At<WindTurbuneAnim>("Turbine", Vector3.zero, null, false, ("windTurbineBlades", blades), ("PlacementPos", place));
        var quiz = Make<QuestController_GreenEnergy>("Quiz", null, ("myQuest", quest), ("WrongAnswer", Quest("Wrong")),
            ("OpenOnQuestDone", new[] { turbine.gameObject }), ("CloseOnQuestDone", new[] { panel.gameObject }));
        var done = Engine.Get<UnityEvent>(quiz, "OnQuestTrue");
        UnityEventTools.AddPersistentListener(done, panel.ClosePanel);
        UnityEventTools.AddPersistentListener(done, quiz.SetQuestDone);
        UnityEventTools.AddBoolPersistentListener(done, area.SetActive, true);
        UnityEventTools.AddPersistentListener(done, solar.GoNextSceneAfterDelay);
        UnityEventTools.AddFloatPersistentListener(done, quiz.SetAnimatorCloseAndWait, 0.5f);
        s.Giver.GiveQuest();
        Frames();
        panel.OpenPanel();

        Answer(quiz, false).onClick.Invoke();
        Assert.Equal(1, Engine.Get<int>(NickNameHolder.Instance, "totalWrongCount"));
        Assert.Equal("Wrong title", Header(s.InfoArea, 0));
        Assert.False(quest.isCompleted);

        Answer(quiz, true).onClick.Invoke();
        Assert.Equal(new[] { "SetOpen", "SetClose" }, anim.Triggers);
        Assert.True(quest.isCompleted && next.isActive);
        Engine.Run(0.6f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.InRange(solarPanel.localPosition.y, -0.8f, -0.6f);
        Assert.True(Engine.RunUntil(() => rotator.transform.position == a.position, 1f));
        Assert.True(Engine.RunUntil(() => turbine.transform.position == place.position, 1f));
        Assert.True(Engine.RunUntil(() => rotator.transform.position == b.position, 1.1f));
        Assert.Equal(0f, solarPanel.localPosition.y);
        Quaternion spin = blades.rotation, turn = rotator.transform.rotation;
        Frames();
        Assert.True(Quaternion.Angle(spin, blades.rotation) > 1f);
        Assert.Equal(1.5f, Quaternion.Angle(turn, rotator.transform.rotation), 1);

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SchoolScene", 10f));
        Assert.True(Time.time > 5f);
    }

    [Fact]
    public void J20_school_walk_in_talk_to_npc_mirror_walk_out_and_cork_board()
    {
        var s = Play();
        Interactor(s.Player);
        s.Player.SetParent(new GameObject("PlayerRoot").transform);
        GameObject inside = new GameObject("Inside"), outside = new GameObject("Outside");
        inside.SetActive(false);
        var school = Make<SchoolEnterExit>("School");
        var enter = Live(At<SchoolTriggerController>("Enter", new Vector3(10, 0, 0), null, true, ("schoolEnterExit", school)));
        var exit = Live(At<SchoolTriggerController>("Exit", new Vector3(60, 0, 0), inside.transform, true, ("schoolEnterExit", school), ("triggerType", SchoolTriggerController.TriggerType.Exit)));
        int exited = 0;
        Engine.Get<UnityEvent>(exit, "OnExitEvent").AddListener(() => exited++);
        foreach (var (f, v) in new (string, GameObject)[] { ("SchoolEnterObjects", enter.gameObject), ("SchoolExitObjects", exit.gameObject), ("SchoolInside", inside), ("SchoolOutside", outside) })
            Engine.Set(school, f, new[] { v });
        GameObject panel = new GameObject("Panel"), prompt = new GameObject("Prompt");
        var line = Make<TextMeshProUGUI>("Line");
        var npc = Make<NPCTalkController>("NPC", inside.transform, ("dialogueLines", new[] { Text("Hi"), Text("Bye") }), ("dialogueText", line),
            ("dialoguePanel", panel), ("continuePrompt", prompt), ("NPCIcon", Make<Image>("Icon")));
        var talk = npc.gameObject.AddComponent<Animator>();
        Live(At<NPC_Interactable>("NPCTalk", new Vector3(20, 0, 0), inside.transform, false, ("MyNpc", npc.gameObject)));
        var mirror = Live(At<Camera>("Mirror", new Vector3(40, 0, 0), inside.transform, true));
        mirror.gameObject.AddComponent<MirrorSetController>();
        GameObject boardCam = new GameObject("BoardCam"), mobile = new GameObject("MobileInput");
        boardCam.SetActive(false);
        var board = Live(At<CorkBoardInteraction>("Board", new Vector3(70, 0, 0), null, false, ("Camera", boardCam), ("MobileInput", mobile)));
        Frames(2);

        s.Player.position = new Vector3(10, 0, 0);
        Frames(2);
        Assert.Equal((true, false, false, true), (inside.activeSelf, outside.activeSelf, enter.gameObject.activeSelf, exit.gameObject.activeSelf));

        s.Player.position = new Vector3(20, 0, 2);
        Key(KeyCode.E);
        Assert.Equal(new[] { "Talk" }, talk.Triggers);
        Assert.True(panel.activeSelf && !prompt.activeSelf);
        Assert.StartsWith(line.text, "Hi title");
        Assert.NotEqual("Hi title", line.text);
        Key(KeyCode.Space);
        Assert.Equal("Hi title", line.text);
        Assert.True(prompt.activeSelf);
        Key(KeyCode.Space);
        Engine.Run(0.5f);
        Assert.Equal("Bye title", line.text);
        Key(KeyCode.Space);
        Assert.False(panel.activeSelf);

        Assert.False(mirror.enabled);
        s.Player.position = new Vector3(40, 0, 0);
        Frames();
        Assert.True(mirror.enabled);
        s.Player.position = new Vector3(50, 0, 0);
        Frames();
        Assert.False(mirror.enabled);

        s.Player.position = new Vector3(60, 0, 0);
        Frames();
        Assert.Equal((false, true, true, false, 1), (inside.activeSelf, outside.activeSelf, enter.gameObject.activeSelf, exit.gameObject.activeSelf, exited));

        s.Player.position = new Vector3(70, 0, 2);
        Cursor.lockState = CursorLockMode.Locked;
        Key(KeyCode.E);
        Assert.False(boardCam.activeSelf);
        board.SetInteractable(true);
        Key(KeyCode.E);
        Assert.True(boardCam.activeSelf);
        Assert.False(s.Player.parent.gameObject.activeSelf || mobile.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }
}
