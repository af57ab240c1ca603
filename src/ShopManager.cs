/*
 * Holds shop configuration set in the inspector: object lists for each currency and the prices of
 * purchasable items. Awake keeps a single persistent instance reachable through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class ShopManager : MonoBehaviour
{
    // singleton
    public static ShopManager Instance;

    [Header("Items")]
    public Items coin;
    public Items point;
    public Items rainbowDiamond;

    [Header("아이템 구매 필요 포인트")]
    public Point needPoint;
    
    [Serializable]
    public class Items
    {
        public List<GameObject> items = new List<GameObject>();
    }

    [Serializable]
    public class Point
    {
        /// <summary>
        /// Points gained from converting one rainbow diamond.
        /// </summary>
        [Header("무지개보석에서 포인트 전환 (무지개보석 1개당)")]
        public int transPoint;
        [Header("보물 상자 필요 골드")]
        public int[] chestPoint;
        [Header("주사위 필요 포인트")]
        public int dice;
        [Header("황금주사위 필요 포인트")]
        public int goldDice;
        [Header("일반 카드 필요 포인트")]
        public int normalCard;
        [Header("골드 카드 필요 포인트")]
        public int goldCard;
        [Header("일반 캐릭터 박스 포인트")]
        public int characterBox;
        [Header("레인보우 박스 무지개보석 수")]
        public int rainbowBox;
        [Header("레인보우 캐릭터 박스 무지개보석 수")]
        public int rainbowCharacterBox;
        [Header("장난감 총 필요 골드")]
        public int popgun;
    }

    void Awake ()
    {
        if(Instance)
        {
            // A later copy, for example one placed in a reloaded scene, destroys its own
            // GameObject at once, so Instance keeps pointing at the first one.
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
            // Keeps the retained instance alive across scene loads.
            DontDestroyOnLoad (gameObject);
        }
    }
}
