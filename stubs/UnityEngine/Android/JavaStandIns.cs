// Stand-ins for the Java classes this build calls through the Android bridge: the ad SDK "edu.Ka"
// and "com.unity3d.player.UnityPlayer" (a phone without a vibration motor).
namespace UnityEngine
{
    // "edu.Ka": shows ads (logged), plays rewarded videos and answers by UnitySendMessage, toasts, exits.
    internal class JavaEduKa
    {
        public JavaEduKa()
        {
            // The app's Java side writes this key when first used; nothing in C# does.
            if (PlayerPrefs.GetString("BackToMain") != "Back")
            {
                PlayerPrefs.SetString("BackToMain", "Back");
            }
        }

        public void showKds(string type, int slot)
        {
            Debug.Log("edu.Ka showKds " + type + " " + slot);
        }

        // callback is "object,method,token": after the video, method(token) on the GameObject named
        // object; with no network there is no ad, and the answer is "noad".
        public void showKds(string type, int slot, string callback)
        {
            showKds(type, slot);
            string[] parts = callback.Split(',');
            bool noAd = Application.internetReachability == NetworkReachability.NotReachable;
            UnitySendMessage(parts[0], parts[1], noAd ? "noad" : parts[2]);
        }

        public void toast(string text)
        {
            Debug.Log("edu.Ka toast " + text);
        }

        public void exit()
        {
            Application.Quit();
        }

        private static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Debug.Log("edu.Ka: no GameObject " + objectName);
                return;
            }
            go.SendMessage(methodName, message);
        }
    }

    internal class JavaUnityPlayer
    {
        public static JavaActivity currentActivity = new JavaActivity();
    }

    internal class JavaActivity
    {
        public object getSystemService(string name)
        {
            return name == "vibrator" ? new JavaVibrator() : null;
        }
    }

    internal class JavaVibrator
    {
        public bool hasVibrator()
        {
            return false;
        }

        public void cancel()
        {
        }
    }
}
