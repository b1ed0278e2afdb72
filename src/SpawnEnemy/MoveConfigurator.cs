/*
 * Holds a set of target points and a speed, and produces random-spot movement over those points
 * for a given rigidbody.
 */
using MovementSystem;
using UnityEngine;

namespace SpawnEnemy
{
    public class MoveConfigurator
    {
        private readonly Transform[] _points;
        private readonly float _speed;

        public MoveConfigurator(Transform[] points, float speed)
        {
            _points = points;
            _speed = speed;
        }

        public Transform[] GetPoints()
        {
            return _points;
        }

        public IMovement GetMovement(Rigidbody2D rigidbody2D)
        {
            // Each call builds a new controller and movement, so enemies do not share movement
            // state. The rigidbody's own transform is the one that gets tilted.
            return new RandomSpotMovement(new MovementController(rigidbody2D), _points, _speed, rigidbody2D.transform);
        }
    }
}
