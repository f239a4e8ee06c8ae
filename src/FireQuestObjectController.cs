/*
 * Represents one fire in the forest fire mission. When enabled it shows a random animal and
 * registers with ForestFireMissionController. Its single interaction puts out the fire, sends the
 * animal to the safe point and lets the controller pick the next target.
 */
using UnityEngine;
using UnityEngine.Localization;

public class FireQuestObjectController : MonoBehaviour, IInteractable
{
    [SerializeField] private GameObject[] Animals;
    [SerializeField] private GameObject Effect;
    BoxCollider boxCollider;
    GameObject CurrentAnimal;
    public bool OnInteracted;

    [Header("InterAction")]
    [SerializeField] string InteractText = "Start Mission";
    [SerializeField] LocalizedString localizedString;

    public bool CanInteract => true;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    private void OnEnable()
    {
        InteractText = localizedString.GetLocalizedString();
        StartCoroutine(waitForRegister());
        ActiveRandomAnimal();
    }

    System.Collections.IEnumerator waitForRegister()
    {
        yield return new WaitForSeconds(0.1f);
        ForestFireMissionController.Instance.Register(this);
    }

    public string GetInteractionText()
    {
        return InteractText;
    }

    public void Interact()
    {
        if (!OnInteracted)
        {
            UIController.Instance.ShowMessage(InteractText);
        }
    }

    public void InteractAction(GameObject player)
    {
        if (!OnInteracted)
        {
            // The flag is set before CheckMission, so this fire no longer counts as open when the
            // next target is picked.
            OnInteracted = true;
            ClearFire();
            ForestFireMissionController.Instance.CheckMission();
        }
    }

    void ActiveRandomAnimal()
    {
        // The integer Random.Range excludes the upper bound, so with three animals the index is 0,
        // 1 or 2. The array must not be empty.
        int randomInt = Random.Range(0, Animals.Length);
        CurrentAnimal = Animals[randomInt];
        CurrentAnimal.SetActive(true);
    }

    void ClearFire()
    {
        Effect.SetActive(false);
        // With the collider disabled, later raycasts and interactions no longer hit this fire.
        boxCollider.enabled = false;
        CurrentAnimal.GetComponent<AnimalMovement>().GoToTarget(ForestFireMissionController.Instance.AnimalSafePoint);
    }

    public void OnInteractExit()
    {

    }
}
