/*
 * Spins the top and bottom parts around their own y axes at separate speeds, in degrees per second
 * scaled by frame time.
 */
using UnityEngine;

public class SkinBlackHole : MonoBehaviour
{
    public Transform bottom;

    public float bottomSpeed;

    public Transform top;

    public float topSpeed;

    private void Update()
    {
        bottom.Rotate(new Vector3(0f, bottomSpeed * Time.deltaTime, 0f));
        top.Rotate(new Vector3(0f, topSpeed * Time.deltaTime, 0f));
    }
}
