/*
 * Base behaviour for computer-controlled holes: subclasses pick a FallingObject each frame and
 * slide the hole's transform toward it on a fixed height. Target choice reads GameManager's shared
 * FallingObjects and Holes, skipping objects whose BotSizeRequired is above the hole's Size. Start
 * fills _hole and _cachedTransform, so it must run before a subclass Update uses them. Chase state
 * lives in target, targetObject, farTarget and changeTargetTimer, which subclasses set, read and
 * clear.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BotHole : MonoBehaviour
{
	protected Hole _hole;
	protected Transform _cachedTransform;
	/// <summary>
	/// An absolute Time.time deadline: once Time.time passes it, the current target is dropped and
	/// a new one is picked.
	/// </summary>
	protected float changeTargetTimer = 0;
	protected FallingObject targetObject = null;
	protected Transform target = null;
	protected Transform farTarget = null;
	protected int _rank;

	/// <summary>
	/// Multiplies the hole's Speed to get the largest distance MoveTowards may cover this frame.
	/// </summary>
	protected float _sensitivity = 9f;

	// Start is called before the first frame update
	void Start()
	{
		_hole = GetComponent<Hole>();
		_hole.IsBot = true;
		_rank = _hole.Rank;
		_cachedTransform = transform;
	}

	public void SetDirection(Vector3 dir)
	{
		_hole.SetRotation(dir);
	}

	/// <summary>
	/// Picks a far target only when none is held and keeps heading for it for 5 seconds, then
	/// clears farTarget so the next call picks again; if no object fits, the hole stays put.
	/// </summary>
	protected void GoToFurthestTarget()
	{
		if (farTarget == null)
		{
			farTarget = FindFurthestTarget();
			if (farTarget)
			{
				changeTargetTimer = Time.time + 5f;
			}
		}

		if (farTarget)
		{
			Vector3 move = Vector3.MoveTowards(_cachedTransform.position, farTarget.position, Time.deltaTime * _hole.Speed * _sensitivity);
			// Keeping y fixed holds the hole on its plane, so the direction given to SetDirection
			// is only this frame's horizontal step.
			move.y = _cachedTransform.position.y;
			SetDirection(move - _cachedTransform.position);
			_cachedTransform.position = move;

			if (changeTargetTimer - Time.time < 0)
			{
				farTarget = null;
			}
		}
	}

	/// <summary>
	/// Works in two passes: finds the furthest object that fits, then picks at random among all
	/// objects farther than that distance minus a random margin. Returns null if no object fits the
	/// hole's size.
	/// </summary>
	protected Transform FindFurthestTarget()
	{
		HashSet<FallingObject> falingObjects = GameManager.Instance.FallingObjects;
		FallingObject furthestFallingObject = null;

		foreach (FallingObject fo in falingObjects)
		{
			if (fo == null || fo.BotSizeRequired > _hole.Size)
				continue;

			if (furthestFallingObject == null || (fo.CachedTransform.position - _cachedTransform.position).sqrMagnitude > (furthestFallingObject.CachedTransform.position - _cachedTransform.position).sqrMagnitude)
			{
				furthestFallingObject = fo;
			}
		}

		if (furthestFallingObject == null)
			return null;

		// The distances are squared, so the margin is too: furthest at 1000, margin 300 gives a
		// cutoff of 700, so any fitting object with a squared distance above 700 qualifies.
		float distance = (furthestFallingObject.CachedTransform.position - _cachedTransform.position).sqrMagnitude - Random.Range(150f, 500f);

		List<FallingObject> possibleTargets = new List<FallingObject>();
		foreach (FallingObject fo in falingObjects)
		{
			if (fo == null || fo.BotSizeRequired > _hole.Size)
				continue;

			if ((fo.CachedTransform.position - _cachedTransform.position).sqrMagnitude > distance)
			{
				possibleTargets.Add(fo);
			}
		}

		if (possibleTargets.Count > 0)
			return possibleTargets[Random.Range(0, possibleTargets.Count)].CachedTransform;

		return null;
	}

	/// <summary>
	/// Mirrors FindFurthestTarget: finds the closest fitting object, then picks at random among
	/// those within that squared distance plus a random margin.
	/// </summary>
	protected Transform FindClosestTarget()
	{
		HashSet<FallingObject> falingObjects = GameManager.Instance.FallingObjects;
		FallingObject closestFallingObject = null;

		foreach (FallingObject fo in falingObjects)
		{
			if (fo == null || fo.BotSizeRequired > _hole.Size)
				continue;

			if (closestFallingObject == null || (fo.CachedTransform.position - _cachedTransform.position).sqrMagnitude < (closestFallingObject.CachedTransform.position - _cachedTransform.position).sqrMagnitude)
			{
				closestFallingObject = fo;
			}
		}

		if (closestFallingObject == null)
			return null;

		// The integer overload of Random.Range leaves out its upper bound, so the margin is 200 to
		// 499; closest at 50 plus 300 gives a cutoff of 350.
		float distance = (closestFallingObject.CachedTransform.position - _cachedTransform.position).sqrMagnitude + Random.Range(200, 500);

		List<FallingObject> possibleTargets = new List<FallingObject>();
		foreach (FallingObject fo in falingObjects)
		{
			if (fo == null || fo.BotSizeRequired > _hole.Size)
				continue;

			if ((fo.CachedTransform.position - _cachedTransform.position).sqrMagnitude < distance)
			{
				possibleTargets.Add(fo);
			}
		}

		if (possibleTargets.Count > 0)
			return possibleTargets[Random.Range(0, possibleTargets.Count)].CachedTransform;

		return null;
	}

	/// <summary>
	/// True when another living hole of a different size is within 5 units (25 squared); holes of
	/// equal size never count.
	/// </summary>
	protected bool AreHoleAround()
	{
		List<Hole> holes = GameManager.Instance.Holes;

		foreach (Hole h in holes)
		{
			if (h == null || h == _hole || h.IsDead || h.Size == _hole.Size)
				continue;

			if ((h.transform.position - transform.position).sqrMagnitude < 25f)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Expects target and targetObject to name the same object; a y below -300 means it fell away,
	/// so it is destroyed and target cleared, and the caller skips moving this frame.
	/// </summary>
	public bool DestroyTargetIfOutOfBounds()
	{
		if (target.position.y < -300)
		{
			targetObject.DestroyObject();
			target = null;
			return true;
		}

		return false;
	}
}
