// Stand-in for Unity Standard Assets' camera base (UnityStandardAssets.Cameras.AbstractTargetFollower):
// follows m_Target once a frame, after Update.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public abstract class AbstractTargetFollower : MonoBehaviour
    {
        [SerializeField]
        protected Transform m_Target;

        protected virtual void Start()
        {
        }

        private void LateUpdate()
        {
            if (m_Target != null)
                FollowTarget(Time.deltaTime);
        }

        protected abstract void FollowTarget(float deltaTime);
    }
}
