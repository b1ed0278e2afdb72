using System.Linq;
using Health;
using UnityEngine;

public class NearestHealedFinder
{
    private readonly float _searchRadius;
    private readonly LayerMask _enemyLayerMask;
    private readonly Transform _transform;

    public NearestHealedFinder(Transform transform, float searchRadius, LayerMask layerMask)
    {
        _transform = transform;
        _searchRadius = searchRadius;
        _enemyLayerMask = layerMask;
    }

    /// <summary>
    /// Returns every healable in the radius, nearest first, not only the closest one.
    /// </summary>
    public bool TryFindNearestHealed(out IHealed[] healed)
    {
        var colliders = Physics2D.OverlapCircleAll(_transform.position, _searchRadius, _enemyLayerMask);

        var nearestDamageable = colliders
            .Select(col => col.GetComponent<IHealed>())
            .Where(damageable => damageable != null)
            .OrderBy(damageable => Vector3.SqrMagnitude(damageable.Transform.position - _transform.position));

        healed = nearestDamageable.ToArray();

        // With none found the array is empty rather than null.
        if (healed.Length== 0)
            return false;
        
        return true;
    }
}
