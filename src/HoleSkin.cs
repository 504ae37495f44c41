/*
 * Base visual for a hole skin. It plays or stops its particle systems, tints its sprites, rotates
 * its parent transform and grows its parts as the size ratio rises. SetSize maps a ratio from 0 to
 * 1 linearly onto tube height, top offset and tweened scales; Mathf.Lerp clamps the ratio, so
 * values above 1 act as 1. Subclasses extend SetSize after calling the base. SetRotation needs
 * Start to have run, because Start sets the transform it rotates.
 */
using DG.Tweening;
using UnityEngine;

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
        // This overwrites any value set in the inspector, so the parent is always the transform
        // that gets rotated.
        _skinTransform = transform.parent;
    }

    public void StartFX()
    {
        if (_fx.Length != 0)
        {
            for (int i = 0; i < _fx.Length; i++)
            {
                _fx[i].Play();
            }
        }
    }

    public void StopFX()
    {
        if (_fx.Length != 0)
        {
            for (int i = 0; i < _fx.Length; i++)
            {
                _fx[i].Stop();
            }
        }
    }

    public void SetColor(Color c)
    {
        if (_sprites.Length != 0)
        {
            foreach (SpriteRenderer spriteRenderer in _sprites)
            {
                spriteRenderer.color = c;
            }
        }
    }

    public virtual void SetRotation(Quaternion rot)
    {
        _skinTransform.rotation = rot;
    }

    public virtual void SetSize(float sRatio)
    {
        if (_tubeTransform)
        {
            // Tube height stretches from 1 at ratio 0 to 20 at ratio 1; a ratio of 0.5 gives 10.5.
            _tubeTransform.localScale = new Vector3(1f, Mathf.Lerp(1f, 20f, sRatio), 1f);
        }
        if (_upperTransform)
        {
            _upperTransform.localPosition = Vector3.Lerp(new Vector3(0f, 0.2f, 0f), new Vector3(0f, 2.6f, 0f), sRatio);
        }
        if (_particlesTransform.Length != 0)
        {
            float particleScale = Mathf.Lerp(1f, 20f, sRatio);
            foreach (Transform particle in _particlesTransform)
            {
                // Killing running tweens first keeps an earlier size change from fighting the new
                // one when SetSize is called again within 0.2 seconds.
                particle.DOKill();
                particle.DOScale(new Vector3(particleScale, particleScale, particleScale), 0.2f).SetEase(Ease.OutBack);
            }
        }
        if (_transformsToScale.Length == 0)
        {
            // Returning here skips only this last block; the tube, top and particle steps have
            // already run.
            return;
        }
        // Y scale runs from 2 to 40, which is twice the particle scale at every ratio (2 + 38t = 2
        // × (1 + 19t)).
        float yScale = Mathf.Lerp(2f, 40f, sRatio);
        foreach (Transform part in _transformsToScale)
        {
            part.DOKill();
            part.DOScale(new Vector3(1f, yScale, 1f), 0.2f).SetEase(Ease.OutBack);
        }
    }
}
