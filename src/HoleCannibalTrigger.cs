/*
 * Reports a kill while another hole's core stays inside this trigger and this hole is larger and
 * fully covers it.
 */
using UnityEngine;

public class HoleCannibalTrigger : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PipeCore"))
        {
            Hole thisHole = GetComponentInParent<Hole>();
            Hole otherHole = other.GetComponentInParent<Hole>();
            // The centre distance must not exceed half the size difference. For example, sizes 10
            // and 4 give 5 − 2 = 3, so the smaller hole is eaten only once its centre is within 3
            // units.
            if (thisHole != null && otherHole != null && !thisHole.IsDead && !otherHole.IsDead && thisHole.Size > otherHole.Size && (thisHole.transform.position - otherHole.transform.position).magnitude <= thisHole.Size / 2f - otherHole.Size / 2f)
            {
                BaseGameManager.Instance.ProcessKill(thisHole.PlayerId, otherHole.PlayerId);
            }
        }
    }
}
