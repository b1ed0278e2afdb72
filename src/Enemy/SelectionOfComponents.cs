/*
 * Chooses which car part an enemy shoots. It filters the part list to living parts within attack
 * range, then ranks them by a weighted score of closeness, the part's Value and its type priority,
 * with a random factor so the choice varies. TryGetComponent and CountComponents both re-filter
 * the list on every call.
 */
using System.Collections.Generic;
using System.Linq;
using ComponentSystem;
using UnityEngine;

namespace Enemy
{
    public class SelectionOfComponents
    {
        /// <summary>
        /// Holds the caller's list itself, not a copy, so parts added to or removed from that list
        /// are seen here.
        /// </summary>
        private readonly List<ComponentCar> _allComponents;
        private List<ComponentCar> _availableComponents = new List<ComponentCar>();
        private ComponentCar _targetComponent;

        [Header("Веса")] private float distanceWeight = 0.3f; 
        private float valueWeight = 0.4f;
        private float priorityWeight = 0.4f;
        private float randomVariation = 0.35f; 

        private readonly float _attackRange;

        /// <summary>
        /// The constructor replaces this table with the one passed in.
        /// </summary>
        [Header("Предпочтения по типам")] 
        public readonly Dictionary<ComponentType, float> TypePriorities = new()
        {
            { ComponentType.Heart, 2f },
            { ComponentType.Weapon, 1 },
            { ComponentType.Bait, 2.5f },
            { ComponentType.Shield, 2.9f }
        };

        readonly Transform _enemyTransform;

        public SelectionOfComponents(List<ComponentCar> componentCars, Transform enemyTransform, float attackRange,
            Dictionary<ComponentType, float> typePriorities)
        {
            _allComponents = componentCars;
            _enemyTransform = enemyTransform;
            _attackRange = attackRange;
            TypePriorities = typePriorities;
        }

        private List<ComponentCar> FindComponentsInRange()
        {
            return _allComponents
                .Where(c => Vector3.Distance(_enemyTransform.position, c.transform.position) <= _attackRange&&
                            c.CurrentHealth>0)
                .ToList();
        }

        private ComponentCar SelectBestComponent()
        {
            // First throws on an empty list, which is why TryGetComponent checks the count before
            // calling this.
            return _availableComponents
                .Select(c => new { component = c, score = CalculateComponentScore(c) })
                .OrderByDescending(x => x.score)
                .First().component;
        }

        private float CalculateComponentScore(ComponentCar comp)
        {
            float distance = Vector3.Distance(_enemyTransform.position, comp.transform.position);

            // Closer parts score higher: distance 3 within range 6 gives 0.5, and anything at or
            // beyond the range gives 0.
            float distanceScore = Mathf.Clamp01(1 - (distance / _attackRange));

            float valueScore = comp.Data.Value;

            // Types missing from the table count as 1.
            float typeScore = TypePriorities.GetValueOrDefault(comp.Data.Type, 1f);
            
            // Example: distance score 0.5, Value 1 and type priority 2.9 give 0.15 + 0.4 + 1.16 =
            // 1.71, which is then multiplied by a random factor between 0.65 and 1.35.
            float finalScore = (distanceScore * distanceWeight +
                                valueScore * valueWeight +
                                typeScore * priorityWeight) *
                               (1 + Random.Range(-randomVariation, randomVariation));

            return finalScore;
        }

        public bool TryGetComponent(out ComponentCar component)
        {
            _availableComponents = FindComponentsInRange();

            if (_availableComponents.Count <= 0)
            {
                component = null;
                return false;
            }

            _targetComponent = SelectBestComponent();
            component= SelectBestComponent();

            return true;
        }

        public int CountComponents()
        {
            return FindComponentsInRange().Count;
        }
    }
}
