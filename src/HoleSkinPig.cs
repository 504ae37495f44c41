/*
 * Pig skin that, after the base sizing, moves the nose along local z from -0.2 to -7 as the ratio
 * grows.
 */
using UnityEngine;

public class HoleSkinPig : HoleSkin
{
    public Transform noseTransform;

    public override void SetSize(float sRatio)
    {
        base.SetSize(sRatio);
        if (noseTransform)
        {
            noseTransform.localPosition = Vector3.Lerp(new Vector3(0f, 0f, -0.2f), new Vector3(0f, 0f, -7f), sRatio);
        }
    }
}
