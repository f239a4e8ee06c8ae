/*
 * Plays each water-themed minigame end to end through simulated mouse and keyboard input, checking
 * the score kept in PlayerPrefs, quest completion and the hand-over to the following quest. Begin
 * builds the state every test starts from: a play scene with the test quest and a second quest,
 * the player's interaction checker, and an inactive minigame area holding the main camera. At puts
 * pieces on layer 8 with a box collider, and the pointer helpers turn a piece's world position
 * into a mouse position through that camera so that clicks and drags land on it.
 */
using System.Linq;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WaterTests : World
{
    PlayScene s;
    /// <summary>
    /// xUnit makes a new instance for each test, so next is a fresh quest every time; Done checks
    /// whether it became active.
    /// </summary>
    QuestISO quest, next = Quest("Next");
    GameObject area, player;
    Camera cam;

    /// <summary>
    /// Naming layer 8 lets Mask resolve to it, which matches the layer that At assigns.
    /// </summary>
    public WaterTests() => LayerMask.SetLayerName(8, "Interactable");

    static LayerMask Mask => LayerMask.GetMask("Interactable");
    static int Score => PlayerPrefs.GetInt(GameManager.ScoreSaveKey);
    /// <summary>
    /// Inactive holders are included, so hidden quest entries are counted too.
    /// </summary>
    static string[] Texts(Transform t) => t.GetComponentsInChildren<QuestCanvasUIHolder>(true).Select(p => p.QuestHeader.text).ToArray();

    // Play scene, quest given, the player's body under its root, an inactive area with a camera.
    void Begin(string name)
    {
        s = Play(quest = Quest(name), next);
        // The checker sits on a child of the player but measures from the player's root, so the E
        // presses reach the entry interactables placed at x = 1.
        Make<PlayerInteractableChecker>("Body", s.Player, ("interactableLayer", Mask)).detectionCenter = s.Player;
        s.Giver.GiveQuest();
        player = s.Player.gameObject;
        area = new GameObject("Area");
        area.SetActive(false);
        // The camera is a child of the inactive area, so it renders only once the area is shown;
        // the MainCamera tag makes it Camera.main from then on.
        cam = Make<Camera>("Camera", area.transform);
        cam.tag = "MainCamera";
        // From (50, 2, -10), looking along +z, the pieces placed around x = 47 to 54 at z = 0 are
        // in view.
        cam.transform.position = new Vector3(50, 2, -10);
    }

    void Done(bool nextGiven = true)
    {
        Assert.True(quest.isCompleted);
        Assert.Equal(nextGiven, next.isActive);
        // Exactly one header must remain, and it must belong to the finished quest.
        Assert.Equal(new[] { quest.name + " title" }, Texts(s.InfoArea));
    }

    static T At<T>(T c, float x, float y) where T : Component
    {
        // With z = 0 every piece stays in front of the camera; layer 8 and the collider let
        // raycasts filtered with Mask hit it.
        c.transform.position = new Vector3(x, y, 0);
        c.gameObject.layer = 8;
        c.gameObject.AddComponent<BoxCollider>();
        return c;
    }
    T In<T>(params (string, object)[] fields) where T : Component => Make<T>(null, area.transform, fields);
    static Transform Point(float x, float y) => At(new GameObject().transform, x, y);
    /// <summary>
    /// Maps the piece's centre to screen space through the area camera, so the next press lands on
    /// it.
    /// </summary>
    void Point(Component c) => Input.mousePosition = cam.WorldToScreenPoint(c.transform.position);
    void Click(Component c) { Point(c); Key(KeyCode.Mouse0); }
    /// <summary>
    /// The button stays held after this frame, so the caller can move the pointer or press keys
    /// while dragging.
    /// </summary>
    void Grab(Component c) { Point(c); Input.Press(KeyCode.Mouse0); Frames(1); }
    /// <summary>
    /// The frame after moving lets the dragged piece follow before the release, and the frame after
    /// the release lets the drop logic run.
    /// </summary>
    void Drag(Component c, Component to) { Grab(c); Point(to); Frames(1); Input.Release(KeyCode.Mouse0); Frames(1); }
    static void Hold(KeyCode key, float seconds) { Input.Press(key); Engine.Run(seconds); Input.Release(key); Frames(1); }
    /// <summary>
    /// A persistent listener stores its argument, so SetActive(on) runs with that value each time
    /// the event fires.
    /// </summary>
    static void Wire(UnityEvent e, GameObject go, bool on) => UnityEventTools.AddBoolPersistentListener(e, go.SetActive, on);
    static void Press(UnityAction action, int times)
    {
        var b = Make<Button>();
        UnityEventTools.AddPersistentListener(b.onClick, action);
        for (int i = 0; i < times; i++) b.onClick.Invoke();
    }

    [Fact]
    public void J11_bath_quiz()
    {
        // The test expects the quiz to end in EnergyScene, so that scene must be in the build list
        // and a SceneLoadManager must exist.
        SceneManager.BuildList = new[] { "Bath", "EnergyScene" };
        Begin("Bath");
        Make<SceneLoadManager>();
        var quiz = In<Bath_QuestController>(("questGiver", s.Giver), ("quest", quest), ("WrongAnswer", Quest("Wrong")));
        quiz.gameObject.AddComponent<RectTransform>();
        // Index 0 is a wrong answer and index 1 a right one; each button passes its own
        // IsAnswerTrue to IsQuestDone.
        var answers = new[] { false, true }.Select(right =>
        {
            var a = In<IsAnswerTrue>(("isTrue", right));
            var b = a.gameObject.AddComponent<Button>().onClick;
            UnityEventTools.AddObjectPersistentListener(b, quiz.IsQuestDone, a);
            return b;
        }).ToArray();
        // The entry interactable at x = 1 opens the area, and pressing E after two frames hides
        // the player.
        At(Make<Bath_InteractablePlay>(null, null, ("PlayGround", area)), 1, 0);

        Frames(2);
        Key(KeyCode.E);
        Assert.False(player.activeSelf);
        answers[0].Invoke(); answers[0].Invoke();
        // Each wrong press adds to the wrong count and puts up a Wrong quest entry, so two presses
        // give two of each.
        Assert.Equal(2, Engine.Get<int>(NickNameHolder.Instance, "totalWrongCount"));
        Assert.Equal(new[] { "Wrong title", "Wrong title" }, Texts(s.InfoArea));
        answers[1].Invoke(); answers[1].Invoke();
        Assert.Equal(10, Score);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "EnergyScene", 5));
        Assert.True(quest.isCompleted && next.isActive); // handed over before the scene changed
    }

    [Fact]
    public void J12_toilet_repair()
    {
        Begin("Toilet");
        // The part comes from a prefab and gets a tip object, so the test can see when its hint is
        // shown and hidden.
        var part = Prefab<Toilet_PartInteractable>();
        var tip = new GameObject("Tip");
        Engine.Set(part.gameObject.AddComponent<TipGiver>(), "Tip", tip);
        In<JustInteractor>(("interactableLayer", Mask));
        // The valve sits at (52, 2), inside the camera view, and its target is a quarter turn
        // about y.
        var valve = At(In<RotatorTab>(("TargetRotation", Quaternion.Euler(0, 90, 0))), 52, 2);
        var toilet = In<Toilet_PartController>(("myQuest", quest), ("rotatorTab", valve), ("CanGiveSecondPoints", new[] { part }));
        Engine.Set(part, "partController", toilet);
        // Removal carries the part from its placed spot at (48, 2) up to this marker at (48, 5);
        // reassembly later brings it back.
        part.MovePos = Point(48, 5);
        part.transform.SetParent(area.transform);
        At(part, 48, 2).gameObject.SetActive(true);
        // Reaching the new position marks everything done, which lets the valve finish the quest
        // afterwards.
        UnityEventTools.AddBoolPersistentListener(part.OnMoveNewPos, toilet.SetDoneEverything, true);
        // The mission-done event reactivates the player.
        Wire(Engine.Get<UnityEvent>(toilet, "OnMissionDone"), player, true);
        At(Make<Toilet_Interactable>(null, null, ("PlaygroundArea", area)), 1, 0);

        Frames(2);
        Key(KeyCode.E);
        Assert.True(tip.activeSelf && !player.activeSelf);
        Click(valve); // before the parts are done the valve ends nothing
        Engine.Run(1.5f);
        Assert.False(quest.isCompleted);
        // Two clicks still yield a single move and a single 5-point award.
        Click(part); Click(part);
        Engine.Run(1f);
        Assert.Equal(new Vector3(48, 5, 0), part.transform.position);
        Assert.False(tip.activeSelf);
        Assert.Equal(5, Score);
        Click(valve);
        Engine.Run(2.5f); // closes: the quest ends; turning back ends nothing more
        Assert.Equal(10, Score);
        Assert.True(player.activeSelf);
        // This path completes the quest without activating the next one, hence Done(false).
        Done(false);
        toilet.SetRemovelMode(false); // reassembly: a listed part scores once more
        Click(part);
        Engine.Run(1f);
        Assert.Equal(new Vector3(48, 2, 0), part.transform.position);
        Assert.Equal(15, Score);
        valve.SetOpenTab();
        Frames(10);
        valve.SetCloseTab(); // asked while opening: it closes once open
        Engine.Run(2.5f);
        // The close request made while opening is carried out once opening ends, within the 2.5 s
        // run.
        Assert.False(valve.isTabOpen);
    }

    [Fact]
    public void J13_fruit_washing()
    {
        Begin("Fruits");
        // Vertical mouse motion moves a grabbed piece in y, and the A and D keys move it in x.
        var drag = In<Flexible2DAxisDrag>(("interactableLayer", Mask), ("mouseAxis", Flexible2DAxisDrag.Axis.Y), ("keyAxis", Flexible2DAxisDrag.Axis.X));
        var tap = At(In<RotatorTab>(("TargetRotation", Quaternion.Euler(0, 90, 0))), 50, 5);
        // The tap is excluded from dragging, so clicking it only turns it.
        Engine.Set(drag, "CantInteract", new[] { tap.gameObject });
        var water = At(In<WaterLeak>(), 50, 3).GetComponent<BoxCollider>();
        water.GetComponent<WaterLeak>().CanInteract = water.isTrigger = true;
        // The water is a trigger 1 wide and 3 tall, centred at (50, 3) so it covers y from 1.5 to
        // 4.5; it starts inactive until the tap opens.
        water.size = new Vector3(1, 3, 1);
        water.gameObject.SetActive(false);
        var bowl = In<Bowl>(("rotatorTab", tap), ("WaterObject", new GameObject()), ("waterFillSpeed", 1f));
        var fruit = In<FruitInteractable>();
        // The bowl at (47, 1.5) and the fruit at (53, 3) start on either side of the water, both
        // tagged MiniGame.
        At(bowl, 47, 1.5f).tag = At(fruit, 53, 3).tag = "MiniGame";
        bowl.GetComponent<BoxCollider>().isTrigger = true;
        var sink = In<WaterLeakController>(("QuestGiver", s.Giver), ("myQuest", quest), ("rotatorTab", tap), ("WaterArea", water.gameObject), ("bowl", bowl), ("Fruits", new[] { fruit }));
        Engine.Set(bowl, "waterLeakController", sink);
        // The area hides when the mission is done, which the final check uses.
        Wire(sink.OnMissionDone, area, false);
        var open = AudioClip.Create("open", 1, 1, 44100, false);
        var tapAnimation = Make<WaterDropAnimationEvent>(null, null, ("OpenClib", open));
        var sound = Make<SoundController>();
        At(Make<FruitWashInteractable>(null, null, ("PlayableCamera", area)), 1, 0);

        Frames(2);
        Key(KeyCode.E);
        Click(tap);
        Engine.Run(1.5f);
        // The animation event is fired by hand, and its open clip must reach the SoundController's
        // audio source as a one-shot.
        tapAnimation.PlayOpenSound();
        Assert.Equal(new[] { open }, sound.GetComponent<AudioSource>().OneShots);
        Grab(bowl);
        Hold(KeyCode.D, 1.5f); // under the water: full after 2.5 s
        Input.Release(KeyCode.Mouse0);
        Engine.Run(3f);
        Assert.Equal(0, Score);
        Click(tap); // closing the tap scores the full bowl
        Engine.Run(1.5f);
        Assert.Equal(10, Score);
        Grab(fruit);
        // Moving the mouse 75 pixels down lowers the fruit toward the bowl's water level before
        // the sideways moves.
        Input.mousePosition -= new Vector3(0, 75, 0);
        Hold(KeyCode.A, 1.5f); // into the bowl's water, and out again
        Hold(KeyCode.D, 1.5f);
        // The fruit adds 2 on top of the bowl's 10.
        Assert.Equal(12, Score);
        Assert.False(area.activeSelf);
        Done();
    }

    [Fact]
    public void J13_fruit_needs_water_scores_once_and_falls_back()
    {
        Begin("Fruits");
        var bowl = At(In<Bowl>(("WaterObject", new GameObject())), 50, 2);
        var fruit = At(In<FruitInteractable>(), 53, 2);
        // This sink has no quest or tap; it only links the bowl and the fruit.
        var sink = In<WaterLeakController>(("bowl", bowl), ("Fruits", new[] { fruit }));
        Engine.Set(bowl, "waterLeakController", sink);
        fruit.tag = "MiniGame";
        bowl.GetComponent<BoxCollider>().isTrigger = true;
        area.SetActive(true);
        fruit.transform.position = new Vector3(50, 2, 0);
        Frames(1);
        Assert.False(fruit.isWashed); // an empty bowl washes nothing
        // Dropping the fruit below the bowl sends it back to where it began, at (53, 2, 0).
        fruit.transform.position = new Vector3(50, 0.5f, 0);
        Frames(1);
        Assert.Equal(new Vector3(53, 2, 0), fruit.transform.position);
        // Calling the wash twice gives 2 points, not 4.
        fruit.SetWashedMode(); fruit.SetWashedMode();
        Assert.Equal(2, Score);
        Assert.False(sink.ControllIsMissionDone()); // the bowl has not scored yet
    }

    [Fact]
    public void J14_kitchen_faucet()
    {
        Begin("Faucet");
        var mouse = In<MiniGameObjectMouseInteractor>(("interactableLayer", Mask));
        // Only layer 9 objects respond to the click manager, and the second screw is moved to that
        // layer below.
        In<ScrewClickManager>(("clickLayer", (LayerMask)(1 << 9)));
        var sink = In<Animator>();
        // The kitchen entry at x = 1 has its OnInteract wired to show the area and hide the
        // player; once the repair is complete the sink animator must receive Fixed.
        var kitchen = At(Make<KitchenInteractable>(null, null, ("myQuest", quest), ("animator", sink), ("TriggerName", "Fixed")), 1, 0);
        kitchen.CloseableArea = new GameObject();
        Wire(kitchen.OnInteract, area, true);
        Wire(kitchen.OnInteract, player, false);
        var mission = In<ScrewPlacementController>();
        mission.QuestGiver = s.Giver; mission.questISO = quest; mission.kitchenInteractable = kitchen;
        mission.character = player; mission.kitchen = area;
        var broken = Point(50, 4);
        var repaired = Point(50, 8).gameObject;
        repaired.SetActive(false);
        // Clicking the broken faucet moves it out via (50, 6) and puts the repaired one at (51,
        // 4), firing StopWaterTab and CloseTap on the sink.
        Make<RemoveKitchenFaucet>(null, mission.transform, ("RemoveableFaucet", broken.gameObject), ("RemoveableMovePoint", Point(50, 6)),
            ("PlaceableMovePoint", Point(51, 4)), ("RepairedFaucet", repaired), ("Controller", sink));
        var slots = new[] { Point(50, 1), Point(52, 1) }.ToList();
        slots.ForEach(p => p.gameObject.AddComponent<ScrewPlaceHolder>());
        // The screws start at (48, 1) and (54, 1), outside the two slots at x = 50 and 52.
        var screws = mission.screws = new[] { 48, 54 }.Select(x => At(In<ScrewController>(("controller", mission), ("ScrewPlacementAreas", slots)), x, 1)).ToArray();
        var tip = new GameObject();
        Engine.Set(screws[0].gameObject.AddComponent<TipGiver>(), "Tip", tip); // dragged as a tip giver
        screws[1].gameObject.AddComponent<ScrewInteractable>().gameObject.layer = 9; // clicked

        Frames(2);
        Key(KeyCode.E);
        Click(broken);
        Engine.Run(3.5f);
        Assert.Equal(new Vector3(51, 4, 0), repaired.transform.position);
        Assert.Equal(new[] { "StopWaterTab", "CloseTap" }, sink.Triggers);
        mouse.LockX = true;
        Drag(screws[0], Point(49, 3)); // dropped away from the slots: stays, x locked
        Assert.Equal(48f, screws[0].transform.position.x);
        mouse.LockX = false;
        Engine.Run(1f);
        // A screw dropped away from a slot is not placed, and its tip is hidden again a second
        // later.
        Assert.False(screws[0].isPlaced || tip.activeSelf);
        Drag(screws[0], slots[0]);
        Engine.Run(2f);
        Assert.Equal((10, 2), (Score, sink.Triggers.Count)); // not all placed
        Click(screws[1]); // goes to the free slot
        Engine.Run(3f);
        // The clicked screw settles 0.1 below its slot at (52, 1).
        Assert.Equal(new Vector3(52, 0.9f, 0), screws[1].transform.position);
        Assert.Equal(20, Score);
        Assert.Equal("Fixed", sink.Triggers.Last());
        Engine.Run(170f, 0.5f); // 185 s after the faucet was placed
        Assert.False(quest.isCompleted);
        // The extra 20 s pass the delay after which the mission hides the area and returns the
        // player.
        Engine.Run(20f, 0.5f);
        Assert.True(player.activeSelf && !area.activeSelf);
        Done();
    }

    [Fact]
    public void J15_dishwasher()
    {
        Begin("Dishes");
        area.SetActive(true);
        cam.transform.position = new Vector3(-0.2f, 1, 2);
        cam.transform.rotation = Quaternion.Euler(0, 180, 0); // facing the machine: its left is +x
        // Deactivating the camera first defers the new controller's Awake and OnEnable until it is
        // reactivated, so the layer mask is set before they run.
        cam.gameObject.SetActive(false);
        Engine.Set(cam.gameObject.AddComponent<DishwasherCameraController>(), "interactableLayer", Mask);
        cam.gameObject.SetActive(true);
        var machine = Make<DishwasherInteractableController>(null, null, ("myQuest", quest));
        machine.QuestGiver = s.Giver;
        DishwasherButtonInteractable Button(Component g, float x, float y, bool right, DishwasherButtonType type = default)
            => At(Make<DishwasherButtonInteractable>(null, g.transform, ("IsTrueMod", right), ("ButtonType", type)), x, y);
        // The machine holds two button groups as its other controllers, and each group gets one
        // right button on its left side at x = -1.
        var groups = new[] { 0, 1 }.Select(_ => Make<DishwasherInteractableController>(null, machine.transform)).ToArray();
        Engine.Set(machine, "OtherControllers", groups);
        var right = groups.Select((g, i) => Button(g, -1, 2 - i, true)).ToArray();
        // A wrong button sits beside the first group's right one.
        var wrong = Button(groups[0], 1, 2, false);
        var start = Button(machine, 0, 0, false, DishwasherButtonType.Start_Cancel);

        Frames(2);
        // A wrong choice, with only one group right, makes Start give nothing.
        Click(wrong); Click(right[1]); Click(start);
        Assert.Equal(0, Score);
        Click(right[0]);
        Engine.Run(2f); // the Start button's press animation ends
        Click(start);
        // With both groups right, Start scores 20.
        Assert.Equal(20, Score);
        Done();
        Hold(KeyCode.A, 1f);
        // A moves the camera in +x from -0.2 toward a limit at -0.1, and the range allows up to
        // 5/60 past it.
        Assert.InRange(cam.transform.localPosition.x, -0.1f, -0.1f + 5f / 60);
        Hold(KeyCode.D, 1f);
        // D moves it the other way, to a limit at -0.25.
        Assert.InRange(cam.transform.localPosition.x, -0.25f - 5f / 60, -0.25f);
        Hold(KeyCode.W, 5f);
        // Holding W for 5 s zooms in to a 20 degree field of view, and holding S zooms back out to
        // 100.
        Assert.Equal(20f, cam.fieldOfView);
        Hold(KeyCode.S, 5f);
        Assert.Equal(100f, cam.fieldOfView);
    }

    [Fact]
    public void J16_bedtime_clock()
    {
        Begin("Clock");
        var sun = Make<Light>();
        // The sun starts off, and the test expects it back on only after both light groups have
        // gone out.
        sun.enabled = false;
        Make<WorldController>(null, null, ("Sun", sun));
        var clocks = new[] { 0, 1 }.Select(_ => In<TabletClockHolder>()).ToArray();
        foreach (var c in clocks) c.clockText = Make<TextMeshProUGUI>(null, c.transform);
        var lights = Make<LightCloseableAnimation>();
        // There are two light groups with delays of 1 and 2 seconds, each holding a single light.
        var groups = lights.LightHolders = new[] { 1f, 2f }.Select(d => new LightHolder { Delay = d, Lights = new[] { Make<Light>() } }).ToList();
        var confirm = In<Button>();
        var quiz = In<CoffeQuestController>(("OpeningTime", clocks[0]), ("ClosingTime", clocks[1]), ("quest", quest),
            ("Player", player), ("PlayGround", area), ("animator", lights), ("ConfirmButton", confirm));
        UnityEventTools.AddPersistentListener(confirm.onClick, quiz.CheckQuest);
        var clock = Make<Clock>(null, null, ("startHour", 23), ("startMinute", 59));
        clock.clockText = Make<TextMeshProUGUI>();
        // The player is hidden and the area shown, as if the minigame had already been entered.
        player.SetActive(false);
        area.SetActive(true);

        // Starting from 23:59, the clock rolls over to 00:00 within about a second.
        Engine.Run(1.07f);
        Assert.Equal("00:00", clock.clockText.text);
        Press(clocks[0].IncreaseHour, 10);
        Press(clocks[0].DecreaseMinute, 31);
        Press(clocks[1].IncreaseMinute, 30);
        Assert.Equal("08:59", clocks[0].clockText.text); // minutes wrap without carrying
        confirm.onClick.Invoke(); // other times do nothing
        Engine.Run(4f);
        // A wrong time leaves the button usable and the lights on.
        Assert.True(confirm.interactable && groups[0].Lights[0].enabled);
        Press(clocks[0].IncreaseMinute, 1);
        confirm.onClick.Invoke();
        // The right time locks the button and starts the lights closing.
        Assert.False(confirm.interactable);
        Engine.Run(1.1f);
        // After 1.1 s the group with the 1 s delay is off while the 2 s group is still on.
        Assert.Equal(new[] { false, true }, groups.Select(g => g.Lights[0].enabled));
        Engine.Run(2f);
        // Two seconds later both groups are off and the sun is still off.
        Assert.False(groups[1].Lights[0].enabled || sun.enabled);
        Engine.Run(0.5f);
        // The sun comes on half a second after that, and the player returns while the area hides.
        Assert.True(sun.enabled && player.activeSelf && !area.activeSelf);
        Done();
    }
}
