// Stand-in for UnityEngine.Rigidbody and UnityEngine.ForceMode (Unity engine): a body that moves its transform in the fixed step
// (after the FixedUpdate of the scripts before it): forces and torques give acceleration (mass 1 per axis for torque), drag slows it
// down, gravity pulls it when useGravity; a kinematic body does not move by itself. No collisions are solved.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public partial class Rigidbody : Component
    {
        static readonly Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;

        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] private Vector3 m_AngularVelocity;
        [NonSerialized] private Vector3 m_Force;
        [NonSerialized] private Vector3 m_Torque;
        [NonSerialized] private float m_MaxAngularVelocity = 7f;
        [NonSerialized] private bool m_DetectCollisions = true;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = Vector3.ClampMagnitude(value, m_MaxAngularVelocity); }
        }

        public float maxAngularVelocity
        {
            get { return m_MaxAngularVelocity; }
            set { m_MaxAngularVelocity = Mathf.Max(0f, value); }
        }

        // Acts over the next fixed step.
        public void AddForce(Vector3 force)
        {
            m_Force += force / Mathf.Max(1e-7f, m_Mass);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 world = transform.rotation * torque;
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)
            {
                angularVelocity = m_AngularVelocity + world;
            }
            else
            {
                m_Torque += world;
            }
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (m_IsKinematic)
            {
                m_Force = m_Torque = Vector3.zero;
                return;
            }
            Vector3 acceleration = m_Force + (m_UseGravity ? s_Gravity : Vector3.zero);
            m_Velocity = (m_Velocity + acceleration * dt) * Mathf.Clamp01(1f - m_Drag * dt);
            angularVelocity = (m_AngularVelocity + m_Torque * dt) * Mathf.Clamp01(1f - m_AngularDrag * dt);
            m_Force = m_Torque = Vector3.zero;
            Transform t = transform;
            t.position += m_Velocity * dt;
            float speed = m_AngularVelocity.magnitude;
            if (speed > 1e-7f)
            {
                t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed) * t.rotation;
            }
        }
    }
}
