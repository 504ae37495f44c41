/*
 * Steers a battle-royale bot hole each frame, either chasing a smaller hole or a falling object.
 * Update checks a hole target first, then an object target, and only when both are empty calls
 * SetTargetHole and picks a new object. Because of that order, a bot can hold both targets at once
 * and goes back to its object once a hole chase ends. Hole hunting grows bolder as
 * GetAggressivityRatio rises over the first 90 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotBattleRoyale : BotHoleController
{
    public Hole targetHole;
    public float agressiveTimer;

    private float _timeStart;
    /// <summary>
    /// Lets only the very first pick take the 50% furthest-object branch.
    /// </summary>
    private bool _firstTarget = true;

    /// <summary>
    /// Number of bots whose targetHole is currently the player's hole. Every path that sets or
    /// clears such a target must adjust it, or the cap in FindClosestHole drifts. Each Battle
    /// Royale round starts it again at 0 as it spawns its bots.
    /// </summary>
    public static int nbTargetPlayer = 0;

    protected override void Awake()
    {
        base.Awake();
        _sensitivity = 10;
        _timeStart = Time.time;
        
    }

    private void Update()
    {
        if(!BaseGameManager.Instance.HasGameStarted || BaseGameManager.Instance._hasGameEnded)
            return;

        if (_hole.IsDead)
        {
            if (targetHole != null && targetHole == BaseGameManager.Instance.CurrentHole)
                nbTargetPlayer--;

            targetHole = null;
            return;
        }

        // Drops an object that is already destroyed so the bot picks again instead of steering at
        // it.
        if (targetObject && targetObject.IsDestroyed)
            target = null;

        if (targetHole)
        {
            // A target that died or grew to this bot's size can't be swallowed any more, so the
            // chase stops.
            if (targetHole.IsDead || targetHole.Size >= _hole.Size)
            {
                if (targetHole == BaseGameManager.Instance.CurrentHole)
                    nbTargetPlayer--;

                targetHole = null;
                return;
            }
            
            // Step length is deltaTime × Speed × _sensitivity. y is then pinned so movement and
            // SetDirection stay on the ground plane.
            Vector3 nextPos = Vector3.MoveTowards(_cachedTransform.position,
            targetHole.transform.position, Time.deltaTime * _hole.Speed * _sensitivity);

            nextPos.y = _cachedTransform.position.y;
            SetDirection((nextPos - _cachedTransform.position));
            _cachedTransform.position = nextPos;

            if (changeTargetTimer - Time.time < 0 || _cachedTransform.position == targetHole.transform.position)
            {
                if (targetHole == BaseGameManager.Instance.CurrentHole)
                    nbTargetPlayer--;

                targetHole = null;
            }
        }
        else if (target)
        {
            if (DestroyTargetIfOutOfBounds())
                return;

            Vector3 nextPos = Vector3.MoveTowards(_cachedTransform.position,
                target.position, Time.deltaTime * _hole.Speed * _sensitivity);

            nextPos.y = _cachedTransform.position.y;
            SetDirection((nextPos - _cachedTransform.position));
            _cachedTransform.position = nextPos;

            if (changeTargetTimer - Time.time < 0 || _cachedTransform.position == target.position)
                target = null;
        }
        else
        {
            // SetTargetHole runs before the object pick below, which overwrites changeTargetTimer
            // whenever it finds an object. A hole chase started here then runs on the object's
            // 5–15 s timer.
            SetTargetHole();

            // With 50% chance on the first pick only, the bot heads for a far object for 10–15 s.
            // Every later pick takes a near one for 5–10 s.
            if(_firstTarget && Random.Range(0f,1f) < 0.5f)
            {
                target = FindFurthestTarget();
                if (target != null)
                {
                    targetObject = target.GetComponent<FallingObjectBehaviour>();
                    changeTargetTimer =  Time.time + Random.Range(10f,15f);
                }
            }
            else
            {
                target = FindClosestTarget();
                if (target != null)
                {
                    targetObject = target.GetComponent<FallingObjectBehaviour>();
                    changeTargetTimer =  Time.time + Random.Range(5f,10f);
                }
            }

            _firstTarget = false;
        }
    }

    /// <summary>
    /// Rises linearly from 0 at Awake to 1 at 90 s, then stays at 1. For example, 45 s gives 0.5.
    /// </summary>
    public float GetAggressivityRatio()
    {
        float timer = Time.time - _timeStart;
        return Mathf.Min(1f, timer / 90f);
    }

    /// <summary>
    /// Always releases the current hole target first. agressiveTimer is a delay: 0 arms it 2.5–10 s
    /// ahead and returns, a pending value returns, and only an expired value resets it to 0 and
    /// runs a search.
    /// </summary>
    private void SetTargetHole()
    {
        if (targetHole != null && targetHole == BaseGameManager.Instance.CurrentHole)
            nbTargetPlayer--;

        targetHole = null;

        float aggressiveRatio = GetAggressivityRatio();
       

        if(agressiveTimer == 0)
        {
            agressiveTimer = Time.time + Random.Range(2.5f,10f);
            return;
        }
        else if (agressiveTimer - Time.time > 0)
        {
            return;
        }
        
        agressiveTimer = 0;

        // These are squared distances, because FindClosestHole compares them with sqrMagnitude. At
        // ratio 0 the radius is about 14–22 units. At ratio 0.5 the bounds are 10100 and 2500250,
        // about 100–1581 units.
        float minRange = Mathf.Lerp(200f, 20000f, aggressiveRatio);
        float maxRange = Mathf.Lerp(500f, 5000000f, aggressiveRatio);

        // Player priority is on when the roll exceeds the ratio, so it is nearly always on early
        // and never on at ratio 1.
        targetHole = FindClosestHole(Random.Range(0f,1f) > aggressiveRatio, Random.Range(minRange, maxRange));

        if(targetHole == BaseGameManager.Instance.CurrentHole)
        {
            nbTargetPlayer++;
            changeTargetTimer = Time.time + Mathf.Lerp(5f, 30f, aggressiveRatio);
        }
        else
            changeTargetTimer = Time.time + Random.Range(3f,8f);
    }

    private Hole FindClosestHole(bool targetPlayersPriorty = false, float distanceMax = 0f)
    {
        List<Hole> list = BaseGameManager.Instance.CurrentHoles;

        // Two or more bots on the player turn priority off, but the player can still be chosen as
        // the plain nearest hole.
        if (nbTargetPlayer >= 2)
            targetPlayersPriorty = false;

        Hole closestHole = null;
        foreach (var item in list)
        {
            if (item == null || item == _hole || item.Size >= _hole.Size || item.IsDead)
                continue;

            if (distanceMax > 0)
            {
                if((item.transform.position - _cachedTransform.position).sqrMagnitude > distanceMax)
                    continue;
            }

            if (closestHole == null || (item.transform.position - _cachedTransform.position).sqrMagnitude
                < (closestHole.transform.position - _cachedTransform.position).sqrMagnitude)
            {
                closestHole = item;

                // The scan stops once the running nearest is a non-bot. Holes later in the list
                // are then never checked, even closer ones.
                if (targetPlayersPriorty && !closestHole.IsBot)
                    break;
            }
        }

        if (closestHole == null)
            return null;

        return closestHole;
    }
}
