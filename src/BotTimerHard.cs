/*
 * Drives a bot hole every frame between game start and game end: it steers toward a target, and
 * drops that target when it is destroyed, leaves bounds or its timer runs out.
 */
using UnityEngine;

public class BotTimerHard : BotHoleController
{
    private void Update()
    {
        if (!BaseGameManager.Instance.HasGameStarted || BaseGameManager.Instance._hasGameEnded)
        {
            return;
        }
        
        // A dropped target is replaced on a later frame by FindClosestTarget.
        if (targetObject && targetObject.IsDestroyed)
        {
            target = null;
        }

        if (target)
        {
            if(DestroyTargetIfOutOfBounds()) return;
            
            var newPosition = Vector3.MoveTowards(_cachedTransform.position, target.position, Time.deltaTime * _hole.Speed * _sensitivity);
            // Only x and z follow the target, so the bot keeps its own height.
            newPosition.y = _cachedTransform.position.y;

            SetDirection(newPosition - _cachedTransform.position);

            _cachedTransform.position = newPosition;

            // The deadline is set 5 to 10 seconds after selection, so the bot switches targets
            // even if it never reaches one.
            if (changeTargetTimer - Time.time < 0) target = null;
        }
        else
        {
            var randomValue = Random.value;
            
            target = FindClosestTarget();

            if (target != null)
            {
                targetObject = target.GetComponent<FallingObjectBehaviour>(); 
                changeTargetTimer = Time.time + Random.Range(5.0f, 10.0f);
            } 
        }
    }
}
