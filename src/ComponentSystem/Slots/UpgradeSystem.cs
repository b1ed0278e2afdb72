/*
 * Drives the upgrade panel for one filled slot at a time: Show binds the slot, fills the texts and
 * tints the upgrade button, and Cleaning unbinds it and hides the panel. Money changes re-run
 * UpdateButtons, so the button colour follows the player's funds while the panel is open. An
 * upgrade spends the current cost, upgrades the component, raises the cost and closes the panel;
 * removing deletes the module and also closes it. Cleaning raises OnHide first, which
 * ModuleManager uses to hide its exit button and clear the slot highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ComponentSystem.Slots
{
    public class UpgradeSystem
    {
        private readonly UpgradePanel _upgradePanel;
        private Slot _currentSlot;
        private Button _buttonUpgrade;
        public bool IsOpen { get; private set; }
        private readonly PlayerResources _playerResources;
        private AudioClip upgradeSound;

        private Action<ComponentCar> deathHandler;

        public event Action OnHide;

        public UpgradeSystem(UpgradePanel panel, PlayerResources playerResources, Button buttonUpgrade, AudioClip upgradeSound)
        {
            this._playerResources = playerResources;
            _playerResources.OnMoneyChange += UpdateButtons;
            this._buttonUpgrade = buttonUpgrade;
            this.upgradeSound = upgradeSound;
            _buttonUpgrade.onClick.AddListener(Upgrade);
            this._upgradePanel = panel;
            _upgradePanel.OnRemove += Remove;

            // A single handler instance is reused so the panel closes whenever the shown module
            // dies, and is removed again when the panel closes or shows another module.
            deathHandler = car => Cleaning();
        }

        public void Show(Slot slot)
        {
            IsOpen = true;
            // Detaches from the previously shown module so its death no longer closes the panel.
            if (_currentSlot != null) _currentSlot.ComponentCar.OnDeathEvent -= deathHandler;
            _currentSlot = slot;
            _currentSlot.ComponentCar.OnDeathEvent += deathHandler;
            if (_currentSlot.ComponentCar.TryGetComponent(out IWorkComponent component))
            {
                _upgradePanel.SetCostText(_currentSlot.ComponentCar.Data.CostUpgrade);
                _upgradePanel.SetLevelText(component.Level, _currentSlot.ComponentCar.Data.MaxLevelUpgrade);
            }
            _upgradePanel.GetComponent<RectTransform>().localScale = Vector3.one;

            // Heart modules get no remove button, so they cannot be deleted from this panel.
            if (_currentSlot.ComponentCar.Data.Type == ComponentType.Heart)
            {
                _upgradePanel.ButtonDeleteSetActive(false);
            }
            else
            {
                _upgradePanel.ButtonDeleteSetActive(true);
            }

            UpdateButtons(_playerResources.Money);
        }
        private void Upgrade()
        {
            if (_currentSlot == null) { return; }

            // Requires a level component, enough money for the current cost and a level below the
            // maximum; otherwise the click does nothing.
            if (_currentSlot != null && _currentSlot.ComponentCar.TryGetComponent(out IWorkComponent component)
                && _playerResources.CanRemove(_currentSlot.ComponentCar.Data.CostUpgrade)
                && _currentSlot.ComponentCar.Data.MaxLevelUpgrade > _currentSlot.ComponentCar.GetComponent<IWorkComponent>().Level)
            {
                _playerResources.Remove(_currentSlot.ComponentCar.Data.CostUpgrade);
                component.Upgrade(1.25f);
                // Passes the current cost times 1.6, rounded, so a cost of 100 yields 160.
                _currentSlot.ComponentCar.Data.UpCostUpgrade(Mathf.RoundToInt(_currentSlot.ComponentCar.Data.CostUpgrade * 1.6f));
                AudioManagerAll.Instance.Play(upgradeSound, 1, true);
                Cleaning();
            }
        }
        public void UpdateButtons(int count)
        {
            // Money changes arrive even while the panel is closed; with no slot bound there is
            // nothing to refresh.
            if (_currentSlot == null) { return; }

            if (_currentSlot.ComponentCar.TryGetComponent(out IWorkComponent component))
            {
                _upgradePanel.SetCostText(_currentSlot.ComponentCar.Data.CostUpgrade);
                _upgradePanel.SetLevelText(component.Level, _currentSlot.ComponentCar.Data.MaxLevelUpgrade);
            }

            if (!_currentSlot.ComponentCar.TryGetComponent(out IWorkComponent _)) { return; }

            // White when the cost is affordable and the level is below maximum, red otherwise;
            // with a cost of 160 and 150 money the button turns red.
            if (_currentSlot.ComponentCar.Data.CostUpgrade <= count && _currentSlot.ComponentCar.Data.MaxLevelUpgrade > _currentSlot.ComponentCar.GetComponent<IWorkComponent>().Level)
            {
                UpdateButton(true);
            }
            else if (_currentSlot.ComponentCar.Data.CostUpgrade > count || _currentSlot.ComponentCar.Data.MaxLevelUpgrade <= _currentSlot.ComponentCar.GetComponent<IWorkComponent>().Level)
            {
                UpdateButton(false);
            }
        }
        public void UpdateButton(bool isCanBuy)
        {
            if (isCanBuy)
            {
                _buttonUpgrade.GetComponent<Image>().color = Color.white;
            }
            else
            {
                _buttonUpgrade.GetComponent<Image>().color = Color.red;
            }
        }
        private void Remove()
        {
            if (_currentSlot == null) { return; }

            // RemoveModule destroys the module's object; Cleaning then unbinds the slot and hides
            // the panel.
            _currentSlot.RemoveModule();
            Cleaning();
        }
        public void Cleaning()
        {
            // OnHide goes out before state is reset, so listeners run while the panel is still
            // marked open.
            OnHide?.Invoke();
            IsOpen = false;
            if (_currentSlot != null) _currentSlot.ComponentCar.OnDeathEvent -= deathHandler;
            _currentSlot = null;
            _upgradePanel.GetComponent<RectTransform>().localScale = Vector3.zero;
        }
    }
}
