/*
 * At Start, spawns one randomly picked prefab as a child that sits exactly at this transform's
 * position and rotation.
 */
using UnityEngine;

public class RandomFallingObjectEnabler : MonoBehaviour
{
    public FallingObject[] prefabs;
    private void Start()
    {
        var instantiatedObject = Instantiate(prefabs[Random.Range(0, prefabs.Length)], transform);
        instantiatedObject.transform.localPosition = Vector3.zero;
        instantiatedObject.transform.localRotation = Quaternion.identity;
    }
}
