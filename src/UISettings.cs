/*
 * Opens and closes the settings popup: Show activates it and fades the backdrop from clear to a
 * dim black while the panel pops in, and Hide reverses both, deactivating the object when the
 * shrink ends.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UISettings : MonoBehaviour
{
	#region References

	[Serializable]
	public class EditorReferences
	{
		public Image fadeImage;
		public Transform popupTransform;
	}

	[SerializeField]
	public EditorReferences references = new EditorReferences();
	
	#endregion
	
	#region Core methods
	
	public void Show()
	{
		gameObject.SetActive(true);
		references.fadeImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		// 100/255 gives the backdrop about 39% opacity.
		references.fadeImage.DOFade(100.0f/255.0f, 0.3f);
		references.popupTransform.localScale = Vector3.zero;
		references.popupTransform.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack);
	}

	public void Hide()
	{
		references.fadeImage.DOFade(0.0f, 0.3f);
		references.popupTransform.DOScale(Vector3.zero,0.3f).SetEase(Ease.InBack).OnComplete(() =>
		{
			gameObject.SetActive(false);
		});
	}

	#region Callbacks

	public void CALLBACK_BUTTON_CloseSettings()
	{
		Hide();
	}

	#endregion

	#endregion
}
