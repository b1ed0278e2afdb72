/*
 * Keeps the live list of car parts. It takes the parts placed in the slots, initializes each with
 * its Inspector data, adds parts the slots report later, and drops any part whose OnDeathEvent
 * fires.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ComponentSystem
{
    public class ManagerComponentsCar : MonoBehaviour
    {
        private List<ComponentCar> _componentCar = new List<ComponentCar>();

        public List<ComponentCar> ComponentCars => _componentCar;

        public void Initialize(ComponentSystem.Slots.ManagerSlots managerSlots)
        {
            // Replaces the initial empty list, so ComponentCars should be read only after this
            // call.
            _componentCar = managerSlots.GetComponents();
            managerSlots.OnSetComponentEvent += AddComponent;

            for (int i = 0; i < _componentCar.Count; i++)
            {
                _componentCar[i].Init(_componentCar[i]._componentData);

                _componentCar[i].OnDeathEvent += DeleteComponentInList;
            }
        }

        private void AddComponent(ComponentCar componentCar)
        {
            _componentCar.Add(componentCar);
            componentCar.OnDeathEvent += DeleteComponentInList;
        }

        private void DeleteComponentInList(ComponentCar component)
        {
            // Unsubscribing first leaves no handler pointing at the destroyed part.
            component.OnDeathEvent -= DeleteComponentInList;
            _componentCar.Remove(component);
        }
    }
}
