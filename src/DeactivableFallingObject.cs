/*
 * Falling object that is reactivated instead of destroyed: OnEnable clears its capture state and
 * motion, and disabling only deactivates the GameObject.
 */
using UnityEngine;

public class DeactivableFallingObject : FallingObjectBehaviour
{
	private Rigidbody _rigid;

	protected override void Awake()
	{
		base.Awake();

		_rigid = GetComponent<Rigidbody>();
	}

	private void OnEnable()
	{
		// reset status
		_holeId = -1;
		_isDestroyed = false;

		_rigid.velocity = Vector3.zero;
		_rigid.angularVelocity = Vector3.zero;
	}

	public override void DisableObject()
	{
		// Guard so that ProcessCapture runs once per activation.
		if (_isDestroyed)
			return;

		_isDestroyed = true;

		_gameManager.ProcessCapture(this, _holeId);

		// Called by name, so renaming DestroyObject stops the delayed deactivation.
		Invoke("DestroyObject", 3.0f);
	}

	public override void ForceDisableObject()
	{
		if (_isDestroyed)
			return;

		_isDestroyed = true;

		_gameManager.ProcessCapture(this, _holeId);

		DestroyObject();
	}

	void DestroyObject()
	{
		gameObject.SetActive(false);
	}
}
