/*
 * Serializable settings for one car part; [field: SerializeField] exposes the auto-property
 * backing fields to the Inspector while the setters stay private.
 */
using System;
using Health;
using Tag;
using UnityEngine;

namespace ComponentSystem
{
    [Serializable]
    public class ComponentData
    {
        [field: SerializeField] public ComponentType Type { get; private set; }
        [field: SerializeField] public int Health { get; private set; }
        [field: SerializeField] public float Value { get; private set; } = 1f;
        [field: SerializeField] public int CostUpgrade { get; private set; }
        [field: SerializeField] public int MaxLevelUpgrade { get; private set; }

        public void UpCostUpgrade(int costUpgrade)
        {
            // Replaces the stored cost rather than adding to it.
            CostUpgrade = costUpgrade;
        }
        /// <summary>
        /// When built in code, CostUpgrade and MaxLevelUpgrade stay 0.
        /// </summary>
        public ComponentData(ComponentType type, int health, float value = 1f)
        {
            Type = type;
            Health = health;
            Value = value;
        }
    }
}
