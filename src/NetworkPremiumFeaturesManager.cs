/*
 * Holds a scene-wide premium-features flag and exposes the most recently awakened instance through
 * Instance.
 */
using UnityEngine;

public class NetworkPremiumFeaturesManager : MonoBehaviour
{
    [Header("Check to enable premium features (require EasyMobile plugin)")]
    public bool enablePremiumFeatures = true;

    public static NetworkPremiumFeaturesManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
