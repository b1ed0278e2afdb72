/*
 * Checks the rules behind the game that need no scene: health clamping, the money balance, enemy
 * stat randomizing and scaling, the serializable priority table, distance scaling of enemies and
 * the distance counter. Components are built on bare GameObjects, and private fields are set or
 * read by reflection. Test parallelization is off for the assembly because the scene tests share
 * static state such as the console, the random seed and the scene host.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ComponentSystem;
using Enemy;
using Health;
using SerDic;
using SpawnEnemy;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The rules that the jobs rest on and that need no scene.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// DeclaredOnly lookup sees only the fields that a type declares itself, so the loop walks
        /// up through every base type. Each type declaring the field gets the value, a name found
        /// nowhere changes nothing, and the target comes back for chaining.
        /// </summary>
        internal static T SetField<T>(T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(target, value);
            return target;
        }

        /// <summary>
        /// The counter reads its speed from a PlayerStats whose private _speed is set directly.
        /// </summary>
        private static CounterKm Counter(int speed, float max, float multiplier = 1f) =>
            new CounterKm(SetField(new GameObject().AddComponent<PlayerStats>(), "_speed", speed), max, multiplier);

        [Fact]
        public void HealthSystemClampsReportsAndDies()
        {
            var health = new HealthSystem(100);
            var changes = new List<int>();
            int deaths = 0;
            health.OnHealthChange += changes.Add;
            health.OnDeath += () => deaths++;

            // Adding 20 at full health still reports 100, while a zero add and a negative remove
            // report nothing; an overkill clamps to 0, reports it and raises OnDeath once.
            health.AddHealth(20);
            health.RemoveHealth(30);
            health.AddHealth(0);
            health.RemoveHealth(-5);
            Assert.Equal(new[] { 100, 70 }, changes);
            Assert.Equal(0, deaths);

            health.RemoveHealth(500);
            Assert.Equal(0, health.CurrentHealth);
            Assert.Equal(1, deaths);
            Assert.Equal(0, changes[^1]);
        }

        [Fact]
        public void PlayerResourcesAddsRemovesAndChecksTheBalance()
        {
            var resources = new GameObject().AddComponent<PlayerResources>();
            var shown = new List<int>();
            resources.OnMoneyChange += shown.Add;

            // A negative Add and a zero Remove change and report nothing; CanRemove allows exactly
            // the balance, 30 but not 31.
            resources.Add(30);
            resources.Add(-5);
            Assert.True(resources.CanRemove(30));
            Assert.False(resources.CanRemove(31));
            resources.Remove(10);
            resources.Remove(0);
            Assert.Equal(20, resources.Money);
            Assert.Equal(new[] { 30, 20 }, shown);
            Assert.Same(resources, PlayerResources.Instance);
        }

        [Fact]
        public void EnemyStatsAreRandomizedWithinTheirBoundsAndScaled()
        {
            var stats = new EnemyStats(damage: 10, timeBtwAttack: 2f, maxHealth: 100, attackRange: 5f, speed: 2f, money: 40);
            // Over 200 draws every stat stays within its bound: damage 10 ±10%, time 2 ±15%,
            // health 100 ±20% and money 40 ±25%.
            for (int i = 0; i < 200; i++)
            {
                var random = EnemyStatsFactory.GetRandomizedStats(stats);
                Assert.InRange(random.Damage, 9, 11);
                Assert.InRange(random.TimeBtwAttack, 1.7f, 2.3f);
                Assert.InRange(random.MaxHealth, 80, 120);
                Assert.InRange(random.Money, 30, 50);
            }

            // A factor of 1.5 multiplies damage, health and range, divides the time between
            // attacks and leaves money alone. At 0.2, damage, health and money floor at 1 and
            // range at 0.1, and 0.1 seconds grows to 0.5.
            var up = EnemyStatsFactory.ScaleStats(stats, 1.5f);
            Assert.Equal((15, 150, 40), (up.Damage, up.MaxHealth, up.Money));
            Assert.Equal(2f / 1.5f, up.TimeBtwAttack, 3);
            Assert.Equal(7.5f, up.AttackRange, 3);

            var down = EnemyStatsFactory.ScaleStats(new EnemyStats(3, 0.1f, 0, 0.05f, 1f, 0), 0.2f);
            Assert.Equal((1, 1, 1), (down.Damage, down.MaxHealth, down.Money));
            Assert.Equal(0.5f, down.TimeBtwAttack, 3);
            Assert.Equal(0.1f, down.AttackRange, 3);
        }

        [Fact]
        public void PriorityTableSurvivesSerializationAndRejectsUnequalLists()
        {
            var manager = new GameObject().AddComponent<PriorityManager>();
            var table = (ComponentTypePriorityDictionary)manager.TypePriorities;
            // The table is written to its lists, emptied and rebuilt, keeping Bait at 7 and the
            // Heart at its preset 2. A removed key reads 0, and lists of unequal length make the
            // rebuild throw.
            table[ComponentType.Bait] = 7f;
            table.OnBeforeSerialize();
            table.Clear();
            table.OnAfterDeserialize();
            Assert.Equal(7f, manager.GetPriority(ComponentType.Bait));
            Assert.Equal(2f, manager.GetPriority(ComponentType.Heart));

            table.Remove(ComponentType.Shield);
            Assert.Equal(0f, manager.GetPriority(ComponentType.Shield));

            table.OnBeforeSerialize();
            var keys = (List<ComponentType>)typeof(SerializableDictionary<ComponentType, float>)
                .GetField("keys", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(table);
            keys.Add(ComponentType.Shield);
            Assert.Throws<Exception>(() => table.OnAfterDeserialize());
        }

        [Fact]
        public void ConfiguratorScalesEnemiesByTheThirdOfTheDistance()
        {
            var counter = Counter(speed: 50, max: 30f);
            var configurator = new ConfiguratorEnemy(new List<ComponentCar>(), null, 1f, counter, new StatsVariance(0, 0, 0, 0, 0, 0),
                new EnemyStats(damage: 10, timeBtwAttack: 2f, maxHealth: 100, attackRange: 5f, speed: 2f, money: 40));
            var damage = new List<int>();
            // With zero variance damage is exact; sampled every 10 updates across the 30 max, it
            // reads 10, 16 and 24, then falls back to 10.
            for (int third = 0; third < 4; third++)
            {
                damage.Add(configurator.GetEnemyStats().Damage);
                for (int i = 0; i < 10; i++)
                    counter.Update();
            }
            Assert.Equal(new[] { 10, 16, 24, 10 }, damage);
        }

        [Fact]
        public void CounterAdvancesBySpeedTimesMultiplierAndWinsAtTheGoal()
        {
            var counter = Counter(speed: 5, max: 0.9f, multiplier: 2f);
            int wins = 0;
            counter.OnGameWin += () => wins++;

            // The first update reaches 0.2; five updates raise no win, and the sixth raises
            // exactly one.
            counter.Update();
            Assert.Equal(0.2f, counter.CurrentCount, 4);
            for (int i = 0; i < 4; i++)
                counter.Update();
            Assert.Equal(0, wins);
            counter.Update();
            Assert.Equal(1, wins);
        }
    }
}
