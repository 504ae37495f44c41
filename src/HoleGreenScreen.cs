/*
 * At start, swaps the material on the hole's inner pipe meshes for mat. The search starts from the
 * parent Hole, or from the grandparent transform when there is none.
 */
using UnityEngine;

public class HoleGreenScreen : MonoBehaviour
{
    public Material mat;

    private void Start()
    {
        Hole hole = GetComponentInParent<Hole>();
        Transform root = transform.parent.parent;
        if (hole)
        {
            root = hole.transform;
        }
        foreach (Transform child in root.GetComponentsInChildren<Transform>())
        {
            // Names must match exactly. Assigning .material gives each matched renderer its own
            // material instance.
            if (child.name == "PipeInner32FacesFlipped" || child.name == "Inner" || child.name == "InnerThickness")
            {
                child.GetComponentInChildren<MeshRenderer>().material = mat;
            }
        }
    }
}
