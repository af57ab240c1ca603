/*
 * On load, keeps the screen awake and requests 720×1280 full screen.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour
{
    void Awake()
    {
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        Screen.SetResolution(720, 1280, true);
    }
}
