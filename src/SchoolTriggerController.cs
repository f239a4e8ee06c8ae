/*
 * Passes the player's entry into this trigger collider to SchoolEnterExit, choosing enter or exit
 * by triggerType.
 */
using UnityEngine;
using UnityEngine.Events;

public class SchoolTriggerController : MonoBehaviour
{
    public enum TriggerType { Enter, Exit }

    [SerializeField] private SchoolEnterExit schoolEnterExit;
    [SerializeField] private UnityEvent OnExitEvent;
    public TriggerType triggerType;

    private void OnTriggerEnter(Collider other)
    {
        // Colliders not tagged Player are ignored.
        if (!other.CompareTag("Player")) return;

        switch (triggerType)
        {
            case TriggerType.Enter:
                schoolEnterExit.SchoolEnter();
                break;

            case TriggerType.Exit:
                schoolEnterExit.SchoolExit();
                // This runs only after SchoolExit has switched the objects, and the
                // null-conditional skips an unassigned event.
                OnExitEvent?.Invoke();
                break;
        }
    }
}
