/*
 * Keeps inspector-assigned obstacle prefabs in one instance that persists across scene loads, with
 * one prefab list per level plus a networkObstacle list.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    public static ObstacleManager Instance;

    [System.Serializable]
    public class Item
    {
        public GameObject[] Items;
    }

    public Item[] level;
    public GameObject[] networkObstacle;

    private void Awake()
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
}
