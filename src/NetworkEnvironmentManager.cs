/*
 * Returns a random prefab for the current map type from three pools filled in the inspector: the
 * main environment, the background and a second background. Each picker reads
 * NetworkGameManager.Instance.gameMap, chooses the normal, zigzag or fourColor array to match, and
 * returns a uniformly random element. A map value other than those three returns null. Each call
 * makes its own random draw, so the environment, background and second background indices need not
 * match.
 */
using UnityEngine;

public class NetworkEnvironmentManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if a second instance wakes later, its reference replaces the first.
    /// </summary>
    public static NetworkEnvironmentManager Instance;

    /// <summary>
    /// Holds one prefab array per map type. The same shape is used for all three pools below.
    /// </summary>
    [System.Serializable]
    public class EnvironmentPrefabs
    {
        public GameObject[] normal;
        public GameObject[] zigzag;
        public GameObject[] fourColor;
    }

    /// <summary>
    /// 모드에 맞는 환경 프리팹 배열
    /// </summary>
    public EnvironmentPrefabs environmentPrefabs;

    /// <summary>
    /// 백그라운드(뒤 배경) 프리팹 배열
    /// </summary>
    public EnvironmentPrefabs backgroundEnvironment;

    /// <summary>
    /// 두 번째 백그라운드 프리팹 배열
    /// </summary>
    public EnvironmentPrefabs secondBgEnvironment;

    /// <summary>
    /// 현재 게임 모드의 환경 지정
    /// </summary>
    /// <returns></returns>
    public GameObject MapEnvironment()
    {
        if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Normal)
        {
            // Random.Range with ints excludes the maximum, so a length of 3 gives 0, 1 or 2. Each
            // array must hold at least one prefab, or the index is out of range.
            int rand = Random.Range(0, environmentPrefabs.normal.Length);
            return environmentPrefabs.normal[rand];
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Zigzag)
        {
            int rand = Random.Range(0, environmentPrefabs.zigzag.Length);
            return environmentPrefabs.zigzag[rand];
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.FourColor)
        {
            int rand = Random.Range(0, environmentPrefabs.fourColor.Length);
            return environmentPrefabs.fourColor[rand];
        }
        else
        {
            // Callers get null for any map type not handled above and must be ready for it.
            return null;
        }
    }

    /// <summary>
    /// 현재 게임 모드의 백그라운드 환경 지정
    /// </summary>
    /// <returns></returns>
    public GameObject BackgroundEnvironment()
    {
        // Uses the same selection as MapEnvironment, but draws from backgroundEnvironment.
        if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Normal)
        {
            int rand = Random.Range(0, backgroundEnvironment.normal.Length);
            return backgroundEnvironment.normal[rand];
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Zigzag)
        {
            int rand = Random.Range(0, backgroundEnvironment.zigzag.Length);
            return backgroundEnvironment.zigzag[rand];
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.FourColor)
        {
            int rand = Random.Range(0, backgroundEnvironment.fourColor.Length);
            return backgroundEnvironment.fourColor[rand];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 현재 게임 모드의 두 번째 백그라운드 환경 지정
    /// </summary>
    /// <returns></returns>
    public GameObject SecondBackgroundEnvironment()
    {
        // Uses the same selection again, this time drawing from secondBgEnvironment.
        if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Normal)
        {
            int rand = Random.Range(0, secondBgEnvironment.normal.Length);
            return secondBgEnvironment.normal[rand];
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Zigzag)
        {
            int rand = Random.Range(0, secondBgEnvironment.zigzag.Length);
            return secondBgEnvironment.zigzag[rand];
        }
        else if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.FourColor)
        {
            int rand = Random.Range(0, secondBgEnvironment.fourColor.Length);
            return secondBgEnvironment.fourColor[rand];
        }
        else
        {
            return null;
        }
    }

    private void Awake()
    {
        Instance = this;
    }
}
