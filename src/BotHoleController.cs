/*
 * Shared base for bot holes. Start flags the hole as a bot and caches its transform, which every
 * movement step reads. Subclass Update loops steer through SetDirection and share target,
 * targetObject and changeTargetTimer. The finders pick at random among valid falling objects near
 * the nearest one or the furthest one.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotHoleController : HoleController
{
    protected Transform _cachedTransform;
    protected float changeTargetTimer;

    protected FallingObjectBehaviour targetObject;
    protected Transform target;
    protected Transform farTarget;
    protected float _sensitivity = 9;

    private void Start()
    {
        _hole.IsBot = true;
        _cachedTransform = transform;
    }

    #region Control

    /// <summary>
    /// Only the x and z of dir feed the angle, so the rotation is always about the y axis.
    /// </summary>
    public void SetDirection(Vector3 dir)
    {
        Quaternion targetRot = Quaternion.Euler(new Vector3(0,
            MathUtils.Vector2ToAngle(new Vector2(-dir.x, dir.z)), 0));
        _hole.SetRotation(targetRot);
    }

    #endregion

    #region TargetFunctions

    /// <summary>
    /// Uses its own farTarget with a fixed 5 s timer. It still shares changeTargetTimer with
    /// target, so mixing the two in one bot resets each other's deadline.
    /// </summary>
    protected void GoToFurthestTarget()
    {
        if (farTarget == null)
        {
            farTarget = FindFurthestTarget();

            if (farTarget)
                changeTargetTimer = Time.time + 5f;
        }

        if (farTarget)
        {
            Vector3 nextPos = Vector3.MoveTowards(_cachedTransform.position,
                farTarget.position, Time.deltaTime * _hole.Speed * _sensitivity);
            nextPos.y = _cachedTransform.position.y;

            SetDirection((nextPos - _cachedTransform.position));
            _cachedTransform.position = nextPos;

            if (changeTargetTimer - Time.time < 0)
                farTarget = null;
        }
    }

    /// <summary>
    /// Two passes: the first finds the furthest valid object. The second keeps every object whose
    /// squared distance exceeds that maximum minus 150–500, then returns one at random. For
    /// example, a maximum of 10000 (100 units) keeps objects beyond about 97.5–99.2 units. The
    /// furthest object itself always passes, so the result is null only when nothing is valid.
    /// </summary>
    protected Transform FindFurthestTarget()
    {
        HashSet<FallingObjectBehaviour> list = BaseGameManager.Instance.CurrentFallingObjects;

        FallingObjectBehaviour furthestObject = null;
        foreach (var item in list)
        {
            if (item == null || !item.IsValidTarget(_hole.Level))
                continue;

            if (furthestObject == null || (item.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude
                > (furthestObject.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude)
                furthestObject = item;
        }

        if (furthestObject == null)
            return null;

        float distance = (furthestObject.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude - Random.Range(150f,500f);

        List<FallingObjectBehaviour> pickableList = new List<FallingObjectBehaviour>();

        foreach (var item in list)
        {
            if (item == null || !item.IsValidTarget(_hole.Level))
                continue;

            if ((item.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude > distance)
            {
                pickableList.Add(item);
            }
        }

        if (pickableList.Count > 0)
            return pickableList[Random.Range(0, pickableList.Count)].GetTargetTransform();
        else
            return null;
    }

    /// <summary>
    /// Mirrors FindFurthestTarget around the nearest object. It adds an integer 200–499 to the
    /// nearest squared distance and picks among objects under it. For example, nearest at 100 (10
    /// units) allows objects within about 17–24.5 units.
    /// </summary>
    protected Transform FindClosestTarget()
    {
        HashSet<FallingObjectBehaviour> list = BaseGameManager.Instance.CurrentFallingObjects;

        FallingObjectBehaviour closestObject = null;
        foreach (var item in list)
        {
            if (item == null || !item.IsValidTarget(_hole.Level))
                continue;

            if (closestObject == null || (item.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude
                < (closestObject.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude)
                closestObject = item;
        }

        if (closestObject == null)
            return null;

        float distance = (closestObject.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude + Random.Range(200,500);
        List<FallingObjectBehaviour> pickableList = new List<FallingObjectBehaviour>();

        foreach (var item in list)
        {
            if (item == null || !item.IsValidTarget(_hole.Level))
                continue;

            if ((item.GetTargetTransform().position - _cachedTransform.position).sqrMagnitude < distance)
            {
                pickableList.Add(item);
            }
        }

        if (pickableList.Count > 0)
            return pickableList[Random.Range(0, pickableList.Count)].GetTargetTransform();
        else
            return null;
    }

    /// <summary>
    /// True if a living hole of a different size, bigger or smaller, is within 5 units (squared
    /// 25). Holes of equal size are ignored.
    /// </summary>
    protected bool AreHoleAround()
    {
        List<Hole> list = BaseGameManager.Instance.CurrentHoles;

        foreach (var item in list)
        {
            if (item == null || item == _hole || item.IsDead || item.Size == _hole.Size)
                continue;

            if ((item.transform.position - _cachedTransform.transform.position).sqrMagnitude < 25)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Must be called only with target set and targetObject matching it. Returning true tells the
    /// caller to skip moving this frame.
    /// </summary>
    public bool DestroyTargetIfOutOfBounds()
    {
        if (target.position.y < -300)
        {
            targetObject.ForceDisableObject();
            target = null;
            return true;
        }

        return false;
    }

    #endregion
}
