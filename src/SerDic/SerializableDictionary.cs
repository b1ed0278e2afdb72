/*
 * Lets a Dictionary survive Unity serialization. It copies the entries into parallel key and value
 * lists before serializing, then rebuilds the dictionary from those lists afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SerDic
{
  public abstract class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
  {
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
      keys.Clear();
      values.Clear();

      foreach (var pair in this)
      {
        keys.Add(pair.Key);
        values.Add(pair.Value);
      }
    }

    public void OnAfterDeserialize()
    {
      // Clearing first drops entries added by initializers, so only the deserialized pairs remain.
      Clear();

      // Lists of unequal length throw, and a duplicate key in the list would throw from Add.
      if (keys.Count != values.Count)
        throw new System.Exception("Data mismatch!");

      for (int i = 0; i < keys.Count; i++)
        Add(keys[i], values[i]);
    }
  }
}
