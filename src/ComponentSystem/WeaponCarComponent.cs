/*
 * Weapon worker for a car part. Every _timer seconds it looks for the nearest damageable target
 * within radius 7 on its layer mask and fires its Attack at it; Upgrade scales the damage and the
 * interval.
 */
using Health;
using UnityEngine;

namespace ComponentSystem
{
    public class WeaponCarComponent : MonoBehaviour, IWorkComponent
    {
        private Attack _attack;
        
        [SerializeField] private int damage;

        [SerializeField] private float _timer = 3;
        [SerializeField] private LayerMask layerMask;

        private NearestDamageableFinder _nearestDamageableFinder;
        private float _time;

        private int _level = 0; 
        public int Level => _level;
        
        public void Initialize()
        {
            _attack = GetComponent<Attack>();
            _attack.Initialize(damage);

            _nearestDamageableFinder = new NearestDamageableFinder(transform, 7f, layerMask);
        }
        
        void IWorkComponent.Update()
        {
            // _time starts at 0, so the first call already looks for a target.
            if (_time > 0)
            {
                _time -= Time.deltaTime;
            }
            else
            {
                _time = _timer;
                if (_nearestDamageableFinder.TryFindNearestDamageable(out var component))
                {
                    _attack.SetTarget(component);
                    StartCoroutine(_attack.Shoot());
                }
            }
        }

        public void Upgrade(float value)
        {
            _level++;
            
            damage = Mathf.RoundToInt(damage*value);
            _attack.Initialize(damage);
            
            // Here the interval is multiplied by the fractional part itself: value 1.5 raises
            // damage 10 to 15 and cuts a 3-second timer to 1.5.
            float fractionalPart = value - (int)value;
            _timer *= fractionalPart;
        }
    }
}
