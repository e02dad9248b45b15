using System;
using UnityEngine;

/// <summary>
/// Serializable so each level's settings can be edited in the Inspector.
/// </summary>
[Serializable]
public struct FoodSortLevel //use to set characteristics to each level of food sorter
{
    public int activeButtons;
    public int collectsReq;
    public float spawnRate;
    public float speed;
}
