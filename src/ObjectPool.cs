using UnityEngine;

/// <summary>
/// Hands out its inactive children again; a new copy of the prefab when all are in use. Users
/// deactivate an object to give it back.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public GameObject prefab;

    public GameObject GetNext()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                child.SetActive(true);
                return child;
            }
        }

        GameObject next = Instantiate(prefab, transform);
        next.SetActive(true);
        return next;
    }

    public T GetNext<T>() where T : Component
    {
        return GetNext().GetComponent<T>();
    }
}
