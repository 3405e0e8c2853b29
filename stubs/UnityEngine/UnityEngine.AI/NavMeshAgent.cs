// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): an agent that walks in a straight line to its destination (no navmesh:
// every place is walkable), accelerating up to its speed, braking to stop at stoppingDistance, and turning toward where it walks.
using System;

namespace UnityEngine.AI
{
    public partial class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_Acceleration = 8f;
        [SerializeField] private float m_AngularSpeed = 120f;
        [SerializeField] private float m_StoppingDistance;

        [NonSerialized] private bool m_HasPath;
        [NonSerialized] private Vector3 m_Destination;
        [NonSerialized] private float m_Remaining;
        [NonSerialized] private float m_CurrentSpeed;
        [NonSerialized] private bool m_IsStopped;
        [NonSerialized] private bool m_UpdateRotation = true;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }
        public bool isStopped { get { return m_IsStopped; } set { m_IsStopped = value; } }
        public bool hasPath { get { return m_HasPath; } }

        // Every place is on the (absent) navmesh while the agent is active and enabled.
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        // Distance left along the path as of the agent's last step; 0 without a path.
        public float remainingDistance { get { return m_HasPath ? m_Remaining : 0f; } }

        // The set destination; the agent's own position when it has no path.
        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        // A new destination also resumes a stopped agent (the project's callers stop and reset before they set the next one).
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_Remaining = Vector3.Distance(transform.position, target);
            m_HasPath = true;
            m_IsStopped = false;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_CurrentSpeed = 0f;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void Move(Vector3 offset)
        {
            transform.position += offset;
        }

        private void Update()
        {
            if (!m_HasPath)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = m_Destination - position;
            float distance = toTarget.magnitude;
            float toStop = distance - m_StoppingDistance;
            if (m_IsStopped || toStop <= 0f)
            {
                m_CurrentSpeed = 0f;
                m_Remaining = Mathf.Max(distance, 0f);
                return;
            }
            float dt = Time.deltaTime;
            m_CurrentSpeed = Mathf.Min(m_Speed, m_CurrentSpeed + m_Acceleration * dt);
            m_CurrentSpeed = Mathf.Min(m_CurrentSpeed, Mathf.Sqrt(2f * m_Acceleration * toStop));
            float step = m_CurrentSpeed * dt;
            Vector3 direction = toTarget / distance;
            if (step >= toStop)
            {
                transform.position = m_Destination - direction * m_StoppingDistance;
                m_Remaining = m_StoppingDistance;
                m_CurrentSpeed = 0f;
            }
            else
            {
                transform.position = position + direction * step;
                m_Remaining = distance - step;
            }
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (m_UpdateRotation && flat.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), m_AngularSpeed * dt);
            }
        }
    }
}
