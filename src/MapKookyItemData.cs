/*
 * Asset of per-map entries read for each map's item total and unlock count, plus two demo fields.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/MapKookyItemData", order = 1)]
public class MapKookyItemData : ScriptableObject
{
    public bool isDemoVersion = false;
    public int totalDemoLevels = 3;

    public List<DoodleMaps> doodleMapData = new List<DoodleMaps>();
}
