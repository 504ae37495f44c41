/*
 * Switches tagged objects between two layers as they enter and leave a hole's trigger and raises
 * their falling state. An object counts only while its SizeRequired is no larger than the size set
 * by SetMinimumSize, which is 0 until called.
 */
using UnityEngine;

public class HoleTrigger : MonoBehaviour {

    int _layerOnEnter;
    int _layerOnExit;

    int _currentSize;

    [SerializeField] 
    public EditorReferences references = new EditorReferences();

    private void Awake()
    {
        // NameToLayer returns -1 for unknown names, which then matches no object's layer.
        _layerOnEnter = UnityEngine.LayerMask.NameToLayer(references.layerOnEnter);
        _layerOnExit = UnityEngine.LayerMask.NameToLayer(references.layerOnExit);
    }

    public void SetMinimumSize(int size)
    {
        _currentSize = size;
    }

    public void SetLayerOnEnter(string layerName)
    {
        _layerOnEnter = UnityEngine.LayerMask.NameToLayer(layerName);
    }

    void OnTriggerEnter(Collider other)
    {        
        // The layer test skips objects already switched, so the event is raised once per entry.
        if (other.gameObject.CompareTag(references.targetTag) && other.gameObject.layer == _layerOnExit)
        {
            var fallingObject = other.GetComponentInParent<FallingObject>();
            if (fallingObject && fallingObject.SizeRequired <= _currentSize)
            {
                fallingObject.RaiseFallingStateChanged(true);
                other.gameObject.layer = _layerOnEnter;
            }
        }        
    }

    /// <summary>
    /// Also catches objects that were too big on entry but qualify after the size is raised.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag(references.targetTag) && other.gameObject.layer == _layerOnExit)
        {
            var fallingObject = other.GetComponentInParent<FallingObject>();
            if (fallingObject && fallingObject.SizeRequired <= _currentSize)
            {
                fallingObject.RaiseFallingStateChanged(true);
                other.gameObject.layer = _layerOnEnter;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(references.targetTag))
        {
            var fallingObject = other.GetComponentInParent<FallingObject>();
            if (fallingObject)
            {
                fallingObject.RaiseFallingStateChanged(false);
            }

            // The layer is restored on exit even when no FallingObject is found.
            other.gameObject.layer = _layerOnExit;
        }
    }

    [System.Serializable]
    public class EditorReferences
    {        
        public string targetTag = "FallingObject";
        public string layerOnEnter = "InHole1";
        public string layerOnExit = "OnGround";
    }
}
