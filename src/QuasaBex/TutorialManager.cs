/*
 * Runs a paged tutorial screen. tutorialIndex picks one page, and ApplyTutorial shows the photo,
 * note and indicator ball for that page while hiding the rest. The left and right handlers move
 * the index within 0 to photos.Length - 1, play the button sound and call ApplyTutorial again.
 * Reaching the last page sets isEnd, which stays set after going back. Every frame, Update shows
 * or hides the arrows and the exit button from the index and isEnd, and the exit handler loads the
 * Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuasaBex
{
    public class TutorialManager : MonoBehaviour
    {
        /// <summary>
        /// The arrays are indexed side by side by tutorialIndex. Only photos.Length sets the page
        /// count; the ball and note arrays are walked by their own lengths, so a shorter array just
        /// has nothing for the later pages.
        /// </summary>
        [System.Serializable]
        public class UIStuff
        {
            [Header("스크롤 볼")]
            public GameObject[] ballOn;
            public GameObject[] ballOff;

            [Header("사진")]
            public GameObject[] photos;

            [Header("버튼")]
            public GameObject leftButton;
            [Header("버튼")]
            public GameObject rightButton;

            [Header("상세설명")]
            public GameObject[] notes;

            [Header("나가기 버튼")]
            public GameObject exitButton;
        }

        [Header("UI Stuff")]
        public UIStuff uiStuff;

        /// <summary>
        /// Start resets this to 0, so a value typed in the inspector is not used as the first page.
        /// </summary>
        public int tutorialIndex;

        [HideInInspector]
        public bool isEnd;

        private void Awake()
        {
            // SoundManager.Instance must already exist when this Awake runs.
            SoundManager.Instance.currentScene = CurrentScene.Tutorial;
        }

        private void Start()
        {
            tutorialIndex = 0;
            ApplyTutorial();
        }

        private void Update()
        {
            // The arrows are worked out again every frame. With a single photo, both are hidden
            // from the start.
            if (tutorialIndex == 0)
            {
                uiStuff.leftButton.SetActive(false);
            }
            else
            {
                uiStuff.leftButton.SetActive(true);
            }
            if (tutorialIndex == uiStuff.photos.Length - 1)
            {
                uiStuff.rightButton.SetActive(false);
            }
            else
            {
                uiStuff.rightButton.SetActive(true);
            }
            if (isEnd)
            {
                uiStuff.exitButton.SetActive(true);
            }
            else
            {
                uiStuff.exitButton.SetActive(false);
            }
        }

        /// <summary>
        /// 왼쪽 버튼
        /// </summary>
        public void HandleLeftButton()
        {
            // This guard matches the hidden left arrow and keeps the index from going below 0,
            // even if the handler is called another way.
            if (tutorialIndex == 0)
            {
                return;
            }
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
            tutorialIndex--;
            ApplyTutorial();
        }

        /// <summary>
        /// 오른쪽 버튼
        /// </summary>
        public void HandleRightButton()
        {
            // With 4 photos the last index is 3, and pressing right there does nothing.
            if (tutorialIndex == uiStuff.photos.Length - 1)
            {
                return;
            }
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
            tutorialIndex++;
            // For example, with 4 photos, pressing right on index 2 moves to 3 and sets isEnd.
            // With only one photo the early return above means isEnd is never set.
            if (tutorialIndex == uiStuff.photos.Length - 1)
            {
                isEnd = true;
            }
            ApplyTutorial();
        }

        /// <summary>
        /// 튜토리얼 적용
        /// </summary>
        public void ApplyTutorial()
        {
            // In each loop only the element whose position equals tutorialIndex gets the page's
            // state; every other element gets the opposite.
            for (int i = 0; i < uiStuff.ballOn.Length; i++)
            {
                if (tutorialIndex == i)
                {
                    uiStuff.ballOn[i].SetActive(true);
                }
                else
                {
                    uiStuff.ballOn[i].SetActive(false);
                }
            }

            for (int i = 0; i < uiStuff.ballOff.Length; i++)
            {
                if (tutorialIndex == i)
                {
                    uiStuff.ballOff[i].SetActive(false);
                }
                else
                {
                    uiStuff.ballOff[i].SetActive(true);
                }
            }

            for (int i = 0; i < uiStuff.notes.Length; i++)
            {
                if (tutorialIndex == i)
                {
                    uiStuff.notes[i].SetActive(true);
                }
                else
                {
                    uiStuff.notes[i].SetActive(false);
                }
            }

            for (int i = 0; i < uiStuff.photos.Length; i++)
            {
                if (tutorialIndex == i)
                {
                    uiStuff.photos[i].SetActive(true);
                }
                else
                {
                    uiStuff.photos[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// 나가기 버튼
        /// </summary>
        public void HandleExitButton()
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
            // "Main" must be in the build's scene list for LoadScene to find it.
            SceneManager.LoadScene("Main");
        }
    }
}
