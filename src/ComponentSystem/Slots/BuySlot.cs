/*
 * One shop entry. On Awake it fills its icon, name, description and cost from dataModuleForBuy and
 * hooks up the button; a click raises OnBuy with that data, and BuySystem decides whether the
 * purchase goes through.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ComponentSystem.Slots
{
    public class BuySlot : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _description;
        [SerializeField] private TMP_Text _cost;
        [SerializeField] private Button _buttonBuy;
        /// <summary>
        /// Must be set before Awake, since Awake reads its fields.
        /// </summary>
        public DataModuleForBuy dataModuleForBuy;
        

        public event Action<DataModuleForBuy> OnBuy;

        private void Awake()
        {
            _buttonBuy.onClick.AddListener(Buy);
            
            _image.sprite = dataModuleForBuy.icon;
            _name.text = dataModuleForBuy.title;
            _description.text = dataModuleForBuy.description;
            _cost.text = dataModuleForBuy.cost.ToString();
        }

        /// <summary>
        /// Only tints the button white or red; the button stays clickable either way.
        /// </summary>
        public void UpdateButton(bool isCanBuy)
        {
            if (isCanBuy)
            {
                _buttonBuy.GetComponent<Image>().color = Color.white;
            }
            else
            {
                _buttonBuy.GetComponent<Image>().color = Color.red;
            }
        }

        private void Buy()
        {
            OnBuy?.Invoke(dataModuleForBuy);
        }
    }
}
