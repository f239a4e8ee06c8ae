/*
 * Runs a door transition through a full-screen canvas group. A press, accepted only while the
 * mission is active, freezes the player, fades to full cover and shows the openable areas. In the
 * main scene it then sets up the current object, hides the player and starts the question panel
 * before fading back and releasing the player. Outside the main scene it loads the main menu eight
 * seconds after the fade instead. ExitTheHouse is a separate fade that hides the house, shows the
 * player again and closes the question panel, and the question manager starts FadeInOut directly
 * when its quiz ends.
 */
using System.Collections;
using Invector.vCharacterController;
using UnityEngine;
using UnityEngine.Localization;

public class HomeDoorInteraction : MonoBehaviour, IInteractable
{
    public CanvasGroup canvasGroup;

    [Header("Interact Actions")] [SerializeField]
    private GameObject[] OpenAbleAreas;

    [SerializeField] private GameObject[] CloseAbleAreas;
    [SerializeField] private ObjectControllerZeroWaste objectController;
    [SerializeField] private ZeroWasteQuestioManager questionManager;

    [Header("Exit The House")] public GameObject House;

    [SerializeField] private LocalizedString localizedString;

    public bool ForMainSceneOnly = true;

    private string interactionText = "Enter Home";

    public bool IsMissionActive { get; set; } = false;
    public bool CanInteract => true;

    private Coroutine fadeRoutine;

    void Start()
    {
        // The localized text replaces the default prompt once, at Start.
        interactionText = localizedString.GetLocalizedString();
    }

    public string GetInteractionText()
    {
        return interactionText;
    }

    public void Interact()
    {
        // Nothing is shown while IsMissionActive is false.
        if (!IsMissionActive) return;
        
        UIController.Instance.ShowMessage(interactionText);
    }

    public void InteractAction(GameObject player)
    {
        // A press while the door's fade runs starts no second one.
        if (!IsMissionActive || fadeRoutine != null) return;
        
        // The player is held still during the fade and released in ReleasePlayerAndCursor or
        // ExitTheHouse.
        GameManager.Instance.Player.GetComponent<vThirdPersonController>().forceStop = true;
        fadeRoutine = StartCoroutine(FadeInOut(1f));
    }

    public void SetPAthHere()
    {
        PathController.Instance.SetNewTarget(transform);
    }

    public IEnumerator FadeInOut(float duration)
    {
        canvasGroup.alpha = 0;
        canvasGroup.gameObject.SetActive(true);
        // Alpha rises by deltaTime / duration each frame, so with duration 1 and 0.02 s frames the
        // fade-in takes about 50 frames; the loop may overshoot, so alpha is then set to exactly
        // 1.
        while (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += Time.deltaTime / duration;
            yield return null;
        }

        canvasGroup.alpha = 1;

        foreach (var item in OpenAbleAreas)
        {
            item.SetActive(true);
        }

        // Object set-up and hiding the player happen while the screen is fully covered.
        if (ForMainSceneOnly)
        {
            SetUpObjectsAndHidePlayer();
        }
        
        // A short hold at full cover before the questions start and the fade-out begins.
        yield return new WaitForSeconds(0.6f);

        if (ForMainSceneOnly)
        {
            StartQuestions();
        }

        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= Time.deltaTime / duration;
            yield return null;
        }

        canvasGroup.alpha = 0;
        // Cleared once the screen is clear, so InteractAction can start a new fade only from here
        // on.
        fadeRoutine = null;

        if (ForMainSceneOnly)
        {
            ReleasePlayerAndCursor();
        }
        else
        {
            // Outside the main scene the player is not released here; the menu loads eight seconds
            // later.
            StartCoroutine(LoadMainMenu());
        }

        // Closeable areas are hidden only after the fade-out, while the openable ones were shown
        // under full cover.
        foreach (var item in CloseAbleAreas)
        {
            item.SetActive(false);
        }
    }

    IEnumerator LoadMainMenu()
    {
        yield return new WaitForSeconds(8);
        SceneLoadManager.Instance.LoadScene("MainMenu");
    }

    /// <summary>
    /// Fades in, hides the house under full cover, fades out, shows the player and after 0.6 s
    /// lifts the freeze and hides the question panel; it never sets fadeRoutine.
    /// </summary>
    public IEnumerator ExitTheHouse(float duration)
    {
        canvasGroup.alpha = 0;
        canvasGroup.gameObject.SetActive(true);

        while (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += Time.deltaTime / duration;
            yield return null;
        }

        canvasGroup.alpha = 1;

        House.SetActive(false);

        yield return new WaitForSeconds(0.6f);

        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= Time.deltaTime / duration;
            yield return null;
        }

        canvasGroup.alpha = 0;

        GameManager.Instance.Player.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);

        GameManager.Instance.Player.GetComponent<vThirdPersonController>().forceStop = false;
        questionManager.gameObject.SetActive(false);
    }

    private void SetUpObjectsAndHidePlayer()
    {
        objectController.SetUp();
        GameManager.Instance.Player.gameObject.SetActive(false);
    }

    private void StartQuestions()
    {
        questionManager.gameObject.SetActive(true);
        questionManager.StartGame();
    }

    private void ReleasePlayerAndCursor()
    {
        Debug.Log("Player name: " + GameManager.Instance.Player.name);
        GameManager.Instance.Player.GetComponent<vThirdPersonController>().forceStop = false;
        canvasGroup.gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.None;
    }

    public void OnInteractExit()
    {
     
    }
}
