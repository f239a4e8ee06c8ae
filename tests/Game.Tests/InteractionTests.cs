using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class InteractionTests : World
{
    static readonly Quaternion Opened = Quaternion.Euler(0, 90, 0);

    // World adds the Test table to the last locale only ("tr"); select it so prompts resolve.
    public InteractionTests()
    {
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[^1];
        LayerMask.SetLayerName(8, "Interactable");
    }

    static T Thing<T>(string name, Vector3 at, params (string, object)[] fields) where T : Component
    {
        var t = Make<T>(name, null, fields);
        t.gameObject.AddComponent<BoxCollider>();
        t.gameObject.layer = 8;
        t.transform.position = at;
        return t;
    }

    static DoorInterActable Door(Vector3 at) => Thing<DoorInterActable>("Door", at, ("OpenRotation", Opened), ("CloseRotation", Quaternion.identity), ("AnimationDuration", 0.5f),
        ("interactText", new LocalizedString("Test", "Title") { Arguments = new object[] { "Door" } }));

    static void Checker(Transform player)
    {
        player.gameObject.AddComponent<CapsuleCollider>();
        var c = player.gameObject.AddComponent<PlayerInteractableChecker>();
        c.detectionCenter = player;
        c.interactableLayer = LayerMask.GetMask("Interactable");
    }

    static bool IsOpen(DoorInterActable d) => Quaternion.Angle(d.transform.localRotation, Opened) < 0.01f;
    static bool Shut(DoorInterActable d) => Quaternion.Angle(d.transform.localRotation, Quaternion.identity) < 0.01f;

    [Fact]
    public void J8_nearest_interactable_prompts_E_acts_leaving_exits_and_the_button_acts()
    {
        var s = Play();
        Checker(s.Player);
        var button = new GameObject("Interact").AddComponent<Button>();
        button.gameObject.AddComponent<MobileInteractBinding>();
        var door = Door(new Vector3(0, 0, 1));
        door.UnlockDoor();
        Make<BeeHiveController>();
        var light = new GameObject("Highlight").AddComponent<Light>();
        light.gameObject.SetActive(false);
        Thing<TableInteractable>("Table", new Vector3(0, 0, 2.5f), ("MyInteractionLight", light), ("highlightMaterial", new Material((Shader)null)));

        Frames(3);
        Assert.Equal("Door title", s.Message.text);
        Assert.True(s.Message.transform.parent.gameObject.activeSelf);
        Assert.False(light.gameObject.activeSelf);
        Key(KeyCode.E);
        Engine.Run(0.6f);
        Assert.True(IsOpen(door));

        s.Player.position = new Vector3(0, 0, 4); // now nearer the table
        Frames();
        Assert.True(light.gameObject.activeSelf);
        s.Player.position = new Vector3(0, 0, 20); // out of range: the table's exit
        Frames();
        Assert.False(light.gameObject.activeSelf);
        Engine.Run(2.5f); // display plus fade time
        Assert.False(s.Message.transform.parent.gameObject.activeSelf);

        s.Player.position = Vector3.zero;
        button.onClick.Invoke();
        Engine.Run(0.6f);
        Assert.Equal(DoorInterActable.DoorState.Close, door.DoorMode);
        Assert.True(Shut(door));
    }

    [Fact]
    public void J8_door_opens_and_closes_on_E_and_stays_shut_while_locked()
    {
        var s = Play();
        Checker(s.Player);
        var door = Door(new Vector3(0, 0, 1)); // starts locked
        Frames(2);
        Assert.False(s.Message.transform.parent.gameObject.activeSelf); // no prompt while locked
        Key(KeyCode.E);
        Engine.Run(0.6f);
        Assert.True(Shut(door));

        door.UnlockDoor();
        Key(KeyCode.E);
        Engine.Run(0.6f);
        Assert.True(IsOpen(door));

        door.LockDoor();
        Engine.Run(0.6f);
        Key(KeyCode.E);
        Engine.Run(0.6f);
        Assert.Equal(DoorInterActable.DoorState.Locked, door.DoorMode);
        Assert.True(Shut(door));
    }

    [Fact]
    public void J8_mouse_interactor_prompts_on_hover_and_acts_on_click()
    {
        var s = Play();
        var cam = Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        var door = Door(new Vector3(0, 0, 5));
        door.UnlockDoor();
        Make<JustInteractor>("Interactor", null, ("interactableLayer", (LayerMask)LayerMask.GetMask("Interactable")));
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);

        Frames(2);
        Assert.Equal("Door title", s.Message.text);
        Key(KeyCode.Mouse0);
        Engine.Run(0.6f);
        Assert.True(IsOpen(door));
    }
}
