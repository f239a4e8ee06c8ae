/*
 * A quest-gated interactable: while its quest is active, hovering shows a localized prompt and
 * turns off mission mode, and interacting either fires an animator trigger or invokes OnInteract,
 * then marks itself interacted.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

public class KitchenInteractable : MonoBehaviour , IInteractable
{
    [Header("Animations")]
    [SerializeField] private Animator animator;
    [SerializeField] private string TriggerName = "";
    public QuestISO myQuest;
    public LocalizedString localizedInteractionText;
    public bool CanInteract => myQuest.isActive;

    public string InteractionText = "Musluðu kapatmak için E'ye bas.";
    public UnityEvent OnInteract;
    public GameObject CloseableArea;
    bool Interacted;
    private void Start()
    {
        // The area is hidden at start when the quest is already completed or not yet active.
        if(myQuest.isCompleted || !myQuest.isActive)
        CloseableArea.SetActive(false);
    }

    private void OnEnable()
    {
        InteractionText = localizedInteractionText.GetLocalizedString();
    }
    public void Interact()
    {
        if (myQuest.isActive)
            UIController.Instance.ShowMessage(InteractionText);

        if(PathController.Instance != null)
        PathController.Instance.SetMissionMode(false);
    }

    public void InteractAction(GameObject player)
    {
        if (!myQuest.isActive)
            return;

        // The trigger fires only when called with no player; any non-null player invokes
        // OnInteract instead, and with a null player but no animator or trigger name nothing
        // plays, yet Interacted is still set.
        if (animator != null && player == null && !string.IsNullOrEmpty(TriggerName))
        {
            animator.SetTrigger(TriggerName);
        }
        else if(player != null)
        {
            OnInteract.Invoke();
        }
        Interacted = true;
    }

    public string GetInteractionText()
    {
        return InteractionText;
    }

    public bool isInteracted()
    {
        return Interacted;
    }

    public void OnInteractExit()
    {
        

    }
}
