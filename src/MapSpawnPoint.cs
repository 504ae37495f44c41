/*
 * Holds an array of spawn transforms set in the editor, which Map.GetSpawnPoints returns for one
 * spawn point.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class MapSpawnPoint : MonoBehaviour
{
    [Serializable]
    public class EditorReferences
    {
        public Transform[] spawnPosition;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();
}
