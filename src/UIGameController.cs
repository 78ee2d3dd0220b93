/*
 * Drives the in-game HUD and coin shop. The first instance registers as a static singleton. While
 * enabled it listens for shop-open, coin-purchase, no-ads and membership events. Opening the shop
 * records the gap between the displayed coin count and stored coins in cCoins. A purchase then
 * animates the label using that gap and sends coin icons flying from the matching price slot. Coin
 * buying goes through Android static calls chosen by the GAMETYPE preference, with
 * TelvotecBuyCoins as the reply handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class UIGameController : MonoBehaviour {
    /// <summary>
    /// Set only by the first Awake; later instances leave it unchanged.
    /// </summary>
    public static UIGameController instance;
    InAppManager iap;
    DataManager dm;
    AudioController ac;

    [SerializeField] private Text bulletsLabel;
    [SerializeField] private Image closer;
    [SerializeField] private Image[] stars;
    [SerializeField] private Sprite starsComplite;
    [SerializeField] private GameObject tutorialNode;
    [SerializeField] private GameObject tutorTap;
    [SerializeField] private GameObject starsNode;

    [SerializeField] private Color starColor;
    [SerializeField] private Color closerColorTo;
    [SerializeField] private Color closerColorFrom;
    [Header("SHOP")]
    [SerializeField] Text[] shopAmmountText;
    [SerializeField] Text[] shopCostText;

    [SerializeField] Text coinsAllText;
    [SerializeField] Image coinsAllIcon;
    [SerializeField] GameObject shopNode;
    [SerializeField] GameObject coinsIconPrefab;
    [SerializeField] ContinueController cc;
    [SerializeField] GameObject[] adsObjectsToHide;
    [SerializeField] GameObject _membershipNode;
    /// <summary>
    /// Displayed coins minus stored coins, set when the shop opens; it stays 0 until then.
    /// </summary>
    int cCoins;

    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    /// <summary>
    /// Handlers are removed in OnDisable so the static events stop calling this object once it is
    /// disabled.
    /// </summary>
    void OnEnable() {
        ContinueController.ContinueOpenShop += OpenShop;
        InAppManager.OnBoughtCoins += BuyCoinsFromShop;
        InAppManager.OnBoughtAds += UpdShop;
        DataManager.MembershipNodeRequest += OpenMembershiSingleNode;
    }

    void OnDisable() {
        ContinueController.ContinueOpenShop -= OpenShop;
        InAppManager.OnBoughtCoins -= BuyCoinsFromShop;
        InAppManager.OnBoughtAds -= UpdShop;
        DataManager.MembershipNodeRequest -= OpenMembershiSingleNode;
    }

    public void OpenMembershiSingleNode() {
        _membershipNode.SetActive(true);
    }

    void Start () {
        dm = DataManager.instance;
        iap = InAppManager.instance;
        ac = AudioController.instance;
        // Starts transparent and hidden until CloserAppear fades it in.
        closer.color = closerColorFrom;
        closer.gameObject.SetActive(false);
        UpdShop();
    }

    public void RunUI(bool tutor) {
        if (tutor) {
            tutorTap.SetActive(false);
            tutorialNode.SetActive(true);
        } else {
            tutorTap.SetActive(true);
            tutorialNode.SetActive(false);
        }
    }

    /// <summary>
    /// Marks star i as complete; i must be a valid index into stars.
    /// </summary>
    public void UpdateStar(int i) {
        stars[i].sprite = starsComplite;
        stars[i].color = starColor;
        stars[i].SetNativeSize();
    }

    /// <summary>
    /// Activates immediately, then fades to closerColorTo over 0.5 s after wait seconds.
    /// </summary>
    public void CloserAppear(float wait) {
        closer.gameObject.SetActive(true);
        closer.DOColor(closerColorTo,0.5f).SetDelay(wait);
    }

    public void CloserDisappear() {
        // Fades back to the start colour and deactivates only when the fade finishes.
        closer.DOColor(closerColorFrom,0.5f).OnComplete(() => {closer.gameObject.SetActive(false);});
    }

    public void UpdateBulletsLabel(string bullets) {
        bulletsLabel.text = bullets;
    }

    public void UpdateCoinsLabel(int coins) {
        coinsAllText.text = coins.ToString();
    }

    public void RemoveTutor() {
        tutorTap.SetActive(false);
    }

    public void AppearHandTutor() {
        tutorTap.SetActive(true);
    }

    public void PlayBtnSound() {
        ac.PlayButton();
    }

    //--------SHOP-------
    void OpenShop() {
        // E.g. label "750" and curCoins 600 give cCoins 150, and the label is rewritten as "750".
        cCoins = int.Parse(coinsAllText.text) - dm.curCoins;
        coinsAllText.text = string.Empty + (dm.curCoins + cCoins);
        
        shopNode.SetActive(true);
        // Prices for the four slots are filled only after store info has arrived; otherwise the
        // labels keep their previous text.
        if (iap.InfoRecieved) {
            shopCostText[0].text = iap.GetNumberPriceForInApp(0) + " " + iap.GetISOForInApp(0);
            shopCostText[1].text = iap.GetNumberPriceForInApp(1) + " " + iap.GetISOForInApp(1);
            shopCostText[2].text = iap.GetNumberPriceForInApp(2) + " " + iap.GetISOForInApp(2);
            shopCostText[3].text = iap.GetNumberPriceForInApp(3) + " " + iap.GetISOForInApp(3);
        }
        // Amount labels follow the configured array, one per entry.
        for (int i = 0; i < RSettings.GetIntArray("CoinsShopAmmount").Length; i++) {
            shopAmmountText[i].text = RSettings.GetIntArray("CoinsShopAmmount")[i].ToString();
        }
        ac.PlayPopUpUp();
    }

    void UpdShop() {
        // Only hides the ad objects; nothing here shows them again.
        if (dm.userPaying || dm.noAdsBought) {
            for (int i = 0; i < adsObjectsToHide.Length; i++) {
                adsObjectsToHide[i].SetActive(false);
            }
        }
    }

    public void CloseShop() {
        shopNode.SetActive(false);
        cc.AppearAfterShop();
        ac.PlayPopUpDown();
    }

    public void BuyCoins(int index) {
        Debug.Log("====>UIGameController.BuyCoins.index"+index);
        // A GAMETYPE of ONLINE only shows a toast. AD requests a video, and other values do
        // nothing. The index is only logged.
        if (PlayerPrefs.GetString("GAMETYPE")=="ONLINE") {
            AndroidJavaClass activity = new AndroidJavaClass("edu.Ka");
			activity.CallStatic("toast", "暂未开启广告");
            return;
        }
        if (PlayerPrefs.GetString("GAMETYPE")=="AD") {
            AndroidJavaClass activity = new AndroidJavaClass("edu.Ka");
			// The last argument carries this object's name, the method TelvotecBuyCoins and the
			// token "buyCoins" that this method checks.
			activity.CallStatic("showKds", "video", 11, this.name + ",TelvotecBuyCoins,buyCoins");
            return;
        }
    }

    void BuyCoinsFromShop(int ammount) {
        // Counts from curCoins + cCoins − ammount up to curCoins + cCoins after a 1 s wait. E.g.
        // 600, 0 and 500 animate 100 → 600.
        int coinsUpdated = dm.curCoins + cCoins - ammount;
        StartCoroutine(TextLabelUpdate(coinsAllText, coinsUpdated, dm.curCoins + cCoins, 1f));
        ac.PlayBuyBtn();
        // Coins fly from the price label of each slot whose configured amount equals the purchase.
        for (int i = 0; i < RSettings.GetIntArray("CoinsShopAmmount").Length; i++) {
            if (ammount == RSettings.GetIntArray("CoinsShopAmmount")[i]) {
                MakeCoins(shopCostText[i].transform.position);
            }
        }
        
    }

    public void BuyAdsRemove() {
        Debug.Log("====>BuyAdsRemove");
    }

    public void RestorePurcases() {
        if (iap.InfoRecieved) {
            iap.RestorePurchases();
        }
    }

    public void MakeCoins(Vector3 pos) {
        Vector3 endScale = new Vector3(1.1f, 1.1f, 1.1f);
        Vector3 offset = Vector3.zero;
        
        // The offset accumulates across iterations, so each of the 10 coins lands further along a
        // random walk of up to ±50.5 per axis per step.
        for (int i = 0; i < 10; i++) {
            GameObject newCoin = Instantiate(coinsIconPrefab, coinsAllIcon.transform);
            newCoin.transform.position = pos;
            offset.x += Random.Range(-50.5f, 50.5f);
            offset.y += Random.Range(-50.5f, 50.5f);
            newCoin.transform.DOMove(pos + offset, 0.5f).SetEase(Ease.OutSine);
            // The 0.5 s delay starts this tween when the scatter ends. The extra 0.1 s per coin
            // staggers arrivals, and the last coin leaves at 1.4 s.
            newCoin.transform.DOMove(coinsAllIcon.transform.position, 0.5f).SetEase(Ease.InSine).SetDelay(0.5f + 0.1f * i).OnComplete(delegate {
                Destroy(newCoin);
                // Each arrival kills the icon's running scale tween and restarts the pulse from
                // 1.1, so overlapping arrivals never compound the scale.
                coinsAllIcon.transform.DOKill(false);
                coinsAllIcon.transform.localScale = endScale;
                coinsAllIcon.transform.DOScale(1, 0.2f);
                ac.PlayPickUPCoin();
            });
            newCoin.transform.localScale = Vector3.one;
        }
    }

    private IEnumerator TextLabelUpdate(Text label, int from, int to, float delay = 0) {
        yield return new WaitForSeconds(delay);
        float startTime = 0;
        float endTime = 1;

        while (startTime < endTime) {
            startTime += Time.deltaTime;
            // Mathf.SmoothStep clamps its fraction to 0–1, so the last frame shows exactly to even
            // if the elapsed time overshoots 1.
            label.text = string.Empty + (int)Mathf.SmoothStep(from, to, startTime / endTime);
            yield return 0;
        }
    }

    public void TelvotecBuyCoins(string str) {
        if (str.Equals("buyCoins")) {
            // The "buyCoins" reply adds 500 coins and sets the label directly, without the
            // count-up animation.
            dm.curCoins += 500;
            coinsAllText.text = dm.curCoins.ToString();
        }else{
            AndroidJavaClass activity = new AndroidJavaClass("edu.Ka");
			activity.CallStatic("toast", "暂无广告");
        }
    }

}
