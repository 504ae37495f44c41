/*
 * The hardest bot also hunts smaller living holes. Update checks in order: wandering while dead, a
 * hunted hole, a chased object, then choosing a new goal. agressiveTimer is a cooldown deadline
 * after each hunt ends; FindClosestHole is not tried again before it. Awake makes about one bot in
 * five over-aggressive, so it always goes for the closest object.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HardBotHole : BotHole
{
	public Hole targetHole = null;
	/// <summary>
	/// Starts at 0, so the first free frame after the game starts may already look for a hole to
	/// hunt.
	/// </summary>
	public float agressiveTimer = 0;

	private bool runAway = false;
	private bool isOverAgressive = false;

	private void Awake()
	{
		isOverAgressive = Random.value < 0.2f;
	}

	// Update is called once per frame
	void Update()
    {
        if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded)
            return;

        if (targetObject && targetObject.IsDestroyed)
        {
            target = null;
        }

        if (_hole.IsDead)
        {
			// Same wandering as GoToFurthestTarget, done inline.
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
				move.y = _cachedTransform.position.y;
				SetDirection(move - transform.position);
				_cachedTransform.position = move;

				if (changeTargetTimer - Time.time < 0)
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
                agressiveTimer = Time.time + Random.Range(2f, 5f);
            }
            else if (targetHole.Size < _hole.Size)
            {
                // The chase continues only while the hunted hole stays smaller; once it reaches
                // equal or larger size, the else below gives up with a 3 to 10 s cooldown.
                Vector3 move = Vector3.MoveTowards(_cachedTransform.position, targetHole.references.holeTransform.position, Time.deltaTime * _hole.Speed * _sensitivity);
                move.y = _cachedTransform.position.y;
                SetDirection(move - transform.position);
                _cachedTransform.position = move;

                if (changeTargetTimer - Time.time < 0)
                {
                    // changeTargetTimer was set when the hunt began. When it runs out, hunting
                    // CurrentHole gives a longer cooldown (10 to 15 s) than hunting another bot (3
                    // to 5 s).
                    if (targetHole == GameManager.Instance.CurrentHole)
                    {
                        agressiveTimer = Time.time + Random.Range(10f, 15f);
                    }
                    else
                    {
                        agressiveTimer = Time.time + Random.Range(3f, 5f);
                    }
                    targetHole = null;
                }
            }
            else
            {
                targetHole = null;
                agressiveTimer = Time.time + Random.Range(3f, 10f);
            }
        }
        else if (target)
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
                    changeTargetTimer = Time.time + Random.Range(2f, 5f);
                    runAway = true;
                }
            }
        }
        else
        {
            // Only searches once the cooldown has passed; otherwise targetHole stays null and the
            // object branch below runs.
            if (agressiveTimer - Time.time < 0)
            {
                targetHole = FindClosestHole();
            }

            if (targetHole != null)
            {
                // Against another bot, nearer food wins: food at squared distance 40 against a
                // hole at 90 clears targetHole and chases the food. CurrentHole is pursued
                // whatever food is near.
                if (targetHole != GameManager.Instance.CurrentHole)
                {
                    Transform closestTarget = FindClosestTarget();
                    if (closestTarget)
                    {
                        if ((closestTarget.position - _cachedTransform.position).sqrMagnitude < (targetHole.references.holeTransform.position - _cachedTransform.position).sqrMagnitude)
                        {
                            targetHole = null;
                            targetObject = closestTarget.GetComponent<FallingObject>();
                            target = closestTarget;
                        }
                    }
                }

                // This serves as the hunt deadline, or as the chase deadline when food was chosen
                // above.
                changeTargetTimer = Time.time + Random.Range(5f, 10f);
            }
            else
            {
                if (isOverAgressive)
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
                    float rnd = Random.value;

                    // Without a hole to hunt, the normal bot goes for close food 70% of the time;
                    // far picks get a shorter 3 to 6 s window.
                    if (rnd < 0.7f)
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
                            changeTargetTimer = Time.time + Random.Range(3f, 6f);
                        }
                    }
                }
            }
        }
	}

	/// <summary>
	/// Returns the nearest living hole that is strictly smaller than this one, measured at
	/// references.holeTransform, or null if there is none.
	/// </summary>
	private Hole FindClosestHole()
	{
		List<Hole> holes = GameManager.Instance.Holes;
		Hole closestHole = null;

		foreach (Hole h in holes)
		{
			if (h == null || h == _hole || h.Size >= _hole.Size || h.IsDead)
				continue;

			if (closestHole == null || (h.references.holeTransform.position - _cachedTransform.position).sqrMagnitude < (closestHole.references.holeTransform.position - _cachedTransform.position).sqrMagnitude)
			{
				closestHole = h;
			}
		}

		if (closestHole == null)
			return null;

		return closestHole;
	}
}
