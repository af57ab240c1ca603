using UnityEngine;
using UnityEngine.UI;
using QuasaBex;

/// <summary>
/// Copies the shop entry's name, description, price and item kind from whichever shop settings
/// component sits on the same object.
/// </summary>
public class InfomationOfItem : MonoBehaviour
{
    /// <summary>
    /// The declared order differs from ShopController.CurrentButton. ShopController maps between
    /// them by name in a switch, so never cast one to the other.
    /// </summary>
    public enum Item
    {
        Dice,
        GoldDice,

        Lv1Chest,
        Lv2Chest,
        Lv3Chest,
        Lv4Chest,
        Lv5Chest,

        CharacterBox,
        RainbowBox,
        RainbowCharacterBox,
        NormalCard,
        GoldCard,
        Popgun,
    }

    private string itemName;
    private string itemInfo;
    private int point;
    public Item item;

    private void Start()
    {
        InfoChecker();
    }

    private void InfoChecker()
    {
        // ShopSetting_Characters wins if both components are present. With neither, the name and
        // description stay null, the price stays 0 and the kind stays Dice.
        if (gameObject.GetComponent<ShopSetting_Characters>())
        {
            itemName = gameObject.GetComponent<ShopSetting_Characters>().Name;
            itemInfo = gameObject.GetComponent<ShopSetting_Characters>().Info;
            point = gameObject.GetComponent<ShopSetting_Characters>().Point;
            item = gameObject.GetComponent<ShopSetting_Characters>().item;
        }
        else if (gameObject.GetComponent<ShopSetting_Item>())
        {
            itemName = gameObject.GetComponent<ShopSetting_Item>().Name;
            itemInfo = gameObject.GetComponent<ShopSetting_Item>().Info;
            point = gameObject.GetComponent<ShopSetting_Item>().Point;
            item = gameObject.GetComponent<ShopSetting_Item>().item;
        }
    }

    public string ItemName()
    {
        return itemName;
    }

    public string ItemInfo()
    {
        return itemInfo;
    }

    public int Point()
    {
        return point;
    }
}
