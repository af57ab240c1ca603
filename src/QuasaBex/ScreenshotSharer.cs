using System.Collections;
using UnityEngine;

namespace QuasaBex
{
    /// <summary>
    /// Captures the screen when the player dies, for the result preview and the share button.
    /// UIController waits on PlayerDied until CapturedScreenshot is set, so it is cleared when a run
    /// starts and the wait never picks up the previous run's picture.
    /// </summary>
    public class ScreenshotSharer : MonoBehaviour
    {
        public static ScreenshotSharer Instance;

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
            PlayerController.NewGameEvent += NewGameEvent;
            PlayerController.PlayerDied += PlayerDied;
        }

        private void OnDisable()
        {
            PlayerController.NewGameEvent -= NewGameEvent;
            PlayerController.PlayerDied -= PlayerDied;
        }

        private void NewGameEvent(GameEvent newEvent)
        {
            if (newEvent == GameEvent.Start)
            {
                CapturedScreenshot = null;
            }
        }

        private void PlayerDied()
        {
            StartCoroutine(CRCaptureScreenshot());
        }

        /// <summary>
        /// The screen can be read only once the frame has been drawn.
        /// </summary>
        private IEnumerator CRCaptureScreenshot()
        {
            yield return new WaitForEndOfFrame();
            CapturedScreenshot = ScreenCapture.CaptureScreenshotAsTexture();
        }
    }
}
