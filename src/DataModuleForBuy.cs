/*
 * Asset describing a purchasable module: its prefab, its price, and the icon, title and
 * description shown for it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FILENAME", menuName = "MENUNAME", order = 0)]

public class DataModuleForBuy : ScriptableObject
{
    public GameObject prefab;
    public int cost;
    public Sprite icon;
    public string title;
    public string description;
}
