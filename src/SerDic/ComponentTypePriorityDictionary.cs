/*
 * Closes the serializable dictionary over ComponentType keys and float priority values.
 */
using ComponentSystem;
using UnityEngine;

namespace SerDic
{
  [System.Serializable]
  public class ComponentTypePriorityDictionary : SerializableDictionary<ComponentType, float>
  {
  }
}
