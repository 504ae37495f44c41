/*
 * Makes falling objects between the camera and a target transparent. Each frame Update casts a ray
 * along the camera-to-target line, turns newly hit objects transparent and restores those no
 * longer hit, keeping the transparent ones in a list. Nothing happens until SetTarget is called,
 * and the camera is cached from Camera.main in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransparencyManager : MonoBehaviour
{
    /// <summary>
    /// Instance of the Manager
    /// </summary>
	public static TransparencyManager Instance;

    #region EditorReferences

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences
    {
        public Material transparentMaterial;
    }
    #endregion

    /// <summary>
    /// Returns the transparent material used on objects
    /// </summary>
    public Material TransparentMaterial {
        get { return references.transparentMaterial; }
    }

    private Camera mainCamera;
    private Transform _target;
    private List<FallingObject> _currentTransparentObjects = new List<FallingObject>();

    private void Awake()
    {
        Instance = this;
        // Camera.main is read only once, so a camera that becomes main later is not used.
        mainCamera = Camera.main;
    }

    /// <summary>
    /// The transform kept in sight: objects between the camera and it turn transparent.
    /// </summary>
    public void SetTarget(Transform target)
    {
        _target = target;
    }

    private void Update()
    {
        if (_target == null)
        {
            return;
        }

        Vector3 dir = _target.position - mainCamera.transform.position;
        float distance = dir.magnitude;

        // The ray starts one camera-to-target distance behind the camera and runs 1.8 times that
        // distance, ending 80% of the way to the target; for a target 10 units away it covers 10
        // units behind the camera to 8 in front, so the target itself is left out.
        Vector3 start = mainCamera.transform.position - dir;
        Vector3 end = mainCamera.transform.position + dir * 0.8f;
        float rayLength = distance * 1.8f;

        Debug.DrawLine(start, end, Color.red);
        RaycastHit[] hitInfos = Physics.RaycastAll(start, dir.normalized, rayLength);
        if (hitInfos.Length > 0)
        {
            List<FallingObject> currentfallingObjectsCollided = new List<FallingObject>();
            foreach (RaycastHit hit in hitInfos )
            {
                // Only colliders tagged FallingObject count; the component is fetched from the
                // parent, so several colliders of one object map to one entry.
                if (hit.collider.CompareTag("FallingObject"))
                {
                    FallingObject fallingObject = hit.collider.GetComponentInParent<FallingObject>();

                    if (!currentfallingObjectsCollided.Contains(fallingObject))
                    {
                        currentfallingObjectsCollided.Add(fallingObject);
                    }

                    // Objects that are already transparent are not set again.
                    if (!_currentTransparentObjects.Contains(fallingObject))
                    {
                        fallingObject.SetTransparent(true);
                    }
                }
            }

            if (_currentTransparentObjects.Count > 0)
            {
                foreach (FallingObject fo in _currentTransparentObjects)
                {
                    // Objects hit last frame but not this one are made opaque again.
                    if (!currentfallingObjectsCollided.Contains(fo))
                    {
                        fo.SetTransparent(false);
                    }
                }
            }
            foreach (FallingObject o in currentfallingObjectsCollided)
            {
                if (!_currentTransparentObjects.Contains(o))
                {
                    _currentTransparentObjects.AddRange(currentfallingObjectsCollided);
                }
            }
            // Prunes the list to objects that report themselves transparent, dropping the ones
            // just restored.
            _currentTransparentObjects.RemoveAll(fo => !fo.IsTransparent);
        }
        else if (_currentTransparentObjects.Count > 0)
        {
            // When the ray hits nothing at all, every tracked object is restored and the list is
            // emptied.
            foreach (FallingObject fo in _currentTransparentObjects)
            {
                fo.SetTransparent(false);
            }
            _currentTransparentObjects.Clear();
        }
    }
}
