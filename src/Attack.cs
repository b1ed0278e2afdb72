/*
 * Fires an instant hit-scan shot at the target given by SetTarget. Shoot casts a 2D ray toward
 * that target and damages whatever IDamageable the ray first meets on _targetLayers. It then turns
 * _rotateTransform toward the hit point, plays a random clip and shows a line from _shootTransform
 * to that point. Initialize and SetTarget supply the damage and target before Shoot runs. Shoot
 * must run as a coroutine so the turn finishes before the sound and beam.
 */
using System.Collections;
using System.Collections.Generic;
using Health;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Attack : MonoBehaviour
{
    private Coroutine _attackRoutine;
    [SerializeField] private float _laserDuration = 0.1f;
    [Header("Настройки поворота")]
    [SerializeField] private float rotationSpeed = 360f;

    private IDamageable _damageable;
    private int _damage;

    [SerializeField] private LayerMask _targetLayers;
    [SerializeField] private Transform _rotateTransform;
    [SerializeField] private Transform _shootTransform;
    [SerializeField] private float angleOffset;

    [SerializeField] private AudioManager audioManager;

    [SerializeField] private List<AudioClip> clips = new List<AudioClip>();

    public void Initialize(int damage)
    {
        _damage = damage;
    }

    public void SetTarget(IDamageable damageable)
    {
        _damageable = damageable;
    }


    /// <summary>
    /// With no target set, this yields nothing and ends. Damage is applied before the turn
    /// animation starts, so the hit lands even if the rotation is still in progress.
    /// </summary>
    public IEnumerator Shoot()
    {
        if (_damageable == null)
            yield break;

        // Direction is taken in the XY plane only, so any Z difference between shooter and target
        // is dropped.
        Vector2 dir = ((Vector2)_damageable.Transform.position - (Vector2)transform.position).normalized;

        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, Mathf.Infinity, _targetLayers);
        if (hit.collider != null)
        {
            // The ray can stop on another collider on _targetLayers that lies in between, and that
            // collider takes the damage. A collider without IDamageable takes none but still gets
            // the turn, sound and beam.
            hit.collider.GetComponent<IDamageable>()?.TakeDamage(_damage);

            yield return StartCoroutine(LookAtCoroutine(hit.point, _rotateTransform, rotationSpeed, angleOffset));
            audioManager.Play(clips.ToArray(),volume: 1f, randomizeClip:true, randomizeParams:true);

            // Not awaited, so Shoot returns while the beam is still visible for _laserDuration
            // seconds.
            StartCoroutine(ShowLaserBeam(hit.point));
        }
        
    }


    /// <summary>
    /// Turns rotateTransform about Z by at most rotationSpeed degrees per second, one step per
    /// frame, until it is within 0.1 degrees, then snaps to the exact angle. At 360 deg/s and 60
    /// fps each step is 6 degrees, so a 90 degree turn takes about 15 frames.
    /// </summary>
    private IEnumerator LookAtCoroutine(Vector3 targetPoint, Transform rotateTransform, float rotationSpeed = 360f, float angleOffset = 0f)
    {
    
            Vector3 dir = targetPoint - rotateTransform.position;
    
            // A target almost on the pivot gives no usable angle, so the turn is skipped.
            if (dir.sqrMagnitude < 0.0001f)
                yield break;
    
            // Atan2 measures from +X, so angleOffset lines up art that faces another way. For
            // example, a sprite drawn facing +Y needs -90.
            float targetAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + angleOffset;
            float currentAngle = rotateTransform.eulerAngles.z;
    
            while (Mathf.Abs(Mathf.DeltaAngle(currentAngle, targetAngle)) > 0.1f)
            {
                currentAngle = Mathf.MoveTowardsAngle(currentAngle, targetAngle, rotationSpeed * Time.deltaTime);
                rotateTransform.rotation = Quaternion.Euler(0, 0, currentAngle);
                yield return null;
            }
    
            rotateTransform.rotation = Quaternion.Euler(0, 0, targetAngle);
    }
    
    private IEnumerator ShowLaserBeam(Vector2 targetPoint)
    {
        LineRenderer lr = GetComponent<LineRenderer>();
        lr.enabled = true;

        lr.SetPosition(0, _shootTransform.position);
        lr.SetPosition(1, targetPoint);

        yield return new WaitForSeconds(_laserDuration);

        lr.enabled = false;
    }
}
