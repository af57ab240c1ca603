/*
 * Stores a flag under the "AdsPass" key in PlayerPrefs: OnAdsPass sets it, and AdsPass reports it.
 * One instance persists across scenes, and duplicates destroy themselves.
 */
using UnityEngine;

namespace QuasaBex
{
    public class AdsPassManager : MonoBehaviour
    {
        public static AdsPassManager Instance;
        public static readonly string ADSPASS = "AdsPass";

        public bool AdsPass()
        {
            // GetInt returns 0 for a missing key, so this is false until OnAdsPass runs; any
            // nonzero value counts as true.
            if(PlayerPrefs.GetInt(ADSPASS) == 0 )
            {
                return false;
            }
            return true;
        }

        void Awake()
        {
            if (Instance)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }

        }

        public void OnAdsPass()
        {
            PlayerPrefs.SetInt(ADSPASS, 1);
        }
    }
}
