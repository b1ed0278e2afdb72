/*
 * Turns a transform toward a movement direction by at most rotationSpeed degrees per second on
 * each UpdateRotation call. A zero direction leaves the rotation unchanged. The class is not
 * serializable, so rotationSpeed stays 720 unless code changes it.
 */
using MovementSystem;
using UnityEngine;

public class RotationHandler
{
    [Header("Ссылки")] 
    MovementController _movementController;
    Transform _transform;
    [Header("Настройки поворота")]
    [SerializeField] private float rotationSpeed = 720f;

    private Vector3 _lastDirection = Vector3.zero;

    public RotationHandler( MovementController movementController, Transform transform)
    {
        _movementController = movementController;
        _transform = transform;
    }

    public void UpdateRotation(Vector3 direction)
    {
        _lastDirection = direction;
        
        if (direction != Vector3.zero)
        {
            RotateTowardsDirection();
        }
    }

    private void RotateTowardsDirection()
    {
        // LookRotation aims local +Z along the direction with +Y kept up, a 3D facing; a direction
        // of (1,0,0) means a 90 degree turn about Y.
        Quaternion targetRotation = Quaternion.LookRotation(_lastDirection, Vector3.up);

        _transform.rotation = Quaternion.RotateTowards(_transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
    }
}
