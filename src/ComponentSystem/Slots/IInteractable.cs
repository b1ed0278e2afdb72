/*
 * Lets an interactable object report its Slot; Slot simply returns itself.
 */
using UnityEngine;

namespace ComponentSystem.Slots
{
    interface IInteractable
    {
        Slot GetSlot();
    }
}
