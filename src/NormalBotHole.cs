/*
 * A mid-level bot with the same chase-and-flee cycle as the easy one. Awake makes about three bots
 * in ten always pick the closest object, while the rest pick the closest or the furthest with
 * equal odds. Its flee deadline is shorter (2 to 5 s), and the flee target is stored in
 * targetObject, so destroying it ends the flight.
 */
using DG.Tweening;
using UnityEngine;

public class NormalBotHole : BotHole
{
	private bool runAway = false;
	private bool isOverAgressive = false;

	private void Awake()
	{
		isOverAgressive = Random.value < 0.3f;
	}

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

			if (AreHoleAround() && !runAway)
			{
				target = FindFurthestTarget();
				if (target != null)
				{
					// Storing the flee target lets the IsDestroyed check at the top of Update drop
					// it.
					targetObject = target.GetComponent<FallingObject>();
					changeTargetTimer = Time.time + Random.Range(2f, 5f);
					runAway = true;
				}
			}
		}
		else
		{
			if (isOverAgressive)
			{
				target = FindClosestTarget();
			}
			else
			{
				float rnd = Random.value;

				if (rnd < 0.5f)
				{
					target = FindClosestTarget();
				}
				else
				{
					target = FindFurthestTarget();
				}
			}

			// One place sets targetObject and a 5 to 10 s deadline for every way of picking; a
			// null pick leaves the bot idle until the next frame retries.
			if (target != null)
			{
				targetObject = target.GetComponent<FallingObject>();
				changeTargetTimer = Time.time + Random.Range(5f, 10f);
			}
		}
	}
}
