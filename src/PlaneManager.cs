/*
 * Keeps one instance that survives scene loads, reachable through Instance, exposing an array of
 * plane GameObjects.
 */
using UnityEngine;

public class PlaneManager : MonoBehaviour
{
    public static PlaneManager Instance;
    public GameObject[] plane;

    private void Awake()
    {
        if (Instance)
        {
            // A later copy destroys its whole GameObject, so the first instance stays registered.
            DestroyImmediate(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
