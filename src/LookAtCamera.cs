/*
 * Turns this object after movement each frame so its forward axis points straight away from the
 * main camera.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private Transform mainCamera;

    private Transform myTransform;

    private void Awake()
    {
        // Camera.main is read only once here, so a later change of main camera is not followed.
        mainCamera = Camera.main.transform;
        myTransform = transform;
    }

    private void LateUpdate()
    {
        myTransform.rotation = Quaternion.LookRotation(myTransform.position - mainCamera.position);
    }
}
