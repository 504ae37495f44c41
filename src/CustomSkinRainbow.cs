/*
 * Colours each renderer with its matching entry in `colors`, so `colors` must be at least as long
 * as `renderers`. It then cycles the renderers through their starting local positions every 0.05
 * s, so the colours seem to travel.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class CustomSkinRainbow : MonoBehaviour
{
    public MeshRenderer[] renderers = null;
    public Color[] colors = null;

    Transform[] rendTransforms = null;
    Vector3[] localPositions = null;

    private void Start()
    {
        rendTransforms = new Transform[renderers.Length];
        localPositions = new Vector3[renderers.Length];
        
        for (int i = 0; i < renderers.Length; i++)
        {
            var rend = renderers[i];
            // A property block changes the colour without creating a new material per renderer.
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            rend.GetPropertyBlock(block);
            block.SetColor("_Color", colors[i]);
            rend.SetPropertyBlock(block);

            var trans = rend.transform;
            rendTransforms[i] = trans;
            localPositions[i] = trans.localPosition;
        }

        // CancelWith stops the endless loop when this GameObject is destroyed.
        Timing.RunCoroutine(RainbowCoroutine().CancelWith(gameObject), Segment.Update);
    }

    IEnumerator<float> RainbowCoroutine()
    {
        int index = 0;

        while (true)
        {
            for (int i = 0; i < rendTransforms.Length; i++)
            {
                // Each renderer takes the saved position `index` slots ahead. With 3 renderers and
                // index 1, renderer 0 moves to position 1, renderer 1 to position 2 and renderer 2
                // to position 0.
                rendTransforms[i].localPosition = localPositions[(index + i) % localPositions.Length];
            }

            index++;
            if (index >= rendTransforms.Length)
            {
                index = 0;
            }
            
            yield return Timing.WaitForSeconds(0.05f);
        }
    }
}
