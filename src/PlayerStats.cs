/*
 * Holds the player's integer damage and speed, set in the Inspector and exposed read-only;
 * CounterKm reads Speed.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    [SerializeField] private int _damage;
    [SerializeField] private int _speed;

    public int Speed => _speed;

    public int Damage => _damage;
}
