/*
 * Hooks a UI Button to the player's interaction checker after a short delay at enable, forwarding
 * each click to its Interact method.
 */
using Invector.vCharacterController;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MobileInteractBinding : MonoBehaviour
{
    private PlayerInteractableChecker controller;
    private Button interact;

    void OnEnable()
    {
        // A new bind starts on every enable; OnDisable removes the listener, so re-enabling does
        // not add a second one.
        StartCoroutine(DelayedBind());
    }

    void OnDisable()
    {
        if (interact != null)
            interact.onClick.RemoveListener(Interact);
    }

    IEnumerator DelayedBind()
    {
        // Waiting three frames gives other startup code time before GameManager's player is read.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        controller = GameManager.Instance.Player.GetComponent<PlayerInteractableChecker>();
        interact = GetComponent<Button>();
        interact.onClick.AddListener(Interact);
    }

    void Interact()
    {
        controller.Interact();
    }
}
