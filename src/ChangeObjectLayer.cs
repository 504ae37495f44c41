/*
 * A trigger zone that moves colliders tagged TargetTag to LayerOnEnter when their parent
 * FallingObject has a SizeRequired no larger than CurrentSize, and back to LayerOnExit when they
 * leave. Each switch also raises the object's falling-state change.
 */
using UnityEngine;

public class ChangeObjectLayer : MonoBehaviour
{
    public int CurrentSize; 
    public int LayerOnEnter;
    public int LayerOnExit;
    public string TargetTag = "Player";

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(TargetTag))
        {
            FallingObject fo = other.GetComponentInParent<FallingObject>();
            if (fo && fo.SizeRequired <= CurrentSize)
            {
                fo.RaiseFallingStateChanged(true);
                other.gameObject.layer = LayerOnEnter;
            }
        }
    }

    /// <summary>
    /// Repeats the enter check so that an object too big on entry is switched once CurrentSize
    /// grows; checking the layer first stops the event from firing again on every physics step.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag(TargetTag))
        {
            FallingObject fo = other.GetComponentInParent<FallingObject>();
            if (other.gameObject.layer != LayerOnEnter && fo && fo.SizeRequired <= CurrentSize)
            {
                fo.RaiseFallingStateChanged(true);
                other.gameObject.layer = LayerOnEnter;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(TargetTag))
        {
            FallingObject fo = other.GetComponentInParent<FallingObject>();
            if (fo)
            {
                fo.RaiseFallingStateChanged(false);
            }
            // The layer is reset on exit even when no FallingObject parent is found.
            other.gameObject.layer = LayerOnExit;
        }
    }
}
