/*
 * Tints this object's renderer at start. It uses green when the lobby manager's green-hole flag
 * and changeWithDebug are both on, and the color field otherwise.
 */
using UnityEngine;

public partial class ChangeMaterialColor : MonoBehaviour
{
    public bool changeWithDebug = true;

    private void Start()
    {
        if (HoleLobbyManager.Instance.EnableGreenHole && changeWithDebug)
        {
            SetColor(Color.green);
            return;
        }
        SetColor(color);
    }

    public void SetColor(Color c)
    {
        // A property block overrides _Color for this renderer only, without creating a material
        // instance, so the shared material stays unchanged for other objects. Reading the existing
        // block first keeps any other overridden properties.
        MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
        Renderer rend = GetComponent<Renderer>();
        rend.GetPropertyBlock(materialPropertyBlock);
        materialPropertyBlock.SetColor("_Color", c);
        rend.SetPropertyBlock(materialPropertyBlock);
    }
}
