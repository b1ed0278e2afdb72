/*
 * Opens the buy panel for an empty slot or the upgrade panel for a filled one, tints the chosen
 * slot's first child green and shows the exit button. Only one slot is selected at a time:
 * selecting another, pressing exit, or either panel hiding turns the previous slot white again.
 * Initialize must run before SetSlot, since it stores both systems and subscribes to their OnHide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ComponentSystem.Slots
{
    public class ModuleManager : MonoBehaviour
    {
        [SerializeField] private Button _exitButton;
        private Slot _currentSlot;

        private BuySystem _buySystem;
        private UpgradeSystem _upgradeSystem;


        public void Initialize(BuySystem buySystem, UpgradeSystem upgradeSystem)
        {
            _buySystem = buySystem;
            _upgradeSystem = upgradeSystem;

            _buySystem.OnHide += HideExitButton;
            _upgradeSystem.OnHide += HideExitButton;
            _exitButton.onClick.AddListener(Hide);

            HideExitButton();
        }
        public void SetSlot(Slot slot)
        {
            NullSlot();
            _currentSlot = slot;
            if (_currentSlot.IsEmpty)
            {
                // Closing the other panel raises its OnHide, which runs HideExitButton and
                // NullSlot and clears _currentSlot, so the slot is saved here and restored
                // afterwards.
                var temp = _currentSlot;

                if (_upgradeSystem.IsOpen)
                {
                    _upgradeSystem.Cleaning();
                }

                _currentSlot = temp;

                _buySystem.Show(_currentSlot);
                _exitButton.transform.localScale = Vector3.one;
                _currentSlot.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.green;

            }
            else
            {
                var temp = _currentSlot;

                if (_buySystem.IsOpen)
                {
                    _buySystem.Cleaning();
                }

                _currentSlot = temp;

                _upgradeSystem.Show(_currentSlot);
                _exitButton.transform.localScale = Vector3.one;
                _currentSlot.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.green;
            }
        }
        private void Hide()
        {
            NullSlot();

            _buySystem.Cleaning();
            _upgradeSystem.Cleaning();
        }
        private void HideExitButton()
        {
            // Hides the button by scaling it to zero rather than deactivating its object.
            _exitButton.transform.localScale = Vector3.zero;
            NullSlot();
        }
        private void NullSlot()
        {
            if (_currentSlot != null)
            {
                _currentSlot.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
            }
            _currentSlot = null;
        }
    }
}
