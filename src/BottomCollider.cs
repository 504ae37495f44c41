/*
 * Disables any object tagged "FallingObject" that touches this collider through its
 * FallingObjectBehaviour, unless that object already reports itself destroyed.
 */
using UnityEngine;

public class BottomCollider : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (col.collider.CompareTag("FallingObject"))
        {
            FallingObjectBehaviour fallingObject = col.collider.GetComponent<FallingObjectBehaviour>();
            if (fallingObject)
            {
                if(!fallingObject.IsDestroyed)
                    fallingObject.ForceDisableObject();
            }
        }
    }
}
