/*
 * Covers the recycling missions. These are carrying trash to matching bins, dragging items into
 * sorting bins, balancing compost meters with held buttons, and the zero-waste door quiz that
 * saves a finish time to Firestore, fills the score board and returns to the main menu. Parts are
 * built inactive by Off and get their fields through Add, which activates them afterwards, so
 * their start-up code sees the wired fields. Walker gives the quest and adds a checker with radius
 * 1 on layer 8. UseAt moves the player onto a thing and presses E, so with things placed 10 units
 * apart only that thing is in reach.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Firestore;
using Invector.vCharacterController;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static TrashType;

public class RecycleWarriorsTests : World
{
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    // Inactive; on a layer (8 = Interactable) with a box collider.
    static GameObject Off(string name, Vector3 at = default, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.position = at;
        // Only objects on a non-default layer get a collider; layer 0 objects are plain holders.
        if (layer > 0) go.AddComponent<BoxCollider>();
        // Left inactive, so Awake and OnEnable wait until Add has set the fields.
        go.SetActive(false);
        return go;
    }
    static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        // Fields are set while the object is still inactive; activating it afterwards runs Awake
        // and OnEnable with them in place.
        foreach (var (f, v) in fields) Engine.Set(c, f, v);
        go.SetActive(true);
        return c;
    }
    static Transform Kid(GameObject parent, string name, Vector3 at = default)
    {
        var t = new GameObject(name).transform;
        // With worldPositionStays false, localPosition is measured from the parent.
        t.SetParent(parent.transform, false);
        t.localPosition = at;
        return t;
    }
    static LocalizedString Text(string value) =>
        new LocalizedString("MainMenu", "NicknameWarning") { Arguments = new object[] { new Dictionary<string, object> { { "pointer", value } } } };

    static PlayScene Walker(QuestISO quest)
    {
        var s = Play(quest);
        var c = Kid(s.Player.gameObject, "Checker").gameObject.AddComponent<PlayerInteractableChecker>();
        (c.detectionCenter, c.detectionRadius, c.interactableLayer) = (s.Player, 1f, 1 << 8);
        s.Giver.GiveQuest();
        return s;
    }
    /// <summary>
    /// True when the guide faces within 1 degree of the direction from the player to the target.
    /// </summary>
    static bool Points(PlayScene s, Transform to) => Vector3.Angle(s.Guide.forward, to.position - s.Player.position) < 1f;
    /// <summary>
    /// One frame lets the checker pick up the new nearest thing before E is pressed.
    /// </summary>
    static void UseAt(PlayScene s, Vector3 at) { s.Player.position = at; Frames(1); Key(KeyCode.E); }

    static TrashBinInteractable Bin(TrashType type, Vector3 at)
    {
        // The pack starts inactive under the bin; the lid opens by turning -90 about x, and the
        // pack target sits one unit below the bin.
        var go = Off(type + " bin", at, 8);
        var pack = Off("Pack");
        pack.transform.SetParent(go.transform, false);
        Kid(go, "Icon").gameObject.AddComponent<SpriteRenderer>();
        return Add<TrashBinInteractable>(go, ("trashType", type), ("MoveablePart", Kid(go, "Lid").gameObject), ("TrashPack", pack),
            ("TrashPackTarget", Kid(go, "PackTarget", Vector3.down)), ("OpenRotation", Quaternion.Euler(-90, 0, 0)), ("CloseRotation", Quaternion.identity));
    }
    static TrashInteractable Piece(TrashType type, Vector3 at) => Add<TrashInteractable>(Off(type + " trash", at, 8), ("TrashType", type));
    /// <summary>
    /// Each type needs 2 divided by the type count in whole numbers: one type needs 2, and two
    /// types need 1 each.
    /// </summary>
    static TrashCollectionManager Trash(QuestISO quest, params TrashType[] types) => Make<TrashCollectionManager>("Trash", null, ("myQuest", quest),
        ("TrashCollectionDatas", types.Select(t => new TrashCollectionData { TrashType = t, RequiredTrashAmount = 2 / types.Length }).ToArray()));

    [Fact]
    public void J25_trash_collected_and_delivered_to_its_bin_ends_the_quest()
    {
        var quest = Quest("Trash");
        var s = Walker(quest);
        var counter = Make<TextMeshProUGUI>("Paper count");
        Make<RecycleUISetter>("RecycleUI", null, ("RecycleUIDatas", new[] { new RecycleUIData { trashType = Paper, AmountText = counter } }));
        Trash(quest, Paper);
        // Pieces at 10 and 20 along x and bins at 10 and 20 along z keep each one out of the
        // others' 1-unit reach.
        var (a, b) = (Piece(Paper, V(10, 0, 0)), Piece(Paper, V(20, 0, 0)));
        var (paperLid, metalBin) = (Bin(Paper, V(0, 0, 10)).transform.Find("Lid"), Bin(Metal, V(0, 0, 20)));
        Frames(2);

        UseAt(s, a.transform.position);
        // Pickup destroys the piece, so it compares equal to null; the counter shows 1 and the
        // guide turns to the next piece.
        Assert.True(a == null && s.Guide.gameObject.activeSelf && counter.text == "1");
        Assert.True(Points(s, b.transform));
        UseAt(s, b.transform.position);
        Assert.Equal("2", counter.text);
        // With both pieces carried, the guide points at the paper bin's lid.
        Assert.True(Points(s, paperLid));

        // A bin of another type does not open: its lid is still closed after 1 s.
        UseAt(s, metalBin.transform.position);
        Engine.Run(1f);
        Assert.Equal(Quaternion.identity, metalBin.transform.Find("Lid").localRotation);
        // The paper bin opens its lid and the delivery completes the quest; the lid is closed
        // again 3 s later.
        UseAt(s, paperLid.position);
        Engine.Run(1.5f);
        Assert.True(Quaternion.Angle(paperLid.localRotation, Quaternion.Euler(-90, 0, 0)) < 1f);
        Assert.True(quest.isCompleted);
        Engine.Run(3f);
        Assert.Equal(Quaternion.identity, paperLid.localRotation);
    }

    [Fact]
    public void J25_unknown_type_not_counted_quest_waits_for_all_types()
    {
        var quest = Quest("Trash");
        Play(quest).Giver.GiveQuest();
        Make<RecycleUISetter>("RecycleUI");
        // Two types, so one Paper piece and one Metal piece are required.
        var manager = Trash(quest, Paper, Metal);
        var bins = new[] { Paper, Metal, Glass }.Select(t => Bin(t, V((int)t * 5, 0, 0))).ToArray();
        Frames(1);
        // All pieces sit at the origin and are picked up by calling InteractAction directly,
        // without the checker.
        var pieces = new[] { Glass, Paper, Metal }.Select(t => Piece(t, Vector3.zero)).ToArray();
        // Glass is not among the manager's types, so picking it up only logs and counts nothing.
        pieces[0].InteractAction(null);
        pieces[1].InteractAction(null);

        Assert.True(Logged("Trash type Glass not recognized"));
        // A bin of an untracked type cannot take a delivery.
        Assert.False(manager.CanIDeliver(bins[2]));
        // Paper alone leaves Metal outstanding, so the quest waits.
        manager.DeliverTrash(bins[0]);
        Assert.False(quest.isCompleted);
        Transform Target() => Engine.Get<Transform>(PathController.Instance, "target");
        Assert.Same(pieces[2].transform, Target()); // nothing carried: on to the trash left
        pieces[2].InteractAction(null);
        // Carrying the last piece turns the path to the metal bin.
        Assert.Same(bins[1].transform, Target());
        manager.DeliverTrash(bins[1]);
        Assert.True(quest.isCompleted);
    }

    static RecycleableObjectInteraction Item(RecycleableType type, Vector3 at)
    {
        // Items sit on layer 9, the layer the camera controller picks from, and look for bins on
        // layer 10.
        var go = Off(type + " item", at, 9);
        return Add<RecycleableObjectInteraction>(go, ("Type", type), ("targetLayer", (LayerMask)(1 << 10)), ("RaycastPoints", new[] { Kid(go, "Point") }));
    }
    /// <summary>
    /// Presses over the item's screen point, moves to the screen point of the drop spot and
    /// releases, with one frame per step.
    /// </summary>
    static void Drag(Camera cam, Transform item, Vector3 to)
    {
        Input.mousePosition = cam.WorldToScreenPoint(item.position);
        Input.Press(KeyCode.Mouse0); Frames(1);
        Input.mousePosition = cam.WorldToScreenPoint(to); Frames(1);
        Input.Release(KeyCode.Mouse0); Frames(1);
    }

    [Fact]
    public void J26_items_dropped_by_their_bin_move_in_and_end_the_quest()
    {
        var (quest, next) = (Quest("Sort"), Quest("Next"));
        Play(quest, next).Giver.GiveQuest();
        bool done = false;
        Engine.Get<UnityEvent>(Make<_RecycleManager>("Recycle", null, ("myquest", quest)), "onComplate").AddListener(() => done = true);
        foreach (var (type, y) in new[] { (RecycleableType.Paper, 2f), (RecycleableType.Metal, -2f) })
        {
            // The paper bin sits at y 2 and the metal bin at y -2, both at x -3 on layer 10, each
            // with a Top point and an Inside point.
            var bin = Off(type + " bin", V(-3, y, 5), 10);
            Kid(bin, "Top", Vector3.up); Kid(bin, "Inside");
            Add<RecycableBin>(bin, ("Type", type));
        }
        // The camera stays at the origin looking down +z, at the items 5 units away.
        var cam = new GameObject("Camera").AddComponent<Camera>();
        Engine.Set(cam.gameObject.AddComponent<CameraControllerRcycle>(), "targetLayer", (LayerMask)(1 << 9));
        var paper = Item(RecycleableType.Paper, V(0, 0, 5));
        var metal = Item(RecycleableType.Metal, V(1.5f, 0, 5));
        Frames(1);

        // Dropped level with the paper bin, the metal item settles where it was left and stays
        // interactable.
        Drag(cam, metal.transform, V(1.5f, 2, 5));
        Engine.Run(2.5f);
        Assert.True(metal.Interactable && Vector3.Distance(metal.transform.position, V(1.5f, 2, 5)) < 0.05f);
        // Dropped level with its own bin, each item moves to that bin's position; the two together
        // complete the quest, start the next one and raise onComplate.
        Drag(cam, metal.transform, V(1.5f, -2, 5));
        Drag(cam, paper.transform, V(0, 2, 5));
        Engine.Run(2.5f);
        Assert.Equal(V(-3, 2, 5), paper.transform.position);
        Assert.Equal(V(-3, -2, 5), metal.transform.position);
        Assert.True(quest.isCompleted && next.isActive && done);
    }

    /// <summary>
    /// Reads the text that a meter's title setter writes into.
    /// </summary>
    static TextMeshProUGUI Level(ElementMeter meter, string field) => Engine.Get<LocalizationTitleSetter>(meter, field).PlaceableText;
    static ElementMeter Meter(string name, Vector3 at)
    {
        // Two inactive labels, nitrogen and carbon, each fed its level through the pointer
        // argument.
        var levels = new[] { " N", " C" }.Select(n =>
        {
            var go = Off(name + n);
            go.AddComponent<TextMeshProUGUI>();
            return Add<LocalizationTitleSetter>(go, ("Titles", new[] { new TitleData { Title = Text(""), TargetPointer = "pointer" } }));
        }).ToArray();
        // The meter is on layer 8, so the checker finds it, and its camera starts inactive.
        return Add<ElementMeter>(Off(name, at, 8), ("myCamera", Off(name + " camera")), ("AzotLevel", levels[0]), ("CarbonLevel", levels[1]));
    }
    static (RecycleUIElementSetter, Button, Button) Elements(QuestISO quest)
    {
        var (plus, minus) = (Make<Button>("+"), Make<Button>("-"));
        return (Make<RecycleUIElementSetter>("Elements", null, ("myQuest", quest), ("IncraseAzot", plus), ("DecraseAzot", minus)), plus, minus);
    }

    [Fact]
    public void J27_held_buttons_balance_meters_and_all_balanced_end_the_quest()
    {
        var quest = Quest("Compost");
        var s = Walker(quest);
        var (setter, plus, minus) = Elements(quest);
        bool done = false;
        Engine.Get<UnityEvent>(setter, "OnMissionDone").AddListener(() => done = true);
        var meters = new[] { Meter("Meter A", V(10, 0, 0)), Meter("Meter B", V(20, 0, 0)) };
        Frames(2);

        foreach (var meter in meters)
        {
            // The starting nitrogen level picks the button: above 3 hold minus, otherwise hold
            // plus, stepping toward 3.
            int n = Engine.Get<int>(meter, "azotLevel");
            var cam = Engine.Get<GameObject>(meter, "myCamera");
            // Using a meter swaps the player for the meter's camera and shows the buttons.
            UseAt(s, meter.transform.position);
            Assert.True(!s.Player.gameObject.activeSelf && cam.activeSelf && plus.gameObject.activeSelf);
            var button = (n > 3 ? minus : plus).gameObject;
            var data = new PointerEventData(EventSystem.current);
            // Holding the button repeats the step until the meter reports balance, for up to 20 s.
            ExecuteEvents.Execute(button, data, ExecuteEvents.pointerDownHandler);
            Assert.True(Engine.RunUntil(() => meter.SetNormal, 20f));
            ExecuteEvents.Execute(button, data, ExecuteEvents.pointerUpHandler);
            // Balance hands control back: the player returns with nitrogen at 3, and the camera
            // and buttons are hidden.
            Assert.True(s.Player.gameObject.activeSelf && Level(meter, "AzotLevel").text.Contains(" 3."));
            Assert.False(cam.activeSelf || plus.gameObject.activeSelf);
        }
        // With both meters balanced, the quest completes and OnMissionDone fires.
        Assert.True(quest.isCompleted && done);
    }

    [Theory]
    [InlineData(2, true, true)] // 97 / 3 = 32.3
    [InlineData(4, false, true)]
    [InlineData(3, true, false)]
    [InlineData(1, false, false)]
    [InlineData(100, true, false)]
    public void J27_only_a_carbon_nitrogen_ratio_of_25_to_35_balances(int start, bool up, bool balanced)
    {
        var s = Play();
        var (setter, plus, minus) = Elements(Quest("Compost"));
        var meter = Meter("Meter", Vector3.zero);
        Frames(1);
        Engine.Set(meter, "azotLevel", start);
        meter.InteractAction(Kid(s.Player.gameObject, "Hand").gameObject);
        if (up) setter.IncraseAzotLevel(); else setter.DecraseAzotLevel();
        // One click moves the level by 1, clamped to 0..100: 100 plus one stays 100, and 1 minus
        // one gives 0.
        int level = Mathf.Clamp(start + (up ? 1 : -1), 0, 100);
        // Carbon is 100 minus nitrogen, and the ratio is carbon over nitrogen: 3 gives 97/3 =
        // 32.3, inside 25 to 35, while 4 gives 96/4 = 24, below it.
        Assert.Equal(balanced, meter.SetNormal);
        Assert.Contains($" {level}.", Level(meter, "AzotLevel").text);
        Assert.Contains($" {100 - level}.", Level(meter, "CarbonLevel").text);
        // Plus is disabled at 100 and minus at 0.
        Assert.Equal((level < 100, level > 0), (plus.interactable, minus.interactable));
    }

    static CollectionReference Users(params (string nick, float time)[] players)
    {
        // Seeds User_Score documents with the same fields a new login writes, each with WrongCount
        // 2.
        var users = FirebaseFirestore.DefaultInstance.Collection("User_Score");
        foreach (var (nick, time) in players)
            users.Document(nick).SetAsync(new Dictionary<string, object> { { "Username", nick }, { "FinishTime", time }, { "WrongCount", 2 } });
        return users;
    }
    static Transform Board()
    {
        // A row prefab with rank and name texts; the manager adds rows under Rows.
        var (rows, row) = (new GameObject("Rows").transform, Prefab<ScoreEntry>("Row"));
        (row.rankText, row.usernameText) = (Make<TextMeshProUGUI>("Rank", row.transform), Make<TextMeshProUGUI>("Name", row.transform));
        Make<ScoreShowManager>("Scores", null, ("scoreEntryPrefab", row), ("scoreListContent", rows));
        return rows;
    }
    /// <summary>
    /// Rank and name joined, as in "1Ada", inactive rows included.
    /// </summary>
    static string[] Rows(Transform rows) => rows.GetComponentsInChildren<ScoreEntry>(true).Select(r => r.rankText.text + r.usernameText.text).ToArray();

    static ZeroWasteOptions Option(GameObject quiz, string name)
    {
        var go = Kid(quiz, name).gameObject;
        go.AddComponent<Button>();
        return Add<ZeroWasteOptions>(go, ("myQuestionText", Make<TextMeshProUGUI>("Text", go.transform)), ("myImage", Make<Image>("Image", go.transform)));
    }
    static ZeroWasteQuestionData Answer(string text, bool right) =>
        new ZeroWasteQuestionData { Question = Text(text), isTrue = right, WrongAnswer = right ? null : Quest(text) };
    static void Click(ZeroWasteOptions[] options, string text)
    {
        // Finds the option whose text holds " Bottle." or a similar fragment, as Text formats it.
        options.First(o => Engine.Get<TextMeshProUGUI>(o, "myQuestionText").text.Contains($" {text}.")).GetComponent<Button>().onClick.Invoke();
        Frames(1);
    }

    [Fact]
    public void J28_door_quiz_stores_result_shows_board_and_returns_to_menu()
    {
        // Recycle Warriors comes first, so play starts there and MainMenu is the scene returned
        // to.
        SceneManager.BuildList = new[] { "Recycle Warriors", "MainMenu" };
        // Ada starts unfinished with time 0; Bob has finished with 500.
        var users = Users(("Ada", 0f), ("Bob", 500f));
        var quest = Quest("ZeroWaste");
        var s = Walker(quest);
        var player = s.Player.gameObject.AddComponent<vThirdPersonController>();
        NickNameHolder.Instance.SetNickName("Ada");
        Make<SceneLoadManager>("SceneLoader");
        var rows = Board();
        var fade = Off("Fade").AddComponent<CanvasGroup>();
        // Inside and both object sets start inactive, while Outside stays active until the door
        // swaps them.
        var (inside, outside, sets) = (Off("Inside"), new GameObject("Outside"), new[] { Off("Set 1 object"), Off("Set 2 object") });
        var objects = Make<ObjectControllerZeroWaste>("Objects", null, ("MyObjects", sets));
        var quiz = Off("Quiz");
        var options = new[] { Option(quiz, "Option 1"), Option(quiz, "Option 2") };
        var manager = quiz.AddComponent<ZeroWasteQuestioManager>();
        var door = Add<HomeDoorInteraction>(Off("Door", V(10, 0, 0), 8), ("canvasGroup", fade), ("OpenAbleAreas", new[] { inside }),
            ("CloseAbleAreas", new[] { outside }), ("objectController", objects), ("questionManager", manager));
        // Two questions of two answers each: Bottle wrong and Jar right, then Soap bar right and
        // Wipes wrong.
        manager.QuestionDatas = new[] { new[] { Answer("Bottle", false), Answer("Jar", true) }, new[] { Answer("Soap bar", true), Answer("Wipes", false) } }
            .Select(q => new DataHolderQuestion { Questions = q }).ToList();
        foreach (var (f, v) in new (string, object)[] { ("shower", Make<EndGameScoreShower>("Shower")), ("myOptions", options),
            ("objectControllerZeroWaste", objects), ("homeDoorInteraction", Make<HomeDoorInteraction>("Exit door", null, ("canvasGroup", fade), ("ForMainSceneOnly", false))), ("secondHomeDoorInteraction", door), ("myQuest", quest) })
            Engine.Set(manager, f, v);
        // Marks the door's mission active; the check after the last answer shows it is switched
        // off.
        door.IsMissionActive = true;
        Frames(1);

        UseAt(s, door.transform.position);
        Key(KeyCode.E); // a second press while fading starts no second fade
        // After 40 frames the fade is still running and Inside is not yet shown; after 1.3 s more,
        // the first set is up and the player is hidden and stopped.
        Frames(40);
        Assert.False(inside.activeSelf);
        Engine.Run(1.3f);
        Assert.True(inside.activeSelf && sets[0].activeSelf && !s.Player.gameObject.activeSelf && player.forceStop);
        // When the fade ends, the group is hidden, Outside is off and the controller is released.
        Engine.Run(1.5f);
        Assert.False(fade.gameObject.activeSelf || outside.activeSelf || player.forceStop);

        // A wrong answer adds its quest to the info area and keeps the same question on screen.
        Click(options, "Bottle");
        Assert.Single(s.InfoArea.GetComponentsInChildren<QuestCanvasUIHolder>(true));
        // A right answer moves on, switching from the first object set to the second.
        Click(options, "Jar");
        Assert.True(sets[1].activeSelf && !sets[0].activeSelf);
        Click(options, "Wipes");
        Click(options, "Soap bar");
        // The last right answer completes the quest and ends the door's mission; three frames let
        // the score write and the board fill.
        Assert.True(quest.isCompleted && !door.IsMissionActive);
        Frames(3);

        var ada = users.Document("Ada").GetSnapshotAsync().Result;
        Assert.Equal(2, ada.GetValue<int>("WrongCount"));
        // The stored finish time matches the holder's total time within 0.1.
        Assert.Equal(Engine.Get<TimeHolderISO>(NickNameHolder.Instance, "totalTime").Time, ada.GetValue<float>("FinishTime"), 0.1);
        // Ada now has a time and ranks ahead of Bob's 500.
        Assert.Equal(new[] { "1Ada", "2Bob" }, Rows(rows));
        // The return to MainMenu comes after more than 6.5 s and within 7.5 s.
        Engine.Run(6.5f);
        Assert.NotEqual("MainMenu", SceneManager.GetActiveScene().name);
        Engine.Run(1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J28_board_lists_finished_once_and_finish_without_login_fails()
    {
        Play();
        // Cem's time of 0 marks an unfinished player, who is left off the board; the others rank
        // by ascending time.
        Users(("Bob", 500f), ("Cem", 0f), ("Ada", 20.5f));
        var rows = Board();
        // Asking for the scores twice must not duplicate rows.
        ScoreShowManager.Instance.GetScores(); Frames(1);
        ScoreShowManager.Instance.GetScores(); Frames(2);
        Assert.Equal(new[] { "1Ada", "2Bob" }, Rows(rows));

        // A nickname with no document makes the finish-time write fail: an error is logged and
        // SettedScore stays false.
        NickNameHolder.Instance.SetNickName("Nobody");
        NickNameHolder.Instance.SetTotalFinishTime(); Frames(2);
        Assert.True(Logged("Firebase Error"));
        Assert.False(NickNameHolder.Instance.SettedScore);
    }
}
