/*
 * Turns a left mouse click into a slot choice. It casts a 2D ray from the clicked world point
 * against the ground layers, and when the hit collider has an IInteractable, it passes that
 * object's slot to ModuleManager.
 */
using ComponentSystem.Slots;
using UnityEngine;
using Camera = UnityEngine.Camera;

namespace ComponentSystem.Slots
{
    public class Interact : MonoBehaviour
    {
        private ModuleManager _moduleManager;

        [SerializeField] private LayerMask _groundLayerMask;

        /// <summary>
        /// Looked up through Camera.main on every use rather than stored.
        /// </summary>
        private Camera Camera => Camera.main;

        public void Initialize(ModuleManager moduleManager)
        {
            _moduleManager = moduleManager;
        }

        private void Update()
        {
            // Initialize must have run before the first click, since the hit handler uses
            // _moduleManager.
            if (Input.GetMouseButtonDown(0))
            {
                Cast(Input.mousePosition);
            }
        }

        private void Cast(Vector2 screenPosition)
        {
            Ray ray = Camera.ScreenPointToRay(screenPosition);

            RaycastHit2D hit = Physics2D.Raycast(Camera.ScreenToWorldPoint(screenPosition), ray.direction,
                float.PositiveInfinity, _groundLayerMask);

            if (hit.collider != null && 
                hit.collider.TryGetComponent(out IInteractable interactable))
            {
                _moduleManager.SetSlot(interactable.GetSlot());
                Debug.Log(hit.collider.name);
            }
        }
    }
}
