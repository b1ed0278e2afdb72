/*
 * Mirrors a HealthSystem in an Image fill. It subscribes to OnHealthChange and draws once at
 * Initialize, with fill equal to health over max; 30 of 120 gives 0.25.
 */
using Health;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    [SerializeField] private Image _healthBar;
    private HealthSystem _healthSystem;

    public void Initialize(HealthSystem healthSystem)
    {
        _healthSystem = healthSystem;
        _healthSystem.OnHealthChange += UpdateHealth;
        UpdateHealth(_healthSystem.CurrentHealth);
    }

    private void UpdateHealth(int health)
    {
        // Casting to float first matters, since integer division would give 0 for any health below
        // max.
        _healthBar.fillAmount = (float)health / _healthSystem.MaxHealth;
    }
}
