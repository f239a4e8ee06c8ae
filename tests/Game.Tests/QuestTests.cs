using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class QuestTests : World
{
    // World adds the Test table to the last locale only ("tr"); select it so quest texts resolve.
    public QuestTests() => LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[^1];

    static string Header(Transform area, int i) => area.GetChild(i).GetComponent<QuestCanvasUIHolder>().QuestHeader.text;

    [Fact]
    public void J7_quest_chain_gives_shows_completes_and_informs()
    {
        QuestISO a = Quest("A"), b = Quest("B");
        var s = Play(a, b);
        Frames();

        s.Giver.GiveQuest();
        var panel = s.QuestArea.GetChild(0).GetComponent<QuestCanvasUIHolder>();
        Assert.Equal(("A title", "A description"), (panel.QuestHeader.text, panel.QuestDescription.text));
        Assert.True(a.isActive);

        QuestManager.Instance.RemoveQuest(a);
        Assert.Equal((false, true), (a.isActive, a.isCompleted));
        Assert.Contains("Destroy", panel.Animator.Triggers);
        Engine.Send(panel, "DestroyQuestObject"); // the Destroy animation's event
        Frames();
        Assert.Equal(0, s.QuestArea.childCount);

        s.Giver.GiveQuest();
        QuestManager.Instance.AddInfo(a);
        Assert.Equal("B title", Header(s.QuestArea, 0));
        Assert.Equal("A title", Header(s.InfoArea, 0));

        QuestManager.Instance.RemoveQuest(b);
        s.Giver.GiveQuest(); // all done: nothing more is given
        Assert.Equal(1, s.QuestArea.childCount);
    }

    [Fact]
    public void J7_guide_points_at_the_target_hides_in_mission_mode_and_shows_on_help()
    {
        var s = Play();
        var help = new GameObject("Help").AddComponent<Button>();
        help.gameObject.AddComponent<MobilePathBinding>();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 10);
        Frames(3);
        var path = PathController.Instance;
        bool Shown() => s.Guide.gameObject.activeSelf;

        path.SetNewTarget(target);
        s.Player.position = new Vector3(10, 0, 0);
        Frames();
        Assert.True(Shown());
        Assert.Equal(s.Player.position, s.Guide.position);
        Assert.True(Vector3.Distance(Vector3.forward, s.Guide.forward) < 1e-4f);

        path.SetMissionMode(true);
        Assert.False(Shown());
        help.onClick.Invoke();
        Assert.True(Shown());
        path.ClosePath();
        Assert.False(Shown());
        help.onClick.Invoke(); // no target: help shows nothing
        Assert.False(Shown());
    }

    [Fact]
    public void J7_starter_on_E_sets_cursor_mission_mode_areas_and_message()
    {
        LayerMask.SetLayerName(8, "Interactable");
        var s = Play();
        s.Player.gameObject.AddComponent<CapsuleCollider>();
        var checker = s.Player.gameObject.AddComponent<PlayerInteractableChecker>();
        checker.detectionCenter = s.Player;
        checker.interactableLayer = LayerMask.GetMask("Interactable");
        GameObject open = new GameObject("Open"), close = new GameObject("Close");
        open.SetActive(false);
        var starter = Make<QuestInteractableStarter>("Starter", null, ("OpenableArea", new[] { open }), ("ClosableAreas", new[] { close }),
            ("localizedInteractText", new LocalizedString("Test", "Title") { Arguments = new object[] { "Start" } }),
            ("localizedAfterInteractText", new LocalizedString("Test", "Title") { Arguments = new object[] { "Started" } }));
        starter.mode = CursorLockMode.Confined;
        starter.gameObject.AddComponent<BoxCollider>();
        starter.gameObject.layer = 8;
        starter.transform.position = new Vector3(0, 0, 1);

        Frames(2);
        Assert.Equal("Start title", s.Message.text);
        Key(KeyCode.E);

        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(Engine.Get<bool>(PathController.Instance, "isMissionMode"));
        Assert.Equal((true, false), (open.activeSelf, close.activeSelf));
        Assert.Equal("Started title", s.Message.text);
    }

    [Fact]
    public void J7_reset_tool_resets_quests_score_and_time_and_starts_test_quests()
    {
        QuestISO a = Quest("A"), b = Quest("B");
        var s = Play();
        var time = ScriptableObject.CreateInstance<TimeHolderISO>();
        var tool = Make<MissionResetTool>("Reset", null, ("Quests", new[] { a, b }), ("StartQuestTest", new[] { b }), ("time", time));
        void Dirty() { a.isCompleted = b.isActive = true; time.Time = 50; PlayerPrefs.SetInt(GameManager.ScoreSaveKey, 30); }

        Dirty();
        tool.ResetAll();
        Assert.Equal((true, false, false), (a.isActive, a.isCompleted, b.isActive));
        Assert.Equal((0, 0f), (PlayerPrefs.GetInt(GameManager.ScoreSaveKey), time.Time));

        Dirty();
        tool.ForceRest();
        Assert.Equal((false, false, false), (a.isActive, a.isCompleted, b.isActive));
        Assert.Equal((0, 50f), (PlayerPrefs.GetInt(GameManager.ScoreSaveKey), time.Time));

        tool.StartTestQuests();
        Assert.Equal("B title", Header(s.QuestArea, 0));
        Assert.True(b.isActive);
    }
}
