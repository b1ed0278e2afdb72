/*
 * Holds at most one component, either found under the slot on Initialize or instantiated from a
 * prefab, and announces newly set components through its event.
 */
using UnityEngine;

namespace ComponentSystem.Slots
{
    public class Slot : MonoBehaviour, IInteractable
    {
        private ComponentCar _componentCar;
        /// <summary>
        /// Uses Unity's overloaded null check, so the slot counts as empty once the component's
        /// object has been destroyed.
        /// </summary>
        public bool IsEmpty => _componentCar == null;

        public ComponentCar ComponentCar => _componentCar;

        public event System.Action<ComponentCar> OnSetComponentEvent;

        public void Initialize()
        {
            _componentCar = null;
            // Child 0 carries the sprite that ModuleManager tints, so a preset component is looked
            // for at index 1.
            if (transform.childCount > 1)
            {
                _componentCar = transform.GetChild(1).GetComponent<ComponentCar>();
            }
        }
        public void SetModule(GameObject module)
        {
            _componentCar = Instantiate(module, transform).GetComponent<ComponentCar>();
            _componentCar.Init(_componentCar._componentData);
            OnSetComponentEvent?.Invoke(_componentCar);
        }
        public Slot GetSlot()
        {
            return this;
        }
        public void RemoveModule()
        {
            _componentCar.Delete();
            Destroy(_componentCar.gameObject);
        }
    }
}
