/*
 * Turns the sea's material green and stops it receiving shadows when green sea is enabled or
 * ground is disabled. Without ground it is also moved to its parent's origin.
 */
using UnityEngine;

public class Sea : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(HoleLobbyManager.Instance.EnableGreenSea || !HoleLobbyManager.Instance.EnableGround)
        {
            MeshRenderer rend = GetComponent<MeshRenderer>();
            rend.material.SetColor("_Color", Color.green);
            rend.receiveShadows = false;
            if (!HoleLobbyManager.Instance.EnableGround)
            {
                transform.localPosition = Vector3.zero;
            }
        }
    }
}
