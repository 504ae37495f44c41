/*
 * The easiest bot: while the game runs it chases one object until its deadline, then picks the
 * closest or the furthest with equal odds. A dead hole only wanders through GoToFurthestTarget.
 * When another hole of a different size comes near, it flees once toward a far object until that
 * deadline passes.
 */
using DG.Tweening;
using UnityEngine;

public class EasyBotHole : BotHole
{
	private bool runAway = false;

	// Update is called once per frame
	void Update()
	{
		if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded)
			return;

		if (_hole.IsDead)
		{
			GoToFurthestTarget();
			return;
		}

		if (targetObject && targetObject.IsDestroyed)
		{
			target = null;
		}

		if (target)
		{
			if (DestroyTargetIfOutOfBounds())
				return;

			Vector3 move = Vector3.MoveTowards(_cachedTransform.position, target.position, Time.deltaTime * _hole.Speed * _sensitivity);
			move.y = _cachedTransform.position.y;
			SetDirection(move - transform.position);
			_cachedTransform.position = move;

			if (changeTargetTimer - Time.time < 0)
			{
				target = null;
				if (runAway)
				{
					runAway = false;
				}
			}

			// runAway blocks a second flee until the flee deadline ends and clears it.
			if (AreHoleAround() && !runAway)
			{
				target = FindFurthestTarget();
				if (target != null)
				{
					changeTargetTimer = Time.time + Random.Range(5f, 10f);
					runAway = true;
				}
			}
		}
		else
		{
			// Far picks get a longer deadline (10 to 15 s) than close picks (5 to 10 s), leaving
			// time to travel.
			float rnd = Random.value;

			if (rnd < 0.5f)
			{
				target = FindClosestTarget();
				if (target != null)
				{
					targetObject = target.GetComponent<FallingObject>();
					changeTargetTimer = Time.time + Random.Range(5f, 10f);
				}
			}
			else
			{
				target = FindFurthestTarget();
				if (target != null)
				{
					targetObject = target.GetComponent<FallingObject>();
					changeTargetTimer = Time.time + Random.Range(10f, 15f);
				}
			}
		}
	}
}
