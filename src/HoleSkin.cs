using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base skin that scales parts with hole size; subclasses extend SetSize.
/// </summary>
public class HoleSkin : MonoBehaviour
{
    public Transform _skinTransform;

    public Transform _tubeTransform;

    public Transform _upperTransform;

    public Transform[] _particlesTransform;

    public Transform[] _transformsToScale;

    public ParticleSystem[] _fx;

    public SpriteRenderer[] _sprites;

    private void Start()
    {
        // Rotation is applied to the parent, overwriting any value set in the inspector.
        _skinTransform = base.transform.parent;
    }

    public void StartFX()
    {
        if (_fx.Length != 0)
        {
            ParticleSystem[] fx = _fx;
            for (int i = 0; i < fx.Length; i++)
            {
                fx[i].Play();
            }
        }
    }

    public void StopFX()
    {
        if (_fx.Length != 0)
        {
            ParticleSystem[] fx = _fx;
            for (int i = 0; i < fx.Length; i++)
            {
                fx[i].Stop();
            }
        }
    }

    public void SetColor(Color c)
    {
        if (_sprites.Length != 0)
        {
            SpriteRenderer[] sprites = _sprites;
            foreach (SpriteRenderer spriteRenderer in sprites)
            {
                spriteRenderer.color = c;
            }
        }
    }

    public virtual void SetRotation(Quaternion rot)
    {
        _skinTransform.rotation = rot;
    }

    /// <summary>
    /// sRatio goes from 0 at smallest to 1 at largest; Lerp clamps values outside that range.
    /// </summary>
    public virtual void SetSize(float sRatio)
    {
        if ((bool)_tubeTransform)
        {
            // Tube height grows from 1 to 20 times; at sRatio 0.5 it is 10.5.
            _tubeTransform.localScale = new Vector3(1f, Mathf.Lerp(1f, 20f, sRatio), 1f);
        }
        if ((bool)_upperTransform)
        {
            _upperTransform.localPosition = Vector3.Lerp(new Vector3(0f, 0.2f, 0f), new Vector3(0f, 2.6f, 0f), sRatio);
        }
        if (_particlesTransform.Length != 0)
        {
            float num = Mathf.Lerp(1f, 20f, sRatio);
            Transform[] particlesTransform = _particlesTransform;
            foreach (Transform obj in particlesTransform)
            {
                // Killing running tweens stops repeated size changes from stacking.
                obj.DOKill();
                // The 0.2 second OutBack tween overshoots briefly before settling.
                obj.DOScale(new Vector3(num, num, num), 0.2f).SetEase(Ease.OutBack);
            }
        }
        if (_transformsToScale.Length == 0)
        {
            return;
        }
        // These parts stretch on Y only, from 2 to 40; at sRatio 0.25 that is 11.5.
        float num2 = Mathf.Lerp(2f, 40f, sRatio);
        Transform[] transformsToScale = _transformsToScale;
        foreach (Transform obj2 in transformsToScale)
        {
            obj2.DOKill();
            obj2.DOScale(new Vector3(1f, num2, 1f), 0.2f).SetEase(Ease.OutBack);
        }
    }
}
