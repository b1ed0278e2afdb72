/*
 * Shows the player's money as text, subscribing to OnMoneyChange and drawing the current total
 * once at Initialize; 25 shows "Money: 25".
 */
using TMPro;
using UnityEngine;

public class PlayerMoneyUI : MonoBehaviour
{
    [SerializeField] private TMP_Text _playerMoneyText;


    public void Initialize(PlayerResources playerResources)
    {
        playerResources.OnMoneyChange += DisplayPlayerMoney;
        DisplayPlayerMoney(playerResources.Money);
    }

    private void DisplayPlayerMoney(int amount)
    {
        _playerMoneyText.text = "Money: " + amount;
    }
}
