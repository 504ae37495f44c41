/*
 * Builds a see-through twin of an object so SetTransparent can swap which renderers are shown.
 * Init must run before SetTransparent, because the renderer lists are created there.
 */
using System.Collections.Generic;
using UnityEngine;

public class FallingObjectTransparency : MonoBehaviour
{
	bool _isTransparent;

	List<Renderer> _opaqueRenderers;
	List<Renderer> _transparentRenderers;
	
	bool _isRaycasted;

	public bool IsRaycasted
	{
		get { return _isRaycasted; }
		set { _isRaycasted = value; }
	}

	public void Init()
	{
		_opaqueRenderers = new List<Renderer>();
		_transparentRenderers = new List<Renderer>();

		// The clone is parented under the original, so it moves with it and is hidden or shown
		// alongside it.
		var instance = Instantiate(transform);
		instance.gameObject.name = string.Format("{0} (Transparent)", transform.name);
		instance.SetParent(transform);

		// destroy things we don't need copies of
		var colliders = instance.GetComponentsInChildren<Collider>();
		foreach (var c in colliders)
			Destroy(c);

		var rigid = instance.GetComponent<Rigidbody>();
		if (rigid)
			Destroy(rigid);

		var fo = instance.GetComponent<FallingObject>();
		if (fo)
			Destroy(fo);
		
		var lods = instance.GetComponentsInChildren<AutomaticLOD>();
		foreach (var lod in lods)
			Destroy(lod);

		var lodEnablers = instance.GetComponentsInChildren<AutomaticLODEnabler>();
		foreach (var le in lodEnablers)
			Destroy(le);

		var fb = instance.GetComponent<FallingObjectBehaviour>();
		if (fb)
			Destroy(fb);

		var ft = instance.GetComponent<FallingObjectTransparency>();
		if (ft)
			Destroy(ft);

		// Parenting keeps the world pose by default; zeroing the local values makes the clone sit
		// exactly on the original.
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = Vector3.one;

		var opauqeRends = GetComponentsInChildren<Renderer>();
		_opaqueRenderers.AddRange(opauqeRends);

		var transparentRends = instance.GetComponentsInChildren<Renderer>();
		_transparentRenderers.AddRange(transparentRends);

		// set all transparent renderes to transparent material, hidden until SetTransparent(true)
		foreach (var transparentRend in transparentRends)
		{
			transparentRend.material = TransparencyManager.Instance.TransparentMaterial;
			transparentRend.enabled = false;
		}
	}

	public void SetTransparent(bool state)
	{
		// _isTransparent starts false, so a first call with false does nothing.
		if (_isTransparent == state)
			return;

		_isTransparent = state;

		foreach (var opaqueRend in _opaqueRenderers)
			opaqueRend.enabled = !state;

		foreach (var transparentRend in _transparentRenderers)
			transparentRend.enabled = state;
	}
}
