using System.Collections.Generic;
using Invector.vCharacterController;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ControlsTests : World
{
    static void Near(Vector3 expected, Vector3 actual, float eps = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) < eps, $"{expected} != {actual}");

    [Fact]
    public void J9_joysticks_register_by_name_and_drag_sets_the_clamped_vector()
    {
        Play();
        VirtualJoystick Stick(string name)
        {
            var bg = Make<Image>(name);
            bg.transform.position = new Vector3(300, 100, 0); // pivot at its bottom-right corner
            Make<Image>("Knob", bg.transform);
            return bg.gameObject.AddComponent<VirtualJoystick>();
        }
        VirtualJoystick move = Stick("MovementJoystick"), look = Stick("CameraJoystick");
        Frames();
        Assert.Same(move, GameManager.Instance.MovementJoystick);
        Assert.Same(look, GameManager.Instance.CameraJoystick);

        var ped = new PointerEventData(EventSystem.current) { position = new Vector2(275, 175) };
        ExecuteEvents.Execute(move.gameObject, ped, ExecuteEvents.pointerDownHandler);
        Near(new Vector3(0.5f, 0, 0.5f), move.inputVector);
        Near(new Vector3(50 / 3f, 50 / 3f), ((RectTransform)move.transform.GetChild(0)).anchoredPosition);
        ped.position = new Vector2(300, 200); // full corner: clamped to length 1
        ExecuteEvents.Execute(move.gameObject, ped, ExecuteEvents.dragHandler);
        Near(new Vector3(1, 0, 1).normalized, move.inputVector);
        ExecuteEvents.Execute(move.gameObject, ped, ExecuteEvents.pointerUpHandler);
        Assert.Equal(Vector3.zero, move.inputVector);
    }

    [Fact]
    public void J9_jump_and_menu_buttons_bind_after_three_frames()
    {
        var s = Play();
        var cc = s.Player.gameObject.AddComponent<vThirdPersonController>();
        s.Player.gameObject.AddComponent<vThirdPersonInput>();
        var menu = new GameObject("Menu", typeof(RectTransform)).AddComponent<ScreenAnimation>();
        bool opened = false;
        menu.OnOpen += () => opened = true;
        menu.EndPos = (RectTransform)new GameObject("End", typeof(RectTransform)).transform;
        var jump = new GameObject("Jump").AddComponent<Button>();
        jump.gameObject.AddComponent<MobileJumpBind>();
        var menuButton = new GameObject("MenuButton").AddComponent<Button>();
        menuButton.gameObject.AddComponent<MobileMenuInputBinding>();

        Frames(2);
        jump.onClick.Invoke(); menuButton.onClick.Invoke();
        Assert.False(cc.isJumping || opened);
        Frames();
        jump.onClick.Invoke(); menuButton.onClick.Invoke();
        Assert.True(cc.isJumping && opened);
    }

    [Fact]
    public void J9_N_switches_first_and_third_person()
    {
        GameObject glass = new GameObject("Glass"), boy = new GameObject("Boy"), girl = new GameObject("Girl");
        glass.SetActive(false);
        var cam = Make<vThirdPersonCamera>("Camera");
        cam.defaultDistance = 3;
        RenderSettings.ambientLight = Color.gray;
        var changer = Make<TPS_FPS_Changer>("Changer", null, ("GlassEffect", glass), ("BoyPlayerModel", boy),
            ("GirlPlayerModel", new[] { girl }), ("CameraController", cam), ("FPS_AmbiantColor", Color.black));
        var raised = new List<bool>();
        changer.OnCheckboxClicked += raised.Add;
        Frames();

        Key(KeyCode.N);
        Assert.Equal((true, false, false, 0f), (glass.activeSelf, boy.activeSelf, girl.activeSelf, cam.defaultDistance));
        Assert.Equal(Color.black, RenderSettings.ambientLight);
        Key(KeyCode.N);
        Assert.Equal((false, true, true, 3f), (glass.activeSelf, boy.activeSelf, girl.activeSelf, cam.defaultDistance));
        Assert.Equal(Color.gray, RenderSettings.ambientLight);
        Assert.Equal(new[] { false, true }, raised);
    }

    [Fact]
    public void J9_cameras_follow_zoom_lerp_look_at_and_mark_the_target()
    {
        var target = new GameObject("Target").transform;
        target.position = new Vector3(5, 0, 5);
        var top = Make<Camera>("Top");
        top.orthographic = true;
        top.orthographicSize = 6.5f;
        var follow = top.gameObject.AddComponent<SmoothFallow>();
        (follow.target, follow.offsetY, follow.smoothTime, follow.ScroolToZoom) = (target, 10f, 0.1f, true);
        var look = Make<LookAtPlayer>("Look", null, ("player", target), ("lookAtMode", LookAtPlayer.LookAtMode.Y));
        look.transform.position = new Vector3(0, 2, 5);

        var view = new GameObject("View").transform;
        GameObject player = new GameObject("Player"), field = new GameObject("Field");
        player.SetActive(false);
        var point = new GameObject("Point").transform;
        point.position = new Vector3(0, 5, -5);
        var lerp = Make<CameraLerpTransform>("Lerp", null, ("TargetObject", view), ("Player", player), ("GameField", field));
        bool reached = false;
        lerp.OnTargetReachedEvent.AddListener(() => reached = true);
        lerp.SetTarget(point);
        Input.SetAxis("Mouse ScrollWheel", 0.5f);
        Frames(10);
        Input.SetAxis("Mouse ScrollWheel", 0);
        Assert.Equal(7f, top.orthographicSize); // clamped to maxZoomOut
        Assert.Equal(Vector3.zero, view.position); // SetTarget alone holds still

        lerp.SetNeedBurst(true);
        Engine.Run(4);
        Near(new Vector3(5, 10, 5), top.transform.position);
        Assert.Equal(90f, look.transform.eulerAngles.y, 1);
        Assert.Equal(0f, look.transform.eulerAngles.x, 1);
        Assert.True(reached);
        Assert.True(Vector3.Distance(point.position, view.position) < 0.01f);
        Assert.Equal((true, false, CursorLockMode.Locked), (player.activeSelf, field.activeSelf, Cursor.lockState));

        var cam = Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
        var marker = Make<Image>("Marker", canvas.transform);
        var mark = Make<WorldToCanvasPosition>("Mark", canvas.transform, ("target", target), ("uiElement", marker.rectTransform));
        target.position = new Vector3(0, 10 * Mathf.Tan(30 * Mathf.Deg2Rad), 10); // top edge of the view
        Frames(2);
        Near(new Vector3(0, Screen.height / 2f), marker.rectTransform.anchoredPosition, 0.1f);
        target.position = new Vector3(0, 0, -5); // behind the camera
        Frames();
        Assert.False(marker.gameObject.activeSelf);
    }
}
