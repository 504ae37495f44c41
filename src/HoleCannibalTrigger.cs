using UnityEngine;

public class HoleCannibalTrigger : MonoBehaviour
{
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("PipeCore"))
        {
            Hole componentInParent = GetComponentInParent<Hole>();
            Hole componentInParent2 = other.GetComponentInParent<Hole>();
            // Eating needs a strictly bigger size and full cover: the centre gap must not exceed
            // the radius difference. Example: scales 10 and 4 allow a gap of at most 3.
            if (!(componentInParent == null) && !(componentInParent2 == null) && !componentInParent.IsDead && !componentInParent2.IsDead && componentInParent.Size > componentInParent2.Size && (componentInParent.transform.position - componentInParent2.transform.position).magnitude <= componentInParent.Size / 2f - componentInParent2.Size / 2f)
            {
                // The victim is marked eaten before the kill is credited to the eater.
                BaseGameManager.Instance.ProcessKill(componentInParent.PlayerId, componentInParent2.PlayerId);
            }
        }
    }
}
