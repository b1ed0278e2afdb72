/*
 * Contract for a movement behaviour with an Enter step and an Update step.
 */
namespace MovementSystem
{
    public interface IMovement
    {
        public void Enter();
        public void Update();
    }
}
