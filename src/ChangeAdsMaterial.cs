/*
 * On start, sets one material of this object's mesh to a texture picked at random from the list.
 */
using UnityEngine;

public class ChangeAdsMaterial : MonoBehaviour
{
    public int materialIndex;
    public Texture[] adTextures;

    void Start()
    {
        MeshRenderer _mesh = GetComponent<MeshRenderer>();
        _mesh.materials[materialIndex].mainTexture = adTextures[Random.Range(0, adTextures.Length)];
    }
}
