using System.Linq;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WaterTests : World
{
    // The test base puts its Test table under the last locale of the shipped tables.
    public WaterTests() => LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales.Last();

    static int Score => PlayerPrefs.GetInt(GameManager.ScoreSaveKey);
    static string[] Texts(Transform area) => area.GetComponentsInChildren<QuestCanvasUIHolder>(true).Select(p => p.QuestHeader.text).ToArray();

    /// <summary>The player's body (the object that interacts) under the player root that missions hide.</summary>
    static PlayerInteractableChecker Walker(PlayScene s)
    {
        LayerMask.SetLayerName(8, "Interactable");
        var body = Make<PlayerInteractableChecker>("Body", s.Player, ("interactableLayer", (LayerMask)LayerMask.GetMask("Interactable")));
        body.detectionCenter = body.transform;
        return body;
    }

    /// <summary>A thing with a box collider on the Interactable layer at the given place.</summary>
    static T Solid<T>(T c, Vector3 at) where T : Component
    {
        c.transform.position = at;
        c.gameObject.layer = 8;
        c.gameObject.AddComponent<BoxCollider>();
        return c;
    }

    /// <summary>Points the mouse at the thing through the camera and clicks it.</summary>
    static void Click(Camera cam, Component target)
    {
        Input.mousePosition = cam.WorldToScreenPoint(target.transform.position);
        Key(KeyCode.Mouse0);
    }

    /// <summary>An inactive mini-game area with its own main camera looking down +z.</summary>
    static (GameObject area, Camera cam) Area(Vector3 at)
    {
        var area = new GameObject("PlayGround");
        area.SetActive(false);
        var cam = Make<Camera>("Camera", area.transform);
        cam.tag = "MainCamera";
        cam.transform.position = at + new Vector3(0, 0, -10);
        return (area, cam);
    }

    static Button Answer(Bath_QuestController quiz, bool right)
    {
        var b = Make<Button>(right ? "Right" : "Wrong", quiz.transform);
        var answer = b.gameObject.AddComponent<IsAnswerTrue>();
        answer.isTrue = right;
        UnityEventTools.AddObjectPersistentListener(b.onClick, quiz.IsQuestDone, answer);
        return b;
    }

    [Fact]
    public void J11_bath_quiz_counts_wrong_answers_and_rewards_the_right_one_once()
    {
        SceneManager.BuildList = new[] { "Bath", "EnergyScene" };
        QuestISO bath = Quest("Bath"), next = Quest("Next"), wrongInfo = Quest("Wrong");
        var s = Play(bath, next);
        Walker(s);
        Make<SceneLoadManager>();
        var playGround = new GameObject("PlayGround");
        playGround.SetActive(false);
        var quiz = Make<Bath_QuestController>("Quiz", playGround.transform, ("questGiver", s.Giver), ("quest", bath), ("WrongAnswer", wrongInfo));
        quiz.gameObject.AddComponent<RectTransform>();
        Button wrong = Answer(quiz, false), right = Answer(quiz, true);
        Solid(Make<Bath_InteractablePlay>("Bath", null, ("PlayGround", playGround)), new Vector3(1, 0, 0));
        s.Giver.GiveQuest();

        Frames(2);
        Key(KeyCode.E);
        Assert.True(playGround.activeSelf);
        Assert.False(s.Player.gameObject.activeSelf);

        wrong.onClick.Invoke();
        wrong.onClick.Invoke();
        Assert.Equal(2, Engine.Get<int>(NickNameHolder.Instance, "totalWrongCount"));
        Assert.Equal(new[] { "Wrong title", "Wrong title" }, Texts(s.InfoArea));
        Assert.Equal(0, Score);

        right.onClick.Invoke();
        right.onClick.Invoke();
        Assert.Equal(10, Score);
        // A real scene load takes seconds: frames are long while it runs, and the handover comes first.
        Assert.True(Engine.RunUntil(() => next.isActive, 5, 0.25f));
        Assert.Equal("Bath", SceneManager.GetActiveScene().name);
        Assert.True(bath.isCompleted);
        Assert.Contains("Next title", Texts(s.QuestArea));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "EnergyScene", 5, 0.25f));
        Assert.Equal(10, Score);
    }

    [Fact]
    public void J12_toilet_parts_move_out_once_scored_and_the_valve_closes_the_quest()
    {
        var quest = Quest("Toilet");
        var s = Play(quest);
        Walker(s);
        s.Giver.GiveQuest();
        var (area, cam) = Area(new Vector3(50, 0, 0));
        Make<JustInteractor>("Mouse", area.transform, ("interactableLayer", (LayerMask)LayerMask.GetMask("Interactable")));
        var valve = Solid(Make<RotatorTab>("Valve", area.transform, ("TargetRotation", Quaternion.Euler(0, 90, 0))), new Vector3(52, 0, 0));
        var tip = new GameObject("Tip");
        var part = Prefab<Toilet_PartInteractable>("Lid");
        part.gameObject.AddComponent<TipGiver>();
        Engine.Set(part.GetComponent<TipGiver>(), "Tip", tip);
        part.transform.SetParent(area.transform);
        Solid(part, new Vector3(48, 0, 0));
        part.MovePos = new GameObject("Out").transform;
        part.MovePos.position = new Vector3(48, 3, 0);
        var controller = Make<Toilet_PartController>("Toilet", area.transform, ("myQuest", quest), ("rotatorTab", valve), ("parts", new[] { part }));
        Engine.Set(part, "partController", controller);
        part.gameObject.SetActive(true);
        UnityEventTools.AddBoolPersistentListener(part.OnMoveNewPos, controller.SetDoneEverything, true);
        UnityEventTools.AddBoolPersistentListener(Engine.Get<UnityEngine.Events.UnityEvent>(controller, "OnMissionDone"), s.Player.gameObject.SetActive, true);
        Solid(Make<Toilet_Interactable>("Toilet seat", null, ("PlaygroundArea", area)), new Vector3(1, 0, 0));

        Frames(2);
        Key(KeyCode.E);
        Assert.True(area.activeSelf);
        Assert.False(s.Player.gameObject.activeSelf);
        Assert.True(tip.activeSelf);

        Click(cam, valve);        // opening the valve before the parts are done ends nothing
        Engine.Run(1.5f);
        Assert.True(valve.isTabOpen);
        Assert.False(quest.isCompleted);

        Click(cam, part);
        Click(cam, part);
        Engine.Run(1f);
        Assert.Equal(new Vector3(48, 3, 0), part.transform.position);
        Assert.False(tip.activeSelf);
        Assert.Equal(5, Score);

        Click(cam, valve);
        Engine.Run(1.5f);
        Assert.True(quest.isCompleted);
        Assert.Equal(10, Score);
        Assert.Equal(new[] { "Toilet title" }, Texts(s.InfoArea));
        Assert.True(s.Player.gameObject.activeSelf);
    }

    /// <summary>Holds the key for the given time.</summary>
    static void Hold(KeyCode key, float seconds)
    {
        Input.Press(key); Engine.Run(seconds);
        Input.Release(key); Frames(1);
    }

    [Fact]
    public void J13_fruit_washing_fills_the_bowl_washes_the_fruit_and_ends_the_quest()
    {
        QuestISO quest = Quest("Fruits"), next = Quest("Next");
        var s = Play(quest, next);
        Walker(s);
        s.Giver.GiveQuest();
        var (area, cam) = Area(new Vector3(50, 2, 0));
        var drag = Make<Flexible2DAxisDrag>("Drag", area.transform, ("interactableLayer", (LayerMask)LayerMask.GetMask("Interactable")));
        drag.mouseAxis = Flexible2DAxisDrag.Axis.Y;
        drag.keyAxis = Flexible2DAxisDrag.Axis.X;
        var tap = Solid(Make<RotatorTab>("Tap", area.transform, ("TargetRotation", Quaternion.Euler(0, 90, 0))), new Vector3(50, 5, 0));
        Engine.Set(drag, "CantInteract", new[] { tap.gameObject });
        var water = Solid(Make<WaterLeak>("Water", area.transform), new Vector3(50, 3, 0));
        water.CanInteract = true;
        water.GetComponent<BoxCollider>().isTrigger = true;
        water.GetComponent<BoxCollider>().size = new Vector3(1, 3, 1);
        water.gameObject.SetActive(false);
        var controller = Prefab<WaterLeakController>("Sink");
        var bowl = Make<Bowl>("Bowl", area.transform, ("rotatorTab", tap), ("WaterObject", new GameObject("Bowl water")), ("waterLeakController", controller), ("waterFillSpeed", 1f));
        var fruit = Make<FruitInteractable>("Apple", area.transform);
        foreach (var c in new Component[] { bowl, fruit }) { c.tag = "MiniGame"; Solid(c, new Vector3(47, 1.5f, 0)); }
        bowl.GetComponent<BoxCollider>().isTrigger = true;
        fruit.transform.position = new Vector3(53, 3, 0);
        foreach (var (f, v) in new (string, object)[] { ("QuestGiver", s.Giver), ("myQuest", quest), ("rotatorTab", tap), ("WaterArea", water.gameObject), ("bowl", bowl), ("Fruits", new[] { fruit }) })
            Engine.Set(controller, f, v);
        controller.transform.SetParent(area.transform);
        controller.gameObject.SetActive(true);
        UnityEventTools.AddBoolPersistentListener(controller.OnMissionDone, area.SetActive, false);
        var sound = Make<SoundController>("Sound");
        var open = AudioClip.Create("open", 1, 1, 44100, false);
        var tapAnimation = Make<WaterDropAnimationEvent>("Tap animation", null, ("OpenClib", open));
        Solid(Make<FruitWashInteractable>("Sink station", null, ("PlayableCamera", area)), new Vector3(1, 0, 0));

        Frames(2);
        Key(KeyCode.E);
        Assert.True(area.activeSelf);
        Click(cam, tap);
        Engine.Run(1.5f);
        Assert.True(water.gameObject.activeSelf);
        Engine.Send(tapAnimation, "PlayOpenSound");
        Assert.Equal(new[] { open }, sound.GetComponent<AudioSource>().OneShots);

        Input.mousePosition = cam.WorldToScreenPoint(bowl.transform.position);
        Input.Press(KeyCode.Mouse0); Frames(1);
        Hold(KeyCode.D, 1.5f);                   // under the water: it fills in 2.5 s of contact
        Input.Release(KeyCode.Mouse0);
        Engine.Run(3f);
        Assert.True(bowl.IFileedWithWater);
        Assert.Equal(0, Score);

        Click(cam, tap);                          // closing the tap scores the full bowl once
        Engine.Run(1.5f);
        Assert.False(water.gameObject.activeSelf);
        Assert.Equal(10, Score);
        Assert.False(quest.isCompleted);

        Input.mousePosition = cam.WorldToScreenPoint(fruit.transform.position);
        Input.Press(KeyCode.Mouse0); Frames(1);
        Input.mousePosition -= new Vector3(0, 75, 0);
        Hold(KeyCode.A, 1.5f);                    // into the bowl's water
        Assert.True(fruit.isWashed);
        Hold(KeyCode.D, 1.5f);                    // and out again
        Input.Release(KeyCode.Mouse0); Frames(2);

        Assert.Equal(12, Score);
        Assert.True(quest.isCompleted);
        Assert.True(next.isActive);
        Assert.Equal(new[] { "Fruits title" }, Texts(s.InfoArea));
        Assert.False(area.activeSelf);
    }

    static Transform Point(string name, Transform parent, Vector3 at)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent);
        t.position = at;
        return t;
    }

    [Fact]
    public void J14_kitchen_faucet_is_swapped_screws_placed_and_the_quest_ends_after_the_wait()
    {
        QuestISO quest = Quest("Faucet"), next = Quest("Next");
        var s = Play(quest, next);
        Walker(s);
        s.Giver.GiveQuest();
        var (area, cam) = Area(new Vector3(50, 2, 0));
        var mask = (LayerMask)LayerMask.GetMask("Interactable");
        Make<MiniGameObjectMouseInteractor>("Drag", area.transform, ("interactableLayer", mask));
        Make<ScrewClickManager>("Clicks", area.transform, ("clickLayer", mask));
        var sinkAnimator = Make<Animator>("Sink", area.transform);
        var kitchen = Solid(Make<KitchenInteractable>("Kitchen", null, ("myQuest", quest), ("animator", sinkAnimator), ("TriggerName", "Fixed")), new Vector3(1, 0, 0));
        kitchen.CloseableArea = new GameObject("Leak");
        UnityEventTools.AddBoolPersistentListener(kitchen.OnInteract, area.SetActive, true);
        UnityEventTools.AddBoolPersistentListener(kitchen.OnInteract, s.Player.gameObject.SetActive, false);
        var mission = Make<ScrewPlacementController>("Mission", area.transform);
        mission.QuestGiver = s.Giver; mission.questISO = quest; mission.kitchenInteractable = kitchen;
        mission.character = s.Player.gameObject; mission.kitchen = area;
        var broken = Solid(new GameObject("Broken").transform, new Vector3(50, 4, 0)).gameObject;
        broken.transform.SetParent(area.transform);
        var repaired = Point("Repaired", area.transform, new Vector3(50, 8, 0)).gameObject;
        repaired.SetActive(false);
        Make<RemoveKitchenFaucet>("Faucet", mission.transform, ("RemoveableFaucet", broken), ("RemoveableMovePoint", Point("Out", area.transform, new Vector3(50, 6, 0))),
            ("PlaceableMovePoint", Point("In", area.transform, new Vector3(50, 4, 0))), ("RepairedFaucet", repaired), ("Controller", sinkAnimator));
        var slots = new[] { 50f, 52f }.Select(x => Point("Slot", area.transform, new Vector3(x, 1, 0))).ToList();
        foreach (var slot in slots) slot.gameObject.AddComponent<ScrewPlaceHolder>();
        mission.screws = new[] { 48f, 54f }.Select(x =>
        {
            var screw = Solid(Make<ScrewController>("Screw", area.transform, ("controller", mission)), new Vector3(x, 1, 0));
            screw.gameObject.AddComponent<ScrewInteractable>();
            screw.ScrewPlacementAreas = slots;
            return screw;
        }).ToArray();

        Frames(2);
        Key(KeyCode.E);
        Assert.True(area.activeSelf);
        Click(cam, broken.transform);
        Engine.Run(3.5f);
        Assert.False(broken.activeSelf);
        Assert.Equal(new Vector3(50, 4, 0), repaired.transform.position);
        Assert.Equal(new[] { "StopWaterTab", "CloseTap" }, sinkAnimator.Triggers);

        Input.mousePosition = cam.WorldToScreenPoint(mission.screws[0].transform.position);
        Input.Press(KeyCode.Mouse0); Frames(1);
        Input.mousePosition = cam.WorldToScreenPoint(slots[0].position);
        Frames(1);
        Input.Release(KeyCode.Mouse0); Engine.Run(2f);
        Assert.True(mission.screws[0].isPlaced);
        Assert.Equal(10, Score);
        Click(cam, mission.screws[1]);
        Engine.Run(3f);
        Assert.Equal(new Vector3(52, 0.9f, 0), mission.screws[1].transform.position);
        Assert.Equal(20, Score);
        Assert.Equal("Fixed", sinkAnimator.Triggers.Last());

        Engine.Run(170f, 0.5f);                   // 185 s after the faucet was placed
        Assert.False(quest.isCompleted);
        Engine.Run(20f, 0.5f);
        Assert.True(quest.isCompleted);
        Assert.True(next.isActive);
        Assert.False(area.activeSelf);
        Assert.True(s.Player.gameObject.activeSelf);
        Assert.Equal(new[] { "Faucet title" }, Texts(s.InfoArea));
    }
}
