/*
 * Interactable cork board: while Interactable is set, the prompt shows localized text, and the
 * action swaps the player for the board's camera with a free cursor and hides the mobile input.
 */
using UnityEngine;
using UnityEngine.Localization;
public class CorkBoardInteraction : MonoBehaviour, IInteractable
{
    public bool Interactable = false;
    public string InteractionText;
    [SerializeField] private LocalizedString localizedString;

    [SerializeField] GameObject Camera, MobileInput;
    /// <summary>
    /// Always true; the real gate is the Interactable flag checked inside Interact and
    /// InteractAction.
    /// </summary>
    public bool CanInteract => true;
    private void Start()
    {
       // Resolved once in Start, so the text stays in the language active at that moment.
       InteractionText = localizedString.GetLocalizedString();    
    }
    public string GetInteractionText()
    {
        return InteractionText;
    }
    public void Interact()
    {

        if (!Interactable) return;
        UIController.Instance.ShowMessage(InteractionText);
    }

    public void InteractAction(GameObject player)
    {
        if (!Interactable) return;
        Cursor.lockState = CursorLockMode.None;
        Camera.SetActive(true);
        // Deactivates the parent of the passed player object, not the object itself.
        player.transform.parent.transform.gameObject.SetActive(false);
        MobileInput.SetActive(false);
    }

    public void SetInteractable(bool state)
    {
        Interactable = state;
    }

    public void SetTarget()
    {
        PathController.Instance.SetNewTarget(transform);
    }

    public void OnInteractExit()
    {
        
    }
}
