using UnityEngine;

/// <summary>
/// Shop entry data set in the Inspector; InfomationOfItem copies it on Start.
/// </summary>
public class ShopSetting_Characters : MonoBehaviour
{
    public string Name;
    public string Info;
    public int Point;
    public InfomationOfItem.Item item;
}
