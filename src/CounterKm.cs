/*
 * Accumulates travelled distance from the player's speed and raises OnGameWin once the total
 * reaches the maximum. Update is not a Unity callback here, so an owner must call it every frame.
 * After the goal is reached, each further call raises OnGameWin again.
 */
using System;
using UnityEngine;

public class CounterKm
{
    public event Action OnGameWin;

    public float CurrentCount => _current;
    public float MaxCount => _max;

    private readonly PlayerStats _playerStats;
    private readonly float _max;
    private readonly float _multiplier;

    private float _current;

    public CounterKm(PlayerStats playerStats, float max, float multiplier)
    {
        _playerStats = playerStats;
        _max = max;
        _multiplier = multiplier;
    }

    public void Update()
    {
        if (_current >= _max)
        {
            OnGameWin?.Invoke();
            return;
        }

        // Speed 10 with multiplier 0.1 at 60 fps adds about 0.0167 per frame, which is 1 per
        // second.
        _current += (_playerStats.Speed * Time.deltaTime) * _multiplier;
    }
}
