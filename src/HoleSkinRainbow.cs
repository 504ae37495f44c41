/*
 * At start, colors each renderer from colors and records each renderer's local position, rotation
 * and scale. It then rotates those recorded poses among the renderers every 0.05 seconds, so the
 * colored pieces keep trading places. Colors stay with their renderers; only the transforms move.
 * The loop runs as a MEC coroutine that ends with the GameObject.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public partial class HoleSkinRainbow : MonoBehaviour
{
    public MeshRenderer[] renderers;

    private Transform[] rendTransforms;

    private Quaternion[] localRotations;

    private void Start()
    {
        // All four arrays are sized to renderers.Length so their indices line up. colors must hold
        // at least that many entries, or indexing it throws.
        rendTransforms = new Transform[renderers.Length];
        localPositions = new Vector3[renderers.Length];
        localRotations = new Quaternion[renderers.Length];
        localScales = new Vector3[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            Renderer renderer = renderers[i];
            MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetColor("_Color", colors[i]);
            renderer.SetPropertyBlock(materialPropertyBlock);
            Transform transform = renderer.transform;
            rendTransforms[i] = transform;
            localPositions[i] = transform.localPosition;
            localRotations[i] = transform.localRotation;
            localScales[i] = transform.localScale;
        }
        // CancelWith ties the coroutine to this GameObject so that it stops when the object is
        // destroyed.
        Timing.RunCoroutine(RainbowCoroutine().CancelWith(gameObject));
    }

    private IEnumerator<float> RainbowCoroutine()
    {
        int i = 0;
        while (true)
        {
            for (int j = 0; j < rendTransforms.Length; j++)
            {
                // Renderer j takes the pose recorded for renderer (i + j) mod n. With 3 renderers
                // and i = 1, renderer 2 gets pose 0.
                rendTransforms[j].localPosition = localPositions[(i + j) % localPositions.Length];
                rendTransforms[j].localRotation = localRotations[(i + j) % localRotations.Length];
                rendTransforms[j].localScale = localScales[(i + j) % localScales.Length];
            }
            i++;
            // Wrapping i at n keeps the counter bounded; the modulo above already gives the same
            // poses.
            if (i >= rendTransforms.Length)
            {
                i = 0;
            }
            // Each step shifts every pose by one index, so a full cycle takes n × 0.05 seconds.
            yield return Timing.WaitForSeconds(0.05f);
        }
    }
}
