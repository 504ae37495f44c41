/*
 * Lets a larger hole kill a smaller one while their PipeCore-tagged triggers overlap, provided
 * both holes exist and neither is dead.
 */
using UnityEngine;

public class HoleCore : MonoBehaviour
{
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PipeCore"))
        {
            var thisHole = GetComponentInParent<Hole>();
            var otherHole = other.GetComponentInParent<Hole>();

            if (thisHole == null || otherHole == null || thisHole.IsDead || otherHole.IsDead)
            {
                return;
            }
            
            // Equal sizes never kill.
            if (thisHole.Size > otherHole.Size)
            {
                var distance = (thisHole.transform.position - otherHole.transform.position).magnitude;
                // The smaller hole must lie fully inside the larger one; for example, sizes 4 and
                // 2 give a goal of 1, so their centres must be within 1 unit.
                var goal = thisHole.Size / 2 - otherHole.Size / 2;
                if (distance <= goal)
                {
                    BaseGameManager.Instance.ProcessKill(thisHole.PlayerId, otherHole.PlayerId);
                }
            }
        }
    }
}
