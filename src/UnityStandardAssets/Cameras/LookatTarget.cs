/*
 * Turns this transform toward the follower's target, within a yaw and pitch range around its
 * starting local rotation, and eases the motion with SmoothDamp. FollowTarget measures yaw in the
 * original frame, then pitch in the turned frame, clamps both, and smooths the stored angles
 * toward them. Start must run first to record the original rotation.
 */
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
            m_OriginalRotation = transform.localRotation;
        }

        protected override void FollowTarget(float deltaTime)
        {
            // Resetting to the original rotation first makes the measured angles relative to the
            // start pose rather than to last frame's smoothed pose.
            transform.localRotation = m_OriginalRotation;
            Vector3 localTarget = transform.InverseTransformPoint(m_Target.position);
            // Atan2(x, z) gives yaw, and 57.29578 converts radians to degrees; a target at local
            // (1, 0, 1) yields 45.
            float yAngle = Mathf.Atan2(localTarget.x, localTarget.z) * 57.29578f;
            // With a y range of 90, yaw is clamped to ±45.
            yAngle = Mathf.Clamp(yAngle, -m_RotationRange.y * 0.5f, m_RotationRange.y * 0.5f);
            transform.localRotation = m_OriginalRotation * Quaternion.Euler(0f, yAngle, 0f);
            // Pitch is measured after the yaw is applied, so it is the target's elevation in the
            // turned frame.
            localTarget = transform.InverseTransformPoint(m_Target.position);
            float xAngle = Mathf.Atan2(localTarget.y, localTarget.z) * 57.29578f;
            xAngle = Mathf.Clamp(xAngle, -m_RotationRange.x * 0.5f, m_RotationRange.x * 0.5f);
            // DeltaAngle picks the shortest signed difference, so crossing ±180 does not swing the
            // long way round. Going from 170 to -170, the target becomes 190.
            Vector3 targetAngles = new Vector3(m_FollowAngles.x + Mathf.DeltaAngle(m_FollowAngles.x, xAngle), m_FollowAngles.y + Mathf.DeltaAngle(m_FollowAngles.y, yAngle));
            // m_FollowSpeed acts as a smoothing time in seconds, so larger values turn more
            // slowly.
            m_FollowAngles = Vector3.SmoothDamp(m_FollowAngles, targetAngles, ref m_FollowVelocity, m_FollowSpeed);
            // Pitch is negated because a positive Euler x tilts the forward axis down, while a
            // positive xAngle means the target is above.
            transform.localRotation = m_OriginalRotation * Quaternion.Euler(-m_FollowAngles.x, m_FollowAngles.y, 0f);
        }
    }
}
