/*
 * Builds one ConfiguratorEnemy per side, each with its own Inspector waypoints but the same cars,
 * multiplier, distance counter, variance and base stats. It hands both to the WaveManager on this
 * same GameObject. Initialize must run before WaveManager asks for a configurator, or it gets
 * null.
 */
using System.Collections.Generic;
using ComponentSystem;
using Enemy;
using UnityEngine;
using SpawnEnemy;

public class ConfiguratorSetup : MonoBehaviour
{
    [Header("Твоя система")]
    private List<ComponentCar> _componentCars;

    public Transform[] leftMovementPoints;
    public Transform[] rightMovementPoints;

    private ConfiguratorEnemy leftConfigurator;
    private ConfiguratorEnemy rightConfigurator;

    [SerializeField] private EnemyStats baseStats;
    [SerializeField] private StatsVariance variance;
    [SerializeField] private float _baseMultiplayer;

    public void Initialize(List<ComponentCar> componentCars, EnemySpawnManager  enemySpawnManager, CounterKm counterKm)
    {
        _componentCars = componentCars;
        leftConfigurator = new ConfiguratorEnemy(_componentCars,new MoveConfigurator(leftMovementPoints, 2f), _baseMultiplayer, counterKm, variance, baseStats);
        rightConfigurator = new ConfiguratorEnemy(_componentCars,new MoveConfigurator(rightMovementPoints, 2f), _baseMultiplayer, counterKm, variance, baseStats);
        // Needs a WaveManager on this GameObject; without one, GetComponent returns null and this
        // line throws.
        GetComponent<WaveManager>().leftSideConfigurator = leftConfigurator;
        GetComponent<WaveManager>().rightSideConfigurator = rightConfigurator;
    }
}
