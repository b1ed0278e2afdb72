/*
 * Drives a rigidbody between randomly chosen target transforms. Enter picks a first target, and
 * each Update then either moves toward it or, once within 0.5 units, waits 1.5 seconds and picks
 * another. Picks are uniform and may repeat the current target. The transform tilts toward its
 * horizontal heading and levels out while waiting. Enter must run before Update, because the
 * current target stays null until then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MovementSystem
{
  public class RandomSpotMovement : IMovement
  {
    private const float MinDistanceToTarget = 0.5f;

    private readonly Transform _transform;
    private readonly List<Transform> _targets;
    private Transform _currentTarget;

    private readonly MovementController _movementController;
    private readonly float _speed;

    private bool _isWaiting;
    private float _waitTimer;
    private readonly float _waitDuration = 1.5f;

    private float _rotationSpeed = 7.5f;
    private float _maxTiltAngle = 15f;

    public RandomSpotMovement(MovementController movementController, IEnumerable<Transform> targets, float speed,
      Transform transform)
    {
      _movementController = movementController;
      _speed = speed;
      // The targets are copied into a list, so later changes to the passed sequence do not affect
      // the picks.
      _targets = targets.ToList();
      _transform = transform;
      _isWaiting = false;
    }

    private Vector3 GetTargetDirection()
    {
      return _currentTarget.position - _transform.position;
    }

    private void SwitchTarget()
    {
      // With int arguments, Random.Range excludes the upper bound, so any index from 0 to Count -
      // 1 can be chosen.
      _currentTarget = _targets[Random.Range(0, _targets.Count)];
    }

    public void Enter()
    {
      SwitchTarget();
      _isWaiting = false;
    }

    public void Update()
    {
      if (_isWaiting)
      {
        _waitTimer += Time.deltaTime;
        if (_waitTimer >= _waitDuration)
        {
          _isWaiting = false;
          SwitchTarget();
        }

        // A zero direction lets the tilt ease back to upright during the pause.
        RotateByDirection(Vector3.zero);
        return;
      }

      Vector3 direction = GetTargetDirection();

      // The arrival check uses the raw distance, before normalizing.
      if (direction.magnitude <= MinDistanceToTarget)
      {
        _isWaiting = true;
        _waitTimer = 0f;
        return;
      }

      // Normalizing means speed alone sets the step size, whatever the distance.
      direction.Normalize();
      _movementController.Move(direction, _speed);
      RotateByDirection(direction);
    }

    private void RotateByDirection(Vector3 direction)
    {
      float xDirection = direction.x;
      float targetAngle;
      // A dead zone of 0.05 keeps near-vertical paths upright. A left heading tilts +15 degrees
      // and a right heading tilts -15.
      if (Mathf.Abs(xDirection) < 0.05f)
      {
        targetAngle = 0f;
      }
      else
      {
        targetAngle = xDirection < 0 ? _maxTiltAngle : -_maxTiltAngle;
      }

      Quaternion targetRotation = Quaternion.Euler(0, 0, targetAngle);
      _transform.rotation = Quaternion.Lerp(_transform.rotation, targetRotation, Time.deltaTime * _rotationSpeed);
    }
  }
}
