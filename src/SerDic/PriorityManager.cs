/*
 * Component that holds a table of float priorities per ComponentType, with editable defaults, and
 * looks up the value for a type.
 */
using System.Collections.Generic;
using ComponentSystem;
using UnityEngine;

namespace SerDic
{
  public class PriorityManager : MonoBehaviour
  {
    /// <summary>
    /// These entries are only initial values, and serialized data can replace them.
    /// </summary>
    [SerializeField] private ComponentTypePriorityDictionary typePriorities = new()
    {
      { ComponentType.Heart, 2 },
      { ComponentType.Weapon, 1 },
      { ComponentType.Bait, 2.5f },
      { ComponentType.Shield, 1.3f },
    };

    public Dictionary<ComponentType, float> TypePriorities => typePriorities;

    public float GetPriority(ComponentType type)
    {
      // A type missing from the table gets priority 0.
      return typePriorities.TryGetValue(type, out float priority) ? priority : 0;
    }
  }
}
