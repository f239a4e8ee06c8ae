/*
 * Drives one bee through a loop: fly from its hive to a target, pause, fly back, pause again, with
 * Update running the handler for the current state each frame. SetTarget is the only way in from
 * outside, and it starts a trip only when the bee is Idle or waiting at the hive. After the state
 * handler moves the bee and possibly switches state, AdjustHeight keeps it above ground on
 * groundLayer and the animator flag follows the state. Reaching Idle raises OnIdleStateAction,
 * which the hive uses to hand out the next target.
 */
using UnityEngine;

public class BeeBehavior : MonoBehaviour
{
    [Header("Hedef ve Kovan")]
    public Transform hive;
    [SerializeField] private Transform target;
    [SerializeField] private LayerMask groundLayer;
    [Header("Kaçınma Ayarları")]
    [SerializeField] private LayerMask beeLayer;
    [Header("Hareket Ayarları")]
    [SerializeField] private float speed = 2f;
    [SerializeField] private float desiredHeight = 2f;
    [SerializeField] private float heightAdjustSpeed = 1f;
    [SerializeField] private float approachDistance = 3f;
    [SerializeField] private float rotationSpeed = 5f;
    [Header("Bekleme Süreleri")]
    [SerializeField] private float waitTimeAtTarget = 2f;
    [SerializeField] private float waitTimeAtHive = 3f;
    [Header("Raycast Ayarları")]
    [SerializeField] private float raycastDistance = 10f;
    [SerializeField] private float avoidanceRadius = 1f;
    [SerializeField] private float avoidanceForce = 5f;
    [Header("Animator")]
    [SerializeField] private Animator animator;

    public BeeState currentState;
    private BeeState previousState; // Önceki durumu saklamak için
    private float waitTimer;
    private Vector3 targetPosition;

    public event System.Action OnIdleStateAction;
    private void Start()
    {
        if (hive != null)
        {
            transform.position = hive.position + Vector3.up * desiredHeight;
        }
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        // Seeding previousState keeps Update from treating the starting state as a change on the
        // first frame.
        previousState = currentState;
    }

    /// <summary>
    /// Accepted only while Idle or waiting at the hive; in any other state the call is ignored with
    /// no signal, so the caller cannot tell whether it took effect.
    /// </summary>
    public void SetTarget(Transform newTarget)
    {
        if (currentState == BeeState.Idle || currentState == BeeState.WaitingAtHive)
        {
            target = newTarget;
            currentState = BeeState.MovingToTarget;
        }
    }
    private void Update()
    {
        switch (currentState)
        {
            case BeeState.Idle:
                IdleState();
                break;
            case BeeState.MovingToTarget:
                MoveToTarget();
                break;
            case BeeState.WaitingAtTarget:
                WaitAtTarget();
                break;
            case BeeState.ReturningToHive:
                ReturnToHive();
                break;
            case BeeState.WaitingAtHive:
                WaitAtHive();
                break;
        }

        AdjustHeight();
        UpdateAnimator();

        // Eğer durum değiştiyse, event tetikle
        if (previousState != currentState)
        {
        
            // Only a change into Idle is announced. WaitAtHive also invokes the event when it sets
            // Idle, and if the listener sends the bee off in that call, the state is no longer
            // Idle here.
            if (currentState == BeeState.Idle)
            {
                OnIdleStateAction?.Invoke();
              
            }
            previousState = currentState; // Eski durumu güncelle
        }
    }

    /// <summary>
    /// Averages the offsets from every other bee inside avoidanceRadius and returns a unit vector,
    /// or zero when none is near. The length check counts this bee's own collider among the hits,
    /// so one hit means no neighbour, and dividing by Length - 1 matches that count.
    /// </summary>
    private Vector3 CalculateAvoidanceVector()
    {
        Vector3 avoidance = Vector3.zero;
        Collider[] nearbyBees = Physics.OverlapSphere(transform.position, avoidanceRadius, beeLayer);
        if (nearbyBees.Length > 1)
        {
            foreach (var beeCollider in nearbyBees)
            {
                if (beeCollider.gameObject != gameObject)
                {
                    avoidance += transform.position - beeCollider.transform.position;
                }
            }
            avoidance /= (nearbyBees.Length - 1);
        }
        return avoidance.normalized;
    }
   

    /// <summary>
    /// Steps toward destination at speed units per second, bent away from nearby bees. Example:
    /// heading (0,0,1) and avoidance (1,0,0) with avoidanceForce 5 give (5,0,1), normalized to
    /// about (0.98,0,0.2), so the bee mostly slides sideways; at speed 2 and 60 fps each step is
    /// about 0.033.
    /// </summary>
    private void Move(Vector3 destination)
    {
        Vector3 direction = (destination - transform.position).normalized;
        Vector3 avoidance = CalculateAvoidanceVector();
        Vector3 finalDirection = (direction + avoidance * avoidanceForce).normalized;
        transform.position += finalDirection * speed * Time.deltaTime;
        LookAtTarget(destination);
    }

