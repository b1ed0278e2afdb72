/*
 * Healing worker for a car part. Initialize builds a NearestHealedFinder from the Inspector radius
 * and layer mask. ComponentCar's per-frame call counts down a timer, then heals every target the
 * finder returns, flashing a LineRenderer beam and playing a sound for each. Upgrade raises the
 * level, radius and heal amount, shortens the interval and rebuilds the finder.
 */
using System.Collections;
using ComponentSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace ComponentSystem
{
    public class HealthCarComponent : MonoBehaviour, IWorkComponent
    {
        private NearestHealedFinder _nearestHealedFinder;

        private float _laserDuration = 0.1f;
        [SerializeField] private LayerMask _layerMask;
        [SerializeField] private float _radius;
        [SerializeField] private int _heal;
        private float _time;
        [SerializeField] private float _timer;
        
        [SerializeField] private AudioManager _audioManager;
        [SerializeField] private AudioClip[] _clips;

        private int _level = 0; 
        public int Level => _level;
        
        public void Initialize()
        {
            _nearestHealedFinder = new NearestHealedFinder(transform, _radius,_layerMask);
        }

        void IWorkComponent.Update()
        {
            // _time starts at 0, so the first call already tries to heal.
            if (_time > 0)
            {
                _time -= Time.deltaTime;
            }
            else
            {
                _time = _timer;

                if (_nearestHealedFinder.TryFindNearestHealed(out var components))
                {
                    for (int i = 0; i < components.Length; i++)
                    {
                        components[i].Heal(_heal);
                        StartCoroutine(ShowLaserBeam(components[i].Transform.position));
                        
                        _audioManager.Play(_clips, 0.5f, true, true);
                    }
                }
            }
        }

        public void Upgrade(float value)
        {
            _level++;
            
            
            // Only the fractional part shortens the interval: value 1.2 leaves 0.8 of _timer,
            // while a whole-number value leaves it unchanged.
            float fractionalPart = value - (int)value;
            _timer *= (1f - fractionalPart);
            
            _radius *= value;
            // The finder received the old radius when it was built, so it is recreated to use the
            // new one.
            _nearestHealedFinder = new NearestHealedFinder(transform, _radius, _layerMask);
            
            // Heal grows by value and by a further 1.15: heal 10 with value 1.2 gives 13.8, which
            // rounds to 14.
            _heal = Mathf.RoundToInt((float)(_heal*value*1.15));
        }

       private IEnumerator ShowLaserBeam( Vector2 targetPoint)
        {
            LineRenderer lr = GetComponent<LineRenderer>();
            lr.enabled = true;
            lr.SetPosition(0, transform.position);
            lr.SetPosition(1, targetPoint);
            yield return new WaitForSeconds(_laserDuration);
            lr.enabled = false;
        }
        
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, _radius); 
        }
    }
}
