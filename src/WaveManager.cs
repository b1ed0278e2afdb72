/*
 * Runs endless enemy waves: WaveLoop runs SpawnWave, waits timeBetweenWaves and repeats. Each wave
 * clones a template in turn and scales its group counts by the player's distance from the world
 * origin. It waits for any leftover enemies to be gone, then spawns each group through
 * EnemySpawnManager with that side's configurator. The wave ends once every tracked enemy has been
 * destroyed. Both configurators must be assigned from outside before the first spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SpawnEnemy;

public class WaveManager : MonoBehaviour
{
    [Header("Settings")]
    public WaveData[] waveTemplates;
    [Header("Твоя система")]
    public ConfiguratorEnemy leftSideConfigurator;
    public ConfiguratorEnemy rightSideConfigurator;

    [Header("References")]
    public Transform player;
    public EnemySpawnManager spawnManager;

    public float timeBetweenWaves = 5f;
    public float difficultyMultiplierPerKm = 0.2f;

    private int currentWave = 0;
    private float playerDistanceKm;
    private bool isWaveActive;
    private List<GameObject> activeEnemies = new List<GameObject>();
    /// <summary>
    /// Set by the most recent Awake and not cleared on destroy.
    /// </summary>
    public static WaveManager Instance { get; private set; }

    /// <summary>
    /// The side an enemy's spawn point lies on, which picks the waypoints it roams.
    /// </summary>
    public enum MovementSide { Left, Right }

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(WaveLoop());
    }

    IEnumerator WaveLoop()
    {
        while (true)
        {
            yield return StartCoroutine(SpawnWave());
            yield return new WaitForSeconds(timeBetweenWaves);
        }
    }

    IEnumerator SpawnWave()
    {
        // Counting starts at 1, so with three templates the indices used run 1, 2, 0, 1 and so on.
        currentWave++;
        UpdatePlayerDistance();

        var wave = GenerateWaveData();
        isWaveActive = true;

        // Unity makes a destroyed GameObject compare equal to null, so RemoveAll sweeps out dead
        // enemies once per frame until none remain.
        while (activeEnemies.Count > 0)
        {
            activeEnemies.RemoveAll(e => e == null);
            yield return null;
        }

        foreach (var group in wave.spawnGroups)
        {
            for (int i = 0; i < group.count; i++)
            {
                ConfiguratorEnemy c = GetConfigurator(group.side);
                var enemy = spawnManager.SpawnEnemy(group.enemyPrefab, group.side, c);
                if (enemy != null)
                    activeEnemies.Add(enemy);

                yield return new WaitForSeconds(group.spawnInterval);
            }
            // A fixed 2 second pause follows every group, including the last.
            yield return new WaitForSeconds(2f);
        }

        // The wave ends only when every spawned enemy is destroyed; an enemy that never dies keeps
        // the coroutine here.
        while (activeEnemies.Count > 0)
        {
            activeEnemies.RemoveAll(e => e == null);
            yield return null;
        }

        isWaveActive = false;
        Debug.Log($"Wave {currentWave} completed!");
    }

    WaveData GenerateWaveData()
    {
        
        // Cloning the ScriptableObject copies its serialized groups, so scaling the counts leaves
        // the template asset unchanged. An empty waveTemplates makes the modulo divide by zero and
        // throw.
        var wave = Instantiate(waveTemplates[currentWave % waveTemplates.Length]);
        // At 2.5 km with 0.2 per km the multiplier is 1.5, so a group of 4 becomes 6.
        float countMultiplier = 1f + (playerDistanceKm * difficultyMultiplierPerKm);

        foreach (var group in wave.spawnGroups)
        {
            group.count = Mathf.RoundToInt(group.count * countMultiplier);
        }

        return wave;
    }
    /// <summary>
    /// Any side other than Left or Right, such as Both, gets the left configurator.
    /// </summary>
    public ConfiguratorEnemy GetConfigurator(SpawnSide side)
    {
        return side switch
        {
            SpawnSide.Left => leftSideConfigurator,
            SpawnSide.Right => rightSideConfigurator,
            _ => leftSideConfigurator
        };
    }
    /// <summary>
    /// Drops the enemy at once instead of waiting for the null sweep. It logs completion when the
    /// last tracked enemy goes during an active wave, separately from the log in SpawnWave.
    /// </summary>
    public void EnemyDied(GameObject enemy)
    {
        activeEnemies.Remove(enemy);
        if (activeEnemies.Count == 0 && isWaveActive)
        {
            Debug.Log($"Wave {currentWave} completed!");
        }
    }
    /// <summary>
    /// Runs only at the start of each wave, so counts follow the distance at that moment.
    /// </summary>
    public void UpdatePlayerDistance()
    {
        // With no player assigned, the previous distance is kept; it starts at 0, which leaves
        // counts unscaled.
        if (player == null) return;
        // Straight-line distance from the world origin divided by 1000; a player 2500 units away
        // gives 2.5.
        playerDistanceKm = player.position.magnitude / 1000f;
    }
}
