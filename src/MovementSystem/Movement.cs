/*
 * Moves a transform from raw keyboard axis input. UpdateDirection reads and normalizes the input,
 * and Move passes that direction to the controller and then tilts the transform toward the side of
 * travel. The direction is kept between calls, so Move reuses the last direction until
 * UpdateDirection runs again.
 */
using UnityEngine;

namespace MovementSystem
{
  public class Movement
  {
    private readonly MovementController _movementController;
    private readonly Transform _transform;

    private float _rotationSpeed = 5f;
    private float _speed;

    private Vector3 _direction;

    public Movement(MovementController movementController, Transform transform, float speed)
    {
      this._movementController = movementController;
      this._transform = transform;

      this._speed = speed;
    }

    public void Move()
    {
      _movementController.Move(_direction, _speed);

      RotateByDirection();
    }

    public void UpdateDirection()
    {
      _direction.x = Input.GetAxisRaw("Horizontal");
      _direction.y = Input.GetAxisRaw("Vertical");
      // Normalizing keeps diagonal input at the same speed as straight input, so (1, 1) becomes
      // about (0.707, 0.707).
      _direction = _direction.normalized;
    }

    private void RotateByDirection()
    {
      float xDirection = _direction.x;

      float targetAngle;
      
      if (Mathf.Approximately(xDirection, 0))
      {
        targetAngle = 0;
      }
      else 
      { 
        // Left input tilts +20 degrees around z and right input tilts -20, while no horizontal
        // input returns to upright. The Lerp covers a fraction deltaTime * 5 of the gap on each
        // call, so the tilt eases in.
        targetAngle = xDirection < 0 ? 20 : -20; 
      }
      
      Quaternion targetRotation = Quaternion.Euler(0, 0, targetAngle);
      _transform.rotation = Quaternion.Lerp(_transform.rotation, targetRotation, Time.deltaTime * _rotationSpeed);
    }
  }
}
