/*
 * Fills the tutorial's eight Text elements with Korean or English copy and the matching font.
 * Awake sets the static Instance and picks the language from a PlayerPrefs string. Start then asks
 * Notes for each group's string, which Notes chooses through Instance.tutorialLangs, and passes it
 * to TextByLanguage, which sets both the font and the text. The TextMesh variants do the same for
 * 3D text and also swap the renderer's material.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialLanguageManager : MonoBehaviour
{
    public static readonly string CURRENT_LANGUAGE_KEY = "SOLROTO_CURRENT_LANGUAGE";
    /// <summary>
    /// Assigned in Awake with no duplicate check; Notes reads the language through it, so its
    /// methods need Awake to have run.
    /// </summary>
    public static TutorialLanguageManager Instance;

    [System.Serializable]
    public class Language
    {
        public string Korean;
        public string English;
    }

    /// <summary>
    /// Holds the same pair as Language, but [TextArea] lets each string be edited as multi-line
    /// text in the inspector.
    /// </summary>
    [System.Serializable]
    public class TextArea
    {
        [TextArea] public string Korean;
        [TextArea] public string English;
    }

    /// <summary>
    /// Set in Awake from PlayerPrefs. Changing it later affects only texts written afterwards,
    /// because Start fills the UI once.
    /// </summary>
    public TutorialLanguages tutorialLangs;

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

    [System.Serializable]
    public class UIStuff
    {
        public Text group1_1;
        public Text group1_2;
        public Text group1_3;
        public Text group2;
        public Text group3;
        public Text group4;
        public Text group5;
        public Text group6;
    }

    [Header("UI Stuff")]
    public UIStuff uiStuff;

    /// <summary>
    /// Holds the inspector copy for each group. As a plain serializable class it has no link to its
    /// owner, which is why the getters go through the static Instance.
    /// </summary>
    [System.Serializable]
    public class Notes
    {
        [Header("챕터 1 설명")]
        public TextArea group1_1text;
        public TextArea group1_2text;
        public TextArea group1_3text;

        [Header("챕터 설명")]
        public TextArea group2text;

        [Header("챕터 설명")]
        public TextArea group3text;

        [Header("챕터 설명")]
        public TextArea group4text;

        [Header("챕터 설명")]
        public TextArea group5text;

        [Header("챕터 설명")]
        public TextArea group6text;

        public string Group1_1text()
        {
            // Any language other than Korean returns the English string.
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group1_1text.Korean;
            else return group1_1text.English;
        }

        public string Group1_2text()
        {
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group1_2text.Korean;
            else return group1_2text.English;
        }

        public string Group1_3text()
        {
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group1_3text.Korean;
            else return group1_3text.English;
        }

        public string Group2text()
        {
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group2text.Korean;
            else return group2text.English;
        }

        public string Group3text()
        {
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group3text.Korean;
            else return group3text.English;
        }

        public string Group4text()
        {
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group4text.Korean;
            else return group4text.English;
        }

        public string Group5text()
        {
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group5text.Korean;
            else return group5text.English;
        }

        public string Group6text()
        {
            if (Instance.tutorialLangs == TutorialLanguages.Korean) return group6text.Korean;
            else return group6text.English;
        }
    }

    [Header("챕터 설명")]
    public Notes notes;

    private void Awake()
    {
        Instance = this;

        // Only the exact stored value "KOR" selects Korean; any other value, or no saved key,
        // falls back to English.
        if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") tutorialLangs = TutorialLanguages.Korean;
        else tutorialLangs = TutorialLanguages.English;
    }

    private void Start()
    {
        // Runs after Awake, so tutorialLangs is already set when these getters read it.
        TextByLanguage(uiStuff.group1_1, notes.Group1_1text());
        TextByLanguage(uiStuff.group1_2, notes.Group1_2text());
        TextByLanguage(uiStuff.group1_3, notes.Group1_3text());
        TextByLanguage(uiStuff.group2, notes.Group2text());
        TextByLanguage(uiStuff.group3, notes.Group3text());
        TextByLanguage(uiStuff.group4, notes.Group4text());
        TextByLanguage(uiStuff.group5, notes.Group5text());
        TextByLanguage(uiStuff.group6, notes.Group6text());
    }

    private void Update()
    {
    }

    public void KoreanText(Text ui, string lang)
    {
        ui.font = fonts.Korean;
        ui.text = lang;
    }

    public void KoreanTextmesh(TextMesh ui, string lang)
    {
        // A TextMesh draws with its renderer's material, so the material is swapped together with
        // the font to match it.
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
    /// A value outside these two cases leaves ui unchanged.
    /// </summary>
    public void TextByLanguage(Text ui, string lang)
    {
        switch (tutorialLangs)
        {
            case TutorialLanguages.Korean:
                KoreanText(ui, lang);
                break;

            case TutorialLanguages.English:
                EnglishText(ui, lang);
                break;
        }
    }

    /// <summary>
    /// Counterpart of TextByLanguage for TextMesh objects, which need a MeshRenderer because the
    /// helpers fetch one.
    /// </summary>
    public void TextmeshByLanguage(TextMesh ui, string lang)
    {
        switch (tutorialLangs)
        {
            case TutorialLanguages.Korean:
                KoreanTextmesh(ui, lang);
                break;

            case TutorialLanguages.English:
                EnglishTextmesh(ui, lang);
                break;
        }
    }
}
