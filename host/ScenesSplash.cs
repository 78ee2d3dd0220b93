// Scene 0 "Splash" as the Unity scene holds it: the camera, the splash screen and the objects that
// live through the whole run (GlobalSplash, AudioController, DataManager, InAppManager).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Four objects are top level with no parent: the GlobalSplash canvas, AudioController,
        /// DataManager and InAppManager.
        /// </summary>
        public static void Splash(GameAssets a)
        {
            GameObject cam = Build.Node(null, "Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();

            // The splash curtain and the in-app overlay, kept across scenes with GlobalSplash.
            RectTransform gsRoot = Build.Canvas("GlobalSplash");
            RectTransform splash = Build.Img(gsRoot, "Splash").rectTransform;
            // The in-app screen starts hidden; GlobalSplash receives it as inAppScreen.
            RectTransform inApp = Build.UI(gsRoot, "InAppScreen", 0, 0, false);
            Build.Label(inApp, "Text", "Connecting to the store...");
            GlobalSplash gs = gsRoot.gameObject.AddComponent<GlobalSplash>();
            Build.Set(gs, "mat", Build.Material("SplashMat"));
            Build.Set(gs, "splash", splash);
            Build.Set(gs, "inAppScreen", inApp.gameObject);

            // Music and sounds; the button sound manager sits on the same kept object.
            GameObject audio = Build.Node(null, "AudioController");
            AudioController ac = audio.AddComponent<AudioController>();
            // Each AudioSource is on its own child, so music and the three sound channels keep
            // separate clips, volume and pitch and can play at the same time.
            Build.Set(ac, "musicSource", Build.Node(audio.transform, "Music").AddComponent<AudioSource>());
            Build.Set(ac, "soundSourceNormal", Build.Node(audio.transform, "SoundNormal").AddComponent<AudioSource>());
            Build.Set(ac, "soundSourcePitched", Build.Node(audio.transform, "SoundPitched").AddComponent<AudioSource>());
            Build.Set(ac, "soundSourceCoin", Build.Node(audio.transform, "SoundCoin").AddComponent<AudioSource>());
            Build.Fill(ac);
            audio.AddComponent<UIButtonManager>();

            // Neither manager gets any field set here.
            Build.Node(null, "DataManager").AddComponent<DataManager>();
            Build.Node(null, "InAppManager").AddComponent<InAppManager>();

            RectTransform canvas = Build.Canvas("SplashCanvas");
            Build.Img(canvas, "Logo").sprite = Build.Sprite("Logo");
            // The membership node starts hidden and only SplashController holds it.
            GameObject membership = Build.UI(canvas, "Membership", 0, 0, false).gameObject;
            RectTransform terms = Build.UI(canvas, "TermsAndPrivacy", 0, -700);
            Build.Label(terms, "Text", "By playing you accept the Terms of Use and the Privacy Policy");
            SplashController sc = canvas.gameObject.AddComponent<SplashController>();
            // The accept button sits 80 units below the terms text inside the same node, so hiding
            // the node hides both.
            Build.Btn(terms, "SplashController.AcceptTermsAndPrivacyPressed", sc.AcceptTermsAndPrivacyPressed, 0, -80);
            Build.Set(sc, "guns", a.Guns);
            Build.Set(sc, "membershipNode", membership);
            Build.Set(sc, "_termsAndPrivacy", terms.gameObject);
        }
    }
}
