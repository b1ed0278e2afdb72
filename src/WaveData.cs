/*
 * Asset describing one wave as groups, each with an enemy prefab, a count, seconds between spawns
 * and the side it comes from.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WaveData", menuName = "WaveSystem/WaveData")]
public class WaveData : ScriptableObject
{
    [System.Serializable]
    public class SpawnGroup
    {
        public GameObject enemyPrefab;
        public int count = 5;
        public float spawnInterval = 0.5f;
        public SpawnEnemy.SpawnSide side = SpawnEnemy.SpawnSide.Both;
    }

    public SpawnGroup[] spawnGroups;
}
