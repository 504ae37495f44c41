/*
 * Easy timer-mode bot that flips a coin between a near and a far falling object each time it needs
 * a target. While chasing, a nearby hole of different size makes it switch to a far object.
 * runAway blocks a second switch until that chase's timer runs out. A dead hole keeps wandering
 * through GoToFurthestTarget.
 */
using UnityEngine;

public class BotTimerEasy : BotHoleController
{
    private bool runAway;

    private void Update()
    {
        if (!BaseGameManager.Instance.HasGameStarted || BaseGameManager.Instance._hasGameEnded)
            return;

        if (_hole.IsDead)
        {
            GoToFurthestTarget();
            return;
        }

        if (targetObject && targetObject.IsDestroyed)
            target = null;

        if(target)
        {
            if (DestroyTargetIfOutOfBounds())
                return;

            Vector3 nextPos = Vector3.MoveTowards(_cachedTransform.position,
                target.position, Time.deltaTime * _hole.Speed * _sensitivity);

            nextPos.y = _cachedTransform.position.y;
            SetDirection((nextPos - _cachedTransform.position));
            _cachedTransform.position = nextPos;

            // Expiry clears runAway, so the bot can flee again on its next chase.
            if (changeTargetTimer - Time.time < 0)
            {
                target = null;
                if (runAway)
                    runAway = false;
            }

            // Runs in the same frame as an expiry, so a bot that just dropped its target may flee
            // at once instead of re-rolling.
            if(AreHoleAround() && !runAway)
            {
                target = FindFurthestTarget();
                if (target != null)
                {
                    targetObject = target.GetComponent<FallingObjectBehaviour>();
                    changeTargetTimer = Time.time + Random.Range(5f, 10f);
                    runAway = true;
                }
            }
        }
        else
        {
            float random = Random.value;
            if(random < 0.5f)
            {
                target = FindClosestTarget();
                if (target != null)
                {
                    targetObject = target.GetComponent<FallingObjectBehaviour>();
                    changeTargetTimer = Time.time + Random.Range(5f,10f);
                }
            }
            else
            {
                target = FindFurthestTarget();
                if (target != null)
                {
                    targetObject = target.GetComponent<FallingObjectBehaviour>();
                    changeTargetTimer = Time.time + Random.Range(10f,15f);
                }
            }    
        }
    }
}