    private void UpdateAnimator()
    {
        if (animator != null)
        {
            bool isMoving = (currentState == BeeState.MovingToTarget || currentState == BeeState.ReturningToHive);
            animator.SetBool("Moveing", isMoving);
        }
    }

    private void IdleState()
    {
    }

    private void MoveToTarget()
    {

        if (this.target == null)
        {
            currentState = BeeState.ReturningToHive;
            return;
        }

        // Beyond approachDistance the bee aims at cruising height above the ground under the
        // target; inside it, the bee aims straight at the target so it can descend onto it.
        if (Vector3.Distance(transform.position, target.position) < approachDistance)
        {
            targetPosition = target.position;
        }
        else
        {
            targetPosition = new Vector3(target.position.x, GetDesiredHeightAtPosition(target.position), target.position.z);
        }

        Move(targetPosition);

        // Arrival is tested against the real target position with a fixed 0.2 radius, independent
        // of approachDistance.
        if (Vector3.Distance(transform.position, target.position) < 0.2f)
        {
            currentState = BeeState.WaitingAtTarget;
            waitTimer = waitTimeAtTarget;
        }
    }

    private void WaitAtTarget()
    {
        waitTimer -= Time.deltaTime;
        if (waitTimer <= 0)
        {
            currentState = BeeState.ReturningToHive;
            target = null;
        }
    }

    private void ReturnToHive()
    {
        if (hive == null)
        {
            currentState = BeeState.Idle;
            return;
        }

        if (Vector3.Distance(transform.position, hive.position) < approachDistance)
        {
            targetPosition = hive.position;
        }
        else
        {
            targetPosition = new Vector3(hive.position.x, GetDesiredHeightAtPosition(hive.position), hive.position.z);
        }

        Move(targetPosition);

        if (Vector3.Distance(transform.position, hive.position) < 0.2f)

        {
            currentState = BeeState.WaitingAtHive;
            waitTimer = waitTimeAtHive;
        }
    }

    private void WaitAtHive()
    {
        waitTimer -= Time.deltaTime;
        if (waitTimer <= 0)
        {
            currentState = BeeState.Idle;
            OnIdleStateAction?.Invoke();
        }
    }

    /// <summary>
    /// Eases the bee toward desiredHeight above the ground straight below it. This is skipped while
    /// waiting at the target and within approachDistance of the current goal, so it does not pull
    /// the bee up while it descends. In Idle and WaitingAtHive it still runs, lifting a bee that
    /// rests at the hive toward cruising height.
    /// </summary>
    private void AdjustHeight()
    {
        if (currentState == BeeState.WaitingAtTarget)
        {
            return;
        }

        bool nearTarget = false;
        if (currentState == BeeState.MovingToTarget && target != null)
        {
            nearTarget = Vector3.Distance(transform.position, target.position) < approachDistance;
        }
        else if (currentState == BeeState.ReturningToHive && hive != null)
        {
            nearTarget = Vector3.Distance(transform.position, hive.position) < approachDistance;
        }

        if (nearTarget)
        {
            return;
        }

        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, raycastDistance, groundLayer))
        {
            float targetHeight = hit.point.y + desiredHeight;
            Vector3 pos = transform.position;
            // The factor heightAdjustSpeed * deltaTime closes a share of the gap each frame: at 1
            // and 60 fps about 1.7 percent.
            pos.y = Mathf.Lerp(transform.position.y, targetHeight, heightAdjustSpeed * Time.deltaTime);
            transform.position = pos;
        }
    }

    /// <summary>
    /// Casts down from 20 units above the point for 30 units, so ground up to 10 units below it is
    /// found. Without a hit, the point's own height plus desiredHeight is used.
    /// </summary>
    private float GetDesiredHeightAtPosition(Vector3 position)

    {
        RaycastHit hit;
        Vector3 rayOrigin = position + Vector3.up * 20f;
        if (Physics.Raycast(rayOrigin, Vector3.down, out hit, 30f, groundLayer))
        {
            return hit.point.y + desiredHeight;
        }
        return position.y + desiredHeight;
    }

    /// <summary>
    /// Turns only about the vertical axis, so the bee stays level. A destination straight above or
    /// below gives a zero vector and no turn.
    /// </summary>
    private void LookAtTarget(Vector3 targetPos)

    {
        Vector3 lookDirection = (targetPos - transform.position).normalized;
        lookDirection.y = 0;

        if (lookDirection != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(lookDirection);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, rotationSpeed * Time.deltaTime);
        }
    }
    private void OnDrawGizmos()

    {
        if (target != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, target.position);
        }
        if (hive != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(hive.position, 0.3f);
        }
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, avoidanceRadius);
    }
}
