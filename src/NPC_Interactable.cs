/*
 * Makes an NPC interactable once: the prompt shows localized text, and the action starts the NPC's
 * dialogue, fires its "Talk" animation trigger and turns Interactable off, which also turns
 * CanInteract off.
 */
using UnityEngine;
using UnityEngine.Localization;

public class NPC_Interactable : MonoBehaviour,IInteractable
{
    [SerializeField] string InteractText = "NPC ile etkileşime geç";
    [SerializeField] LocalizedString localizedString;
    public bool Interactable = true;

    [SerializeField] GameObject MyNpc;
    public bool CanInteract => Interactable;

    private void OnEnable()
    {
        // Runs on each enable and replaces the inspector default text with the localized string.
        InteractText =  localizedString.GetLocalizedString();
    }
    public string GetInteractionText()
    {
        return InteractText;
    }

    public void Interact()
    {
        if (!CanInteract) return;
        UIController.Instance.ShowMessage(InteractText);
    }

    public void InteractAction(GameObject player)
    {
        // InteractAction does not check CanInteract itself; MyNpc must carry both
        // NPCTalkController and Animator.
        MyNpc.GetComponent<NPCTalkController>().StartDialogue();
        MyNpc.GetComponent<Animator>().SetTrigger("Talk");
        Interactable = false; // NPC ile etkileşimi devre dışı bırak
    }

    public void OnInteractExit()
    {
        
    }
}
