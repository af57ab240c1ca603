/*
 * Pauses and resumes play around the options panel. OpeningOptionEvent shows the play sprite,
 * blocks touch, freezes time and hides each plane under parentPlane except the player's current
 * one. ClosingOptionEvnet reverses all of that and also hides this object and the paused panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuasaBex
{
    public class OptionAnimationEvent : MonoBehaviour
    {
        public PlayerController playerController;
        public GameObject pauseButton, pausedPanel, parentPlane, playing, touchButtons;
        public Sprite play, pause;

        void OpeningOptionEvent()
        {
            pauseButton.GetComponent<Image>().sprite = play;
            playerController.disableTouch = true;
            Time.timeScale = 0;

            // Every child of parentPlane needs a PlaneController, or GetComponent returns null
            // here.
            foreach (Transform plane in parentPlane.transform)
            {
                plane.GetComponent<PlaneController>().SetPauseActive(false);
            }
        }

        void ClosingOptionEvnet()
        {
            pauseButton.GetComponent<Image>().sprite = pause;
            gameObject.SetActive(false);
            pausedPanel.SetActive(false);
            playing.SetActive(true);
            touchButtons.SetActive(true);
            playerController.disableTouch = false;
            Time.timeScale = 1;

            foreach (Transform plane in parentPlane.transform)
            {
                plane.GetComponent<PlaneController>().SetPauseActive(true);
            }
        }
    }
}
