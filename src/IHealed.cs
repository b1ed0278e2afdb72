/*
 * Contract for anything that can be healed by an amount and exposes its Transform.
 */
using UnityEngine;

public interface IHealed
{
    public void Heal(int amount);
    public Transform Transform { get;}
}
