/*
 * Ring-of-fire skin that also widens a light's range from 7 to 140 as the size ratio rises.
 */
using UnityEngine;

public class HoleSkinRingOfFire : HoleSkin
{
    public Light light;

    public override void SetSize(float sRatio)
    {
        base.SetSize(sRatio);
        if (light)
        {
            light.range = Mathf.Lerp(7f, 140f, sRatio);
        }
    }
}
