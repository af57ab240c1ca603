/*
 * Holds one inspector-set category name string and has no behaviour.
 */
using UnityEngine;

public class ShopCategoryController : MonoBehaviour
{
    public string categoryName;
}
