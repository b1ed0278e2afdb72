/*
 * Shop panel logic. The constructor subscribes to money changes and to every BuySlot's OnBuy, and
 * Show opens the panel for a chosen Slot. A purchase the player can afford is paid for, installs
 * the prefab into that slot, plays a sound and closes the panel through Cleaning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ComponentSystem.Slots
{
    public class BuySystem
    {
        private List<BuySlot> _slots;

        private readonly GameObject _panel;

        public bool IsOpen { get; private set; }

        /// <summary>
        /// The slot being shopped for; it is null while the panel is closed, and Buy ignores clicks
        /// then.
        /// </summary>
        private Slot _currentSlot;

        public event Action OnHide;
        
        private readonly PlayerResources _playerResources;
        
        private AudioClip buySound;
      

        public BuySystem(List<BuySlot> slots, GameObject panel, PlayerResources playerResources, AudioClip buySound)
        {
            this._playerResources = playerResources;
            this.buySound = buySound;

            _playerResources.OnMoneyChange += UpdateButtons;
            _slots = slots;
            _panel = panel;
            
            for (int i = 0; i < _slots.Count; i++) 
                _slots[i].OnBuy += Buy;
        }

        public void Show(Slot slot)
        {
            _currentSlot = slot;
            // The panel is shown and hidden by changing its scale rather than by activating or
            // deactivating it.
            _panel.GetComponent <RectTransform>().localScale  = Vector3.one;
            IsOpen = true;
        }

        public void UpdateButtons(int count)
        {
            for (int i = 0; i < _slots.Count; i++)
            {
                // A cost equal to the money counts as affordable: cost 50 with 50 money gives a
                // white button.
                if (_slots[i].dataModuleForBuy.cost <= count)
                {
                    _slots[i].UpdateButton(true);
                }
                else if(_slots[i].dataModuleForBuy.cost > count)
                {
                    _slots[i].UpdateButton(false);
                }
            }
        }

        private void Buy(DataModuleForBuy data)
        {
            if(_currentSlot == null)
                return;
            
            // When the player cannot pay, nothing happens and the panel stays open.
            if (_playerResources.CanRemove(data.cost))
            {
                _playerResources.Remove(data.cost);
                _currentSlot.SetModule(data.prefab);
                
                AudioManagerAll.Instance.Play(buySound, 1f, true);

                Cleaning();
            }
        }

        public void Cleaning()
        {
            OnHide?.Invoke();
            _currentSlot = null;
            IsOpen = false;
            _panel.GetComponent <RectTransform>().localScale  = Vector3.zero;
        }
    }
}
