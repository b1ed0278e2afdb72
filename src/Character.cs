/*
 * Drives the Movement given to Initialize. Direction is read each frame in Update and motion is
 * applied in the physics step in FixedUpdate.
 */
using MovementSystem;
using UnityEngine;

public class Character : MonoBehaviour
{
    private Movement _movement;

    public void Initialize(Movement movement)
    {
        _movement = movement;
    }

    private void Update()
    {
        _movement.UpdateDirection();
    }

    private void FixedUpdate()
    {
        _movement.Move();
    }
}
