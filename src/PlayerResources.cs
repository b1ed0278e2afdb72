/*
 * Holds the player's money and raises OnMoneyChange with the new total after each change. Add and
 * Remove ignore zero or negative amounts. Remove does not check the balance itself; CanRemove
 * reports whether an amount fits. Instance is set by the most recent Awake.
 */
using System;
using UnityEngine;

public class PlayerResources : MonoBehaviour
{
    public event Action<int> OnMoneyChange;

    public int Money => _money;

    private int _money;

    public static PlayerResources Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void Initialize()
    {
        // Re-sends the current total so listeners that subscribed earlier can draw it.
        OnMoneyChange?.Invoke(_money);
    }

    public void Add(int amount)
    {
        if (amount <= 0)
            return;

        _money += amount;
        OnMoneyChange?.Invoke(_money);
    }

    public bool CanRemove(int amount)
    {
        // With 30 money, 30 passes and 31 fails; a negative amount passes.
        if (_money - amount < 0)
            return false;

        return true;
    }

    public void Remove(int amount)
    {
        if (amount <= 0)
            return;

        _money -= amount;
        OnMoneyChange?.Invoke(_money);
    }

    [ContextMenu("add money")]
    public void AddMoney()
    {
        Add(10);
    }

    [ContextMenu("remove money")]
    public void RemoveMoney()
    {
        Remove(10);
    }
}
