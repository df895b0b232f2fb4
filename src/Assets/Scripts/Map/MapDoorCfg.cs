/*
 * An asset describing a door: its candidate maps, the key items it needs, a cover flag and an
 * offset direction.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MapDoorCfg", menuName = "Data/MapDoorCfg", order = 0)]
public class MapDoorCfg : ScriptableObject
{
    public MapManager[] maps;
    public ItemCfg[] keys;
    public bool isCover;
    public Vector3 direction = Vector3.up;

    public MapManager RandomMap()
    {
        // The upper bound is exclusive, so each map is equally likely.
        int randomMapIndex = Random.Range(0, maps.Length);
        MapManager mapManager = maps[randomMapIndex];
        return mapManager;
    }
}
