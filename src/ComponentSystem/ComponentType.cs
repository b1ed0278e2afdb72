/*
 * Names the four kinds of component; UpgradeSystem keeps Heart modules from being removed.
 */
using ComponentSystem.Slots;
using Health;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace ComponentSystem
{
    public enum ComponentType
    {
        Weapon,
        Bait,
        Shield,
        Heart,
    }
}
