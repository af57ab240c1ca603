/*
 * Slides a level-up window in from x = -1000 and back out to it with iTween, using unscaled time
 * so it animates even while the game is paused. Start records the window's placed position, and
 * each entry restores that position before animating. The coroutine exit hides the window once the
 * slide finishes and then calls the UI controller's chest-exit handler.
 */
using System.Collections;
using UnityEngine;

namespace QuasaBex
{
    public class MessageManager : MonoBehaviour
    {
        public static MessageManager Instance;

        public UIController uIController;
        public GameObject levelUpWindow;

        private Vector3 originalPos;

        private void Awake()
        {
            // Assigned without a duplicate check or DontDestroyOnLoad, so the most recently
            // awakened instance wins.
            Instance = this;
        }

        private void Start()
        {
            originalPos = levelUpWindow.transform.position;
        }

        public void EnterLevelUpWindow()
        {
            float time = 0.25f;

            levelUpWindow.SetActive(true);
            // Resets to the position recorded in Start because an earlier exit leaves the window
            // at x = -1000. MoveFrom then starts at -1000 and ends at this position.
            levelUpWindow.transform.position = originalPos;

            iTween.MoveFrom(levelUpWindow, iTween.Hash(
                "ignoretimescale", true,
                "x", -1000,
                "time", time,
                "easetype", iTween.EaseType.spring
                ));
        }

        public void ExitLevelUpWindow()
        {
            StartCoroutine(CRExitLevelUpWindow());
        }

        private IEnumerator CRExitLevelUpWindow()
        {
            float time = 0.25f;

            iTween.MoveTo(levelUpWindow, iTween.Hash(
                "ignoretimescale", true,
                "x", -1000,
                "time", time,
                "easetype", iTween.EaseType.spring
                ));

            // Waits out the 0.25 s slide, in real time like the tween, before hiding the window and
            // handing control to the UI controller.
            yield return new WaitForSecondsRealtime(time);
            levelUpWindow.SetActive(false);
            uIController.HandleExitChest(false);
        }

        public void ExitLevelUpWindowForLeveling()
        {
            float time = 0.25f;

            iTween.MoveTo(levelUpWindow, iTween.Hash(
                "ignoretimescale", true,
                "x", -1000,
                "time", time,
                "easetype", iTween.EaseType.spring
                ));

            levelUpWindow.SetActive(false);
        }
    }
}
