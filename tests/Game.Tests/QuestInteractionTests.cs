/*
 * Exercises quests and interaction in a play scene. It covers the quest giver and the QuestManager
 * panels, the path guide, the mission starter and the reset tool, and the nearest-interactable
 * prompt driven by E, the mobile button and mouse hover. The builders place colliders on layer 8,
 * which the constructor names Interactable, and spread things along the z axis, so distance from
 * the player decides which one is nearest. Door animations last 0.5 s, so E steps 0.6 s before a
 * rotation is checked.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class QuestInteractionTests : World
{
    static readonly Quaternion Opened = Quaternion.Euler(0, 90, 0), Shut = Quaternion.identity;

    public QuestInteractionTests()
    {
        // Naming layer 8 lets LayerMask.GetMask("Interactable") resolve for the checker and for
        // JustInteractor.
        LayerMask.SetLayerName(8, "Interactable");
    }

    /// <summary>
    /// Resolves to the name plus " title"; Text("Door") shows "Door title" in the prompt.
    /// </summary>
    static LocalizedString Text(string name) => new LocalizedString("Test", "Title") { Arguments = new object[] { name } };
    /// <summary>
    /// Header text of the first panel under a quest area or info area.
    /// </summary>
    static string Header(Transform area) => area.GetChild(0).GetComponent<QuestCanvasUIHolder>().QuestHeader.text;

    /// <summary>
    /// Each interactable gets a box collider on layer 8, so the checker's mask finds it at position
    /// z on the axis.
    /// </summary>
    static T Thing<T>(float z, params (string, object)[] fields) where T : Component
    {
        var t = Make<T>(null, null, fields);
        t.gameObject.AddComponent<BoxCollider>();
        t.gameObject.layer = 8;
        t.transform.position = new Vector3(0, 0, z);
        return t;
    }

    static DoorInterActable Door(float z) =>
        Thing<DoorInterActable>(z, ("OpenRotation", Opened), ("CloseRotation", Shut), ("AnimationDuration", 0.5f), ("interactText", Text("Door")));

    static PlayScene Scene()
    {
        var s = Play();
        s.Player.gameObject.AddComponent<CapsuleCollider>();
        var c = s.Player.gameObject.AddComponent<PlayerInteractableChecker>();
        (c.detectionCenter, c.interactableLayer) = (s.Player, LayerMask.GetMask("Interactable"));
        return s;
    }

    /// <summary>
    /// Compares rotations within 0.01 degrees to absorb float error.
    /// </summary>
    static bool Is(DoorInterActable d, Quaternion r) => Quaternion.Angle(d.transform.localRotation, r) < 0.01f;
    /// <summary>
    /// The prompt counts as shown when the message's parent object is active.
    /// </summary>
    static bool Prompt(PlayScene s) => s.Message.transform.parent.gameObject.activeSelf;
    /// <summary>
    /// One E press followed by 0.6 s, just past the 0.5 s door animation.
    /// </summary>
    static void E() { Key(KeyCode.E); Engine.Run(0.6f); }

    [Fact]
    public void J7_quests_given_shown_completed_informed()
    {
        QuestISO a = Quest("A"), b = Quest("B");
        var s = Play(a, b);
        Frames();
        s.Giver.GiveQuest();
        s.Giver.GiveQuest(); // given twice before it ends: one panel
        var panel = s.QuestArea.GetChild(0).GetComponent<QuestCanvasUIHolder>();
        Assert.Equal(("A title", "A description", true), (panel.QuestHeader.text, panel.QuestDescription.text, a.isActive));
        // Removing A marks it completed and fires the panel's Destroy trigger; the panel leaves
        // only when the animation event below arrives.
        QuestManager.Instance.RemoveQuest(a);
        Assert.Equal((false, true, "Destroy"), (a.isActive, a.isCompleted, panel.Animator.Triggers[0]));
        Engine.Send(panel, "DestroyQuestObject"); // the animation's event
        Frames();
        Assert.Equal(0, s.QuestArea.childCount);

        // The next unfinished quest, B, is given, while A is added to the info area.
        s.Giver.GiveQuest();
        QuestManager.Instance.AddInfo(a);
        Assert.Equal(("B title", "A title"), (Header(s.QuestArea), Header(s.InfoArea)));
        QuestManager.Instance.RemoveQuest(b);
        s.Giver.GiveQuest(); // all done: none given
        // B's panel remains because its destroy event is never sent.
        Assert.Equal(1, s.QuestArea.childCount);
    }

    [Fact]
    public void J7_guide_follows_target_hides_in_missions_shows_on_help()
    {
        var s = Play();
        var help = new GameObject().AddComponent<Button>();
        help.gameObject.AddComponent<MobilePathBinding>();
        var target = new GameObject().transform;
        target.position = new Vector3(10, 0, 10);
        Frames(3);
        var path = PathController.Instance;
        bool Shown() => s.Guide.gameObject.activeSelf;

        // With the target at (10,0,10) and the player at (10,0,0), the guide sits on the player
        // and faces +z, straight at the target.
        path.SetNewTarget(target);
        s.Player.position = new Vector3(10, 0, 0);
        Frames();
        Assert.True(Shown() && s.Guide.position == s.Player.position && s.Guide.forward == Vector3.forward);
        path.SetMissionMode(true);
        Assert.False(Shown());
        // The help button, bound through MobilePathBinding, brings the guide back even in mission
        // mode.
        help.onClick.Invoke();
        Assert.True(Shown());
        path.ClosePath();
        Assert.False(Shown());
    }

    [Fact]
    public void J7_starter_on_E_sets_cursor_mission_areas_message()
    {
        var s = Scene();
        GameObject open = new GameObject(), close = new GameObject();
        open.SetActive(false);
        // The starter is 1 unit ahead, close enough for the checker to prompt with its Go text.
        Thing<QuestInteractableStarter>(1, ("OpenableArea", new[] { open }), ("ClosableAreas", new[] { close }),
            ("localizedInteractText", Text("Go")), ("localizedAfterInteractText", Text("Went")), ("mode", CursorLockMode.Confined));
        Frames(2);
        Assert.Equal("Go title", s.Message.text);
        Key(KeyCode.E);
        // One E applies the cursor mode, opens and closes the areas, switches the message and
        // turns mission mode on.
        Assert.Equal((CursorLockMode.Confined, true, false, "Went title"), (Cursor.lockState, open.activeSelf, close.activeSelf, s.Message.text));
        Assert.True(Engine.Get<bool>(PathController.Instance, "isMissionMode"));
    }

    [Fact]
    public void J7_reset_tool_resets_and_starts_test_quests()
    {
        QuestISO a = Quest("A"), b = Quest("B");
        var s = Play();
        var time = ScriptableObject.CreateInstance<TimeHolderISO>();
        var tool = Make<MissionResetTool>(null, null, ("Quests", new[] { a, b }), ("StartQuestTest", new[] { b }), ("time", time));
        // Marks the quests, the stored time and the score as used, so the effect of each reset
        // shows.
        void Dirty() { a.isCompleted = b.isActive = true; time.Time = 5; PlayerPrefs.SetInt("ScoreKey", 3); }
        (bool, bool, bool, int, float) State() => (a.isActive, a.isCompleted, b.isActive, PlayerPrefs.GetInt("ScoreKey"), time.Time);

        Dirty();
        // ResetAll clears the flags, the score and the time, and A comes out active again.
        tool.ResetAll();
        Assert.Equal((true, false, false, 0, 0f), State());
        Dirty();
        // ForceRest clears the quest flags and the score but keeps the time at 5.
        tool.ForceRest();
        Assert.Equal((false, false, false, 0, 5f), State());
        // Only the quests listed in StartQuestTest are started.
        tool.StartTestQuests();
        Assert.Equal(("B title", true), (Header(s.QuestArea), b.isActive));
    }

    [Fact]
    public void J8_nearest_prompts_E_acts_exit_and_button()
    {
        var s = Scene();
        var button = new GameObject().AddComponent<Button>();
        button.gameObject.AddComponent<MobileInteractBinding>();
        // With the door at z 1 and the table at z 2.5, the door is the nearer from the start
        // position: it gets the prompt and the table's light stays off.
        var door = Door(1);
        door.UnlockDoor();
        Make<BeeHiveController>();
        var light = new GameObject().AddComponent<Light>();
        light.gameObject.SetActive(false);
        Thing<TableInteractable>(2.5f, ("MyInteractionLight", light), ("highlightMaterial", new Material((Shader)null)));

        Frames(3);
        Assert.Equal(("Door title", true, false), (s.Message.text, Prompt(s), light.gameObject.activeSelf));
        E();
        Assert.True(Is(door, Opened));
        s.Player.position = new Vector3(0, 0, 4); // the table is nearer
        Frames();
        // From z 4 the table is 1.5 units off and the door 3, so the table becomes the target and
        // lights up.
        Assert.True(light.gameObject.activeSelf);
        s.Player.position = new Vector3(0, 0, 20); // away: the table's exit
        Frames();
        Assert.False(light.gameObject.activeSelf);
        Engine.Run(2.5f); // display plus fade time
        Assert.False(Prompt(s));

        s.Player.position = Vector3.zero;
        // The mobile button acts on the nearest thing as E does, closing the open door.
        button.onClick.Invoke();
        Engine.Run(0.6f);
        Assert.True(Is(door, Shut));
    }

    [Fact]
    public void J8_door_toggles_on_E_stays_shut_locked()
    {
        var s = Scene();
        var door = Door(1); // starts locked
        Frames(2);
        // A locked door gives no prompt and ignores E.
        Assert.False(Prompt(s));
        E();
        Assert.True(Is(door, Shut));
        door.UnlockDoor();
        E();
        Assert.True(Is(door, Opened));
        // After LockDoor, the next E leaves the door shut.
        door.LockDoor();
        E();
        Assert.True(Is(door, Shut));
    }

    [Fact]
    public void J8_mouse_hover_prompts_click_acts()
    {
        var s = Play();
        // The camera stays at the origin looking down +z, with the door 5 units ahead.
        Make<Camera>().tag = "MainCamera";
        var door = Door(5);
        door.UnlockDoor();
        Make<JustInteractor>(null, null, ("interactableLayer", (LayerMask)LayerMask.GetMask("Interactable")));
        Input.mousePosition = new Vector3(960, 540); // the screen's centre
        Frames(2);
        Assert.Equal("Door title", s.Message.text);
        // A left click acts on the hovered door as E does.
        Key(KeyCode.Mouse0);
        Engine.Run(0.6f);
        Assert.True(Is(door, Opened));
    }
}
