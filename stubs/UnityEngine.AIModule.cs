// Stand-in for Unity's AI module (UnityEngine.AI, NavMesh): not the module itself; only the members this game calls, written from its callers.
// There is no mesh: the whole ground is walkable and an agent walks straight on the ground plane (its height is kept).

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance = 0f;
        public bool isStopped;

        // The path is runtime state: a clone starts without one.
        [System.NonSerialized] private Vector3 _destination;
        [System.NonSerialized] private bool _hasDestination;
        [System.NonSerialized] private bool _hasPath;
        [System.NonSerialized] private Vector3 _velocity;

        /// <summary>The point walked to; the agent's own position when it has none.</summary>
        public Vector3 destination
        {
            get { return _hasDestination ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool hasPath => _hasPath;

        public Vector3 velocity => _velocity;

        public bool SetDestination(Vector3 target)
        {
            // Projected onto the agent's ground height, as a NavMesh projects it onto the mesh.
            _destination = new Vector3(target.x, transform.position.y, target.z);
            _hasDestination = true;
            _hasPath = true;
            if (GroundDistance(transform.position, _destination) <= stoppingDistance) Arrive();
            return true;
        }

        public void ResetPath()
        {
            _hasDestination = false;
            _hasPath = false;
            _velocity = Vector3.zero;
        }

        private void Arrive()
        {
            _hasPath = false;
            _velocity = Vector3.zero;
        }

        private static float GroundDistance(Vector3 a, Vector3 b)
        {
            float dx = b.x - a.x, dz = b.z - a.z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }

        /// <summary>Engine: walks every active and enabled agent one frame toward its destination.</summary>
        internal static void UpdateAll(float deltaTime)
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
            {
                if (agent != null && agent.isActiveAndEnabled) agent.Step(deltaTime);
            }
        }

        private void Step(float deltaTime)
        {
            if (!_hasPath) return;
            if (isStopped || deltaTime <= 0f)
            {
                _velocity = Vector3.zero;
                return;
            }
            Vector3 position = transform.position;
            float left = GroundDistance(position, _destination);
            if (left <= stoppingDistance)
            {
                Arrive();
                return;
            }
            float dx = (_destination.x - position.x) / left, dz = (_destination.z - position.z) / left;
            float step = Mathf.Min(speed * deltaTime, left - stoppingDistance);
            transform.position = new Vector3(position.x + dx * step, position.y, position.z + dz * step);
            transform.rotation = Quaternion.LookRotation(new Vector3(dx, 0f, dz));
            _velocity = new Vector3(dx * speed, 0f, dz * speed);
            if (left - step <= stoppingDistance + 0.0001f) Arrive();
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public float radius = 0.5f;
    }
}
