using System.Collections;
using UnityEngine;

/// <summary>
/// Captures the screen when a round's result is shown (NetworkGameManager.NetworkCaptureEvent),
/// for the match-end preview and the share button; NetworkUIController waits on GameOver until
/// CapturedScreenshot is set, and the last round's capture is the one it gets.
/// </summary>
public class NetworkScreenshotSharer : MonoBehaviour
{
    public static NetworkScreenshotSharer Instance;

    [HideInInspector]
    public Texture2D CapturedScreenshot;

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

    private void OnEnable()
    {
        NetworkGameManager.NetworkCaptureEvent += NetworkCaptureEvent;
    }

    private void OnDisable()
    {
        NetworkGameManager.NetworkCaptureEvent -= NetworkCaptureEvent;
    }

    /// <summary>
    /// win is the round's result; the picture is taken either way.
    /// </summary>
    private void NetworkCaptureEvent(bool win)
    {
        StartCoroutine(CRCaptureScreenshot());
    }

    private IEnumerator CRCaptureScreenshot()
    {
        yield return new WaitForEndOfFrame();
        CapturedScreenshot = ScreenCapture.CaptureScreenshotAsTexture();
    }
}
