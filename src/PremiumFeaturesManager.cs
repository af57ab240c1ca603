/*
 * Exposes a premium-features switch and records itself as Instance on Awake, so the last instance
 * to awake replaces earlier ones.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class PremiumFeaturesManager : MonoBehaviour {

    [Header("Check to enable premium features (require EasyMobile plugin)")]
    public bool enablePremiumFeatures = true;

    // singleton
    public static PremiumFeaturesManager Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        Instance = this;
    }


}
