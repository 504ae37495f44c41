/*
 * Steers a bot hole each frame toward one goal at a time: a strictly smaller rival hole, a falling
 * object, or, while dead, the furthest object. A goal lasts until changeTargetTimer passes, and
 * then a later frame picks again. agressiveTimer is a cooldown that must expire before a new rival
 * hole can be chosen.
 */
using UnityEngine;

public class BotTimerExtreme : BotHoleController
{
	public Hole targetHole;
	public float agressiveTimer;
	bool runAway;
	bool isOverAgressive = false;

	protected override void Awake()
	{
		base.Awake();

		// Rolled once per bot, so about one bot in five always takes the closest object.
		isOverAgressive = Random.value < 0.2f;
	}

	void Update()
	{
		if (!BaseGameManager.Instance.HasGameStarted || BaseGameManager.Instance._hasGameEnded)
			return;

		// A destroyed object drops the goal so the branches below pick a fresh one.
		if (targetObject && targetObject.IsDestroyed)
			target = null;

		if (_hole.IsDead)
		{
			if (farTarget == null)
			{
				// While dead, the bot re-picks a far object whenever the 5 second deadline passes.
				farTarget = FindFurthestTarget();
				if (farTarget)
					changeTargetTimer = Time.time + 5.0f;
			}

			if (farTarget)
			{
				var p = Vector3.MoveTowards(_cachedTransform.position, farTarget.position, Time.deltaTime * _hole.Speed * _sensitivity);
				// Keeps the hole at its own height so only horizontal motion is applied.
				p.y = _cachedTransform.position.y;

				// The direction is taken before the position is written, because afterwards the
				// difference would be zero.
				SetDirection(p - _cachedTransform.position);

				_cachedTransform.position = p;

				if (changeTargetTimer - Time.time < 0.0f)
				{
					farTarget = null;
				}
			}

			return;
		}

		if (targetHole)
		{
			if (targetHole.IsDead)
			{
				targetHole = null;
				agressiveTimer = Time.time + Random.Range(2.0f, 5.0f);
			}
			else
			{
				// If the rival has grown to equal or larger size, the chase is dropped with a 3 to
				// 10 second cooldown.
				if (targetHole.Size < _hole.Size)
				{
					var p = Vector3.MoveTowards(_cachedTransform.position, targetHole.CurrentPosition, Time.deltaTime * _hole.Speed * _sensitivity);
					p.y = _cachedTransform.position.y;

					SetDirection(p - _cachedTransform.position);

					_cachedTransform.position = p;

					if (changeTargetTimer - Time.time < 0.0f)
					{
						// A timed-out chase of CurrentHole cools down longer. For example, at
						// Time.time 40 a roll of 12 blocks new rivals until 52.
						if (targetHole == BaseGameManager.Instance.CurrentHole)
							agressiveTimer = Time.time + Random.Range(10.0f, 15.0f);
						else
							agressiveTimer = Time.time + Random.Range(3.0f, 5.0f);
						targetHole = null;
					}
				}
				else
				{
					targetHole = null;
					agressiveTimer = Time.time + Random.Range(3.0f, 10.0f);
				}
			}
		}
		else if (target)
		{
			if (DestroyTargetIfOutOfBounds())
				return;

			var p = Vector3.MoveTowards(_cachedTransform.position, target.position, Time.deltaTime * _hole.Speed * _sensitivity);
			p.y = _cachedTransform.position.y;

			SetDirection(p - _cachedTransform.position);

			_cachedTransform.position = p;
			if (changeTargetTimer - Time.time < 0.0f)
			{
				target = null;
				if (runAway)
					runAway = false;
			}

			// Nearby holes send the bot to the furthest object. runAway stays set until that
			// deadline passes, so fleeing is not restarted every frame.
			if (AreHoleAround() && !runAway)
			{
				target = FindFurthestTarget();
				if (target != null)
				{
					targetObject = target.GetComponent<FallingObjectBehaviour>();
					changeTargetTimer = Time.time + Random.Range(2.0f, 5.0f);
					runAway = true;
				}
			}
		}
		else
		{
			if (agressiveTimer - Time.time < 0.0f)
			{
				targetHole = FindClosestHole();				
			}

			if (targetHole != null)
			{
				// For rivals other than CurrentHole, a falling object that is closer by squared
				// distance takes priority.
				if(targetHole != BaseGameManager.Instance.CurrentHole)
				{
					var closestTarget = FindClosestTarget();
					if (closestTarget)
					{
						if((closestTarget.position - _cachedTransform.position).sqrMagnitude < (targetHole.CurrentPosition - _cachedTransform.position).sqrMagnitude)
						{
							// prefer target instead
							targetHole = null;
							targetObject = closestTarget.GetComponent<FallingObjectBehaviour>();
							target = closestTarget;
						}
					}
				}

				changeTargetTimer = Time.time + Random.Range(5.0f, 10.0f);
			}
			else
			{				
				if (isOverAgressive)
				{
					target = FindClosestTarget();
					if (target != null)
					{
						targetObject = target.GetComponent<FallingObjectBehaviour>();
						changeTargetTimer = Time.time + Random.Range(5.0f, 10.0f);
					}
				}
				else
				{
					var r = Random.value;
					// Normal bots take the closest object 70% of the time and the furthest 30%,
					// with a shorter deadline for far trips.
					if (r < 0.7f)
					{
						target = FindClosestTarget();
						if (target != null)
						{
							targetObject = target.GetComponent<FallingObjectBehaviour>();
							changeTargetTimer = Time.time + Random.Range(5.0f, 10.0f);
						}
					}
					else
					{
						target = FindFurthestTarget();
						if (target != null)
						{
							targetObject = target.GetComponent<FallingObjectBehaviour>();
							changeTargetTimer = Time.time + Random.Range(3.0f, 6.0f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the nearest living hole that is strictly smaller and not this bot's own, or null.
	/// </summary>
	Hole FindClosestHole()
	{
		var holes = BaseGameManager.Instance.CurrentHoles;

		Hole closest = null;
		foreach (var hole in holes)
		{
			if (hole == null)
				continue;

			if (hole == _hole)
				continue;

			if (hole.Size >= _hole.Size)
				continue;

			if (hole.IsDead)
				continue;

			if (closest == null || (hole.CurrentPosition - _cachedTransform.position).sqrMagnitude < (closest.CurrentPosition - _cachedTransform.position).sqrMagnitude)
				closest = hole;
		}

		if (closest == null)
			return null;

		return closest;
	}
}
