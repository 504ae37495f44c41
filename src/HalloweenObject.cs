/*
 * Marks the FallingObject among its children as unable to respawn when it starts.
 */
using UnityEngine;

public class HalloweenObject : MonoBehaviour
{
    void Start()
    {
        FallingObject fallingObject = GetComponentInChildren<FallingObject>();
        fallingObject.CanRespawn = false;
    }
}
