/*
 * Links the player's car to the game result: when the car raises OnDeathEvent, GameManager.Lose is
 * called. It also exposes the car's HealthSystem. Initialize must run before this object is
 * destroyed, because OnDestroy unsubscribes through _componentCar.
 */
using ComponentSystem;
using GameSystems;
using Health;
using UnityEngine;

public class HealthPlayer : MonoBehaviour
{
    private GameManager _gameManager;
    private ComponentCar _componentCar;

    public void Initialize(ComponentCar componentCar, GameManager gameManager)
    {
        _componentCar = componentCar;
        _componentCar.OnDeathEvent += Die;
        _gameManager = gameManager;
    }

    private void Die(ComponentCar obj)
    {
        _gameManager.Lose();
    }

    public HealthSystem GetHealthSystem()
    {
        return _componentCar.GetHealthSystem();
    }

    private void OnDestroy()
    {
        _componentCar.OnDeathEvent -= Die;
    }
}
