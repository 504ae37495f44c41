/*
 * At Start, activates the home map object whose MapParameters equal the current map and
 * deactivates every other one.
 */
using System;
using UnityEngine;

public class HomeMaps : MonoBehaviour
{
    [Serializable]
    public class MapReference
    {
        public GameObject mapObject;
        public MapParameters mapParameters;
    }

    public MapReference[] maps;

    private void Start()
    {
        foreach(MapReference mapReference in maps)
        {
            mapReference.mapObject.SetActive(mapReference.mapParameters == MapManager.Instance.CurrentMap);
        }
    }
}
