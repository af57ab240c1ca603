/*
 * Keeps one persistent object that checks network access and shows a disconnection window in the
 * player's language. InternetCheck reads the saved language, fills the window's title and warning
 * with the matching strings and font, clears onInternet and starts a coroutine that requests a web
 * page. When the request finishes, the flag and the window state follow the result. The LANGUAGE
 * helpers set a font and text together, and the TextMesh versions also swap the renderer material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuasaBex
{
    public class InternetManager : MonoBehaviour
    {
        public static InternetManager Instance;

        /// <summary>
        /// The value stored under this key decides the language: exactly KOR means Korean, and any
        /// other value or no value means English, both here and in Disconnected.
        /// </summary>
        public static readonly string CURRENT_LANGUAGE_KEY = "SOLROTO_CURRENT_LANGUAGE";

        public Languages langs;

        [System.Serializable]
        public class UiStuff
        {
            public GameObject disconnectedWindow;

            [Header("네트워크 연결이 되어 있지 않습니다")]
            public Text disNetworkTitle;
            public Text disNetworkWarning;
        }

        [Header("UI Stuff")]
        public UiStuff uiStuff;

        [Header("인터넷 연결 여부")]
        public bool onInternet = false;

        #region FONT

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

        #endregion

        [System.Serializable]
        public class Language
        {
            public string Korean, English;
        }

        [System.Serializable]
        public class TextArea
        {
            [TextAreaAttribute]
            public string Korean, English;
        }

        #region 네트워크 연결이 되어 있지 않습니다

        [System.Serializable]
        public class Disconnected
        {
            [Header("네트워크 연결이 되어 있지 않습니다")]
            public TextArea disconnectedTitle;

            [Header("경고문")]
            public TextArea disconnectedWarning;

            public string DisconnectedTitle()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    return disconnectedTitle.Korean;
                }
                else return disconnectedTitle.English;
            }

            public string DisconnectedWarning()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
                {
                    return disconnectedWarning.Korean;
                }
                else return disconnectedWarning.English;
            }
        }

        [Header("네트워크 연결이 되어 있지 않습니다")]
        public Disconnected disconnected;

        #endregion

        /// <summary>
        /// Duplicates created by reloading a scene destroy themselves at once, so the first
        /// instance and its onInternet state survive scene changes.
        /// </summary>
        void Awake()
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

        public void InternetCheck()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
            {
                langs = Languages.Korean;
            }
            else
            {
                langs = Languages.English;
            }

            #region 네트워크 연결이 되어 있지 않습니다

            // langs is set above before these calls because TextByLanguage picks the font from it.
            TextByLanguage(uiStuff.disNetworkTitle, disconnected.DisconnectedTitle());
            TextByLanguage(uiStuff.disNetworkWarning, disconnected.DisconnectedWarning());

            #endregion

            // Cleared before the request starts, so readers see false until the coroutine finishes
            // and sets the result.
            onInternet = false;
            StartCoroutine(CRInternetCheck());
        }

        IEnumerator CRInternetCheck()
        {
            WWW www = new WWW("http://google.com");

            // Yielding the WWW object resumes the coroutine only after the request completes or
            // fails.
            yield return www;

            // A null error counts as connected; any error opens the disconnection window and
            // leaves the flag false.
            if (www.error == null)
            {
                onInternet = true;
                WindowManager.Instance.CloseWindow(uiStuff.disconnectedWindow, true);
            }
            else
            {
                onInternet = false;
                WindowManager.Instance.OpenWindow(uiStuff.disconnectedWindow, true);
            }
            // Disposing releases the request's resources once the result has been read.
            www.Dispose();
        }

        public void RefreshInternetCheck()
        {
            InternetCheck();
        }

        #region LANGUAGE

        public void KoreanText(Text ui, string lang)
        {
            ui.font = fonts.Korean;
            ui.text = lang;
        }

        public void KoreanTextmesh(TextMesh ui, string lang)
        {
            // TextMesh draws with its MeshRenderer's material, so the material is swapped together
            // with the font to keep them matched; the object must have a MeshRenderer.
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

        public void TextByLanguage(Text ui, string lang)
        {
            // Only Korean and English have branches; with any other langs value the text is left
            // unchanged.
            switch (langs)
            {
                case Languages.Korean: KoreanText(ui, lang); break;
                case Languages.English: EnglishText(ui, lang); break;
            }
        }

        #endregion
    }
}
