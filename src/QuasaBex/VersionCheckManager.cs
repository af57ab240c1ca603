using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuasaBex
{
    public class VersionCheckManager : MonoBehaviour
    {
        public static readonly string CURRENT_LANGUAGE_KEY = "SOLROTO_CURRENT_LANGUAGE";

        public static string GoogleplayURL = string.Empty;
        public static string AppstoreURL = string.Empty;

        public static VersionCheckManager Instance;

        public Languages langs;

        [System.Serializable]
        public class UIStuff
        {
            public GameObject appUpdate;

            [Header("노트")]
            public Text noticeText;
            [Header("버튼")]
            public Text buttonText;
        }

        [System.Serializable]
        public class Fonts
        {
            public Font Korean;
            public Material KoreanMaterial;
            public Font English;
            public Material EnglishMaterial;
        }

        [System.Serializable]
        public class Language
        {
            public string Korean;
            public string English;
        }

        [System.Serializable]
        public class TextArea
        {
            [TextArea]
            public string Korean;
            [TextArea]
            public string English;
        }

        [System.Serializable]
        public class GoUpdate
        {
            [Header("Notice")]
            public TextArea updateNotice;
            [Header("Go! Update")]
            public Language goUpdateButton;

            public string UpdateNotice()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    return updateNotice.Korean;
                }
                else
                {
                    return updateNotice.English;
                }
            }

            public string GoUpdateButton()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    return goUpdateButton.Korean;
                }
                else
                {
                    return goUpdateButton.English;
                }
            }
        }

        [Header("UI Stuff")]
        public UIStuff uiStuff;
        [Header("FONT")]
        public Fonts fonts;
        [Header("네트워크 연결이 되어 있지 않습니다")]
        public GoUpdate goUpdate;

        public string CurrentVersion;
        public string ReleaseVersion;

        [HideInInspector]
        public bool completeVersionCheck;
        [HideInInspector]
        public bool isSameVersion;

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

        private void Start()
        {
            CurrentVersion = Application.version.Substring(0, Mathf.Min(5, Application.version.Length));
            StartCoroutine(CRVersionCheck());
        }

        /// <summary>
        /// 버전체크 코루틴
        /// </summary>
        /// <returns></returns>
        private IEnumerator CRVersionCheck()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
            {
                langs = Languages.Korean;
            }
            else
            {
                langs = Languages.English;
            }

            TextByLanguage(uiStuff.noticeText, goUpdate.UpdateNotice());
            TextByLanguage(uiStuff.buttonText, goUpdate.GoUpdateButton());

            completeVersionCheck = false;

            while (!InternetManager.Instance.onInternet) { yield return null; }

            if (InternetManager.Instance.onInternet)
            {
                WWW www = new WWW("http://version-server.example/cuberace/version.php");

                yield return www;

                if (www.error == null)
                {
                    int index = www.text.IndexOf('>');
                    ReleaseVersion = www.text.Substring(index + 1, 5);
                }
                // A failed request still ends the check; the release version stays unknown.
                completeVersionCheck = true;
                www.Dispose();
            }
        }

        /// <summary>
        /// 버전체크
        /// </summary>
        public void CheckUpdate()
        {
            StartCoroutine(CRCheckUpdate());
        }

        /// <summary>
        /// 버전체크하는 곳
        /// </summary>
        /// <returns></returns>
        private IEnumerator CRCheckUpdate()
        {
            isSameVersion = false;

            if (!completeVersionCheck)
            {
                StartCoroutine(CRVersionCheck());
            }

            while (!completeVersionCheck) { yield return null; }

            // An unknown release version asks for no update.
            if (string.IsNullOrEmpty(ReleaseVersion) || ReleaseVersion.Trim().Equals(CurrentVersion))
            {
                isSameVersion = true;
            }
            else
            {
                isSameVersion = false;

                WindowManager.Instance.OpenWindow(uiStuff.appUpdate, true);
            }
        }

        /// <summary>
        /// 앱스토어로 이동(업데이트)
        /// </summary>
        public void GoMarket()
        {
            string url = string.Empty;

#if UNITY_ANDROID
            url = AppInfo.Instance.GooglePlayLink;
#elif UNITY_IOS
            url = AppInfo.Instance.AppStoreLink;
#endif
            Application.OpenURL(url);
        }

        /// <summary>
        /// 한글
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="lang"></param>
        public void KoreanText(Text ui, string lang)
        {
            ui.font = fonts.Korean;
            ui.text = lang;

        }

        /// <summary>
        /// 한글
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="lang"></param>
        public void KoreanTextmesh(TextMesh ui, string lang)
        {
            ui.gameObject.GetComponent<MeshRenderer>().material = fonts.KoreanMaterial;
            ui.font = fonts.Korean;
            ui.text = lang;

        }

        /// <summary>
        /// 영어
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="lang"></param>
        public void EnglishText(Text ui, string lang)
        {
            ui.font = fonts.English;
            ui.text = lang;
        }

        /// <summary>
        /// 영어
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="lang"></param>
        public void EnglishTextmesh(TextMesh ui, string lang)
        {
            ui.gameObject.GetComponent<MeshRenderer>().material = fonts.EnglishMaterial;
            ui.font = fonts.English;
            ui.text = lang;
        }

        /// <summary>
        /// 언어 선택
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="lang"></param>
        public void TextByLanguage(Text ui, string lang)
        {
            switch (langs)
            {
                case Languages.Korean: KoreanText(ui, lang); break;
                case Languages.English: EnglishText(ui, lang); break;
            }
        }
    }
}
