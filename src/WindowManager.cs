/*
 * Slides UI windows in and out with iTween, and survives scene loads; a second copy destroys
 * itself in Awake. OpenWindow puts the window past the right or top edge, turns it on and tweens
 * it to half the screen width or height. CloseWindow tweens it to -distance on the chosen axis and
 * turns it off after the same time. Both tweens ignore the time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowManager : MonoBehaviour
{
    public static WindowManager Instance;

    [Header("거리")]
    public float distance;
    [Header("시간")]
    public float time;

    private void Awake()
    {
        if (Instance)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void OpenWindow(GameObject _window, bool _horizontal)
    {
        if (_horizontal)
        {
            // Screen.width / 2 is integer division. For example, a width of 1080 and a distance of
            // 200 start the window at 540 + 1280 = 1820, and it is tweened to 540.
            _window.transform.localPosition = new Vector3(Screen.width / 2 + (Screen.width + distance), 0f, 0f);
        }
        else
        {
            _window.transform.localPosition = new Vector3(0f, Screen.height / 2 + (Screen.height + distance), 0f);
        }

        _window.SetActive(true);
        Hashtable ht = new Hashtable();
        ht.Add("ignoretimescale", true);
        if (_horizontal)
        {
            ht.Add("x", Screen.width / 2);
        }
        else
        {
            ht.Add("y", Screen.height / 2);
        }
        ht.Add("time", time);
        iTween.MoveTo(_window, ht);
    }

    public void CloseWindow(GameObject _window, bool _horizontal)
    {
        Hashtable ht = new Hashtable();
        ht.Add("ignoretimescale", true);
        if (_horizontal)
        {
            // For example, a distance of 200 sends the window to -200 on the chosen axis.
            ht.Add("x", -1 * distance);
        }
        else
        {
            ht.Add("y", -1 * distance);
        }
        ht.Add("time", time);
        iTween.MoveTo(_window, ht);

        // The wait matches the tween time, so the window is turned off when the slide ends.
        StartCoroutine(CRCloseWindow(_window, time));
    }

    private IEnumerator CRCloseWindow(GameObject _window, float _time)
    {
        // Real time, like the tween, so a window closed while paused is deactivated too.
        yield return new WaitForSecondsRealtime(_time);
        _window.SetActive(false);
    }
}
