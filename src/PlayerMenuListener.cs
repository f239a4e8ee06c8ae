/*
 * Freezes player control while a sliding menu is open and restores it when the menu closes. It
 * listens to the ScreenAnimation events on the same GameObject. On open it unlocks the cursor and
 * disables the camera and character controller, recording what it changed in three flags; on close
 * it restores only those things, so state that was already off stays off.
 */
using Invector.vCharacterController;
using UnityEngine;

public class PlayerMenuListener : MonoBehaviour
{
    private ScreenAnimation ScreenAnimation;

    [SerializeField] private vThirdPersonCamera _camera;
    [SerializeField] private Invector.vCharacterController.vThirdPersonController _input;

    private bool isInputOpen = true;
    private bool isCameraOpen = true;
    private bool isCursorLocked;

    private void Awake()
    {
        ScreenAnimation = GetComponent<ScreenAnimation>();
        // Subscribing in Awake catches the close raised in ScreenAnimation's Awake only if this
        // Awake runs first.
        ScreenAnimation.OnOpen += OnMenuOpen;
        ScreenAnimation.OnClose += OnMenuClose;
        // Camera Referance
        if (_camera == null)
        {
            // With no camera assigned in the Inspector, the first one in the scene is used.
            _camera = FindFirstObjectByType<vThirdPersonCamera>();
        }
    }
    private void Start()
    {
        // The player is looked up after 0.2 s; a menu opened before then looks it up itself.
        Invoke(nameof(DelayedStart), 0.2f); // Wait for the GameManager to set up the player.
    }

    private void DelayedStart()
    {
        if (_input == null)
        {
            _input = GameManager.Instance.Player.GetComponent<Invector.vCharacterController.vThirdPersonController>();
        }
    }

    private void OnMenuClose()
    {
        if (isCursorLocked)
        {
            // The cursor is locked again only if it was locked when the menu opened.
            Cursor.lockState = CursorLockMode.Locked;
            isCursorLocked = false;
        }
        if (!isCameraOpen)
        {
            _camera.enabled = true;
            isCameraOpen = true;
        }
        if (!isInputOpen)
        {
            _input.enabled = true;
            // forceStop is cleared as the controller is enabled again, undoing what OnMenuOpen
            // set.
            _input.forceStop = false;
            isInputOpen = true;
        }
    }
    private void OnMenuOpen()
    {
        DelayedStart();
        if (Cursor.lockState == CursorLockMode.Locked)
        {
            Cursor.lockState = CursorLockMode.None;
            isCursorLocked = true;
        }
        if (_camera.enabled)
        {
            _camera.enabled = false;
            isCameraOpen = false;
        }
        if (_input.enabled)
        {
            // forceStop is set before disabling, and the flag records that this listener turned
            // the controller off.
            _input.forceStop = true;
            _input.enabled = false;
            isInputOpen = false;
        }
    }
    public void ShowList()
    {
        // Forwards to the score display manager to fetch the score list.
        ScoreShowManager.Instance.GetScores();
    }
}
