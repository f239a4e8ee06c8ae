/*
 * Runs the energy missions J17 to J20 as scene tests driven by simulated keys, positions and
 * frames. At builds an inactive object on layer 8 and fills its fields, and Live wakes it, so each
 * component sees its fields when it first runs. Interactor gives the player a collider and a
 * checker for that layer. Lamps builds the street-lamp scene into instance fields shared by both
 * J18 tests, and Aim points the first-person camera at a spot and advances a frame. Answer wires a
 * quiz button to AmITrue with a persistent listener.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static UnityEditor.Events.UnityEventTools;

public class EnergyTests : World
{
    // The base adds its Test table to the last locale of the shipped file only.

    static LocalizedString Text(string name, string key = "Title") => new LocalizedString("Test", key) { Arguments = new object[] { name } };

    // An inactive object on layer 8 with a box collider and the component, its fields set; Live wakes it.
    static T At<T>(string name, Vector3 at, Transform parent = null, bool trigger = false, params (string, object)[] fields) where T : Component
    {
        var go = new GameObject(name) { layer = 8 };
        go.transform.SetParent(parent);
        go.transform.position = at;
        // Deactivating before AddComponent holds back the component's Awake and OnEnable until
        // Live, after Engine.Set has filled the fields.
        go.SetActive(false);
        // Trigger volumes such as the school doors and the mirror pass true, and solid
        // interactables pass false.
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        var c = go.AddComponent<T>();
        foreach (var (f, v) in fields) Engine.Set(c, f, v);
        return c;
    }
    static T Live<T>(T c) where T : Component { c.gameObject.SetActive(true); return c; }
    static string Header(Transform area, int i) => area.GetChild(i).GetComponent<QuestCanvasUIHolder>().QuestHeader.text;

    static void Interactor(Transform player)
    {
        // Naming layer 8 first lets GetMask return its bit; otherwise the mask would be empty.
        LayerMask.SetLayerName(8, "Interactable");
        // The player's own collider is what the trigger volumes detect when it walks in.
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
            // PCs stand at x 0 and x 10, z 5; standing at z 4 puts the player one unit from each
            // in turn.
            var pc = At<ComputerController>("PC" + i, new Vector3(10 * i, 0, 5), null, false, ("localizedInteractionText", Text("Eco")));
            (screens[i] = new GameObject("Screen").AddComponent<SpriteRenderer>()).transform.SetParent(pc.transform);
            Live(pc);
        }
        s.Giver.GiveQuest();
        s.Player.position = new Vector3(0, 0, 4);
        Frames(2);
        Assert.Equal("Eco title", s.Message.text);
        // Once in reach, the prompt shows the Eco text, and the unfixed PC's screen is red.
        Assert.Equal(Color.red, screens[0].color);

        Key(KeyCode.E);
        // Fixing the first PC disables its screen, but the quest stays open and the guide stays
        // shown.
        Assert.True(!screens[0].enabled && !quest.isCompleted && s.Guide.gameObject.activeSelf);
        // The guide now faces +x, toward the second PC at x 10.
        Assert.True(Vector3.Dot(s.Guide.forward, Vector3.right) > 0.9f);

        s.Player.position = new Vector3(10, 0, 4);
        Key(KeyCode.E);
        // The second PC completes the quest, starts the next one and fires OnMissionDone exactly
        // once.
        Assert.True(quest.isCompleted && next.isActive && !screens[1].enabled && done == 1);
        Assert.Equal(("Computers title", "Next title"), (Header(s.InfoArea, 0), Header(s.QuestArea, 1)));
    }

    // The street-lamp scene: sun, four lamps in a row, quest, setter, power readout, first-person lamp finder.
    PlayScene play;
    Light sun;
    LightProbInteractable[] lamps = new LightProbInteractable[4];
    StreetLambQuestController lampQuest;
    /// <summary>
    /// Child of the player; Aim moves it, and the lamp finder casts from it.
    /// </summary>
    Transform cam;
    TextMeshProUGUI readout;
    GameObject glass;

    void Lamps(params QuestISO[] quests)
    {
        (sun, glass) = (Make<Light>("Sun"), new GameObject("Glass"));
        // The world controller owns the sun, which the J18 tests see off at night and on by day.
        Make<WorldController>("World", null, ("Sun", sun));
        play = Play(quests);
        for (int i = 0; i < 4; i++)
        {
            // Four lamps stand 5 apart on x, at height 2 and z 10.
            lamps[i] = At<LightProbInteractable>("Lamp" + i, new Vector3(5 * i, 2, 10));
            // The light source is a Light on the lamp itself, which the tests read back with
            // GetComponent.
            Engine.Set(lamps[i], "lightSource", lamps[i].gameObject.AddComponent<Light>());
            Live(lamps[i]);
        }
        lampQuest = Make<StreetLambQuestController>("LampQuest", null, ("myQuest", quests[0]), ("lightProbInteractables", lamps));
        Make<LightSetter>("LightSetter", null, ("lights", lamps), ("questController", lampQuest), ("FixableLightColor", Color.red));
        readout = Make<TextMeshProUGUI>("Readout");
        Make<CanvasInformationPrinter>("Printer", null, ("textArea", readout), ("InfoHolder", new GameObject("Info")),
            ("LocalizedPowerLevelText", Text("Power")), ("LocalizedPowerLevelNone", Text("None", "Description")));
        var changer = Make<TPS_FPS_Changer>("Changer", null, ("GlassEffect", glass), ("BoyPlayerModel", new GameObject("Boy")),
            ("CameraController", Make<vThirdPersonCamera>("FollowCamera")));
        cam = new GameObject("Camera").transform;
        cam.SetParent(play.Player);
        // 1 << 8 is the Interactable layer, where the lamps live.
        Make<CameraLightInteraction>("Finder", cam, ("tpsFpsChanger", changer), ("CamTransform", cam), ("LightLayer", (LayerMask)(1 << 8)));
    }

    void Aim(Vector3 at)
    {
        // The camera stands at the target's x, height 2, z 0, looking straight at it; the frame
        // that follows lets the finder and readout update.
        cam.position = new Vector3(at.x, 2, 0);
        cam.rotation = Quaternion.LookRotation(at - cam.position);
        Frames();
    }

    [Fact]
    public void J18_night_street_lamps_found_in_first_person_and_fixed_then_quest_done()
    {
        QuestISO quest = Quest("Lamps"), next = Quest("Next");
        Lamps(quest, next);
        play.Giver.GiveQuest();
        Frames(2);
        var bright = System.Array.FindAll(lamps, x => x.isThisBright);
        // Giving the quest makes it night: the sun turns off and at least three lamps are flagged
        // bright.
        Assert.True(!sun.enabled && bright.Length >= 3);
        // Every bright lamp runs at intensity 255 in FixableLightColor red.
        Assert.All(bright, x => Assert.Equal((255f, Color.red), (x.GetComponent<Light>().intensity, x.GetComponent<Light>().color)));
        Assert.True(Vector3.Angle(play.Guide.forward, bright[0].transform.position) < 1f);

        Aim(bright[0].transform.position);
        Key(KeyCode.E);
        // E in third person does not fix the lamp; it stays bright.
        Assert.True(bright[0].isThisBright);

        Key(KeyCode.N);
        Aim(new Vector3(0, 50, 0));
        // N switches to first person, which turns on the glass effect.
        Assert.True(glass.activeSelf);
        // Looking at the sky hits nothing and shows the None text.
        Assert.Equal("None description", readout.text);
        Aim(bright[0].transform.position);
        // Aiming at a bright lamp prints its intensity, 255.
        Assert.Equal("Power title 255", readout.text);
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.transform.position = new Vector3(40, 2, 10);
        Aim(wall.transform.position); // no lamp near the hit: the readout clears
        Assert.Equal("None description", readout.text);
        Aim(bright[0].transform.position);
        Assert.Equal("Power title 255", readout.text);
        Key(KeyCode.E);
        // In first person, E fixes the lamp: intensity 1, white light, and the readout follows.
        Assert.Equal((1f, Color.white, "Power title 1"), (bright[0].GetComponent<Light>().intensity, bright[0].GetComponent<Light>().color, readout.text));
        // The guide moves on to the next bright lamp.
        Assert.True(Vector3.Angle(play.Guide.forward, bright[1].transform.position - play.Guide.position) < 1f);

        for (int i = 1; i < bright.Length; i++)
        {
            Aim(bright[i].transform.position);
            // The remaining lamps are fixed by calling InteractLamb directly instead of pressing
            // E.
            cam.GetComponentInChildren<CameraLightInteraction>().InteractLamb();
        }
        // The last fix completes the quest, starts the next one and deactivates the lamp quest
        // object.
        Assert.True(quest.isCompleted && next.isActive && !lampQuest.gameObject.activeSelf);
        Assert.False(play.Guide.gameObject.activeSelf); // no lamp left to point at
    }

    [Fact]
    public void J18_lamps_follow_day_and_night_and_fixing_them_outside_the_quest_completes_nothing()
    {
        var quest = Quest("Lamps");
        Lamps(quest);
        Frames(2);
        WorldController.Instance.ChangeState(WorldController.DayState.Day);
        // By day the sun is on and every lamp light is off; at night every lamp light is on.
        Assert.True(sun.enabled && !System.Array.Exists(lamps, x => x.GetComponent<Light>().enabled));
        WorldController.Instance.ChangeState(WorldController.DayState.Night);
        Assert.True(System.Array.TrueForAll(lamps, x => x.GetComponent<Light>().enabled));
        // No lamp was made bright without the quest, so interacting changes nothing and the quest
        // stays open.
        foreach (var x in lamps) x.InteractAction(null);
        Assert.DoesNotContain(lamps, x => x.isThisBright);
        Assert.True(!quest.isCompleted && lampQuest.gameObject.activeSelf);
    }

    static Button Answer(QuestController_GreenEnergy quiz, bool right)
    {
        // The button's click passes its own IsAnswerTrue component to AmITrue, whose isTrue marks
        // the answer right or wrong.
        var b = Make<Button>();
        var answer = b.gameObject.AddComponent<IsAnswerTrue>();
        answer.isTrue = right;
        AddObjectPersistentListener<IsAnswerTrue>(b.onClick, quiz.AmITrue, answer);
        return b;
    }

    [Fact]
    public void J19_green_energy_quiz_then_solar_panels_rise_turbine_spins_and_school_loads()
    {
        // The right answer ends by loading SchoolScene, so it must be in the build list.
        SceneManager.BuildList = new[] { "MainScene", "EnergyScene", "SchoolScene" };
        QuestISO quest = Quest("Energy"), next = Quest("Next");
        var s = Play(quest, next);
        Make<SceneLoadManager>();
        var panel = Make<PanelController_EnergyQuest>("QuizPanel");
        var anim = panel.gameObject.AddComponent<Animator>();
        var area = new GameObject("Solar");
        area.SetActive(false);
        var solarPanel = new GameObject("SolarPanel").transform;
        (solarPanel.parent, solarPanel.position) = (area.transform, Vector3.down);
        var solar = Make<SolarPanelPlacement>("Placement", area.transform, ("solarPanels", new[] { solarPanel.gameObject }));
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform, blades = new GameObject("Blades").transform, place = new GameObject("Place").transform;
        (a.position, b.position, place.position) = (Vector3.right * 3, new Vector3(-3, 0, 0), new Vector3(0, 0, 20));
        var start = blades.rotation = Quaternion.Euler(30, -90, 90);
        var rotator = Make<Rotator>("Rotator", area.transform, ("pointA", a), ("pointB", b), ("moveDuration", 1f));
        // The turbine starts inactive and is opened when the quest is done.
        var turbine = At<WindTurbuneAnim>("Turbine", Vector3.zero, null, false, ("windTurbineBlades", blades), ("PlacementPos", place));
        var quiz = Make<QuestController_GreenEnergy>("Quiz", null, ("myQuest", quest), ("WrongAnswer", Quest("Wrong")),
            ("OpenOnQuestDone", new[] { turbine.gameObject }), ("CloseOnQuestDone", new[] { panel.gameObject }));
        var done = Engine.Get<UnityEvent>(quiz, "OnQuestTrue");
        // The quest-true event runs its listeners in order: close the panel, mark the quest done,
        // show the solar area, schedule the next scene, and close the animator after 0.5 s.
        AddPersistentListener(done, panel.ClosePanel);
        AddPersistentListener(done, quiz.SetQuestDone);
        AddBoolPersistentListener(done, area.SetActive, true);
        AddPersistentListener(done, solar.GoNextSceneAfterDelay);
        AddFloatPersistentListener(done, quiz.SetAnimatorCloseAndWait, 0.5f);
        s.Giver.GiveQuest();
        Frames();
        panel.OpenPanel();

        Answer(quiz, false).onClick.Invoke();
        // A wrong answer raises the wrong count to 1, shows the Wrong quest card and leaves the
        // quest open.
        Assert.Equal((1, "Wrong title", false), (Engine.Get<int>(NickNameHolder.Instance, "totalWrongCount"), Header(s.InfoArea, 0), quest.isCompleted));

        Answer(quiz, true).onClick.Invoke();
        // Exactly the two triggers reach the panel animator, SetOpen and then SetClose.
        Assert.Equal(new[] { "SetOpen", "SetClose" }, anim.Triggers);
        Assert.True(quest.isCompleted && next.isActive);
        Engine.Run(0.6f);
        Assert.False(panel.gameObject.activeSelf);
        // 0.6 s after the right answer the panel has risen from -1 to between -0.8 and -0.6.
        Assert.InRange(solarPanel.localPosition.y, -0.8f, -0.6f);
        Assert.True(Engine.RunUntil(() => rotator.transform.position == a.position, 1f));
        Assert.True(Engine.RunUntil(() => turbine.transform.position == place.position, 1f));
        Frames(2);
        Assert.InRange(Quaternion.Angle(start, blades.rotation), 1f, 5f); // spins on from its angle, no jump
        Assert.True(Engine.RunUntil(() => rotator.transform.position == b.position, 1.1f));
        // The rotator reaches B within 1.1 s, and by then the panel is fully up at 0.
        Assert.Equal(0f, solarPanel.localPosition.y);
        Quaternion spin = blades.rotation, turn = rotator.transform.rotation;
        Frames();
        Assert.True(Quaternion.Angle(spin, blades.rotation) > 1f);
        // The rotator turns 1.5 degrees per frame, checked to one decimal place.
        Assert.Equal(1.5f, Quaternion.Angle(turn, rotator.transform.rotation), 1);

        // The school scene loads only after more than 5 s of game time.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SchoolScene", 10f) && Time.time > 5f);
    }

    [Fact]
    public void J20_school_walk_in_talk_to_npc_mirror_walk_out_and_cork_board()
    {
        var s = Play();
        Interactor(s.Player);
        // The player gets a parent, so the cork board can hide the whole player root.
        s.Player.SetParent(new GameObject("PlayerRoot").transform);
        GameObject inside = new GameObject("Inside"), outside = new GameObject("Outside");
        inside.SetActive(false);
        var school = Make<SchoolEnterExit>("School");
        var enter = Live(At<SchoolTriggerController>("Enter", Vector3.right * 10, null, true, ("schoolEnterExit", school)));
        // The exit trigger sits under Inside, so it is active only while the inside is shown.
        var exit = Live(At<SchoolTriggerController>("Exit", Vector3.right * 60, inside.transform, true, ("schoolEnterExit", school), ("triggerType", SchoolTriggerController.TriggerType.Exit)));
        int exited = 0;
        Engine.Get<UnityEvent>(exit, "OnExitEvent").AddListener(() => exited++);
        foreach (var (f, v) in new (string, GameObject)[] { ("SchoolEnterObjects", enter.gameObject), ("SchoolExitObjects", exit.gameObject), ("SchoolInside", inside), ("SchoolOutside", outside) })
            Engine.Set(school, f, new[] { v });
        GameObject panel = new GameObject("Panel"), prompt = new GameObject("Prompt");
        var line = Make<TextMeshProUGUI>("Line");
        var npc = Make<NPCTalkController>("NPC", inside.transform, ("dialogueLines", new[] { Text("Hi"), Text("Bye") }), ("dialogueText", line),
            ("dialoguePanel", panel), ("continuePrompt", prompt), ("NPCIcon", Make<Image>("Icon")));
        var talk = npc.gameObject.AddComponent<Animator>();
        Live(At<NPC_Interactable>("NPCTalk", Vector3.right * 20, inside.transform, false, ("MyNpc", npc.gameObject)));
        var mirror = Live(At<Camera>("Mirror", Vector3.right * 40, inside.transform, true));
        mirror.gameObject.AddComponent<MirrorSetController>();
        GameObject boardCam = new GameObject("BoardCam"), mobile = new GameObject("MobileInput");
        boardCam.SetActive(false);
        var board = Live(At<CorkBoardInteraction>("Board", Vector3.right * 70, null, false, ("Camera", boardCam), ("MobileInput", mobile)));
        Frames(2);

        s.Player.position = Vector3.right * 10;
        Frames(2);
        // Walking into the enter trigger shows the inside, hides the outside, turns the enter
        // trigger off and the exit trigger on.
        Assert.Equal((true, false, false, true), (inside.activeSelf, outside.activeSelf, enter.gameObject.activeSelf, exit.gameObject.activeSelf));

        s.Player.position = new Vector3(20, 0, 2);
        Key(KeyCode.E);
        Assert.Equal(new[] { "Talk" }, talk.Triggers);
        // The first line is typed out: after one frame under 8 characters of it show, and the
        // prompt is hidden.
        Assert.True(panel.activeSelf && !prompt.activeSelf && line.text.Length < 8 && "Hi title".StartsWith(line.text));
        Key(KeyCode.Space);
        // Space completes the line at once and shows the continue prompt.
        Assert.Equal(("Hi title", true), (line.text, prompt.activeSelf));
        Key(KeyCode.Space);
        Engine.Run(0.5f);
        // The next Space starts the second line, fully typed within 0.5 s.
        Assert.Equal("Bye title", line.text);
        Key(KeyCode.Space);
        Assert.False(panel.activeSelf);

        Assert.False(mirror.enabled);
        // The mirror camera is on only inside its trigger at x 40 and off again at x 50.
        foreach (var (x, on) in new[] { (40, true), (50, false) })
        {
            s.Player.position = new Vector3(x, 0, 0);
            Frames();
            Assert.Equal(on, mirror.enabled);
        }

        s.Player.position = Vector3.right * 60;
        Frames();
        // Leaving through the exit reverses the swap and fires OnExitEvent once.
        Assert.Equal((false, true, true, false, 1), (inside.activeSelf, outside.activeSelf, enter.gameObject.activeSelf, exit.gameObject.activeSelf, exited));

        s.Player.position = new Vector3(70, 0, 2);
        Cursor.lockState = CursorLockMode.Locked;
        Key(KeyCode.E);
        // E does nothing until the board is set interactable.
        Assert.False(boardCam.activeSelf);
        board.SetInteractable(true);
        Key(KeyCode.E);
        // The board camera opens, the player root and mobile input hide, and the cursor unlocks.
        Assert.Equal((true, false, false, CursorLockMode.None), (boardCam.activeSelf, s.Player.parent.gameObject.activeSelf, mobile.activeSelf, Cursor.lockState));
    }

    [Fact]
    public void J20_only_the_player_swaps_the_school_or_wakes_the_mirror_and_an_npc_without_lines_stays_closed()
    {
        var school = Make<SchoolEnterExit>("School");
        var outside = new GameObject("Outside");
        Engine.Set(school, "SchoolOutside", new[] { outside });
        Live(At<SchoolTriggerController>("Enter", Vector3.zero, null, true, ("schoolEnterExit", school)));
        var mirror = Live(At<Camera>("Mirror", Vector3.zero, null, true));
        mirror.gameObject.AddComponent<MirrorSetController>();
        var panel = new GameObject("Panel");
        var npc = Make<NPCTalkController>("NPC", null, ("dialoguePanel", panel));
        var ball = new GameObject("Ball").AddComponent<BoxCollider>();
        // The ball starts 9 units away and moves in after 0.2 s, so the triggers see it enter.
        ball.transform.position = Vector3.right * 9;
        Engine.Run(0.2f);
        ball.transform.position = Vector3.zero;
        Frames(2);
        // A collider other than the player changes nothing: the outside stays on and the mirror
        // stays off.
        Assert.True(outside.activeSelf && !mirror.enabled);
        npc.StartDialogue();
        // With no dialogue lines the panel never opens, and a log message is expected.
        Assert.False(panel.activeSelf || npc.IsDialogueActive());
        Assert.True(Logged("diyalog"));
    }
}
