using UnityEngine;

/// <summary>
/// Scene singleton for the guide that points from the player to the current quest target; it is
/// hidden with no target and while a mini-game runs.
/// </summary>
public class PathController : MonoBehaviour
{
    public static PathController Instance { get; private set; }

    [SerializeField] private GameObject Guide;

    private Transform target;
    private bool isMissionMode;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Runs after the player has moved this frame, so the guide starts at the player's new
    /// position.
    /// </summary>
    private void LateUpdate()
    {
        if (target == null)
            return;

        Guide.transform.position = GameManager.Instance.Player.position;
        Guide.transform.LookAt(target);
    }

    /// <summary>
    /// A null target hides the guide; during mission mode the target is kept but stays hidden.
    /// </summary>
    public void SetNewTarget(Transform newTarget)
    {
        target = newTarget;
        Guide.SetActive(target != null && !isMissionMode);
    }

    public void SetMissionMode(bool mode)
    {
        isMissionMode = mode;
        Guide.SetActive(target != null && !isMissionMode);
    }

    public void ClosePath()
    {
        target = null;
        Guide.SetActive(false);
    }

    /// <summary>
    /// Shows the guide to the current target on request, also while mission mode hides it.
    /// </summary>
    public void SetHelp()
    {
        Guide.SetActive(target != null);
    }
}
