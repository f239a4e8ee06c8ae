/*
 * Shows a localized prompt and, on action, opens the playground area, hides the player's parent
 * object, frees the cursor and switches the path controller into mission mode.
 */
using UnityEngine;
using UnityEngine.Localization;

public class Toilet_Interactable : MonoBehaviour, IInteractable
{
    private string InteractText;
    [SerializeField] private LocalizedString LocalizedString;

    [SerializeField] private GameObject PlaygroundArea;

    public bool CanInteract => false;

    public string GetInteractionText()
    {
        return InteractText;
    }

    void OnEnable()
    {
        // The prompt is fetched again on every enable.
        InteractText = LocalizedString.GetLocalizedString();
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(InteractText);
    }

    public void InteractAction(GameObject player)
    {
        PlaygroundArea.SetActive(true);
        // It is the parent of the passed player object that is deactivated, not the player object
        // itself.
        player.transform.parent.gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.None;
        
        PathController.Instance.SetMissionMode(true);
    }

    public void OnInteractExit()
    {
      
    }
}
