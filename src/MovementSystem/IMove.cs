/*
 * Contract for moving an object in a direction at a given speed.
 */
using UnityEngine;

namespace MovementSystem
{
    public interface IMove
    {
        public void Move(Vector2 direction, float speed);
    }
}
