/*
 * Steers this object across the ground toward falling objects that are far from it. It picks a new
 * target when the chosen one is destroyed or after a random 5 to 10 seconds. Update moves it
 * toward the target at 1.5 units per second and turns it to face the way it moves. With no target,
 * FindFurthestTarget picks a new one, and its FallingObject is kept so that its destruction can be
 * detected. Nothing runs before the game starts or after it ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class HalloweenGhost : MonoBehaviour
{
    protected Transform _cachedTransform;

    protected float changeTargetTimer;

    protected float _sensitivity = 9;

    protected FallingObject targetObject;
    protected Transform target;
    protected Transform farTarget;

    protected int _rank;

    void Update()
    {
        if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded)
            return;

        // Clearing the target here sends this same frame into the else branch, so a replacement is
        // picked at once.
        if (targetObject && targetObject.IsDestroyed)
        {
            target = null;
        }
        if (target)
        {
            Vector3 newPos = Vector3.MoveTowards(_cachedTransform.position, target.position, Time.deltaTime * 1.5f);
            // Holding y fixed keeps the movement horizontal, so the target's height is ignored.
            newPos.y = _cachedTransform.position.y;

            SetRotation(newPos - _cachedTransform.position);
            _cachedTransform.position = newPos;

            // changeTargetTimer is an absolute time. A target chosen at 20s with a roll of 7 is
            // dropped once Time.time passes 27.
            if (changeTargetTimer - Time.time < 0)
            {
                target = null;
            }
        }
        else
        {
            float rand = Random.value;
            target = FindFurthestTarget();
            if (target != null)
            {
                targetObject = target.GetComponent<FallingObject>();
                changeTargetTimer = Time.time + Random.Range(5f, 10f);
            }
        }
    }

    public void SetRotation(Vector3 dir)
    {
        Quaternion rotation = Quaternion.Euler(new Vector3(0, Maths.Vector2ToAngle(new Vector2(-dir.x, dir.z)), 0));
        _cachedTransform.rotation = rotation;
    }

    protected Transform FindFurthestTarget()
    {
        var items = GameManager.Instance.FallingObjects;

        FallingObject furthestItem = null;

        foreach(var item in items)
        {
            if (item == null)
                continue;

            if (furthestItem == null)
            {
                furthestItem = item;
                continue;
            }

            if((item.CachedTransform.position - _cachedTransform.position).sqrMagnitude > (furthestItem.CachedTransform.position - _cachedTransform.position).sqrMagnitude)
            {
                furthestItem = item;
            }
        }

        if (furthestItem == null)
            return null;

        // Example: a furthest squared distance of 900 minus a roll of 300 gives 600, so any item
        // farther than about 24.5 units qualifies. The furthest item always passes.
        var distance = (furthestItem.CachedTransform.position - _cachedTransform.position).sqrMagnitude - Random.Range(150f, 500f);

        List<FallingObject> possibleChoices = new List<FallingObject>();

        foreach (var item in items)
        {
            if (item == null)
                continue;

            if ((item.CachedTransform.position - _cachedTransform.position).sqrMagnitude > distance)
            {
                possibleChoices.Add(item);
            }
        }

        if (possibleChoices.Count > 0)
        {
            return possibleChoices[Random.Range(0, possibleChoices.Count)].CachedTransform;
        }

        return null;
    }
}
