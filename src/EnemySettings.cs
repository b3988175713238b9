using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A unit the arena can buy for a wave (Explore.ArenaEnemyList): its models, stats and cost in wave
/// points. CostPoints must be above 0, or a wave would never run out of points.
/// </summary>
[Serializable]
public class EnemySettings
{
    public List<GameObject> Models;
    public float HP = 100f;
    public int CostPoints = 1;
    public int BlockChance;
    public int Shots;
    public bool FastReload;
    /// <summary>First wave the unit can appear in.</summary>
    public int FromWave = 1;

    public GameObject GetRandomModel()
    {
        return Models[Random.Range(0, Models.Count)];
    }

    public bool CanGetThisUnit(int wave, int points)
    {
        return wave >= FromWave && CostPoints <= points;
    }
}
