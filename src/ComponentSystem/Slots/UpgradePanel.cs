/*
 * Displays a module's level and upgrade cost and turns clicks on its remove button into the
 * OnRemove event, which UpgradeSystem handles; Initialize must be called once to wire the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ComponentSystem.Slots
{
    public class UpgradePanel : MonoBehaviour
    {
        [SerializeField] private Button _removeButton;
        [SerializeField] private TMPro.TMP_Text curLevel;
        [SerializeField] private TMPro.TMP_Text _costText;

        public event System.Action OnRemove;

        public void Initialize()
        {
            _removeButton.onClick.AddListener(ClickRemoveButton);
        }

        public void SetLevelText(int level, int maxLevel)
        {
            // For level 2 of 5 this shows "level:  2/5".
            curLevel.text = "level:  " + level + "/" + maxLevel;
        }

        public void SetCostText(int cost)
        {
            _costText.text = "Upgrade: " + cost;
        }
        public void ButtonDeleteSetActive(bool active)
        {
            _removeButton.gameObject.SetActive(active);
        }

        private void ClickRemoveButton()
        {
            OnRemove?.Invoke();
        }
    }
}
