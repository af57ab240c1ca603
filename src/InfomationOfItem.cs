/*
 * Each instance holds one item kind and works out, on every call, that item's display name and
 * description in the current language and its point cost. ItemName and ItemInfo first read the
 * language from LanguageController.Instance, then pick the matching entry under its shop data.
 * Point reads the cost from ShopManager.Instance.needPoint. Nothing is cached, so both singletons
 * must exist whenever these methods run, and a language change shows up on the next call.
 */
using UnityEngine;
using QuasaBex;

public partial class InfomationOfItem : MonoBehaviour
{
    /// <summary>
    /// Unity serializes an enum field as its underlying integer, so inserting or reordering values
    /// here silently changes which item every already-configured instance refers to; add new values
    /// at the end. A new value also needs a branch in ItemName, ItemInfo and Point, or it falls
    /// through to their fallback returns.
    /// </summary>
    public enum Item { Dice, GoldDice, NormalCard, GoldCard,
    Lv1Chest,Lv2Chest, Lv3Chest, Lv4Chest, Lv5Chest,
    CharacterBox, RainbowBox, RainbowCharacterBox, Popgun}
    /// <summary>
    /// Set per instance, normally in the Inspector; it is the only input besides the two singletons
    /// that decides what the three methods return.
    /// </summary>
    public Item item;
    /// <summary>
    /// Resolves the name in two steps: the language picks which field to read (Korean or English),
    /// then the item picks which shop entry to read it from. For example, with langs Korean and
    /// item GoldCard, the result is shop.goldCard.Korean.
    /// </summary>
    [HideInInspector] public string ItemName() {
        // The language is re-read on each call rather than stored, so text built from this method
        // follows the current setting.
        if (LanguageController.Instance.langs == Languages.Korean)
        {
            if (item == Item.Dice)
            {
                return LanguageController.Instance.shop.dice.Korean;
            }else if (item == Item.GoldDice)
            {
                return LanguageController.Instance.shop.goldDice.Korean;
            }else if (item == Item.Lv1Chest)
            {
                return LanguageController.Instance.shop.lv1chest.Korean;
            }else if (item == Item.Lv2Chest)
            {
                return LanguageController.Instance.shop.lv2chest.Korean;
            }else if (item == Item.Lv3Chest)
            {
                return LanguageController.Instance.shop.lv3chest.Korean;
            }else if (item == Item.Lv4Chest)
            {
                return LanguageController.Instance.shop.lv4chest.Korean;
            }else if (item == Item.Lv5Chest)
            {
                return LanguageController.Instance.shop.lv5chest.Korean;
            }else if (item == Item.NormalCard)
            {
                return LanguageController.Instance.shop.normalCard.Korean;
            }else if (item == Item.GoldCard)
            {
                return LanguageController.Instance.shop.goldCard.Korean;
            }else if (item == Item.CharacterBox)
            {
                return LanguageController.Instance.shop.characterBox.Korean;
            }else if (item == Item.RainbowBox)
            {
                return LanguageController.Instance.shop.rainbowBox.Korean;
            }else if (item == Item.RainbowCharacterBox)
            {
                return LanguageController.Instance.shop.rainbowCharacterBox.Korean;
            }else if (item == Item.Popgun)
            {
                return LanguageController.Instance.shop.popgun.Korean;
            }else
            {
                // Every Item value has its own branch above, so this string is returned only when
                // item holds an integer outside the enum, such as one cast in code or left from
                // removed values.
                return "Item Name Error (KOREAN)";
            }
        } else if (LanguageController.Instance.langs == Languages.English)
        {
            if (item == Item.Dice)
            {
                return LanguageController.Instance.shop.dice.English;
            } else if (item == Item.GoldDice)
            {
                return LanguageController.Instance.shop.goldDice.English;
            }
            else if (item == Item.Lv1Chest)
            {
                return LanguageController.Instance.shop.lv1chest.English;
            }
            else if (item == Item.Lv2Chest)
            {
                return LanguageController.Instance.shop.lv2chest.English;
            }
            else if (item == Item.Lv3Chest)
            {
                return LanguageController.Instance.shop.lv3chest.English;
            }
            else if (item == Item.Lv4Chest)
            {
                return LanguageController.Instance.shop.lv4chest.English;
            }
            else if (item == Item.Lv5Chest)
            {
                return LanguageController.Instance.shop.lv5chest.English;
            }
            else if (item == Item.NormalCard)
            {
                return LanguageController.Instance.shop.normalCard.English;
            }
            else if (item == Item.GoldCard)
            {
                return LanguageController.Instance.shop.goldCard.English;
            }
            else if (item == Item.CharacterBox)
            {
                return LanguageController.Instance.shop.characterBox.English;
            }
            else if (item == Item.RainbowBox)
            {
                return LanguageController.Instance.shop.rainbowBox.English;
            }
            else if (item == Item.RainbowCharacterBox)
            {
                return LanguageController.Instance.shop.rainbowCharacterBox.English;
            }
            else if (item == Item.Popgun)
            {
                return LanguageController.Instance.shop.popgun.English;
            } else
            {
                // Like the Korean fallback, this is reached only for an item value outside the
                // enum.
                return "Item Name Error (ENGLISH)";
            }
        } else
        {
            // Any language other than Korean or English lands here, whatever the item is, so
            // supporting another language needs a new outer branch in both ItemName and ItemInfo.
            return "Item Name Error";
        }
    }
    /// <summary>
    /// Mirrors ItemName branch for branch, but reads the KoreanInfo and EnglishInfo fields of the
    /// same shop entries. The two methods must be kept in step so that an item's name and its
    /// description come from the same entry.
    /// </summary>
    [HideInInspector] public string ItemInfo() {
        if (LanguageController.Instance.langs == Languages.Korean)
        {
            if (item == Item.Dice)
            {
                return LanguageController.Instance.shop.dice.KoreanInfo;
            }
            else if (item == Item.GoldDice)
            {
                return LanguageController.Instance.shop.goldDice.KoreanInfo;
            }
            else if (item == Item.Lv1Chest)
            {
                return LanguageController.Instance.shop.lv1chest.KoreanInfo;
            }
            else if (item == Item.Lv2Chest)
            {
                return LanguageController.Instance.shop.lv2chest.KoreanInfo;
            }
            else if (item == Item.Lv3Chest)
            {
                return LanguageController.Instance.shop.lv3chest.KoreanInfo;
            }
            else if (item == Item.Lv4Chest)
            {
                return LanguageController.Instance.shop.lv4chest.KoreanInfo;
            }
            else if (item == Item.Lv5Chest)
            {
                return LanguageController.Instance.shop.lv5chest.KoreanInfo;
            }
            else if (item == Item.NormalCard)
            {
                return LanguageController.Instance.shop.normalCard.KoreanInfo;
            }
            else if (item == Item.GoldCard)
            {
                return LanguageController.Instance.shop.goldCard.KoreanInfo;
            }
            else if (item == Item.CharacterBox)
            {
                return LanguageController.Instance.shop.characterBox.KoreanInfo;
            }
            else if (item == Item.RainbowBox)
            {
                return LanguageController.Instance.shop.rainbowBox.KoreanInfo;
            }
            else if (item == Item.RainbowCharacterBox)
            {
                return LanguageController.Instance.shop.rainbowCharacterBox.KoreanInfo;
            }
            else if (item == Item.Popgun)
            {
                return LanguageController.Instance.shop.popgun.KoreanInfo;
            }
            else
            {
                // Returned only for an item value outside the enum, matching the fallback in
                // ItemName.
                return "Item Infomation Error (KOREAN)";
            }
        }
        else if (LanguageController.Instance.langs == Languages.English)
        {
            if (item == Item.Dice)
            {
                return LanguageController.Instance.shop.dice.EnglishInfo;
            }
            else if (item == Item.GoldDice)
            {
                return LanguageController.Instance.shop.goldDice.EnglishInfo;
            }
            else if (item == Item.Lv1Chest)
            {
                return LanguageController.Instance.shop.lv1chest.EnglishInfo;
            }
            else if (item == Item.Lv2Chest)
            {
                return LanguageController.Instance.shop.lv2chest.EnglishInfo;
            }
            else if (item == Item.Lv3Chest)
            {
                return LanguageController.Instance.shop.lv3chest.EnglishInfo;
            }
            else if (item == Item.Lv4Chest)
            {
                return LanguageController.Instance.shop.lv4chest.EnglishInfo;
            }
            else if (item == Item.Lv5Chest)
            {
                return LanguageController.Instance.shop.lv5chest.EnglishInfo;
            }
            else if (item == Item.NormalCard)
            {
                return LanguageController.Instance.shop.normalCard.EnglishInfo;
            }
            else if (item == Item.GoldCard)
            {
                return LanguageController.Instance.shop.goldCard.EnglishInfo;
            }
            else if (item == Item.CharacterBox)
            {
                return LanguageController.Instance.shop.characterBox.EnglishInfo;
            }
            else if (item == Item.RainbowBox)
            {
                return LanguageController.Instance.shop.rainbowBox.EnglishInfo;
            }
            else if (item == Item.RainbowCharacterBox)
            {
                return LanguageController.Instance.shop.rainbowCharacterBox.EnglishInfo;
            }
            else if (item == Item.Popgun)
            {
                return LanguageController.Instance.shop.popgun.EnglishInfo;
            }
            else
            {
                // Returned only for an item value outside the enum, matching the English fallback
                // in ItemName.
                return "Item Infomation Error (ENGLISH)";
            }
        }
        else
        {
            // Returned for any language other than Korean or English, with the same rule as
            // ItemName.
            return "Item Infomation Error";
        }
    }
    /// <summary>
    /// Unlike the text methods, the cost does not depend on language. Most items map to a named
    /// field of needPoint, while the five chest levels share one indexed collection.
    /// </summary>
    public int Point()
    {
        if (item == Item.Dice)
        {
            return ShopManager.Instance.needPoint.dice;
        }
        else if (item == Item.GoldDice)
        {
            return ShopManager.Instance.needPoint.goldDice;
        }
        else if (item == Item.Lv1Chest)
        {
            // Chest levels map to zero-based indices: Lv1Chest reads chestPoint[0] and Lv5Chest
            // reads chestPoint[4]. For example, Lv3Chest returns chestPoint[2]. The collection
            // therefore needs at least five entries, or asking for a higher level throws an
            // out-of-range exception.
            return ShopManager.Instance.needPoint.chestPoint[0];
        }
        else if (item == Item.Lv2Chest)
        {
            return ShopManager.Instance.needPoint.chestPoint[1];
        }
        else if (item == Item.Lv3Chest)
        {
            return ShopManager.Instance.needPoint.chestPoint[2];
        }
        else if (item == Item.Lv4Chest)
        {
            return ShopManager.Instance.needPoint.chestPoint[3];
        }
        else if (item == Item.Lv5Chest)
        {
            // This is the highest index read, so chestPoint must have at least five entries for
            // every chest level to resolve.
            return ShopManager.Instance.needPoint.chestPoint[4];
        }
        else if (item == Item.NormalCard)
        {
            return ShopManager.Instance.needPoint.normalCard;
        }
        else if (item == Item.GoldCard)
        {
            return ShopManager.Instance.needPoint.goldCard;
        }
        else if (item == Item.CharacterBox)
        {
            return ShopManager.Instance.needPoint.characterBox;
        }
        else if (item == Item.RainbowBox)
        {
            return ShopManager.Instance.needPoint.rainbowBox;
        }
        else if (item == Item.RainbowCharacterBox)
        {
            return ShopManager.Instance.needPoint.rainbowCharacterBox;
        }
        else if (item == Item.Popgun)
        {
            return ShopManager.Instance.needPoint.popgun;
        }
        else
        {
            // This value is reached only when item is outside the enum, because every defined
            // value returns earlier. It is a large number rather than an exception, so callers get
            // an int back in every case.
            return 9999999;
        }
    }
}
