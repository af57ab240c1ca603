// Host: the Tutorial scene: pages (photo, note, page dot) with the arrows and exit button, and the texts
// TutorialLanguageManager fills in the chosen language (each under its page's note).
using QuasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the Tutorial scene's managers and the six pages they switch between.
    /// </summary>
    public static class TutorialScene
    {
        /// <summary>
        /// Sizes all four page arrays and bounds the loop that fills them.
        /// </summary>
        public const int Pages = 6;

        public static void Build()
        {
            var canvas = SceneKit.Make("Canvas").transform;
            var tutorial = SceneKit.Make("Tutorial Manager", null, typeof(TutorialManager)).GetComponent<TutorialManager>();
            var language = SceneKit.Make("Tutorial Language Manager", null, typeof(TutorialLanguageManager)).GetComponent<TutorialLanguageManager>();
            var ui = tutorial.uiStuff = new TutorialManager.UIStuff
            {
                ballOn = new GameObject[Pages], ballOff = new GameObject[Pages], photos = new GameObject[Pages], notes = new GameObject[Pages],
                leftButton = Button("Left Button", "<", canvas), rightButton = Button("Right Button", ">", canvas),
                exitButton = Button("Exit Button", "Exit", canvas),
            };
            // Object names count from 1 while array indices count from 0, so ui.photos[0] is
            // "Photo 1".
            for (int i = 0; i < Pages; i++)
            {
                ui.photos[i] = SceneKit.Make("Photo " + (i + 1), canvas);
                ui.notes[i] = SceneKit.Make("Note " + (i + 1), canvas);
                ui.ballOn[i] = SceneKit.Make("Ball On " + (i + 1), canvas);
                ui.ballOff[i] = SceneKit.Make("Ball Off " + (i + 1), canvas);
            }
            language.uiStuff = new TutorialLanguageManager.UIStuff();
            // texts and page are parallel arrays of equal length. page[i] picks the note a text
            // goes under, so the three group1 texts share page 0 and the rest take pages 1 to 5.
            // Each name must match a public field of TutorialLanguageManager.UIStuff, or GetField
            // returns null and the build throws.
            string[] texts = { "group1_1", "group1_2", "group1_3", "group2", "group3", "group4", "group5", "group6" };
            int[] page = { 0, 0, 0, 1, 2, 3, 4, 5 };
            for (int i = 0; i < texts.Length; i++)
                typeof(TutorialLanguageManager.UIStuff).GetField(texts[i]).SetValue(language.uiStuff,
                    SceneKit.Make(texts[i], ui.notes[page[i]].transform, typeof(Text)).GetComponent<Text>());
            SceneKit.Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
            // Only the two manager objects are passed to Fill.
            SceneKit.Fill(tutorial.gameObject, language.gameObject);
        }

        /// <summary>
        /// The button is just a Text object showing its label.
        /// </summary>
        static GameObject Button(string name, string label, Transform parent)
        {
            var g = SceneKit.Make(name, parent, typeof(Text));
            g.GetComponent<Text>().text = label;
            return g;
        }
    }
}
