/*
 * Makes a computer the player can switch to eco mode once. On enable, it registers with
 * ComputerMissionController, which needs that controller's Instance to exist by then. Switching
 * hides the screen sprite and asks the mission controller to either point the path at the next
 * unswitched computer or finish the quest.
 */
using UnityEngine;
using UnityEngine.Localization;

public class ComputerController : MonoBehaviour, IInteractable
{
    [SerializeField] SpriteRenderer screenRenderer;
    [SerializeField] Color EcoColor = Color.green;
    [SerializeField] Color NormalColor = Color.red;
    [Space(20)]
    public bool isEcoMode = false;
    [SerializeField] private LocalizedString localizedInteractionText;
    [SerializeField] private string interactionText;

    public bool CanInteract => true;

    private void Awake()
    {
        // Replaces the inspector reference with the first SpriteRenderer on this object or its
        // children.
        screenRenderer = this.GetComponentInChildren<SpriteRenderer>();
        screenRenderer.color = NormalColor;
    }

    private void OnEnable()
    {
        interactionText = localizedInteractionText.GetLocalizedString();
        ComputerMissionController.Instance.Register(this);
    }

    public string GetInteractionText()
    {
        return interactionText;
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(interactionText);
    }

    public void InteractAction(GameObject player)
    {
        // The switch is one-way: later calls find isEcoMode already true and do nothing.
        if(isEcoMode == false)
        {
            isEcoMode = true;
            screenRenderer.enabled = false;
            ComputerMissionController.Instance.CheckMission();
        }
    }

    public void OnInteractExit()
    {
        
    }
}
