using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class LookatTarget : AbstractTargetFollower
    {
        // Full pitch (x) and yaw (y) range in degrees; half of it is allowed on each side.
        [SerializeField]
        private Vector2 m_RotationRange;

        [SerializeField]
        private float m_FollowSpeed = 1f;

        private Vector3 m_FollowAngles;

        private Vector3 m_FollowVelocity;

        private Quaternion m_OriginalRotation;

        protected override void Start()
        {
            base.Start();
            m_OriginalRotation = base.transform.localRotation;
        }

        /// <summary>
        /// Yaw and pitch are measured in turn and clamped to half the rotation range on each side,
        /// then smoothed.
        /// </summary>
        protected override void FollowTarget(float deltaTime)
        {
            // Resetting first makes the yaw angle come from the original frame, not the last
            // frame's turn.
            base.transform.localRotation = m_OriginalRotation;
            Vector3 vector = base.transform.InverseTransformPoint(m_Target.position);
            float num = Mathf.Atan2(vector.x, vector.z) * 57.29578f;
            num = Mathf.Clamp(num, (0f - m_RotationRange.y) * 0.5f, m_RotationRange.y * 0.5f);
            // Applying the yaw before measuring makes the pitch come from the turned frame.
            base.transform.localRotation = m_OriginalRotation * Quaternion.Euler(0f, num, 0f);
            vector = base.transform.InverseTransformPoint(m_Target.position);
            float num2 = Mathf.Atan2(vector.y, vector.z) * 57.29578f;
            num2 = Mathf.Clamp(num2, (0f - m_RotationRange.x) * 0.5f, m_RotationRange.x * 0.5f);
            // DeltaAngle keeps each target closest to the current angle, so crossing ±180 never
            // spins the long way round.
            Vector3 a = new Vector3(m_FollowAngles.x + Mathf.DeltaAngle(m_FollowAngles.x, num2), m_FollowAngles.y + Mathf.DeltaAngle(m_FollowAngles.y, num));
            m_FollowAngles = Vector3.SmoothDamp(m_FollowAngles, a, ref m_FollowVelocity, m_FollowSpeed);
            // Pitch is negated because a positive X rotation in Unity tilts down.
            base.transform.localRotation = m_OriginalRotation * Quaternion.Euler(0f - m_FollowAngles.x, m_FollowAngles.y, 0f);
        }
    }
}
