/*
 * A draggable recyclable item. It registers with _RecycleManager in Start. When a drag ends,
 * CheckBin casts rays from its points and, on hitting a bin of the same type, locks the item. The
 * item then moves through the bin's first two children in turn before asking the manager whether
 * all items are done.
 */
using System.Collections;
using UnityEngine;

public class RecycleableObjectInteraction : MonoBehaviour
{
    public RecycleableType Type;

    [SerializeField] LayerMask targetLayer;
    [SerializeField] Transform[] RaycastPoints;

    public bool Interactable = true;
    private void Start()
    {
        // Relies on _RecycleManager.Instance, which is set in that class's Awake.
        _RecycleManager.Instance.RecycleableObjects.Add(this);
    }
    public void CheckBin()
    {
        // Rays go along world -X from each point in order. The first ray that hits a bin of the
        // matching type wins and the remaining points are skipped; a hit on a bin of another type
        // moves on to the next point.
        for (int i = 0; i < RaycastPoints.Length; i++)
        {
            Ray ray = new Ray(RaycastPoints[i].position, Vector3.left);
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, targetLayer))
            {
                // Every object on targetLayer is expected to carry RecycableBin and at least two
                // children.
                if (hit.transform.GetComponent<RecycableBin>().Type == Type)
                {
                    // Cleared before the move, so the camera controller will not start another
                    // drag on it and the manager counts it as done.
                    Interactable = false;
                    StartCoroutine(MoveToTargetController(hit.transform.GetChild(0), hit.transform.GetChild(1)));

                    return;
                }
            }
        }
    }

    IEnumerator MoveToTargetController(Transform target1, Transform target2)
    {

        yield return MoveToTarget(target1); yield return MoveToTarget(target2);
        _RecycleManager.Instance.CheckAllObjects();
    }
    IEnumerator MoveToTarget(Transform target)
    {
        // Each leg lasts 1 second and lerps linearly from where the item is when the leg starts;
        // the final assignment snaps it exactly onto the target.
        float elapsedTime = 0;
        float duration = 1f;
        Vector3 startingPos = transform.position;
        while (elapsedTime < duration)
        {
            transform.position = Vector3.Lerp(startingPos, target.position, (elapsedTime / duration));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.position = target.position;
    }
}
