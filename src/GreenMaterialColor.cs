/*
 * Deactivates its GameObject on Awake unless the lobby manager's green-hole flag is on.
 */
using UnityEngine;

public class GreenMaterialColor : MonoBehaviour
{
    private void Awake()
    {
        if (!HoleLobbyManager.Instance.EnableGreenHole)
        {
            gameObject.SetActive(false);
        }
    }
}
