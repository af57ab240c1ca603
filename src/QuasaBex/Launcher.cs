/*
 * Runs the launch scene. Awake resets the progress UI, writes first-run defaults and optional test
 * grants to PlayerPrefs, and increments the login count. Start then runs a coroutine that asks for
 * a language on first run, waits for the internet and version checks, and checks the linked login,
 * moving a slider between steps with iTween. While it waits, it polls flags owned by other
 * managers. At the end it shows the start button, which loads Tutorial on first run and Main
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace QuasaBex
{
    public class Launcher : MonoBehaviour
    {
        /// <summary>
        /// Set by the coroutine from the stored language; TextByLanguage switches on it, so calls
        /// made before it is set use its default value.
        /// </summary>
        public Languages langs;

        [System.Serializable]
        public class UiStuff
        {
            public GameObject startButton;
            public GameObject seleteLanguage;

            public Text progressingText; 
            public Slider progressingSlider;

            [Header("버젼")]
            public Text versionText;

            [Header("시작하기 버튼 텍스트")]
            public Text startButtonText;
        }
        [Header ("UI Stuff")]
        public UiStuff uiStuff;

        [System.Serializable]
        public class Fonts
        {
            public Font Korean;
            public Material KoreanMaterial;
            public Font English;
            public Material EnglishMaterial;
        }
        [Header("FONT")]
        public Fonts fonts;
        public static readonly string CURRENT_LANGUAGE_KEY = "SOLROTO_CURRENT_LANGUAGE";
        public static readonly string START_MODE = "START MODE";
        public static readonly string LOGIN_COUNT = "LOGIN_COUNT";
        public static readonly string CHARACTER_CHANGE_KEY = "QUASABEX_CHARACTER_CHANGE";

        [System.Serializable]
        public class Language
        {
            public string Korean;
            public string English;
        }
        /// <summary>
        /// Reads PlayerPrefs on every call, so any value other than "KOR", including an unset key,
        /// yields the English text.
        /// </summary>
        public string StartButtonText()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
            {
                return startButtonText.Korean;
            }
            else
            {
                return startButtonText.English;
            }
        }

        [System.Serializable]
        public class TextArea
        {

            [TextArea]
            public string Korean;

            [TextArea]
            public string English;
        }

        [Header("기본 지급 캐릭터")]
        public string DefaultCharacter;

        #region Test

        [Header("테스트 여부")]
        public bool isTest;

        [Header("캐릭터를 생성한다 (테스트)")]
        public bool createCharacter;

        [Header("골드를 지급한다 (테스트)")]
        public bool goldPayment;
        public int goldPaymentAmount;

        [Header("포인트를 지급한다 (테스트)")]
        public bool pointPayment;
        public int pointPaymentAmount;

        [Header("무지개 다이아몬드를 지급한다 (테스트)")]
        public bool rainbowDiamondPayment;
        public int rainbowDiamondPaymentAmount;

        [Header("입력한 캐릭터를 생성한다 (추가 생성)")]
        public string[] CreateCharacter;

        #endregion

        [Header("Clear All Data")]
        public bool ClearAllData;

        [System.Serializable]
        public class Progressing
        {
            [Header("인터넷 체크 중")]
            public Language checkInternet;

            [Header("버전 체크 중")]
            public Language checkVersion;

            /// <summary>
            /// Like StartButtonText, these getters fall back to English for any stored value other
            /// than "KOR".
            /// </summary>
            public string CheckInternet()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    return checkInternet.Korean;
                }
                else
                {
                    return checkInternet.English;
                }
            }
            public string CheckVersion()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    return checkVersion.Korean;
                }
                else
                {
                    return checkVersion.English;
                }
            }
        }
        [Header("진행 내용")]
        public Progressing progressing;

        [Header("시작하기")]
        public Language startButtonText;

        [HideInInspector]
        public bool isFirstLogin;
        [HideInInspector]
        public bool openSelectLanguage;

        /// <summary>
        /// Holds where the last tween ended, so the next tween starts from there; each call site
        /// updates it right after ItweenValueSlider.
        /// </summary>
        private float currentSliderValue;

        private void Awake()
        {
            // The slider runs from 0 to 1, and the coroutine moves it through 0.1 (first run
            // only), 0.3, 0.4, 0.7 and 1.
            uiStuff.progressingSlider.minValue = 0;
            uiStuff.progressingSlider.maxValue = 1f;
            uiStuff.progressingSlider.value = 0;

            currentSliderValue = 0;

            uiStuff.versionText.text = Application.version;

            uiStuff.startButton.SetActive (false);
            uiStuff.seleteLanguage.SetActive(false);
            // 데이터 초기화 관련
            if (ClearAllData)
            {
                Debug.LogError("데이터 초기화 실행중입니다. 출시전 꼭 확인해주세요");
                // This runs before LOGIN_COUNT is read, so a wipe makes this same launch take the
                // first-run branch below.
                PlayerPrefs.DeleteAll();
            }

            // 로그인 횟수 정보 (첫 로그인으로 판단하기위해 사용)
            int loginCount = PlayerPrefs.GetInt(LOGIN_COUNT, 0);

            // Written on every launch, not only the first.
            PlayerPrefs.SetInt(CHARACTER_CHANGE_KEY, 1);

            // 로그인 횟수가 0 이란 뜻은 최초 1회 실행이란 겻이다 !
            if (loginCount == 0)
            {
                // First-run defaults: map 0 is unlocked and made current.
                PlayerPrefs.SetInt("MAP_NUMBER0", 1);
                PlayerPrefs.SetInt("CURRENT_MAP", 0);

                // 기본 캐릭터 획득
                PlayerPrefs.SetInt(DefaultCharacter, 1);

                // 현재 캐릭터 설정
                PlayerPrefs.SetString(CharacterManager.CURRENT_CHARACTER_KEY, DefaultCharacter);
                // The default character's name also serves as its ownership key, set to 1 above,
                // and it becomes both the current and the random character.
                PlayerPrefs.SetString(CharacterManager.CURRENT_RANDOM_CHARACTER_KEY, DefaultCharacter);

                // Set only here, so it is true only on the launch that read a count of 0; the
                // language prompt and StartButton both depend on it.
                isFirstLogin = true;
               
            }

            // Runs after the first-run defaults, so test grants apply on top of them. The currency
            // SetInt calls replace stored amounts rather than adding to them.
            if (isTest)
            {
                Debug.LogError("테스트 모드가 활성화되었습니다. 출시 전 테스트를 비활성화 시켜주세요");
                if (createCharacter)
                {
                    // Each name in CreateCharacter is marked owned, but only when both isTest and
                    // createCharacter are set; an empty array grants nothing and logs nothing.
                    for (int i = 0; i < CreateCharacter.Length; i++)
                    {
                        PlayerPrefs.SetInt(CreateCharacter[i], 1);
                    }
                    if (CreateCharacter.Length > 0)
                    {
                        Debug.LogWarning("캐릭터를 임의로 생성되었습니다. 테스트가 활성화되어 있습니다. 출시 전 테스트를 비활성화 시켜주세요");
                    }
                }

                if (goldPayment)
                {
                    PlayerPrefs.SetInt("COINS", goldPaymentAmount);
                    Debug.LogWarning("골드 " + goldPaymentAmount + " (이)가 임의로 지급되었습니. 테스트가 활성화되어 있습니다. 출시 전 테스트를 비활성화 시켜주세요");
                }
                if (pointPayment)
                {
                    PlayerPrefs.SetInt("POINTS", pointPaymentAmount);
                    Debug.LogWarning("포인트 " + pointPaymentAmount + " (이)가 임의로 지급되었습니. 테스트가 활성화되어 있습니다. 출시 전 테스트를 비활성화 시켜주세요");
                }
                if (rainbowDiamondPayment)
                {
                    PlayerPrefs.SetInt("RAINBOWDIAMONDS", rainbowDiamondPaymentAmount);
                    Debug.LogWarning("무지개 다이아몬드 " + rainbowDiamondPaymentAmount + " (이)가 임의로 지급되었습니. 테스트가 활성화되어 있습니다. 출시 전 테스트를 비활성화 시켜주세요");
                }
            }

            // Incremented after the first-run check, so the first launch stores 1 and later
            // launches skip the defaults.
            loginCount++;
            PlayerPrefs.SetInt(LOGIN_COUNT, loginCount);

            // Reset to "Normal" on every launch, whatever an earlier session left there.
            PlayerPrefs.SetString(START_MODE, "Normal");

        }

        private void Start()
        {
            // Start runs after Awake, so isFirstLogin is already settled when the coroutine
            // begins.
            SoundManager.Instance.currentScene = CurrentScene.Launcher;
            StartCoroutine(CRLauncherInProgress());
        }

        private IEnumerator CRLauncherInProgress()
        {
            // First run only: after 3 s the language window opens. "KOR" is stored in advance, so
            // closing without a choice leaves Korean. The loop then waits each frame until
            // CloseSelectLanguage clears openSelectLanguage.
            if (isFirstLogin)
            {
                yield return new WaitForSeconds(3);
                openSelectLanguage = true;
                WindowManager.Instance.OpenWindow(uiStuff.seleteLanguage, true);
                PlayerPrefs.SetString(CURRENT_LANGUAGE_KEY, "KOR");
                ItweenValueSlider(currentSliderValue, 0.1f, 0.2f);
                currentSliderValue = 0.1f;
                yield return new WaitForSeconds(0.2f);
                while (openSelectLanguage)
                {
                    yield return null;
                }
                
            }

            // Resolved after the language prompt, so the choice made there decides the fonts used
            // by TextByLanguage.
            if(PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
            {
                langs = Languages.Korean;
            }
            else
            {
                langs = Languages.English;
            }


            yield return new WaitForSeconds(0.5f);
            ItweenValueSlider(currentSliderValue, 0.3f, 0.4f);
            currentSliderValue = 0.3f;
            yield return new WaitForSeconds(0.4f);
            // The coroutine polls onInternet every frame with no time limit, so the launcher stays
            // here until InternetManager sets it true.
            InternetManager.Instance.InternetCheck();
            yield return new WaitForSeconds(1);
            while (!InternetManager.Instance.onInternet)
            {
                yield return null;
            }
            yield return new WaitForSeconds(1);
            // In the same way, this waits with no time limit until VersionCheckManager sets
            // isSameVersion true.
            VersionCheckManager.Instance.CheckUpdate();
            ItweenValueSlider(currentSliderValue, 0.4f, 0.2f);
            currentSliderValue = 0.4f;
            yield return new WaitForSeconds(0.2f);
            while (!VersionCheckManager.Instance.isSameVersion)
            {
                yield return null;
            }

            // The branch below reads interlockingCompany 0.6 s after this call and chooses its
            // path from that value.
            FirebaseManager.Instance.CheckFacebookAuthenticationID();

            // langs was set above, so the text gets the font that matches the chosen language.
            TextByLanguage(uiStuff.startButtonText, StartButtonText());
            ItweenValueSlider(currentSliderValue, 0.7f, 0.6f);
            currentSliderValue = 0.7f;
            yield return new WaitForSeconds(0.6f);
            // For a Facebook-linked player, this authenticates and waits until currentInterlocking
            // becomes ingFacebook before filling the slider and showing the start button.
            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook) // 이미 페이스북으로 게임에 접속한적이 있는 상태라면
            {
                FirebaseManager.Instance.AuthenticationFacebook();
                while (FirebaseManager.Instance.currentInterlocking != CurrentInterlocking.ingFacebook)
                {
                    yield return null;
                }
                ItweenValueSlider(currentSliderValue, 1, 0.6f);
                currentSliderValue = 1;
                yield return new WaitForSeconds(0.6f);
                uiStuff.progressingSlider.gameObject.SetActive(false);

                uiStuff.startButton.SetActive(true);
            }
            else if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Twitter) // 이미 트위터로 게임에 접속한적 이 있는 상태라면
            {

            }
            else // 연동 기록이 없는 상태
            {
                // With no linked account, this fills the slider, sets inUnityPlayer, and shows the
                // start button without authenticating.
                ItweenValueSlider(currentSliderValue, 1, 0.6f);
                currentSliderValue = 1;
                yield return new WaitForSeconds(0.6f);
                FirebaseManager.Instance.inUnityPlayer = true;
                
                uiStuff.progressingSlider.gameObject.SetActive(false);

                uiStuff.startButton.SetActive(true);
            }
        }

        /// <summary>
        /// isFirstLogin sends a brand-new player to Tutorial; any later launch goes to Main.
        /// </summary>
        public void StartButton()
        {
            if (isFirstLogin) // 게임의 첫 접속자라면
            {
                SceneManager.LoadScene("Tutorial");
            }
            else
            {
                SceneManager.LoadScene("Main");
            }
            
        }

        #region 언어선택
        /// <summary>
        /// Clearing openSelectLanguage releases the coroutine's wait loop on its next frame.
        /// </summary>
        public void CloseSelectLanguage()
        {
            openSelectLanguage = false;
            WindowManager.Instance.CloseWindow(uiStuff.seleteLanguage, true);
        }
        /// <summary>
        /// The language is stored before closing, so the coroutine reads the new value when it
        /// resumes.
        /// </summary>
        public void SelectKorean()
        {
            PlayerPrefs.SetString(CURRENT_LANGUAGE_KEY, "KOR");
            CloseSelectLanguage();
        }
        public void SelectEnglish()
        {
            PlayerPrefs.SetString(CURRENT_LANGUAGE_KEY, "ENG");
            CloseSelectLanguage();
        }
        #endregion


        #region 폰트세팅
        /// <summary>
        /// These helpers set the font and then the text. The TextMesh variants also swap the
        /// MeshRenderer material, because a TextMesh draws with its renderer's material and it must
        /// match the font.
        /// </summary>
        public void KoreanText(Text ui, string lang)
        {
            ui.font = fonts.Korean;
            ui.text = lang;
        }
        public void KoreanTextmesh(TextMesh ui, string lang)
        {
            ui.gameObject.GetComponent<MeshRenderer>().material = fonts.KoreanMaterial;
            ui.font = fonts.Korean;
            ui.text = lang;
        }
        public void EnglishText(Text ui, string lang)
        {
            ui.font = fonts.English;
            ui.text = lang;
        }

        public void EnglishTextmesh(TextMesh ui, string lang)
        {
            ui.gameObject.GetComponent<MeshRenderer>().material = fonts.EnglishMaterial;
            ui.font = fonts.English;
            ui.text = lang;
        }

        /// <summary>
        /// Only the font depends on langs; the string is assigned unchanged, so callers pass
        /// already-localized text.
        /// </summary>
        public void TextByLanguage(Text ui, string lang)
        {
            switch(langs)
            {
                case Languages.Korean:
                    KoreanText(ui, lang);
                    break;

                case Languages.English:
                    EnglishText(ui, lang);
                    break;
            }
        }
        #endregion

        #region Itween

        /// <summary>
        /// Tweens a value from _prev to _amount over _time seconds, ignoring timeScale, and iTween
        /// calls HandleValueSlider by name on each update. For example, (0.4, 0.7, 0.6) moves the
        /// slider from 0.4 to 0.7 in 0.6 s. The coroutine waits the same time after each call, so
        /// tweens do not overlap.
        /// </summary>
        public void ItweenValueSlider(float _prev, float _amount, float _time)
        {
            Hashtable hash = new Hashtable();
            hash.Add("ignoretimescale", true);
            hash.Add("from", _prev);
            hash.Add("to", _amount);
            hash.Add("time", _time);
            hash.Add("onupdate", "HandleValueSlider");
            iTween.ValueTo(gameObject, hash);
        }

        /// <summary>
        /// iTween finds this method through the "onupdate" string, so renaming it would stop the
        /// slider moving.
        /// </summary>
        public void HandleValueSlider(float _amount)
        {
            uiStuff.progressingSlider.value = _amount;
        }

        #endregion

    }
}
