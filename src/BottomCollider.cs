using UnityEngine;

public class BottomCollider : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        if (col.collider.CompareTag("FallingObject"))
        {
            FallingObject fallingObject = col.collider.GetComponent<FallingObject>();
            if (fallingObject)
            {
                // The IsDestroyed check keeps a second collision in the same fall from destroying
                // the object twice.
                if(!fallingObject.IsDestroyed)
                    fallingObject.DestroyObject();
            }
        }
    }
}
