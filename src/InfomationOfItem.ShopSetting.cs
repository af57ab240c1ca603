/*
 * Copies the display name, description, price and item kind from a ShopSetting_Characters or
 * ShopSetting_Item component on the same object into this object's fields when it starts. If
 * neither component is present, the fields keep their defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using QuasaBex;

public partial class InfomationOfItem : MonoBehaviour
{
    private string itemName;
    private string itemInfo;
    private int point;

    private void Start()
    {
        InfoChecker();
    }

    private void InfoChecker()
    {
        // The character setting is checked first, so it wins when both components are present.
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
}
