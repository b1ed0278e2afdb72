/*
 * Moves a 2D rigidbody by a direction and speed through MovePosition.
 */
using UnityEngine;

namespace MovementSystem
{
  public class MovementController : IMove
  {
    private readonly Rigidbody2D _rigidbody2D;
    
    private Vector2 _direction;

    public MovementController(Rigidbody2D rigidbody2D)
    {
      _rigidbody2D = rigidbody2D;
    }

    public void Move(Vector2 direction, float speed)
    {
      // A unit direction at speed 5 with a 0.02 fixed step advances 0.1 units per call.
      _rigidbody2D.MovePosition(_rigidbody2D.position + direction * (speed * Time.fixedDeltaTime));
    }
  }
}
