/*
 * Asset describing one map: its id, name, game and alternate scenes, loading sprite, and two
 * required rank values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MapParameters.asset", menuName = "Hole/Map")]
public class MapParameters : ScriptableObject
{
    public string id;

    [Scene]
    public string gameScene;

    [Scene]
    public string alternateScene;

    public Sprite loadingSprite;

    public string mapName;

    public int requiredRankFast;

    public int requiredRankSlow;

}
