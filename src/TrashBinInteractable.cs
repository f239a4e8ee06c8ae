/*
 * A recycling bin for one trash type: at Start it shows the type's icon and registers with the
 * collection manager. An action is accepted only while the bin is closed and the manager reports
 * carried trash of this type; the bin then opens its lid, has the manager deliver, animates a
 * trash pack toward its target and closes again. TrashState moves Closed, Animating, Open,
 * Animating, Closed, and CanInteract is true only in Closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;

public class TrashBinInteractable : MonoBehaviour, IInteractable
{
    [Header("Animation")]
    [SerializeField] private GameObject MoveablePart;
    [SerializeField] private GameObject TrashPack;
    [SerializeField] private Transform TrashPackTarget;
    [SerializeField] private float AnimationDuration = 1f;
    [SerializeField] private float AutoCloseDelay = 2f;

    [SerializeField] private Quaternion OpenRotation;
    [SerializeField] private Quaternion CloseRotation;
    Coroutine CurrentAnimation;

    [Header("State")]
    private TrashState TrashState = TrashState.Closed;

    public TrashType trashType;

    [Header("UI")]
    SpriteRenderer iconRenderer;
    [SerializeField] private Sprite paperIcon;
    [SerializeField] private Sprite metalIcon;
    [SerializeField] private Sprite plasticIcon;
    [SerializeField] private Sprite glassIcon;
    [SerializeField] private Sprite organicIcon;

    [SerializeField] private LocalizedString localizedString;
    [Space]
    private string InteractionText = "Inspect Trash";

    public bool CanInteract => TrashState == TrashState.Closed;



    // Start is called before the first frame update
    void Start()
    {
        InteractionText = localizedString.GetLocalizedString();
        // The icon renderer is the first SpriteRenderer found on this object or its children.
        iconRenderer = GetComponentInChildren<SpriteRenderer>();
        switch (trashType)
        {
            case TrashType.Paper:
                iconRenderer.sprite = paperIcon;
                break;
            case TrashType.Metal:
                iconRenderer.sprite = metalIcon;
                break;
            case TrashType.Plastic:
                iconRenderer.sprite = plasticIcon;
                break;
            case TrashType.Glass:
                iconRenderer.sprite = glassIcon;
                break;
            case TrashType.Organic:
                iconRenderer.sprite = organicIcon;
                break;
            default:
                // A type without an icon case throws, so Start stops before the bin registers with
                // the manager.
                throw new System.ArgumentOutOfRangeException();
        }
        TrashCollectionManager.Instance.RegisterTrashBin(this);
    }

    public string GetInteractionText()
    {
        return InteractionText;
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(InteractionText);
    }

    public void InteractAction(GameObject player)
    {
        if (TrashState != TrashState.Closed)
            return;

        // The manager answers false when nothing of this type is carried or the type has no data
        // entry, so the lid stays shut.
        if (!TrashCollectionManager.Instance.CanIDeliver(this)) return;

        OpenTrash();
    }

    public void OpenTrash()
    {
        // A running sequence is stopped first; the new one starts from the lid's current rotation.
        if (CurrentAnimation != null)
            StopCoroutine(CurrentAnimation);

        CurrentAnimation = StartCoroutine(OpenAndAutoClose());
    }

    private IEnumerator OpenAndAutoClose()
    {
        TrashState = TrashState.Animating;

        yield return AnimateRotation(OpenRotation, AnimationDuration);
        TrashState = TrashState.Open;
        // Delivery happens only once the lid is fully open; the pack animation that follows lasts
        // AutoCloseDelay seconds, which is how long the bin stays open.
        TrashCollectionManager.Instance.DeliverTrash(this);

        yield return AnimateTrashPack(TrashPackTarget.localPosition, AutoCloseDelay);

        TrashState = TrashState.Animating;

        yield return AnimateRotation(CloseRotation, AnimationDuration);
        TrashState = TrashState.Closed;
    }

    /// <summary>
    /// Slerps from the current local rotation and then snaps to the target: for 1 s at 0.25 s
    /// frames the fractions are 0, 0.25, 0.5 and 0.75, then the exact target; a duration of 0 snaps
    /// at once.
    /// </summary>
    private IEnumerator AnimateRotation(Quaternion targetRotation, float animationDuration)
    {
        float timeElapsed = 0;

        Quaternion startRot = MoveablePart.transform.localRotation;



        while (timeElapsed < animationDuration)
        {
            MoveablePart.transform.localRotation = Quaternion.Slerp(startRot, targetRotation, timeElapsed / animationDuration);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        MoveablePart.transform.localRotation = targetRotation;
    }

    /// <summary>
    /// The pack is shown, lerped toward the target, then hidden and put back at its start, so the
    /// next delivery repeats the same path.
    /// </summary>
    private IEnumerator AnimateTrashPack(Vector3 targetPos, float animationDuration)
    {
        TrashPack.gameObject.SetActive(true);

        float timeElapsed = 0;

        Vector3 startPos = TrashPack.transform.localPosition;


        while (timeElapsed < animationDuration)
        {
            TrashPack.transform.localPosition = Vector3.Lerp(startPos, targetPos, timeElapsed / animationDuration);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        TrashPack.gameObject.SetActive(false);

        TrashPack.transform.localPosition = startPos;
    }
    
    
    public void OnInteractExit()
    {
       
    }
}
