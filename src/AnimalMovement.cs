/*
 * Moves a rescued animal to a target with its NavMeshAgent and deactivates the animal once it gets
 * close.
 */
using UnityEngine;
using UnityEngine.AI;

public class AnimalMovement : MonoBehaviour
{
    NavMeshAgent controller;
    Vector3 targetPos;
    void Start()
    {
        controller = GetComponent<NavMeshAgent>();
        controller.enabled = false;
    }

    public void GoToTarget(Transform target)
    {
        controller.enabled = true;
        controller.SetDestination(target.position);
        controller.isStopped = false;
        targetPos = target.position;
    }
    void Update()
    {
        // Checked only while the agent is enabled, that is after GoToTarget. A distance of 3 units
        // or less, height included, hides the object.
        if (controller.enabled && Vector3.Distance(transform.position, targetPos) <= 3)
        {
            controller.isStopped = true;
            gameObject.SetActive(false);
        }
    }
}
