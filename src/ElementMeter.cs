/*
 * A meter that shows a random Azot level and the Karbon level that makes the two add up to 100.
 * Interacting hands the level to RecycleUIElementSetter, switches to the meter's camera and hides
 * the player. The setter then pushes new values through SetValues and calls Reset once the ratio
 * is in range, which restores the player and marks the meter done.
 */
using UnityEngine;
using UnityEngine.Localization;

public class ElementMeter : MonoBehaviour, IInteractable
{

    [SerializeField] GameObject myCamera;
    GameObject Player;
    int azotLevel;
    int karbonLevel;

    string InteractionText;
    [SerializeField] private LocalizedString interactionText;


    [SerializeField] LocalizationTitleSetter AzotLevel, CarbonLevel;
    public bool SetNormal;
    public bool CanInteract => true;
    void Start()
    {
        // Integer Random.Range excludes its upper bound, so azotLevel is 0 to 100 inclusive.
        azotLevel = Random.Range(0, 101);
        karbonLevel = 100 - azotLevel;
        InteractionText = interactionText.GetLocalizedString();
        AzotLevel.UpdatePointerText(azotLevel.ToString());
        CarbonLevel.UpdatePointerText(karbonLevel.ToString());
        // Needs RecycleUIElementSetter.Instance, which that class sets in Awake; Awake calls run
        // before Start calls for active objects in the loaded scene.
        RecycleUIElementSetter.Instance.elementMeters.Add(this);

    }

    public string GetInteractionText()
    {
        return InteractionText;
    }

    public void Interact()
    {
        if (SetNormal) return;
        UIController.Instance.ShowMessage(InteractionText);
    }

    public void InteractAction(GameObject player)
    {
        if (SetNormal) return;
        RecycleUIElementSetter.Instance.RegisterYourself(azotLevel, this);
        myCamera.SetActive(true);
        Player = player.transform.parent.gameObject;
        Player.SetActive(false);
        Cursor.lockState = CursorLockMode.None;
    }

    /// <summary>
    /// Player is only assigned in InteractAction, so this must follow an interaction; setting
    /// SetNormal makes later Interact and InteractAction calls return early.
    /// </summary>
    public void Reset()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Player.SetActive(true);
        myCamera.SetActive(false);
        SetNormal = true;
    }

    public void SetValues( int AzotLevel, int CarbonLevel)
    {
        azotLevel = AzotLevel; karbonLevel = CarbonLevel;
        this.AzotLevel.UpdatePointerText(azotLevel.ToString());
        this.CarbonLevel.UpdatePointerText(karbonLevel.ToString());



    }

    public void OnInteractExit()
    {
        
    }
}
