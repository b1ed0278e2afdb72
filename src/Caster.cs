/*
 * On each left mouse click, casts a 2D ray from the clicked world point. It deals the Initialize
 * damage to the first IDamageable hit on _groundLayerMask, unless that object also has IPlayer.
 */
using Health;
using Tag;
using UnityEngine;

public class Caster : MonoBehaviour
{
    [SerializeField] private LayerMask _groundLayerMask;
    private int _damage;

    public void Initialize(int damage)
    {
        _damage = damage;
    }

    /// <summary>
    /// Camera.main is looked up on every use, so the scene needs an enabled camera tagged
    /// MainCamera.
    /// </summary>
    private Camera Camera => Camera.main;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
            Cast(Input.mousePosition);
    }

    private void Cast(Vector2 screenPosition)
    {
        var ray = Camera.ScreenPointToRay(screenPosition);
        var hitInfo = Physics2D.Raycast(Camera.ScreenToWorldPoint(screenPosition), ray.direction, Mathf.Infinity, _groundLayerMask);

        // The IPlayer check stops clicks from damaging the player's own object.
        if (hitInfo.collider != null && hitInfo.collider.TryGetComponent(out IDamageable damageable) && !hitInfo.collider.TryGetComponent(out IPlayer _))
        {
            damageable.TakeDamage(_damage);
        }
    }
}
