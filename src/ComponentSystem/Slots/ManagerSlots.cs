/*
 * Collects the Slot on each direct child of this object, initializes it, and re-raises any slot's
 * component-set event as a single event, so listeners need not subscribe to every slot.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace ComponentSystem.Slots
{
    public class ManagerSlots : MonoBehaviour
    {
        private List<Slot> _slots = new();

        public event Action<ComponentCar> OnSetComponentEvent;
        public List<ComponentCar> GetComponents()
        {
            // Returns the components of filled slots only, in child order; empty slots are
            // skipped.
            return _slots.Where(s => !s.IsEmpty).Select(s => s.ComponentCar).ToList();
        }
        public void Initialize()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var slot = transform.GetChild(i).gameObject.GetComponent<Slot>();

                slot.Initialize();
                slot.OnSetComponentEvent += ChangeSlot;
                _slots.Add(slot);
            }
        }
        private void ChangeSlot(ComponentCar componentCar)
        {
            OnSetComponentEvent?.Invoke(componentCar);
        }
    }
}
