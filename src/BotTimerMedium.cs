/*
 * Moves a bot hole toward falling objects. It keeps each one until its 5 to 10 second deadline
 * passes, flees to the furthest object when holes are near, and hands control to
 * GoToFurthestTarget while dead.
 */
using UnityEngine;

public class BotTimerMedium : BotHoleController
{
	bool runAway; 
	bool isOverAgressive = false;

	protected override void Awake()
	{
		base.Awake();
		// About 30% of bots always choose the closest object.
		isOverAgressive = Random.value < 0.3f;
	}	

	void Update()
	{
		if(	!BaseGameManager.Instance.HasGameStarted ||
			BaseGameManager.Instance._hasGameEnded)
			return;

		if (_hole.IsDead)
		{
			GoToFurthestTarget();
			return;
		}

		if(targetObject && targetObject.IsDestroyed)
			target = null;

		if (target)
		{
			if(DestroyTargetIfOutOfBounds())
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
			if (isOverAgressive)
			{
				target = FindClosestTarget();
			}
			else
			{
				var r = Random.value;
				// Other bots pick the closest or the furthest object with equal odds.
				if (r < 0.5f)
				{
					target = FindClosestTarget();
				}
				else
				{
					target = FindFurthestTarget();
				}
			}

			if (target != null)
			{
				targetObject = target.GetComponent<FallingObjectBehaviour>();
				changeTargetTimer = Time.time + Random.Range(5.0f, 10.0f);
			}
		}		
	}
}
