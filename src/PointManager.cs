/*
 * Keeps a points total that persists across scene loads and app restarts. Start loads it from
 * PlayerPrefs, and each add or remove saves it and raises PointsUpdated with the old and new
 * totals.
 */
using UnityEngine;

public class PointManager : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check when nothing is
    /// subscribed.
    /// </summary>
    public static event System.Action<int, int> PointsUpdated = (_a, _b) => { };
    public static PointManager Instance;

    public int Points { get; private set; }
    private const string POINTS = "POINTS";

    public int NORMAL_POINT = 300;
    public int UNIQUE_POINT = 1000;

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

    private void Start()
    {
        Reset();
    }

    public void Reset()
    {
        Points = 0;
        Points = PlayerPrefs.GetInt(POINTS, 0);
    }

    public void AddPoint(int amount)
    {
        int before = Points;
        Points += amount;
        PlayerPrefs.SetInt(POINTS, Points);
        PointsUpdated(before, Points);
    }

    public void RemovePoint(int amount)
    {
        int before = Points;
        Points -= amount;
        PlayerPrefs.SetInt(POINTS, Points);
        PointsUpdated(before, Points);
    }
}
