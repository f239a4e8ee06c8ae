/*
 * Hooks a UI Button to the player's third-person input after a short delay at enable, so each
 * click triggers a mobile jump.
 */
using Invector.vCharacterController;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MobileJumpBind : MonoBehaviour
{
    private vThirdPersonInput controller;
    private Button jumpButton;
    void OnEnable()
    {
        // Each enable binds again; OnDisable removes the listener, so clicks are never handled
        // twice.
        StartCoroutine(DelayedBind());
    }

    void OnDisable()
    {
        if (jumpButton != null)
            jumpButton.onClick.RemoveListener(Jump);
    }

    IEnumerator DelayedBind()
    {
        // Three end-of-frame waits pass before the player is read from GameManager.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        controller = GameManager.Instance.Player.GetComponent<vThirdPersonInput>();
        jumpButton = GetComponent<Button>();
        jumpButton.onClick.AddListener(Jump);
    }

    void Jump()
    {
        controller.MobileJumpPush();
    }
}
