/*
 * Checks player controls and the pause menu by building each component on bare objects, then
 * simulating pointer events, key presses, button clicks and frame time. Menu builds the
 * Escape-driven pause panel used by two of the J10 tests. Near compares vectors by distance
 * because the movement and camera results are floating point. Joysticks, the jump button, the view
 * switch, the follow cameras, the leaderboard and hover scaling each get their own test, with no
 * state passed between them.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Firestore;
using Invector.vCharacterController;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ControlsMenuTests : World
{
    static void Near(Vector3 e, Vector3 a, float eps = 1e-3f) => Assert.True(Vector3.Distance(e, a) < eps);

    static ScreenAnimation Menu() // the pause panel, on Escape
    {
        var go = new GameObject("Pause", typeof(RectTransform));
        // The panel is inactive while its key and end position are set, so the components find
        // them when it first wakes.
        go.SetActive(false);
        var menu = go.AddComponent<ScreenAnimation>();
        go.AddComponent<PlayerMenuListener>();
        Engine.Set(menu, "Key", KeyCode.Escape);
        menu.EndPos = (RectTransform)new GameObject("End", typeof(RectTransform)).transform;
        go.SetActive(true);
        return menu;
    }

    [Fact]
    public void J9_joysticks_register_and_drag_clamped()
    {
        Play();
        VirtualJoystick Stick(string name)
        {
            var bg = Make<Image>(name);
            bg.transform.position = new Vector3(300, 100); // pivot at its bottom-right corner
            Make<Image>(null, bg.transform);
            return bg.gameObject.AddComponent<VirtualJoystick>();
        }
        // After one frame GameManager must hold each stick in the slot that matches its object
        // name.
        VirtualJoystick move = Stick("MovementJoystick"), look = Stick("CameraJoystick");
        Frames();
        Assert.True(GameManager.Instance.MovementJoystick == move && GameManager.Instance.CameraJoystick == look);
        PointerEventData ped = new(null) { position = new Vector2(275, 175) };
        move.OnPointerDown(ped);
        // Screen y maps to the z of inputVector: a press at (275, 175) gives (0.5, 0, 0.5).
        Near(new Vector3(0.5f, 0, 0.5f), move.inputVector);
        ped.position = new Vector2(300, 200); // far corner: clamped to length 1
        move.OnDrag(ped);
        // (1, 0, 1) normalized is about (0.707, 0, 0.707), the length-1 clamp.
        Near(new Vector3(1, 0, 1).normalized, move.inputVector);
        move.OnPointerUp(ped);
        // Releasing the stick resets the input to zero.
        Assert.Equal(Vector3.zero, move.inputVector);
    }

    [Fact]
    public void J9_jump_button_binds_after_three_frames()
    {
        var cc = Play().Player.gameObject.AddComponent<vThirdPersonController>();
        cc.gameObject.AddComponent<vThirdPersonInput>();
        var jump = new GameObject().AddComponent<Button>();
        jump.gameObject.AddComponent<MobileJumpBind>();
        Frames(2);
        jump.onClick.Invoke();
        // After two frames the binding is not in place yet, so the click must not jump; after the
        // third frame it does.
        Assert.False(cc.isJumping);
        Frames();
        jump.onClick.Invoke();
        Assert.True(cc.isJumping);
    }

    [Fact]
    public void J9_N_switches_first_third_person()
    {
        GameObject glass = new GameObject(), boy = new GameObject();
        glass.SetActive(false);
        var cam = Make<vThirdPersonCamera>();
        // Distance 3 and grey ambient light are the third-person values that the second N must
        // restore.
        cam.defaultDistance = 3;
        RenderSettings.ambientLight = Color.gray;
        var changer = Make<TPS_FPS_Changer>(null, null, ("GlassEffect", glass), ("BoyPlayerModel", boy),
            ("GirlPlayerModel", new[] { new GameObject() }), ("CameraController", cam), ("FPS_AmbiantColor", Color.black));
        var raised = new List<bool>();
        // Records each raised flag: false on entering first person, true on leaving it.
        changer.OnCheckboxClicked += raised.Add;
        (bool, bool, float, Color) State() => (glass.activeSelf, boy.activeSelf, cam.defaultDistance, RenderSettings.ambientLight);
        Frames();
        Key(KeyCode.N);
        // First person: glass on, boy model hidden, camera distance 0, ambient set to
        // FPS_AmbiantColor.
        Assert.Equal((true, false, 0f, Color.black), State());
        Key(KeyCode.N);
        Assert.Equal((false, true, 3f, Color.gray), State());
        Assert.Equal(new[] { false, true }, raised);
    }

    [Fact]
    public void J9_cameras_follow_lerp_look_and_mark()
    {
        var target = new GameObject().transform;
        target.position = new Vector3(5, 0, 5);
        // offsetY 10 places the follower 10 above the target once smoothing settles within four
        // seconds.
        var follow = Make<SmoothFallow>(null, null, ("target", target), ("offsetY", 10f), ("smoothTime", 0.1f));
        // Mode Y turns only about y; from (0, 2, 5) toward (5, 0, 5) that is 90 degrees.
        var look = Make<LookAtPlayer>(null, null, ("player", target), ("lookAtMode", LookAtPlayer.LookAtMode.Y));
        look.transform.position = new Vector3(0, 2, 5);
        Transform view = new GameObject().transform, point = new GameObject().transform;
        point.position = new Vector3(0, 5, -5);
        GameObject player = new GameObject(), field = new GameObject();
        player.SetActive(false);
        // The player starts inactive and the field active; after the lerp the test expects the
        // reverse, with the cursor locked.
        var lerp = Make<CameraLerpTransform>(null, null, ("TargetObject", view), ("Player", player), ("GameField", field));
        lerp.SetTarget(point);
        lerp.SetNeedBurst(true);
        Engine.Run(4);
        Near(new Vector3(5, 10, 5), follow.transform.position);
        Near(new Vector3(0, 90, 0), look.transform.eulerAngles, 0.1f); // about y only
        Near(point.position, view.position, 0.01f);
        Assert.Equal((true, false, CursorLockMode.Locked), (player.activeSelf, field.activeSelf, Cursor.lockState));

        Make<Camera>().tag = "MainCamera";
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
        canvas.position = new Vector3(960, 540);
        var marker = Make<Image>(null, canvas).rectTransform;
        Make<WorldToCanvasPosition>(null, canvas, ("target", target), ("uiElement", marker));
        target.position = new Vector3(0, 10 * Mathf.Tan(30 * Mathf.Deg2Rad), 10); // top edge of the view
        Frames(2);
        // With the default 60 degree vertical field of view, tan 30 degrees times 10 is the top of
        // the view at depth 10, so the marker ends 540 above the centre of a 1080-high canvas.
        Near(new Vector3(0, 540), marker.anchoredPosition, 0.1f);
    }

    [Fact]
    public void J10_menu_slides_freezes_frees_player()
    {
        var input = Play().Player.gameObject.AddComponent<vThirdPersonController>();
        var cam = Make<vThirdPersonCamera>();
        var menu = Menu();
        var button = new GameObject().AddComponent<Button>();
        button.gameObject.AddComponent<MobileMenuInputBinding>();
        // Locked is the in-game cursor state that the menu must release and then restore.
        Cursor.lockState = CursorLockMode.Locked;
        (float, bool, bool, bool, CursorLockMode) State()
        {
            // Half a second lets each slide finish before the state is read.
            Engine.Run(0.5f);
            return (((RectTransform)menu.transform).anchoredPosition.x, cam.enabled, input.enabled, input.forceStop, Cursor.lockState);
        }
        // -1920 is the closed panel, one screen width to the left; 0 is fully open.
        Assert.Equal((-1920, true, true, false, CursorLockMode.Locked), State());
        Key(KeyCode.Escape);
        Assert.Equal((0, false, false, true, CursorLockMode.None), State());
        // The mobile menu button closes the menu and restores the same state as before it opened.
        button.onClick.Invoke();
        Assert.Equal((-1920, true, true, false, CursorLockMode.Locked), State());

        cam.enabled = false; // what the menu did not turn off it leaves off
        Key(KeyCode.Escape);
        Key(KeyCode.Escape);
        Assert.False(cam.enabled);
    }

    [Fact]
    public void J10_leaderboard_main_menu_exit()
    {
        SceneManager.BuildList = new[] { "Water", "MainMenu" };
        Play();
        foreach (var (name, time) in new[] { ("Ada", 80.5), ("Bob", 0), ("Cem", 61.25) }) // Bob has not finished
            FirebaseFirestore.DefaultInstance.Document("User_Score/" + name)
                .SetAsync(new Dictionary<string, object> { ["Username"] = name, ["FinishTime"] = time, ["WrongCount"] = 1 });
        var row = Prefab<ScoreEntry>();
        row.usernameText = Make<TextMeshProUGUI>(null, row.transform);
        var list = new GameObject().transform;
        Make<ScoreShowManager>(null, null, ("scoreEntryPrefab", row), ("scoreListContent", list));
        var menu = Menu();
        for (int i = 0; i < 2; i++) // shown again, not twice
        {
            menu.GetComponent<PlayerMenuListener>().ShowList();
            Frames(2);
            // Only finished runs are listed, fastest first: 61.25 comes before 80.5, and the zero
            // time is left out.
            Assert.Equal(new[] { "Cem", "Ada" }, list.Cast<Transform>().Select(t => t.GetComponent<ScoreEntry>().usernameText.text));
        }
        menu.GoToMainMenu();
        Frames();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        menu.ExitGame();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J10_hover_scales_resets_on_hide()
    {
        var menu = Make<HoverMenuController>();
        var item = Make<HoverHandler>(null, menu.transform);
        Frames();
        item.OnPointerEnter(null);
        Engine.Run(0.3f);
        // Entering eases x and y up to 1.1, while z stays 1.
        Assert.Equal(new Vector3(1.1f, 1.1f, 1), item.transform.localScale);
        item.OnPointerExit(null);
        Engine.Run(0.3f);
        Assert.Equal(Vector3.one, item.transform.localScale);
        item.OnPointerEnter(null);
        Frames(3); // half way up
        menu.gameObject.SetActive(false);
        // Hiding the menu snaps the item straight back to scale 1, even in the middle of the
        // tween.
        Assert.Equal(Vector3.one, item.transform.localScale);
    }
}
