/*
 * Scene component that holds spawn points and ground objects set in the editor, reachable through
 * a static Instance set in Awake. On Start it deactivates every ground object when the lobby
 * disables ground. Rotate sets an absolute yaw, and GetSpawnPoints returns one spawn point's
 * positions.
 */
using UnityEngine;

public class Map : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public MapSpawnPoint[] spawnPoints;
        public GameObject[] groundObjects;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// Each Awake overwrites this, so the last Map to wake is the one exposed.
    /// </summary>
    public static Map Instance = null;

    public MapSpawnPoint[] spawnPoints => references.spawnPoints;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!HoleLobbyManager.Instance.EnableGround)
        {
            foreach (GameObject obj in references.groundObjects)
            {
                obj.SetActive(false);
            }
        }
    }

    public void Rotate(float rot)
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, rot, 0));
    }

    /// <summary>
    /// The positions of one spawn point, one per hole.
    /// </summary>
    public Transform[] GetSpawnPoints(int index)
    {
        return references.spawnPoints[index].references.spawnPosition;
    }
}
