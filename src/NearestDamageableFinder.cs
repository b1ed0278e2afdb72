/*
 * Finds the closest IDamageable within a radius of a transform. It gathers colliders on the given
 * layers in a 2D circle and keeps those with an IDamageable component. It then orders them by
 * squared distance and returns the first. With none in range, it returns false and a null result.
 */
using System.Linq;
using Health;
using UnityEngine;

public class NearestDamageableFinder
{
    private readonly float _searchRadius;
    private readonly LayerMask _enemyLayerMask;
    private readonly Transform _transform;

    public NearestDamageableFinder(Transform transform, float searchRadius, LayerMask layerMask)
    {
        _transform = transform;
        _searchRadius = searchRadius;
        _enemyLayerMask = layerMask;
    }

    public bool TryFindNearestDamageable(out IDamageable damageable)
    {
        var colliders = Physics2D.OverlapCircleAll(_transform.position, _searchRadius, _enemyLayerMask);
        for (var i = 0; i < colliders.Length; i++)
            Debug.Log(colliders[i].gameObject.name);

        var nearestDamageable = colliders
            .Select(col => col.GetComponent<IDamageable>())
            .Where(damageable => damageable != null)
            .OrderBy(damageable => Vector3.SqrMagnitude(damageable.Transform.position - _transform.position));

        // OrderBy is stable, so equal distances keep the order OverlapCircleAll returned.
        damageable = nearestDamageable.FirstOrDefault();

        if (damageable == null)
            return false;
        
        return true;
    }
}
