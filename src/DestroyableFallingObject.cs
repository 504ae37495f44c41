/*
 * Removes a captured falling object: both disable paths use _isDestroyed to report the capture at
 * most once, then destroy the GameObject after three seconds or at once.
 */
using UnityEngine;

public class DestroyableFallingObject : FallingObjectBehaviour
{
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
        Destroy(gameObject);
    }
   
}
