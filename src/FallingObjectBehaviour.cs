/*
 * Base for falling objects. Triggers record which hole's pipe an object entered, and leaving a
 * PipeDestroy trigger hands it to the subclass's DisableObject.
 */
using UnityEngine;

public abstract class FallingObjectBehaviour : MonoBehaviour
{
	protected BaseGameManager _gameManager;
	protected FallingObject _fallingObject;
	protected Transform _cachedTransform;
	protected bool _isDestroyed;
	/// <summary>
	/// -1 means no hole has been recorded yet.
	/// </summary>
	protected int _holeId = -1;

	public FallingObject FallingObject
	{
		get	{ return _fallingObject; }
	}

	public bool IsDestroyed
	{
		get { return _isDestroyed; }
	}

	protected virtual void Awake()
	{
		_cachedTransform = transform;
		_fallingObject = GetComponent<FallingObject>();
	}

	public abstract void ForceDisableObject();

	public abstract void DisableObject();

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("PipeBottom"))
		{
			var hole = other.GetComponentInParent<Hole>();
			_holeId = hole.PlayerId;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("PipeDestroy"))
		{
			DisableObject();
		}
	}

	public void SetGameManager(BaseGameManager manager)
	{
		_gameManager = manager;
	}

	public void SetFallingObject(FallingObject fo)
	{
		_fallingObject = fo;
	}

	public bool IsValidTarget(int level)
	{
		if (_isDestroyed)
			return false;

		// Objects needing size 4 or less are not valid targets above height 2.5. For example,
		// required 3 at y 3.0 returns false, and required 6 at level 5 also returns false.
		if (_fallingObject.BotSizeRequired <= 4)
		{
			if (_cachedTransform.position.y > 2.5f)
				return false;
		}

		return _fallingObject.BotSizeRequired <= level;
	}

	public Transform GetTargetTransform()
	{
		return _cachedTransform;
	}
}
