/*
 * Makes an animal something the player can find. After it is enabled it registers with
 * AnimalMissionController, and its first interaction marks it found, moves the mission path on and
 * shows its information.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;

public class AnimalInteractable : MonoBehaviour, IInteractable
{
    string InteractText;
    [SerializeField] LocalizedString LocalInteractText;

    private AnimalInfoSender animalInfoSender;
    public bool CanInteract => true;

    public bool isFinded { get; private set; }

    void Start()
    {
        animalInfoSender = GetComponent<AnimalInfoSender>();
    }

    private void OnEnable()
    {
        InteractText = LocalInteractText.GetLocalizedString();
        // After 0.1 s the animal registers, and CheckMission then points the path at the first
        // animal not yet found.
        StartCoroutine(WaitForRegister());
    }

    IEnumerator WaitForRegister()
    {
        yield return new WaitForSeconds(0.1f);
        AnimalMissionController.instance.Register(this);
        AnimalMissionController.instance.CheckMission();
    }
    public string GetInteractionText()
    {
        return InteractText;
    }

    public void Interact()
    {
        if (isFinded)
        {
            return;
        }
        UIController.Instance.ShowMessage(InteractText);
    }

    public void InteractAction(GameObject player)
    {
        Debug.Log("Animal Interact Action" + gameObject.name);
        if (!isFinded)
        {
            // The flag is set before CheckMission, so this animal is skipped when the next target
            // is chosen. The guard makes later interactions do nothing.
            isFinded = true;
            AnimalMissionController.instance.CheckMission();
            animalInfoSender.SendInfo();
        }
    }

    public void OnInteractExit()
    {
       
    }
}
