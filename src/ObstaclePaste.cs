/*
 * A context-menu action that copies this object's BoxCollider center and size onto its
 * NavMeshObstacle, so both cover the same box.
 */
using UnityEngine;
using UnityEngine.AI;

public class ObstaclePaste : MonoBehaviour
{
    BoxCollider B_collider;
    NavMeshObstacle navMeshObstacle;

    [ContextMenu("Set")]
    public void SetValues()
    {
        B_collider = GetComponent<BoxCollider>();
        navMeshObstacle = GetComponent<NavMeshObstacle>();

        navMeshObstacle.center = B_collider.center;
        navMeshObstacle.size = B_collider.size;
    }
}
