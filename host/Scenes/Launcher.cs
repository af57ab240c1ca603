// Host: the Launcher scene (first in the build order): the start screen and the persistent managers.
using QuasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class LauncherScene
    {
        /// <summary>
        /// Builds the Launcher scene: the launcher object first, then its start screen, then its
        /// texts, and only then the persistent managers and the camera.
        /// </summary>
        public static void Build()
        {
            // made first, so its Awake (first-launch save data) runs before the managers read PlayerPrefs
            var launcher = SceneKit.Make("Launcher", null, typeof(Launcher)).GetComponent<Launcher>();
            var canvas = SceneKit.Make("Canvas");
            var start = SceneKit.Make("StartButton", canvas.transform);
            var language = SceneKit.Make("Select Language Window", canvas.transform);
            // Each language button shows its language's own name, so it reads correctly before any
            // language is chosen.
            SceneKit.Make("Korean Button", language.transform, typeof(Text)).GetComponent<Text>().text = "한국어";
            SceneKit.Make("English Button", language.transform, typeof(Text)).GetComponent<Text>().text = "English";
            // UiStuff bundles the objects the launcher drives; the button text is a child of the
            // start button, and the progress text, slider and version text sit on the canvas.
            launcher.uiStuff = new Launcher.UiStuff
            {
                startButton = start, seleteLanguage = language,
                startButtonText = SceneKit.Make("Start Button Text", start.transform, typeof(Text)).GetComponent<Text>(),
                progressingText = SceneKit.Make("Progressing Text", canvas.transform, typeof(Text)).GetComponent<Text>(),
                progressingSlider = SceneKit.Make("Progressing Slider", canvas.transform, typeof(Slider)).GetComponent<Slider>(),
                versionText = SceneKit.Make("Version Text", canvas.transform, typeof(Text)).GetComponent<Text>(),
            };
            launcher.DefaultCharacter = PersistentScene.DefaultCharacter;
            // Pair takes the Korean text first and the English second, the same order as the
            // progress messages below.
            launcher.startButtonText = PersistentScene.Pair<Launcher.Language>("시작하기", "Start");
            launcher.progressing = new Launcher.Progressing
            {
                checkInternet = PersistentScene.Pair<Launcher.Language>("인터넷 확인 중", "Checking the internet"),
                checkVersion = PersistentScene.Pair<Launcher.Language>("버전 확인 중", "Checking the version"),
            };

            // PersistentScene.Build runs only after the launcher object exists, which keeps the
            // order the note above depends on.
            PersistentScene.Build();
            // The camera carries SetResolution together with Camera, and gets the MainCamera tag.
            var camera = SceneKit.Make("Main Camera", null, typeof(Camera), typeof(SetResolution));
            camera.tag = "MainCamera";
            // SceneKit.Fill is given the two roots made here without a parent, the launcher and
            // the canvas.
            SceneKit.Fill(launcher.gameObject, canvas);
        }
    }
}
