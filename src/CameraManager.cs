using System;
using UnityEngine;
using UnityStandardAssets.Utility;

/// <summary>
/// Drives the game camera's follow: its target, its distance and height, and the grey view shown
/// while the player is dead.
/// </summary>
public class CameraManager : MonoBehaviour
{
    [Serializable]
    public class EditorReferences
    {
        public SmoothFollow follow;
        public GameObject grayscaleObject;
    }

    public static CameraManager Instance = null;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private void Awake()
    {
        Instance = this;
    }

    private void LateUpdate()
    {
        // No zoom: distance and height are used as set.
        references.follow.OnLateUpdate(1f);
    }

    public void SetTarget(Transform target)
    {
        references.follow.target = target;
    }

    /// <summary>
    /// Both are tweened by the follow.
    /// </summary>
    public void SetDistance(float distance, float height)
    {
        references.follow.SetDistance(distance);
        references.follow.SetHeight(height);
    }

    public void ToggleGrayscale(bool on)
    {
        references.grayscaleObject.SetActive(on);
    }
}
