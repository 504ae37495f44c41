using DG.Tweening;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        // The target we are following
        [SerializeField]
        public Transform target;
        // The distance in the x-z plane to the target
        [SerializeField]
        public float distance = 10.0f;
        // the height we want the camera to be above the target
        [SerializeField]
        public float height = 5.0f;
        [SerializeField]
        public float rotationDamping;
        [SerializeField]
        public float heightDamping;

        private Tween distanceTween;
        private Tween heightTween;

        void Start() { }

        /// <summary>
        /// Called by the owner each late update; zoom scales both height and distance, so zoom 2
        /// with height 5 and distance 10 puts the camera 10 up and 20 back.
        /// </summary>
        public void OnLateUpdate(float zoom)
        {
            // Early out if we don't have a target
            if (!target) return;

            // Calculate the current rotation angles
            var wantedRotationAngle = target.eulerAngles.y;
            var wantedHeight = target.position.y + (height * zoom);

            var currentRotationAngle = transform.eulerAngles.y;
            var currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target

            transform.position = target.position;
            // The x-z position is not damped, only the yaw and height, so the camera stays locked
            // to the target's horizontal motion.
            transform.position -= currentRotation * Vector3.forward * distance * zoom;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            // Always look at the target
            transform.LookAt(target);
        }

        public void SetDistance(float d)
        {
            // SetDistance tweens distance and SetHeight tweens height; each kills its own previous
            // tween first so two never fight over the same field.
            if (distanceTween != null)
            {
                distanceTween.Kill();
            }
            // Reaches the new value over 0.3 seconds.
            distanceTween = DOTween.To(() => distance, x => distance = x, d, 0.3f);
        }

        public void SetHeight(float h)
        {
            if (heightTween != null)
            {
                heightTween.Kill();
            }
            heightTween = DOTween.To(() => height, x => height = x, h, 0.3f);
        }
    }
}
