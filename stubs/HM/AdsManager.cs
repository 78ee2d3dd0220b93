// Stand-in for the HM ad SDK (namespace HM): HMSingleton<T> and AdsManager.
// Online every placement is filled and a rewarded ad is watched to the end; offline there is no ad.
using System;
using System.Collections;
using UnityEngine;

namespace HM
{
    // The SDK's singletons live on their own object that survives scene loads.
    public class HMSingleton<T> : MonoBehaviour where T : HMSingleton<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }

    public class AdsManager : HMSingleton<AdsManager>
    {
        private static bool Online
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        public bool StartAdAtPlace(string place)
        {
            if (!Online)
            {
                return false;
            }
            Debug.Log("HM ad shown: " + place);
            return true;
        }

        public bool IsRewardedAdAvailable()
        {
            return Online;
        }

        public bool IsRewardedAdAvailable(string place)
        {
            return Online;
        }

        // The ad ends on the next frame; done(place, rewarded) is called then.
        public void StartRewardedAd(Action<string, bool> done)
        {
            const string place = "rewarded";
            bool rewarded = Online;
            if (rewarded)
            {
                Debug.Log("HM ad shown: " + place);
            }
            StartCoroutine(EndAd(place, rewarded, done));
        }

        private IEnumerator EndAd(string place, bool rewarded, Action<string, bool> done)
        {
            yield return null;
            done(place, rewarded);
        }

        public void CancelAllAds()
        {
        }

        public void ShowBanner()
        {
            if (Online)
            {
                Debug.Log("HM ad shown: banner");
            }
        }
    }
}
