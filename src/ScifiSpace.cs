/*
 * Once a current hole exists, this particle system simulates in that hole's transform space, and
 * the component then disables itself to stop polling.
 */
using UnityEngine;

public class ScifiSpace : MonoBehaviour
{

    private ParticleSystem ps;

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (ps.main.customSimulationSpace == null)
        {
            if (BaseGameManager.Instance.CurrentHole != null)
            {
                ParticleSystem.MainModule main = ps.main;
                main.customSimulationSpace = BaseGameManager.Instance.CurrentHole.transform;
                enabled = false;
            }
        }
    }

}
