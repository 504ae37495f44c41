/*
 * Shows a skin preview on the home screen. It swaps skin instances under `skinContainer`, pops the
 * whole object in or out with a 0.2 s scale tween, and starts or stops the skin's effects.
 */
using DG.Tweening;
using UnityEngine;

public class HomeHole : MonoBehaviour
{
    public Transform skinContainer = default;

    private HoleSkin _currentSkin = null;
    private SkinParameters _currentSkinParameters = default;
    private Tween _displayTween = default;

    public void SetSkin(SkinParameters skin)
    {
        // Only one skin instance is kept. The old one is destroyed before the new one is made.
        if (_currentSkin != null)
            Destroy(_currentSkin.gameObject);

        _currentSkinParameters = skin;
        _currentSkin = Instantiate(skin.skinPrefab, skinContainer);
        
        _currentSkin.SetSize(.15f);
        _currentSkin.transform.localRotation = Quaternion.Euler(skin.startRotation);
    }

    public void DisplayWithAnimation(bool state)
    {
        // Kills any running tween so two scale tweens don't fight over the same transform.
        if (_displayTween !=  null)
            _displayTween.Kill();

        if (state)
        {
            transform.localScale = Vector3.zero;
            _displayTween = transform.DOScale(1f, .2f);
        }
        else
        {
            transform.localScale = Vector3.one;
            // Hiding flattens the object to zero width and depth but keeps full height.
            _displayTween = transform.DOScale(new Vector3(0f, 1f, 0f), .2f);
        }
    }

    public void PlaySkinFX()
    {
        // The Unity boolean check also skips a skin that has been destroyed.
        if (_currentSkin)
            _currentSkin.StartFX();
    }

    public void StopSkinFX()
    {
        if (_currentSkin)
            _currentSkin.StopFX();
    }
}
