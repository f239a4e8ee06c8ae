// Stand-in for UnityEngine.AI: NavMeshAgent walks straight towards its destination at its speed each frame
// (no mesh, no obstacles); NavMeshObstacle holds its centre and size.
namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour
    {
        static NavMeshAgent() { Engine.PhysicsStep += StepAll; }
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        /// <summary>
        /// The destination can be set only through SetDestination, whereas Unity's
        /// NavMeshAgent.destination also has a public setter.
        /// </summary>
        public Vector3 destination { get; private set; }
        /// <summary>
        /// The velocity is read-only here, whereas Unity lets a script set NavMeshAgent.velocity
        /// directly.
        /// </summary>
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            destination = target; hasPath = true;
            return true;
        }

        static void StepAll()
        {
            foreach (var agent in FindObjectsByType<NavMeshAgent>(FindObjectsSortMode.None)) agent.Step(Time.deltaTime);
        }
        void Step(float dt)
        {
            velocity = Vector3.zero;
            if (!enabled || !hasPath || isStopped || remainingDistance <= stoppingDistance) return;
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, destination, speed * dt);
            transform.position = to;
            velocity = dt > 0 ? (to - from) / dt : Vector3.zero;
            Vector3 flat = new Vector3(velocity.x, 0, velocity.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public partial class NavMeshObstacle : Behaviour
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}
