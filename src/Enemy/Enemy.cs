/*
 * An enemy that moves through an IMovement, picks car parts to shoot through
 * SelectionOfComponents, and dies through its own HealthSystem, paying money and notifying
 * WaveManager. Initialize must run before the first Update. Update waits out a first-attack delay,
 * then starts one attack coroutine whenever parts are in range. EnemyStats carries the numbers
 * Initialize needs, and EnemyStatsFactory builds randomized or scaled copies of them using the
 * spreads held in StatsVariance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ComponentSystem;
using Health;
using MovementSystem;
using SerDic;
using SpawnEnemy;
using UnityEngine;

namespace Enemy
{
    public class Enemy : MonoBehaviour, IDamageable
    {
        private HealthSystem _healthSystem;
        private SelectionOfComponents _selection;
        /// <summary>
        /// Set while TimerAttacking runs, so Update never starts a second copy.
        /// </summary>
        private bool _isCoroutineWorking;
        private IMovement _movement;
        private EnemyStats _stats;
        private Attack _attack;
        /// <summary>
        /// Supplies the type-priority table handed to SelectionOfComponents.
        /// </summary>
        [SerializeField] private PriorityManager priorityManager;
        [SerializeField] private AudioClip[] clips;

        [SerializeField] private GameObject _animationBoom;

        [SerializeField] private SpriteDamageFlash _spriteDamage;

        public Transform Transform => transform;

        /// <summary>
        /// Stats are stored first because the HealthSystem and the target selection read them.
        /// </summary>
        public void Initialize(List<ComponentCar> componentCars, IMovement movement, EnemyStats enemyStats)
        {
            _stats = enemyStats;
            _healthSystem = new HealthSystem(_stats.MaxHealth);

            _healthSystem.OnDeath += Die;
        
            _selection = new SelectionOfComponents(componentCars, transform, _stats.AttackRange, priorityManager.TypePriorities);
        
            _movement = movement;
            _movement.Enter(); 

            _attack = GetComponent<Attack>();
            _attack.Initialize(enemyStats.Damage);
        }

        /// <summary>
        /// Until the first attack starts, Update counts down timerWaitForFirstAttack instead of
        /// attacking.
        /// </summary>
        private bool _isFirstTime = true; 
        [SerializeField] private float timerWaitForFirstAttack = 2;
        

        private void Update()
        {
            if (_isFirstTime)
            {
                if (timerWaitForFirstAttack > 0)
                {
                    timerWaitForFirstAttack -= Time.deltaTime;
                }
                else
                {
                    // Once the delay has passed, the attack still waits until a part is in range;
                    // the countdown is not repeated.
                    if (_selection.CountComponents() > 0 && _isCoroutineWorking == false)
                    {
                        _isFirstTime = false;
                        StartCoroutine(TimerAttacking());
                    }
                    
                }
            }
            
            else
            {
                // After the first attack, a new attack coroutine starts as soon as the previous
                // one has ended and a part is in range.
                if (_selection.CountComponents() > 0 && _isCoroutineWorking == false)
                    StartCoroutine(TimerAttacking());
            }

            // Movement updates every frame whether or not the enemy is attacking.
            _movement.Update();
        }
        
        

        /// <summary>
        /// Keeps attacking while any part is in range: each round picks a target, shoots and waits
        /// TimeBtwAttack seconds. At the end it clears the flag so that Update may restart it.
        /// </summary>
        private IEnumerator TimerAttacking()
        {
            _isCoroutineWorking = true;

            while (_selection.CountComponents() > 0)
            {
                if (_selection.TryGetComponent(out var target))
                {
                    Attack(target);
                    yield return new WaitForSeconds(_stats.TimeBtwAttack);
                }
            }

            _isCoroutineWorking = false;
        }

        private void Attack(ComponentCar componentCar)
        {
            // The target is taken as IDamageable from the part's GameObject, which ComponentCar
            // implements.
            _attack.SetTarget(componentCar.transform.GetComponent<IDamageable>());
            StartCoroutine(_attack.Shoot());
        }

        public void TakeDamage(int damage)
        {
            _healthSystem.RemoveHealth(damage);

            // Resets the first child's sprite material colour to white before the flash plays.
            transform.GetChild(0).GetComponent<SpriteRenderer>().material.color = Color.white;
            
            _spriteDamage.PlayFlash();
        }

        private void Die()
        {
            PlayerResources.Instance.Add(_stats.Money);
            WaveManager.Instance.EnemyDied(gameObject);

            AudioManagerAll.Instance.Play(clips, 0.6f, true, true);
            
            Instantiate(_animationBoom, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            // Removes the Die handler from the health system when the object is destroyed.
            _healthSystem.OnDeath -= Die;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            // Before Initialize, _stats holds default values, so the drawn range is 0.
            Gizmos.DrawWireSphere(transform.position, _stats.AttackRange);
        }
    }

    /// <summary>
    /// Plain stat values for one enemy; because this is a struct, each factory method returns a
    /// separate copy.
    /// </summary>
    [Serializable]
    public struct EnemyStats
    {
        public int Damage;
        public float TimeBtwAttack;
        public int MaxHealth;
        public int Money;
        public float AttackRange;
        public float Speed;

        public EnemyStats(int damage, float timeBtwAttack, int maxHealth, float attackRange, float speed, int money)
        {
            Damage = damage;
            TimeBtwAttack = timeBtwAttack;
            MaxHealth = maxHealth;
            AttackRange = attackRange;
            Speed = speed;
            Money = money;
        }
    }

    public static class EnemyStatsFactory
    {
        public static EnemyStats GetRandomizedStats(EnemyStats baseStats, StatsVariance variance)
        {
            return new EnemyStats(
                damage: RandomizeInt(baseStats.Damage, variance.damagePercent),
                timeBtwAttack: RandomizeFloat(baseStats.TimeBtwAttack, variance.timeBtwAttackPercent),
                maxHealth: RandomizeInt(baseStats.MaxHealth, variance.maxHealthPercent),
                attackRange: RandomizeFloat(baseStats.AttackRange, variance.attackRangePercent),
                speed: RandomizeFloat(baseStats.Speed, variance.speedPercent),
                money: RandomizeInt(baseStats.Money, variance.moneyPercent)
            );
        }

        /// <summary>
        /// Uses a StatsVariance built with its default percentages, such as 10% on damage and 20%
        /// on health.
        /// </summary>
        public static EnemyStats GetRandomizedStats(EnemyStats baseStats)
        {
            var defaultVariance = new StatsVariance();
            return GetRandomizedStats(baseStats, defaultVariance);
        }

        /// <summary>
        /// Damage, health, range and speed grow with the multiplier, while the time between attacks
        /// shrinks: multiplier 2 turns 1.5 seconds into 0.75. Money goes through ScaleInt with 1,
        /// so it is only rounded and kept at a minimum of 1.
        /// </summary>
        public static EnemyStats ScaleStats(EnemyStats baseStats, float multiplier)
        {
            return new EnemyStats(
                damage: ScaleInt(baseStats.Damage, multiplier),
                timeBtwAttack: ScaleFloat(baseStats.TimeBtwAttack, multiplier, false),
                maxHealth: ScaleInt(baseStats.MaxHealth, multiplier),
                attackRange: ScaleFloat(baseStats.AttackRange, multiplier),
                speed: ScaleFloat(baseStats.Speed, multiplier),
                money: ScaleInt(baseStats.Money, 1f) 
            );
        }

        public static EnemyStats GetRandomizedAndScaledStats(EnemyStats baseStats, 
                                                           StatsVariance variance, 
                                                           float multiplier)
        {
            // Randomizes first and then scales, so the random spread is scaled too.
            var randomized = GetRandomizedStats(baseStats, variance);
            return ScaleStats(randomized, multiplier);
        }

        // Вспомогательные методы
        private static int RandomizeInt(int value, float variancePercent)
        {
            // Zero or negative values, or a zero spread, pass through unchanged.
            if (value <= 0 || variancePercent <= 0) return value;
            int variance = Mathf.RoundToInt(value * variancePercent);
            int min = value - variance;
            // Random.Range with ints excludes its upper bound, hence the +1: value 10 at 10% gives
            // variance 1 and a result from 9 to 11, never below 1.
            int max = value + variance + 1;
            return Mathf.Max(1, UnityEngine.Random.Range(min, max));
        }

        private static int ScaleInt(int baseValue, float multiplier, bool scaleUp = true)
        {
            // A zero or negative base value becomes 1.
            if (baseValue <= 0) return 1;
            float scaled = scaleUp 
                ? baseValue * multiplier 
                : baseValue / multiplier;
            // Rounded after being kept at 1 or more: base 10 times 1.3 gives 13.
            return Mathf.RoundToInt(Mathf.Max(1f, scaled));
        }

        private static float RandomizeFloat(float value, float variancePercent)
        {
            if (value <= 0 || variancePercent <= 0) return value;
            float variance = value * variancePercent;
            // Float Random.Range includes both ends, and the lower end is kept at 0.1 or more:
            // value 2 at 15% gives a result from 1.7 to 2.3.
            float min = Mathf.Max(0.1f, value - variance);
            float max = value + variance;
            return UnityEngine.Random.Range(min, max);
        }

        private static float ScaleFloat(float baseValue, float multiplier, bool scaleUp = true)
        {
            float scaled = baseValue * multiplier;
            // When scaleUp is false, the result is baseValue divided by the multiplier; either way
            // it is at least 0.1.
            return Mathf.Max(0.1f, scaleUp ? scaled : baseValue / multiplier);
        }
    }

    [Serializable]
    public class StatsVariance
    {
        /// <summary>
        /// Each percentage is a fraction from 0 to 1 of the base stat, shown as a slider in the
        /// Inspector.
        /// </summary>
        [Range(0f, 1f)] public float damagePercent = 0.1f;
        [Range(0f, 1f)] public float timeBtwAttackPercent = 0.15f;
        [Range(0f, 1f)] public float maxHealthPercent = 0.2f;
        [Range(0f, 1f)] public float moneyPercent = 0.25f;
        [Range(0f, 1f)] public float attackRangePercent = 0.1f;
        [Range(0f, 1f)] public float speedPercent = 0.12f;

        public StatsVariance(
            float damagePercent = 0.1f,
            float timeBtwAttackPercent = 0.15f,
            float maxHealthPercent = 0.2f,
            float moneyPercent = 0.25f,
            float attackRangePercent = 0.1f,
            float speedPercent = 0.12f)
        {
            this.damagePercent = damagePercent;
            this.timeBtwAttackPercent = timeBtwAttackPercent;
            this.maxHealthPercent = maxHealthPercent;
            this.moneyPercent = moneyPercent;
            this.attackRangePercent = attackRangePercent;
            this.speedPercent = speedPercent;
        }
    }
}
