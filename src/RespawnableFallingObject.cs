/*
 * Reports a captured falling object at most once, then brings it back, resetting it to the pose
 * and position it had at Start.
 */
using UnityEngine;

public class RespawnableFallingObject : FallingObjectBehaviour
{
    public const float DELAY_TO_RESPAWN = 30.0f;
    private Vector3 _savedPosition;
    private Quaternion _savedRotation;

    private void Start()
    {
        _savedPosition = transform.position;
        _savedRotation = transform.rotation;
    }

    public override void DisableObject()
    {
        if (_isDestroyed) return;
        
        _isDestroyed = true;
        _gameManager.ProcessCapture(this, _holeId);
        Invoke(nameof(DestroyObject), 3.0f);
    }

    public override void ForceDisableObject()
    {
        if (_isDestroyed) return;
        
        _isDestroyed = true;
        _gameManager.ProcessCapture(this, _holeId);
        
        DestroyObject();
    }

    private void DestroyObject()
    {
        // The object is not removed here; Respawn runs 30 seconds later, so a normal capture comes
        // back after 33 seconds and a forced one after 30.
        Invoke(nameof(Respawn), DELAY_TO_RESPAWN);
    }

    private void Respawn()
    {
        // Clearing the flag lets the object be captured and reported again.
        _isDestroyed = false;

        // Restores the world pose saved at Start.
        _cachedTransform.position = _savedPosition;
        _cachedTransform.rotation = _savedRotation;

        var rb = GetComponentInChildren<Rigidbody>();

        // Velocities are zeroed so the object does not keep moving with the motion it had when it
        // was captured.
        if (rb)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }
}
