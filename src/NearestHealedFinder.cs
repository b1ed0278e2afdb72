/*
 * Collects every IHealed within a radius on the given layers, ordered nearest first by squared
 * distance. It returns all of them rather than only the closest, and reports whether any were
 * found.
 */
using System.Linq;
using Health;
using UnityEngine;

public class NearestHealedFinder
{
    private readonly float _searchRadius;
    private readonly LayerMask _layerMask;
    private readonly Transform _transform;

    public NearestHealedFinder(Transform transform, float searchRadius, LayerMask layerMask)
    {
        _transform = transform;
        _searchRadius = searchRadius;
        _layerMask = layerMask;
    }

    public bool TryFindNearestHealed(out IHealed[] healed)
    {
        var colliders = Physics2D.OverlapCircleAll(_transform.position, _searchRadius, _layerMask);

        var nearestHealed = colliders
            .Select(col => col.GetComponent<IHealed>())
            .Where(healable => healable != null)
            .OrderBy(healable => Vector3.SqrMagnitude(healable.Transform.position - _transform.position));

        // With nothing in range, this is an empty array rather than null. An object with several
        // colliders in range appears once per collider, because duplicates are not removed.
        healed = nearestHealed.ToArray();

        if (healed.Length== 0)
            return false;
        
        return true;
    }
}
