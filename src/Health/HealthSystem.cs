/*
 * Tracks an integer health pool that starts full, clamps additions at the maximum and removals at
 * zero, and reports each accepted change to subscribers through events.
 */
using System;

namespace Health
{
    public class HealthSystem
    {
        public event Action OnDeath;
        public event Action<int> OnHealthChange;
        
        public int CurrentHealth => _currentHealth;
        public int MaxHealth => _maxHealth;

        private readonly int _maxHealth;
        private int _currentHealth;

        public HealthSystem(int maxHealth)
        {
            _maxHealth = maxHealth;
            _currentHealth = _maxHealth;
        }


        public void AddHealth(int value)
        {
            // Zero or negative amounts are ignored, so no event fires for them.
            if (value <= 0) return;

            _currentHealth += value;

            if (_currentHealth > _maxHealth)
            {
                _currentHealth = _maxHealth;
            }
            
            OnHealthChange?.Invoke(_currentHealth);
        }

        public void RemoveHealth(int value)
        {
            if (value <= 0) return;
            
            _currentHealth -= value;

            // For example, with 10 health, RemoveHealth(15) gives -5, which is clamped to 0, and
            // OnDeath is raised before OnHealthChange reports 0.
            if (_currentHealth <= 0)
            {
                _currentHealth = 0;
                OnDeath?.Invoke(); 
            }
            
            OnHealthChange?.Invoke(_currentHealth);
        }
    }
}
