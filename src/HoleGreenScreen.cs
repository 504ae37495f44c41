using UnityEngine;

public class HoleGreenScreen : MonoBehaviour
{
    public Material mat;

    private void Start()
    {
        Hole componentInParent = GetComponentInParent<Hole>();
        // With no Hole above, the search starts two levels up instead.
        Transform transform = base.transform.parent.parent;
        if ((bool)componentInParent)
        {
            transform = componentInParent.transform;
        }
        Transform[] componentsInChildren = transform.GetComponentsInChildren<Transform>();
        foreach (Transform transform2 in componentsInChildren)
        {
            // Only meshes with these exact names get the material; renamed meshes are skipped.
            if (transform2.name == "PipeInner32FacesFlipped" || transform2.name == "Inner" || transform2.name == "InnerThickness")
            {
                // Assigning .material creates a per-renderer material instance.
                transform2.GetComponentInChildren<MeshRenderer>().material = mat;
            }
        }
    }
}
