/*
 * Runs a 3D shop of two horizontal carousels: category objects above mouse y = 1000 pixels and
 * item objects below. CreateShop builds both, with the first entry enlarged in the center, and
 * loads the Coin items. OnShopScroller starts one input loop per strip; each loop drags all
 * entries with a swipe and, on release, slides the nearest one to the center. Snapping a category
 * rebuilds the item strip from ShopManager. The item loop copies the centered item's name, text
 * and price to the UI each frame, and Update tints the buy button by whether the saved balance
 * covers that price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuasaBex;

public class ShopController : MonoBehaviour
{
    /// <summary>
    /// Receives the refreshed balance whenever CreateItems switches currency panels.
    /// </summary>
    public UIController uiController;

    /// <summary>
    /// Same members as InfomationOfItem.Item, in the same order. Values are set only through
    /// the name-by-name switch in CRItemScroller.
    /// </summary>
    public enum CurrentButton
    {
        Dice,
        GoldDice,
        NormalCard,
        GoldCard,
        Lv1Chest,
        Lv2Chest,
        Lv3Chest,
        Lv4Chest,
        Lv5Chest,
        CharacterBox,
        RainbowBox,
        RainbowCharacterBox,
        Popgun,
    }

    /// <summary>
    /// Set each frame by CRItemScroller from the centered item's kind.
    /// </summary>
    public CurrentButton currentButton;
    /// <summary>
    /// Category prefabs, laid out left to right in array order; entry 0 starts centered.
    /// </summary>
    public GameObject[] shopCategorys;
    /// <summary>
    /// World position the category strip is centered on; its x is the snap target.
    /// </summary>
    public Vector3 cgcenterPoint;
    private GameObject currentCategory;
    /// <summary>
    /// World position the item strip is centered on; its x is the snap target and its z the resting
    /// depth that MoveAndScale pushes forward from.
    /// </summary>
    public Vector3 centerPoint;
    /// <summary>
    /// Buy button tints: lockBtn when the balance is below currentButtonPoint, unlockBtn otherwise.
    /// </summary>
    public Color unlockBtn;
    public Color lockBtn;
    public GameObject parentItems;
    public GameObject parentCategorys;
    /// <summary>
    /// Shown only for cards and Popgun, with the owned count.
    /// </summary>
    public GameObject itemAmountObj;
    public GameObject buyButtonBackground;
    public Text point;
    public Text itemName;
    public Text itemInfo;
    public Text itemAmount;
    /// <summary>
    /// After CreateItems with Coin, Point or Rainbow Diamond, only the matching one of these three
    /// panels is active.
    /// </summary>
    public GameObject coinPanel;
    public GameObject pointPanel;
    public GameObject rainbowDiamondPanel;
    private GameObject currentItem;
    /// <summary>
    /// Centered item before the latest item snap; SnapAndRotate compares against it to decide
    /// whether to restart the spin.
    /// </summary>
    private GameObject lastCurrentItem;
    private List<GameObject> listCategory = new List<GameObject>();
    private List<GameObject> listItem = new List<GameObject>();
    /// <summary>
    /// Handle of the spin running on currentItem, kept so it can be stopped.
    /// </summary>
    private IEnumerator rotateCoroutine;
    /// <summary>
    /// Keeps both scroller loops running; each exits on the first frame it sees this false.
    /// </summary>
    [HideInInspector]
    public bool openedItemList;
    /// <summary>
    /// Swipe start and latest sample in screen pixels, shared by both scroller loops; each loop
    /// moves startPos up to the newest sample after every applied step.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    private float startTime;
    private float endTime;
    /// <summary>
    /// True while CRRotateItem is spinning the current item.
    /// </summary>
    private bool isCurrentItemRotating;
    /// <summary>
    /// Set once a press passes the swipe thresholds; a release without it does not snap, so taps
    /// leave the strips in place.
    /// </summary>
    private bool hasMoved;
    private Coroutine snapRoutine, categorySnapRoutine;   // the running snaps, stopped when a new swipe snaps again

    #region Private vars
    /// <summary>
    /// Index of the entry placed at the center when a strip is built; the builders set it to 0 on
    /// each pass, so the first prefab is centered.
    /// </summary>
    private int currentCategoryIndex;
    /// <summary>
    /// Offset of the entry being placed from the centered one, in spacing units.
    /// </summary>
    private int categoryDeltaIndex;
    /// <summary>
    /// Currency of the loaded item list (Coin, Point or Rainbow Diamond); selects the PlayerPrefs
    /// balance in CurrentButtonState.
    /// </summary>
    private string currentCategoryName;
    private int currentItemIndex;
    private int deltaIndex;
    /// <summary>
    /// Price of the centered item, refreshed each frame by CRItemScroller.
    /// </summary>
    [HideInInspector]
    public int currentButtonPoint;
    #endregion

    /// <summary>
    /// Category strip layout: entries cgspace apart, scaled between cgminScale and cgmaxScale by
    /// closeness to cgcenterPoint.
    /// </summary>
    [Header("Category config")]
    public float cgminScale = 1f;
    public float cgmaxScale = 1.5f;
    public float cgspace = 8f;
    public float cgswipeThresholdX = 5f;
    public float cgswipeThresholdY = 50f;
    public float cgrotateSpeed = 30f;
    public float cgsnapTime = 0.3f;
    public float cgresetRotateSpeed = 180f;
    [Range(0.1f, 1f)]
    public float cgscrollSpeedFactor = 0.25f;
    public Vector3 cgoriginalScale = Vector3.one;
    public Vector3 cgoriginalRotation = Vector3.zero;

    /// <summary>
    /// Item strip layout and motion: entries characterSpace apart, scaled between minScale and
    /// maxScale, and pushed up to moveForwardAmount forward near the center. Swipe thresholds are
    /// in pixels, rotate speeds in degrees per second and snapTime in seconds. The swipe
    /// thresholds, scrollSpeedFactor and snapTime also drive the category strip.
    /// </summary>
    [Header("Scroller config")]
    public float minScale = 1f;
    public float maxScale = 1.5f;
    public float characterSpace = 3f;
    public float moveForwardAmount = 2f;
    public float swipeThresholdX = 5f;
    public float swipeThresholdY = 50f;
    public float rotateSpeed = 30f;
    public float snapTime = 0.3f;
    public float resetRotateSpeed = 180f;
    [Range(0.1f, 1f)]
    public float scrollSpeedFactor = 0.25f;
    public Vector3 originalScale = Vector3.one;
    public Vector3 originalRotation = Vector3.zero;

    [Header("UI stuff")]
    public Color lockColor = Color.black;

    void Update()
    {
        // Runs each frame so the tint follows both balance changes and the centered item's price.
        CurrentButtonState();
    }

    void CurrentButtonState()
    {
        // Coin reads COINS, Point reads POINTS, and any other name reads RAINBOWDIAMONDS,
        // including the null name before CreateItems first runs. Example: 120 coins against a
        // price of 150 gives lockBtn.
        if (currentCategoryName == "Coin")
        {
            if (PlayerPrefs.GetInt("COINS") < currentButtonPoint)
            {
                buyButtonBackground.GetComponent<Image>().color = lockBtn;
            }
            else
            {
                buyButtonBackground.GetComponent<Image>().color = unlockBtn;
            }
        }
        else if (currentCategoryName == "Point")
        {
            if (PlayerPrefs.GetInt("POINTS") < currentButtonPoint)
            {
                buyButtonBackground.GetComponent<Image>().color = lockBtn;
            }
            else
            {
                buyButtonBackground.GetComponent<Image>().color = unlockBtn;
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("RAINBOWDIAMONDS") < currentButtonPoint)
            {
                buyButtonBackground.GetComponent<Image>().color = lockBtn;
            }
            else
            {
                buyButtonBackground.GetComponent<Image>().color = unlockBtn;
            }
        }
    }

    public void CreateShop()
    {
        // Builds the category strip, then loads the Coin items regardless of which category prefab
        // is first.
        CreateCategorys();

        CreateItems("Coin");
    }

    public void CreateCategorys()
    {
        // Clearing the list first leaves it holding only the new instances while the old child
        // objects are destroyed.
        listCategory.Clear();

        foreach (Transform f in parentCategorys.transform)
        {
            Destroy(f.gameObject);
        }

        for (int i = 0; i < shopCategorys.Length; i++)
        {
            currentCategoryIndex = 0;

            currentCategoryIndex = Mathf.Clamp(currentCategoryIndex, 0, shopCategorys.Length - 1);

            // Example: with cgspace 8, the third prefab (i = 2) lands at cgcenterPoint.x + 16.
            categoryDeltaIndex = i - currentCategoryIndex;
            GameObject newObj = Instantiate(shopCategorys[i], cgcenterPoint, Quaternion.Euler(cgoriginalRotation.x, cgoriginalRotation.y, cgoriginalRotation.z));
            listCategory.Add(newObj);
            newObj.transform.localScale = cgoriginalScale;
            newObj.transform.position = cgcenterPoint + new Vector3(categoryDeltaIndex * cgspace, 0f, 0f);
            newObj.transform.SetParent(parentCategorys.transform);
        }

        // Needs at least one category prefab. The centered one gets cgmaxScale and is moved
        // forward by the item strip's moveForwardAmount, a depth that CategoryMoveAndScale resets
        // on the first drag.
        currentCategory = listCategory[currentCategoryIndex];
        currentCategory.transform.localScale = cgmaxScale * cgoriginalScale;
        currentCategory.transform.position += moveForwardAmount * Vector3.forward;
    }

    public void CreateItems(string categoryName = "Coin")
    {
        // Stored before building so CurrentButtonState switches currency at once.
        currentCategoryName = categoryName;

        listItem.Clear();

        foreach (Transform t in parentItems.transform)
        {
            Destroy(t.gameObject);
        }

        // Each known name loads its ShopManager list, shows only its own currency panel and pushes
        // the saved balance to the UI; an unknown name builds nothing.
        if(categoryName == "Coin")
        {
            for (int i = 0; i < ShopManager.Instance.coin.items.Count; i++)
            {
                currentItemIndex = 0;

                currentItemIndex = Mathf.Clamp(currentItemIndex, 0, ShopManager.Instance.coin.items.Count - 1);

                deltaIndex = i - currentItemIndex;
                GameObject newObj = Instantiate(ShopManager.Instance.coin.items[i], centerPoint, Quaternion.Euler(originalRotation.x, originalRotation.y, originalRotation.z));
                listItem.Add(newObj);
                newObj.transform.localScale = originalScale;
                // Example: with characterSpace 3, item 2 lands at centerPoint.x + 6.
                newObj.transform.position = centerPoint + new Vector3(deltaIndex * characterSpace, 0f, 0f);
                newObj.transform.SetParent(parentItems.transform);
            }

            coinPanel.SetActive(true);
            pointPanel.SetActive(false);
            rainbowDiamondPanel.SetActive(false);
            uiController.CoinsUpdated(0, PlayerPrefs.GetInt("COINS"));
        }
        else if(categoryName == "Point")
        {
            for (int i = 0; i < ShopManager.Instance.point.items.Count; i++)
            {
                currentItemIndex = 0;

                currentItemIndex = Mathf.Clamp(currentItemIndex, 0, ShopManager.Instance.point.items.Count - 1);

                deltaIndex = i - currentItemIndex;
                GameObject newObj = Instantiate(ShopManager.Instance.point.items[i], centerPoint, Quaternion.Euler(originalRotation.x, originalRotation.y, originalRotation.z));
                listItem.Add(newObj);
                newObj.transform.localScale = originalScale;
                newObj.transform.position = centerPoint + new Vector3(deltaIndex * characterSpace, 0f, 0f);
                newObj.transform.SetParent(parentItems.transform);
            }

            coinPanel.SetActive(false);
            pointPanel.SetActive(true);
            rainbowDiamondPanel.SetActive(false);
            uiController.PointsUpdated(0, PlayerPrefs.GetInt("POINTS"));
        }
        else if (categoryName == "Rainbow Diamond")
        {
            for (int i = 0; i < ShopManager.Instance.rainbowDiamond.items.Count; i++)
            {
                currentItemIndex = 0;

                currentItemIndex = Mathf.Clamp(currentItemIndex, 0, ShopManager.Instance.rainbowDiamond.items.Count - 1);

                deltaIndex = i - currentItemIndex;
                GameObject newObj = Instantiate(ShopManager.Instance.rainbowDiamond.items[i], centerPoint, Quaternion.Euler(originalRotation.x, originalRotation.y, originalRotation.z));
                listItem.Add(newObj);
                newObj.transform.localScale = originalScale;
                newObj.transform.position = centerPoint + new Vector3(deltaIndex * characterSpace, 0f, 0f);
                newObj.transform.SetParent(parentItems.transform);
            }

            coinPanel.SetActive(false);
            pointPanel.SetActive(false);
            rainbowDiamondPanel.SetActive(true);
            uiController.RainbowDiamondUpdated(0, PlayerPrefs.GetInt("RAINBOWDIAMONDS"));
        }

        // Needs a non-empty list. The first item is enlarged to maxScale, pushed moveForwardAmount
        // forward and set spinning. lastCurrentItem is cleared so the next snap restarts the spin.
        currentItem = listItem[currentItemIndex];
        currentItem.transform.localScale = maxScale * originalScale;
        currentItem.transform.position += moveForwardAmount * Vector3.forward;
        lastCurrentItem = null;
        StartRotateCurrentItem();
    }
    
    private void StartRotateCurrentItem()
    {
        // Stopping first keeps a single spin coroutine; the previous item keeps whatever angle it
        // had.
        StopRotateCurrentItem(false);
        rotateCoroutine = CRRotateItem(currentItem.transform);
        StartCoroutine(rotateCoroutine);
        isCurrentItemRotating = true;
    }
    /// <summary>
    /// With resetRotation set, currentItem eases back to originalRotation; the item scroller uses
    /// this when a drag begins.
    /// </summary>
    private void StopRotateCurrentItem(bool resetRotation = false)
    {
        if (rotateCoroutine != null)
        {
            StopCoroutine(rotateCoroutine);
        }
        isCurrentItemRotating = false;
        if (resetRotation)
        {
            StartCoroutine(CRResetItemRotation(currentItem.transform));
        }
    }

    /// <summary>
    /// Never ends on its own; only StopRotateCurrentItem halts it. Example: rotateSpeed 30 turns
    /// the item 30 degrees per second.
    /// </summary>
    private IEnumerator CRRotateItem(Transform itemTf)
    {
        while (true)
        {
            itemTf.Rotate(new Vector3(0f, rotateSpeed * Time.deltaTime, 0f));
            yield return null;
        }
    }

    private IEnumerator CRResetItemRotation(Transform itemTf)
    {
        Vector3 startRotation = itemTf.rotation.eulerAngles;
        Vector3 endRotation = originalRotation;
        float timePast = 0f;
        // Duration depends on the y gap only. Example: going from y = 270 back to 0 at
        // resetRotateSpeed 180 takes 1.5 s. A zero gap skips the loop.
        float rotateAngle = Mathf.Abs(endRotation.y - startRotation.y);
        float rotateTime = rotateAngle / resetRotateSpeed;
        while (timePast < rotateTime)
        {
            timePast += Time.deltaTime;
            // Vector3.Lerp clamps the fraction to 1, so the last frame lands exactly on
            // originalRotation even when timePast overshoots.
            Vector3 rotation = Vector3.Lerp(startRotation, endRotation, timePast / rotateTime);
            itemTf.rotation = Quaternion.Euler(rotation);
            yield return null;
        }
    }

    private IEnumerator CRItemScroller()
    {
        while (openedItemList)
        {
            // Handles presses below y = 1000 pixels; a press exactly at 1000 starts neither loop.
            if (Input.GetMouseButtonDown(0) && Input.mousePosition.y < 1000)
            {
                startPos = Input.mousePosition;
                startTime = Time.time;
                hasMoved = false;
            }
            else if (Input.GetMouseButton(0))
            {
                if (Input.mousePosition.y < 1000)
                {
                    endPos = Input.mousePosition;
                    endTime = Time.time;
                    float moveDistanceX = Mathf.Abs(startPos.x - endPos.x);
                    float moveDistanceY = Mathf.Abs(startPos.y - endPos.y);

                    // A step counts only when the horizontal move reaches swipeThresholdX and the
                    // vertical drift stays within swipeThresholdY, so vertical drags are ignored.
                    if (moveDistanceX >= swipeThresholdX && moveDistanceY <= swipeThresholdY)
                    {
                        hasMoved = true;

                        if (isCurrentItemRotating)
                        {
                            // The first step of a drag eases the spinning item back to its rest
                            // angle.
                            StopRotateCurrentItem(true);
                        }

                        // Speed is in pixels per second since the last applied step. Example: 20
                        // px in 0.02 s is 1000 px/s; dividing by 10 and multiplying by 0.25 gives
                        // 25 units/s, about 0.4 units in a 0.016 s frame, in the finger's
                        // direction.
                        float swipeSpeed = moveDistanceX / (endTime - startTime);
                        Vector3 direction = (startPos.x - endPos.x) < 0 ? Vector3.right : Vector3.left;
                        Vector3 moveVector = direction * (swipeSpeed / 10f) * scrollSpeedFactor * Time.deltaTime;

                        for (int i = 0; i < listItem.Count; i++)
                        {
                            MoveAndScale(listItem[i].transform, moveVector);
                        }
                        // Restarting the sample here makes each frame measure only new motion, so
                        // the strip follows the finger instead of accumulating the whole drag.
                        startPos = endPos;
                        startTime = endTime;
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (Input.mousePosition.y < 1000 && hasMoved)
                {
                    // The previous center is saved before the new one is chosen, so SnapAndRotate
                    // can tell whether the centered item changed.
                    lastCurrentItem = currentItem;
                    currentItem = FindItemNearestToCenter();
                    // Positive when the nearest item sits left of center, so the strip moves
                    // right.
                    float snapDistance = centerPoint.x - currentItem.transform.position.x;
                    // A new release cancels an unfinished snap; the new distance is measured from
                    // where that snap stopped.
                    if (snapRoutine != null) StopCoroutine(snapRoutine);
                    snapRoutine = StartCoroutine(SnapAndRotate(snapDistance));
                }
            }

            // Character Information on UI
            InfomationOfItem infoItem = currentItem.GetComponent<InfomationOfItem>();
            // Refreshed every frame, mid-drag included, from currentItem, which only changes on
            // release.
            itemName.text = infoItem.ItemName();
            itemInfo.text = infoItem.ItemInfo();
            point.text = infoItem.Point().ToString();
            // Cards and Popgun show the owned count from ItemManager; the other listed kinds hide
            // the amount.
            switch (infoItem.item)
            {
                case InfomationOfItem.Item.Dice:
                    currentButton = CurrentButton.Dice;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.GoldDice:
                    currentButton = CurrentButton.GoldDice;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.Lv1Chest:
                    currentButton = CurrentButton.Lv1Chest;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.Lv2Chest:
                    currentButton = CurrentButton.Lv2Chest;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.Lv3Chest:
                    currentButton = CurrentButton.Lv3Chest;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.Lv4Chest:
                    currentButton = CurrentButton.Lv4Chest;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.Lv5Chest:
                    currentButton = CurrentButton.Lv5Chest;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.NormalCard:
                    currentButton = CurrentButton.NormalCard;
                    itemAmountObj.SetActive(true);
                    itemAmount.text = ItemManager.Instance.NormalCard.ToString();
                    break;
                case InfomationOfItem.Item.GoldCard:
                    currentButton = CurrentButton.GoldCard;
                    itemAmountObj.SetActive(true);
                    itemAmount.text = ItemManager.Instance.GoldCard.ToString();
                    break;
                case InfomationOfItem.Item.CharacterBox:
                    currentButton = CurrentButton.CharacterBox;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.RainbowBox:
                    currentButton = CurrentButton.RainbowBox;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.RainbowCharacterBox:
                    currentButton = CurrentButton.RainbowCharacterBox;
                    itemAmountObj.SetActive(false);
                    break;
                case InfomationOfItem.Item.Popgun:
                    currentButton = CurrentButton.Popgun;
                    itemAmountObj.SetActive(true);
                    itemAmount.text = ItemManager.Instance.Popgun.ToString();
                    break;
            }
            // Feeds the affordability check in CurrentButtonState.
            currentButtonPoint = infoItem.Point();

            yield return null;
        }
    }

    private void MoveAndScale(Transform tf, Vector3 moveVector)
    {
        tf.position += moveVector;
        float distance = Mathf.Abs(tf.position.x - centerPoint.x);
        // Only entries within half a spacing of center grow and come forward; the rest sit at
        // minScale and rest depth. Example: with characterSpace 3, an entry 0.75 from center gives
        // percent 0.5, scale 1.25 (min 1, max 1.5), and 1 unit forward with moveForwardAmount 2.
        if (distance < characterSpace / 2f)
        {
            float distancePercent = 1f - (distance / (characterSpace / 2f));
            float scale = Mathf.Lerp(minScale, maxScale, distancePercent);
            tf.localScale = scale * originalScale;

            float moveForwardZ = Mathf.Lerp(0f, moveForwardAmount, distancePercent);
            Vector3 pos = tf.position;
            pos.z = centerPoint.z + moveForwardZ;
            tf.position = pos;
        }
        else
        {
            tf.localScale = minScale * originalScale;
            Vector3 pos = tf.position;
            pos.z = centerPoint.z;
            tf.position = pos;
        }
    }

    /// <summary>
    /// Compares x only. -1 marks that there is no candidate yet, ties keep the earlier entry, and
    /// an empty list yields null.
    /// </summary>
    private GameObject FindItemNearestToCenter()
    {
        float nearestDistance = -1f;
        GameObject nearestItem = null;
        for (int i = 0; i < listItem.Count; i++)
        {
            float distance = Mathf.Abs(listItem[i].transform.position.x - centerPoint.x);
            if (distance < nearestDistance || nearestDistance < 0f)
            {
                nearestDistance = distance;
                nearestItem = listItem[i];
            }
        }
        return nearestItem;
    }

    /// <summary>
    /// Same search over the category strip, measured from cgcenterPoint.x.
    /// </summary>
    private GameObject FindCategoryNearestToCenter()
    {
        float nearestDistance = -1f;
        GameObject nearestCategory = null;
        for (int i = 0; i < listCategory.Count; i++)
        {
            float distance = Mathf.Abs(listCategory[i].transform.position.x - cgcenterPoint.x);
            if (distance < nearestDistance || nearestDistance < 0f)
            {
                nearestDistance = distance;
                nearestCategory = listCategory[i];
            }
        }
        return nearestCategory;
    }

    /// <summary>
    /// Slides the whole item strip by snapDistance over snapTime at constant speed. Example: -1.2
    /// over 0.3 s is 4 units/s, about -0.064 per 0.016 s frame.
    /// </summary>
    private IEnumerator SnapAndRotate(float snapDistance)
    {
        float snapDistanceAbs = Mathf.Abs(snapDistance);
        float snapSpeed = snapDistanceAbs / snapTime;
        // With a zero distance, sign is NaN, but the loop below never runs.
        float sign = snapDistance / snapDistanceAbs;
        float movedDistance = 0f;

        SoundManager.Instance.PlaySound(SoundManager.Instance.tick, true);  // 캐릭터 바뀔 때 효과음

        while (Mathf.Abs(movedDistance) < snapDistanceAbs)
        {
            float delta = sign * snapSpeed * Time.deltaTime;
            float remainedDistance = Mathf.Abs(snapDistanceAbs - Mathf.Abs(movedDistance));
            // The last step is clamped to the remaining distance, so the total equals snapDistance
            // exactly.
            delta = Mathf.Clamp(delta, -remainedDistance, remainedDistance);
            Vector3 moveVector = new Vector3(delta, 0f, 0f);
            for (int i = 0; i < listItem.Count; i++)
            {
                MoveAndScale(listItem[i].transform, moveVector);
            }
            movedDistance += delta;
            yield return null;
        }

        // Restarts the spin when a different item is now centered or when the drag stopped it.
        if (currentItem != lastCurrentItem || !isCurrentItemRotating)
        {
            StopRotateCurrentItem(false);
            StartRotateCurrentItem();
        }
    }

    /// <summary>
    /// Starts both input loops, which run until OffShopScroller clears openedItemList; each call
    /// starts a new pair.
    /// </summary>
    public void OnShopScroller()
    {
        openedItemList = true;
        StartCoroutine(CRItemScroller());

        StartCoroutine(CRCategoryScroller());
    }

    /// <summary>
    /// The loops exit at their next check rather than immediately.
    /// </summary>
    public void OffShopScroller()
    {
        openedItemList = false;
    }

    private void CategoryMoveAndScale(Transform tf, Vector3 moveVector)     // MoveAndScale 카테고리용
    {
        tf.position += moveVector;
        float distance = Mathf.Abs(tf.position.x - cgcenterPoint.x);
        if (distance < cgspace / 2f)
        {
            float distancePercent = 1f - (distance / (cgspace / 2f));
            float scale = Mathf.Lerp(cgminScale, cgmaxScale, distancePercent);
            tf.localScale = scale * cgoriginalScale;

            // The forward offset lerps between 0 and 0, so categories stay at cgcenterPoint.z and
            // only their scale varies.
            float moveForwardZ = Mathf.Lerp(0f, 0f, distancePercent);
            Vector3 pos = tf.position;
            pos.z = cgcenterPoint.z + moveForwardZ;
            tf.position = pos;
        }
        else
        {
            tf.localScale = cgminScale * cgoriginalScale;
            Vector3 pos = tf.position;
            pos.z = cgcenterPoint.z;
            tf.position = pos;
        }
    }

    /// <summary>
    /// Handles presses above y = 1000. Unlike the item loop, it also requires the press to have
    /// started above that line. It reads the item strip's swipe thresholds and scrollSpeedFactor.
    /// </summary>
    private IEnumerator CRCategoryScroller()
    {
        while (openedItemList)
        {
            if (Input.GetMouseButtonDown(0) && Input.mousePosition.y > 1000)
            {
                startPos = Input.mousePosition;
                startTime = Time.time;
                hasMoved = false;
            }
            else if (Input.GetMouseButton(0))
            {
                if (Input.mousePosition.y > 1000 && startPos.y > 1000)
                {
                    endPos = Input.mousePosition;
                    endTime = Time.time;
                    float moveDistanceX = Mathf.Abs(startPos.x - endPos.x);
                    float moveDistanceY = Mathf.Abs(startPos.y - endPos.y);

                    if (moveDistanceX >= swipeThresholdX && moveDistanceY <= swipeThresholdY)
                    {
                        hasMoved = true;
                        
                        float swipeSpeed = moveDistanceX / (endTime - startTime);
                        Vector3 direction = (startPos.x - endPos.x) < 0 ? Vector3.right : Vector3.left;
                        Vector3 moveVector = direction * (swipeSpeed / 10f) * scrollSpeedFactor * Time.deltaTime;
                        
                        for (int i = 0; i < listCategory.Count; i++)
                        {
                            CategoryMoveAndScale(listCategory[i].transform, moveVector);
                        }
                        startPos = endPos;
                        startTime = endTime;
                    }
                }
            }
            
            if (Input.GetMouseButtonUp(0))
            {
                if (Input.mousePosition.y > 1000 && startPos.y > 1000 && hasMoved)
                {
                    // Unlike the item loop, the previous category is not kept.
                    currentCategory = FindCategoryNearestToCenter();
                    float snapDistance = cgcenterPoint.x - currentCategory.transform.position.x;
                    if (categorySnapRoutine != null) StopCoroutine(categorySnapRoutine);
                    categorySnapRoutine = StartCoroutine(CategorySnapAndRotate(snapDistance));
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Uses the item strip's snapTime. The item strip is rebuilt for the new category before the
    /// slide begins, even when the same category stays centered.
    /// </summary>
    private IEnumerator CategorySnapAndRotate(float snapDistance)   // 카테고리용 스내치엔 로테이트
    {
        float snapDistanceAbs = Mathf.Abs(snapDistance);
        float snapSpeed = snapDistanceAbs / snapTime;
        float sign = snapDistance / snapDistanceAbs;
        float movedDistance = 0f;
        
        SoundManager.Instance.PlaySound(SoundManager.Instance.tick, true);  // 카테고리 사용될 때 효과음

        // Resetting the index makes the rebuilt list center its first item; the category object
        // needs a ShopCategoryController for its name.
        currentItemIndex = 0;
        CreateItems(currentCategory.GetComponent<ShopCategoryController>().categoryName);

        while (Mathf.Abs(movedDistance) < snapDistanceAbs)
        {
            float delta = sign * snapSpeed * Time.deltaTime;
            float remainedDistance = Mathf.Abs(snapDistanceAbs - Mathf.Abs(movedDistance));
            delta = Mathf.Clamp(delta, -remainedDistance, remainedDistance);
            Vector3 moveVector = new Vector3(delta, 0f, 0f);
            for (int i = 0; i < listCategory.Count; i++)
            {
                CategoryMoveAndScale(listCategory[i].transform, moveVector);
            }
            movedDistance += delta;
            yield return null;
        }
    }
}
