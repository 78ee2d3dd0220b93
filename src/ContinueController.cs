/*
 * Shows a timed continue panel after a fail, offering a revive paid with coins or with a rewarded
 * ad, and reports the outcome through static events. Appear slides the panel in and starts a
 * countdown on closerImage. If the countdown runs out, DisappearAndClose sets TimeIsUP and raises
 * ContinueClosed. Buy, WatchAD, HomePressed and RestartPressed each stop that countdown with
 * DOKill first, so its completion callback cannot close the panel afterwards. dm.reviveOpened is
 * set when the panel appears and cleared in Close.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ContinueController : MonoBehaviour {

    private DataManager dm;

    [SerializeField]
    RectTransform rt;
    [SerializeField]
    Text continueCostText, continueCostBigText;
    [SerializeField]
    Image closerImage, glitchImage;
    [SerializeField]
    RectTransform buyBtnRT, buyBigBtnRT, watchBtnRT, noBtnRT;
    [SerializeField]
    GameObject coinsGO, starsGO;

    /// <summary>
    /// Each event is null-checked before raising because an event with no subscribers is null;
    /// listeners need no reference to this controller.
    /// </summary>
    public static event Action ContinueRestart;
    public static event Action ContinueClosed;
    public static event Action<bool> ContinueRevive;
    public static event Action ContinueOpenShop;

    /// <summary>
    /// Set when the countdown expires or the panel is dismissed; while it is true, Buy and WatchAD
    /// do nothing.
    /// </summary>
    bool TimeIsUP;
    /// <summary>
    /// Counts Appear calls and is never reset in this class, so only the first call shows the
    /// panel.
    /// </summary>
    int curCount;

    // Start is called before the first frame update
    void Start() {

        dm = DataManager.instance;

        continueCostText.text = string.Empty + RSettings.GetInt("ReviveCost");
        continueCostBigText.text = string.Empty + RSettings.GetInt("ReviveCost");

        closerImage.fillAmount = 1f;

        // With internet and a rewarded ad ready, the watch button stays beside the small buy
        // button; otherwise only the big buy button is shown, and the no button moves to where the
        // small buy button sits.
        if (dm.IsInternetAvailable() && HM.HMSingleton<HM.AdsManager>.Instance.IsRewardedAdAvailable()) {
            buyBigBtnRT.gameObject.SetActive(false);
            buyBtnRT.gameObject.SetActive(true);
        } else {
            watchBtnRT.gameObject.SetActive(false);
            buyBigBtnRT.gameObject.SetActive(true);

            buyBtnRT.gameObject.SetActive(false);
            noBtnRT.position = buyBtnRT.position;
        }
    }

    public bool Appear(int coins) {

        dm.reviveOpened = true;

        // First call: curCount becomes 1, the panel shows and true is returned; a second call
        // makes it 2, closes at once and returns false.
        curCount++;

        if (curCount > 1) {
            Close();

            return false;
        } else {
            TimeIsUP = false;

            AppearAndClose();

            return true;
        }
    }

    /// <summary>
    /// Restarts the slide-in and countdown without touching curCount, so unlike Appear it can run
    /// any number of times.
    /// </summary>
    public bool AppearAfterShop() {

        TimeIsUP = false;

        AppearAndClose();


        return true;
    }

    void AppearAndClose() {
        rt.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.OutQuart).OnComplete(() => { glitchImage.DOColor(Color.white, 0.5f); });
        coinsGO.SetActive(true);
        starsGO.SetActive(false);

        closerImage.fillAmount = 1f;
        // The fill drops from 1 to 0 over 5 s after a 0.5 s delay, giving the player about 5.5 s
        // in total before DisappearAndClose runs.
        closerImage.DOFillAmount(0f, 5f).SetEase(Ease.Linear).SetDelay(0.5f).OnComplete(() => { DisappearAndClose(); });

    }

    /// <summary>
    /// After the 0.5 s slide-out, s equal to 1 raises ContinueClosed and any other value raises
    /// ContinueRestart; neither path sets TimeIsUP or clears reviveOpened.
    /// </summary>
    IEnumerator Disappear(int s) {

        rt.DOAnchorPos(new Vector2(-2500, 0), 0.5f);
        coinsGO.SetActive(false);
        starsGO.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        dm.LogEventWithParams(LogKeys.ContinueComplete, "NoCONTINUE");

        if (s == 1) {
            if (ContinueClosed != null) {
                ContinueClosed();
            }
        } else {
            if (ContinueRestart != null) {
                ContinueRestart();
            }
        }
    }
    void DisappearAndClose() {
        TimeIsUP = true;

        dm.LogEventWithParams(LogKeys.ContinueComplete, "NoCONTINUE");

        rt.DOAnchorPos(new Vector2(-2500, 0), 0.5f);
        coinsGO.SetActive(false);
        starsGO.SetActive(true);
        Close();
    }

    void Close() {
        dm.reviveOpened = false;

        // Killing the fill tween also drops its OnComplete, so an early close cannot trigger a
        // second DisappearAndClose.
        closerImage.DOKill();
        if (ContinueClosed != null) {
            ContinueClosed();
        }
    }

    public void ClosePressed() {
        string place;
        if (PlayerPrefs.GetString("PHONE") == "XIAOMI") {
            place = "interstitial";
        } else {
            place = "native";
        }
        // Calls a static Java method through Unity's Android bridge with the place chosen from the
        // stored PHONE string and the value 13, before the panel closes.
        new AndroidJavaClass("edu.Ka").CallStatic("showKds", place, 13);

        DisappearAndClose();
    }

    public void Buy() {
        if (!TimeIsUP) {

            // No coins are subtracted in this class; ContinueRevive(true) only reports that the
            // revive was chosen with coins.
            if (dm.curCoins >= RSettings.GetInt("ReviveCost")) {
                dm.LogEventWithParams(LogKeys.ContinueComplete, "COINS");

                closerImage.DOKill();
                rt.DOAnchorPos(new Vector2(-2500, 0), 0.5f);
                coinsGO.SetActive(false);
                starsGO.SetActive(true);

                if (ContinueRevive != null) {
                    ContinueRevive(true);
                }
            } else {
                // Without enough coins the countdown is halted and reset to full instead of
                // running while the shop is open.
                closerImage.DOKill();
                closerImage.fillAmount = 1f;

                if (ContinueOpenShop != null) {
                    ContinueOpenShop();
                }
            }
        }
    }

    public void WatchAD() {

        if (!TimeIsUP) {
            if (dm.IsInternetAvailable() && HM.HMSingleton<HM.AdsManager>.Instance.IsRewardedAdAvailable()) {
                HM.HMSingleton<HM.AdsManager>.Instance.StartRewardedAd((adPlace, rewardReceived) => { WatchRewardADFinished(rewardReceived); });
                // The countdown is halted while the ad plays so it cannot expire before the ad
                // callback reports.
                closerImage.DOKill();
            } else {
                watchBtnRT.gameObject.SetActive(false);
                buyBigBtnRT.gameObject.SetActive(true);

                buyBtnRT.gameObject.SetActive(false);
                noBtnRT.position = buyBtnRT.position;

                closerImage.DOKill();
                // With no ad available, the layout switches to the big buy button, and the false
                // result restarts the countdown through AppearAfterShop.
                WatchRewardADFinished(false);
            }
        }
    }

    /// <summary>
    /// ContinueRevive gets false here and true from Buy, so listeners can tell a video revive from
    /// a coin revive.
    /// </summary>
    void WatchRewardADFinished(bool result) {

        if (result) {
            dm.LogEventWithParams(LogKeys.WatchedVideo, "REVIVE");
            dm.LogEventWithParams(LogKeys.ContinueComplete, "VIDEO");

            rt.DOAnchorPos(new Vector2(-2500, 0), 0.5f);
            coinsGO.SetActive(false);
            starsGO.SetActive(true);

            if (ContinueRevive != null) {
                ContinueRevive(false);
            }
        } else {
            AppearAfterShop();
        }
    }

    public void HomePressed() { // Close = Home
        closerImage.DOKill();
        StartCoroutine(Disappear(1));
    }

    public void RestartPressed() {
        closerImage.DOKill();
        StartCoroutine(Disappear(2));
    }

}
