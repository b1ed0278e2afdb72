/*
 * A car part with its own health. Init builds a HealthSystem from the data's Health, then finds an
 * optional IWorkComponent on the same GameObject and initializes it; Update then drives that
 * worker each frame. Damage and healing go straight to the HealthSystem. When it reports death,
 * Delete raises OnDeathEvent, spawns the explosion prefab and destroys the GameObject.
 */
using System;
using Health;
using Tag;
using UnityEngine;

namespace ComponentSystem
{
    public class ComponentCar : MonoBehaviour, IDamageable, IPlayer, IHealed
    {
        private HealthSystem _healthSystem;
        /// <summary>
        /// Inspector data that ManagerComponentsCar passes into Init; Data refers to the same
        /// object afterwards.
        /// </summary>
        [SerializeField] public ComponentData _componentData;
        public ComponentData Data { get; private set; }
        /// <summary>
        /// Reads from the HealthSystem created in Init, so it cannot be used before Init runs.
        /// </summary>
        public float CurrentHealth => _healthSystem.CurrentHealth;
        public float MaxHealth => _healthSystem.MaxHealth;

        public event Action<ComponentCar> OnDeathEvent;
        [SerializeField] private IWorkComponent _workComponent;

        [SerializeField] private GameObject _animatorBoom;
        private bool IsHaveComponent => _workComponent != null;

        public void Init(ComponentData data)
        {
            Data = data;
            _healthSystem = new HealthSystem(data.Health);
            _healthSystem.OnDeath += Die;
            _workComponent = GetComponent<IWorkComponent>();
            
            if (IsHaveComponent)
                _workComponent.Initialize();
        }

        private void Update()
        {
            if(IsHaveComponent)
                _workComponent.Update();
        }

        private void Die()
        {
            Delete();
        }

        public void Delete()
        {
            // Raised before Destroy so that listeners such as ManagerComponentsCar can drop this
            // part from their lists while it still exists.
            OnDeathEvent?.Invoke(this);
            Instantiate(_animatorBoom, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

        public Transform Transform => transform;

        public void TakeDamage(int damage)
        {
            _healthSystem.RemoveHealth(damage);
        }

        public HealthSystem GetHealthSystem()
        {
            return _healthSystem;
        }

        public void Heal(int amount)
        {
            _healthSystem.AddHealth(amount);
        }
    }
}
