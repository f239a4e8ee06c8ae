/*
 * Starts a quest area when the player interacts with it. Enable resolves the prompt text and an
 * optional follow-up text. The action sets the cursor lock mode, turns mission mode on for the
 * path, activates OpenableArea, deactivates ClosableAreas and then forces the follow-up message.
 * CanInteract is always true, so the action can run again on every key press.
 */
using UnityEngine;
using UnityEngine.Localization;

public class QuestInteractableStarter : MonoBehaviour, IInteractable
{
    [SerializeField] private GameObject[] OpenableArea;
    [SerializeField] private GameObject[] ClosableAreas;
    [SerializeField] private LocalizedString localizedInteractText;
    private string InteractText;
    [SerializeField] private LocalizedString localizedAfterInteractText;
    [SerializeField] private string AfterInteractText;
    public bool CanInteract => true;

    public CursorLockMode mode;

    private void OnEnable()
    {
        InteractText = localizedInteractText.GetLocalizedString();
        
        if (localizedAfterInteractText != null)
        {
            AfterInteractText = localizedAfterInteractText.GetLocalizedString();
        }
        else
        {
            // An empty text makes InteractAction skip the follow-up message.
            AfterInteractText = string.Empty;
        }
    }

    public string GetInteractionText()
    {
        return InteractText;
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(InteractText);
    }

    public void InteractAction(GameObject player)
    {
        // The mode is chosen in the inspector, so starting a quest can lock or free the cursor.
        Cursor.lockState = mode;
        PathController.Instance.SetMissionMode(true);

        foreach (var openable in OpenableArea)
        {
            openable.SetActive(true);
        }

        foreach (var closable in ClosableAreas)
        {
            closable.SetActive(false);
        }

        if (!string.IsNullOrEmpty(AfterInteractText))
        {
            UIController.Instance.ForceShowMessage(AfterInteractText);
        }
    }

    public void OnInteractExit()
    {
        
    }
}
