/*
 * Bundles what a spawned enemy needs: its component list, its movement setup and its stats. Stats
 * scale with the progress of the km counter. The max count is split into three equal segments,
 * each later segment has a larger multiplier, and EnemyStatsFactory randomizes the base stats by
 * the variance and scales them by that multiplier.
 */
using System.Collections.Generic;
using ComponentSystem;
using Enemy;
using MovementSystem;
using UnityEngine;

namespace SpawnEnemy
{
    public class ConfiguratorEnemy
    {
        private readonly List<ComponentCar> _componentCars;
        private readonly MoveConfigurator _moveConfigurator;
        private readonly EnemyStats _enemyStats;
        private readonly float _baseMultiplier;
        private readonly CounterKm _counterKm;
        private readonly EnemyStats _baseStats;
        private readonly StatsVariance _variance;


        public ConfiguratorEnemy(List<ComponentCar> componentCars, MoveConfigurator moveConfigurator
            , float baseMultiplier, CounterKm counterKm, StatsVariance variance, EnemyStats baseStats)
        {
            this._componentCars = componentCars;
            this._moveConfigurator = moveConfigurator;

            this._baseMultiplier = baseMultiplier;
            this._counterKm = counterKm;
            _variance = variance;
            _baseStats = baseStats;
        }

        public List<ComponentCar> GetComponentCars()
        {
            return _componentCars;
        }

        public EnemyStats GetEnemyStats()
        {
            int currentSegment = GetCurrentSegment();
            float segmentMultiplier = GetSegmentMultiplier(currentSegment);

            return EnemyStatsFactory.GetRandomizedAndScaledStats(_baseStats, _variance, segmentMultiplier);
        }

        private int GetCurrentSegment()
        {
            // For example, MaxCount 300 gives segments of 100, and CurrentCount 250 gives
            // floor(2.5), which is segment 2.
            float segmentSize = _counterKm.MaxCount / 3f;
            return Mathf.FloorToInt(_counterKm.CurrentCount / segmentSize);
        }

        private float GetSegmentMultiplier(int segment)
        {
            // Segment 0 uses the base multiplier, segment 1 uses 1.6 times it and segment 2 uses
            // 2.4 times it. Any other value, such as 3 once CurrentCount reaches MaxCount, falls
            // back to the base.
            return segment switch
            {
                0 => _baseMultiplier,
                1 => _baseMultiplier * 1.6f,
                2 => _baseMultiplier * 2.4f,
                _ => _baseMultiplier
            };
        }

        public Transform[] GetMovementPoints()
        {
            return _moveConfigurator.GetPoints();
        }

        public IMovement GetMovement(Transform transform)
        {
            // Builds a fresh movement from the Rigidbody2D on the given transform.
            return _moveConfigurator.GetMovement(transform.GetComponent<Rigidbody2D>());
        }
    }
}
