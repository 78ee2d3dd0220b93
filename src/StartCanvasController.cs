/*
 * Drives the main menu canvas. Start reads shared game state from DataManager, picks which widgets
 * and ad placements to show, then runs a coroutine that waits for any ad or chest overlay to clear
 * before paying out the coins and stars earned in the last level. Moving between the main, guns,
 * coins shop and settings views goes through dm.screenState, which the Escape handler reads to
 * decide what to close. A free-gift countdown lives in timeToGift; it is seeded from TimeManager
 * and ticked down in Update until GiftReady fires. Event subscriptions are made in OnEnable and
 * removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.Advertisements;
using System;
using UnityEngine.Android;
using UnityEngine.UI.ProceduralImage;
using HM;
using ELBELIA.TimeManagerSingleton;


public class StartCanvasController : MonoBehaviour {

    /// <summary>
    /// Shared singletons cached in Awake; Start and most handlers below read and write game state
    /// only through these references.
    /// </summary>
    private DataManager dm;
    private AudioController ac;
    private InAppManager iap;
    private GlobalSplash gs;

    [SerializeField]
    private UIAnimController animController;
    [SerializeField]
    private ChestFreeOpener chestFreeOpener;
    [SerializeField]
    private ChestStarOpener chestStarOpener;
    [SerializeField]
    private Guns guns;
    [SerializeField]
    private CloudProgressNodeScript cpns;

    [Header("Nodes")]
    [SerializeField]
    private GameObject mainNode;
    [SerializeField]
    private GameObject gunsNode;
    [SerializeField]
    private GameObject gunsScrollNode;
    [SerializeField]
    public GameObject coinsShopNode;
    [SerializeField]
    private GameObject gunsBtnNode;

    [Header("COINS")]
    [SerializeField]
    private GameObject coinAddBtn;
    [SerializeField]
    private GameObject coinAddIcon;
    [SerializeField]
    private Text coinsAddText;

    /// <summary>
    /// Parallel arrays indexed by shop pack: BuyCoinsFromShop uses the index of the matching
    /// CoinsShopAmmount entry, and OpenCoins writes price labels 0 to 3.
    /// </summary>
    [SerializeField]
    private Transform[] shopCoinsBtn;
    [SerializeField]
    private Text[] shopCoinsText;
    [SerializeField]
    private Text[] shopCoinsCostText;
    [SerializeField]
    private GameObject _restorePurchaseBtn;

    [Header("Main")]
    [SerializeField]
    private GameObject logo;
    [SerializeField]
    private Text levelNumText;
    [SerializeField]
    private Text streamingText;
    [SerializeField]
    private Text playBtnText;
    [SerializeField]
    private Image glitchImage;
    [SerializeField]
    private Image glitchBg1;
    [SerializeField]
    private Image glitchBg2;
    /// <summary>
    /// In SwitchMain, index 0 of each glitch array is used after a win and index 1 after a loss.
    /// </summary>
    [SerializeField]
    private Sprite[] glitchSprites;
    [SerializeField]
    private Color[] glitchColors;
    [SerializeField]
    private Color[] glitchBgColors;
    [SerializeField]
    private GameObject gunNotif;
    [SerializeField]
    private GameObject chestStarBtnGO;

    [SerializeField]
    private GameObject _termsAndPrivacyTxt;

    [SerializeField] TMP_TextLinkHandle _termsScript;

    [Header("GUNS")]
    [SerializeField]
    private Text gunBullets;
    [SerializeField]
    private GameObject buyBtn;
    [SerializeField]
    private GameObject selectBtn;
    [SerializeField]
    private GameObject selectedBtn;
    [SerializeField]
    private Text gunBuyCostText;
    [SerializeField]
    private GameObject[] gunsBtnRefs;
    [SerializeField]
    private GunUIController gunUIController;

    [Header("SETTINGS")]
    [SerializeField]
    private GameObject settingsNode;
    [SerializeField]
    private Image soundIcon;
    [SerializeField]
    private Image musicIcon;
    [SerializeField]
    private Image notifIcon;
    [SerializeField]
    private Image vibrateIcon;
    /// <summary>
    /// Read in pairs by UpdateSettings, with the even index for the unmuted state and the odd index
    /// for the muted one: 0/1 sound, 2/3 music, 4/5 notifications, 6/7 vibration. At least eight
    /// sprites are required.
    /// </summary>
    [SerializeField]
    private Sprite[] settingsIcons;

    [SerializeField]
    private GameObject[] adsObjectsToHide;

    [SerializeField]
    private GameObject rateBtnGO;
    [SerializeField]
    private GameObject adsBtnGO;
    [SerializeField]
    private GameObject streamingBtnGO;

    [Header("GIFT")]
    [SerializeField]
    private Text giftTimeText;
    [SerializeField]
    private GameObject coinsIconPrefab;
    [SerializeField]
    private GameObject starIconPrefab;

    [Header("STARCHEST")]
    [SerializeField]
    private Image[] starChestStars;
    [SerializeField]
    private Text starChestReadyText;
    [SerializeField]
    private Color starReadyColor;
    [SerializeField]
    private Color starWaitColor;

    [SerializeField]
    private GameObject[] freeChestGlowsGO;
    [SerializeField]
    private GameObject[] starChestGlowsGO;

    [Header("Objects to hide at first start")]
    [SerializeField]
    private GameObject[] _hideList;

    bool showAdsAfterAll = false;

    /// <summary>
    /// StartRoutine polls these two flags every frame and delays the reward animations while either
    /// is true. chestOnScreen is set in SwitchMain and cleared by ChestClosed, and it also
    /// suppresses ShowAds.
    /// </summary>
    bool adsOnScreen = false;
    bool chestOnScreen = false;

    /// <summary>
    /// timeToGift holds the seconds left on the free gift and is decremented in Update.
    /// timeToGiftInt starts at -1 so that the first whole-second value computed in Update differs
    /// from it and triggers a redraw.
    /// </summary>
    float timeToGift;
    int timeToGiftInt = -1;

    [Header("Membership")]
    [SerializeField]
    private GameObject membershipNode;
    [SerializeField]
    private GameObject membershipClaimNode;
    [SerializeField]
    private Text membershipCoinsText;
    [SerializeField]
    private Transform membershipClaimTr;

    [SerializeField]
    private GameObject _membershipSingleNode;

    /// <summary>
    /// Runs before OnEnable and Start. The GAMETYPE and PHONE preferences written here are what
    /// BuyCoins and the ad-type branches read later, so these writes decide which branch those
    /// methods take.
    /// </summary>
    private void Awake() {
        dm = DataManager.instance;
        ac = AudioController.instance;
        iap = InAppManager.instance;
        gs = GlobalSplash.instance;

        _restorePurchaseBtn.SetActive(false);
        PlayerPrefs.SetString("GAMETYPE", "AD");
        PlayerPrefs.SetString("PHONE", "OPPO");

        Debug.Log("====>StartCanvasController.Awake");

        // Reads the value written just above. The try/catch keeps a failing Java call from ending
        // Awake, so the banner request and HideBtn below still run.
        if (PlayerPrefs.GetString("PHONE") == "VIVO" || PlayerPrefs.GetString("PHONE") == "OPPO")
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.ralvelio.addwatchvideo.AddMoreGame");
                jc.CallStatic("GetUserInfoAdd");
            }
            catch
            {
                Debug.Log("====> btnBackGetMoreGameAdd==catch");
            }
        }
        // This call has no try/catch, so an exception here would skip HideBtn.
        AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
        jc1.CallStatic("showKds", "banner", 5);
        HideBtn();
    }

    public void TermsAndPrivacyPressed()
    {
        Debug.Log("====>TermsAndPrivacyPressed");
    }

    /// <summary>
    /// The order of these calls matters. SwitchMain increments dm.sessionLevels and may set
    /// chestOnScreen, and ShowRelatedAds reads both. HideUIOnStart runs after Variables so that it
    /// can turn off the streaming button that CheckStreaming may have enabled.
    /// </summary>
    void Start() {
        Debug.Log("====>StartCanvasController.Start");

        gs.JustClose();

        _termsAndPrivacyTxt.SetActive(false);

        dm.screenState = DataManager.ScreenState.Menu;
        ac.MusicToMain();

        coinsAddText.text = dm.curCoins.ToString();

        SwitchMain();
        Variables();
        HideUIOnStart();

        ShowRelatedAds();
        
        animController.PlayTag(UIAnimController.AnimNodeTag.Start);

        gs.OpenSplash();
        UpdGunsSettings();

        // StartRoutine waits at least one second, so UpdShop and the tempGunOpen reset below
        // finish before any reward animation starts.
        StartCoroutine(StartRoutine());
        UpdShop();

        // -1 means no specific gun was requested, so SwitchGuns falls back to dm.curGun.
        dm.tempGunOpen = -1;

        if (dm.showCrossAfterTutor && !dm.showTutor)
        {
            dm.showCrossAfterTutor = false;
        }
    }

    /// <summary>
    /// Items in _hideList stay hidden until the first tutorial is completed. The streaming button
    /// is forced off here whatever its state.
    /// </summary>
    private void HideUIOnStart() {
        for (int i = 0; i < _hideList.Length; i++) {
            _hideList[i].SetActive(dm.firstTutorCompleted);
        }

        streamingBtnGO.SetActive(false);
    }

    /// <summary>
    /// After the wait, a win reached by returning from a game plays the best-score sound and a loss
    /// plays the defeat sound; a win without toHomeFromGame plays nothing. Each payout runs only
    /// when its pending counter is positive.
    /// </summary>
    private IEnumerator StartRoutine() {
        yield return new WaitForSeconds(1);
        while (adsOnScreen || chestOnScreen) {
            yield return 0;
        }

        glitchImage.transform.DOScale(1, 0.2f);
        glitchImage.DOFade(1, 0.2f);

        if (dm.gameWin) {
            if (dm.toHomeFromGame)
                ac.PlayBestScore();
        } else {
            ac.PlayDefeat();
        }

        if (dm.levelCoins > 0) {
            GetCoinsFromGame();
        }
        if (dm.levelStars > 0) {
            MakeStars();
        }

        if (dm.memberCoins > 0) {
            OpenClaimMembership();
        }

        // The higher threshold is checked first. A successful review there sets both flags, so the
        // level-1 prompt never appears afterwards. For example, with NotifLevel1 = 5 and
        // NotifLevel2 = 15, level 7 with no flags set tries the first prompt, and level 20 tries
        // the second. If MakeNativeReview returns false, the flags stay unset and the prompt is
        // retried on the next visit.
        if (dm.curLevel >= RSettings.GetInt("NotifLevel2") && !dm.reviewLevel2Showed) {
            if (dm.MakeNativeReview()) {
                dm.reviewLevel1Showed = true;
                dm.reviewLevel2Showed = true;
            }
        } else if (dm.curLevel >= RSettings.GetInt("NotifLevel1") && !dm.reviewLevel1Showed) {
            if (dm.MakeNativeReview()) {
                dm.reviewLevel1Showed = true;
            }
        }
    }

    /// <summary>
    /// guns.guns must hold at least dm.gunsInGame entries. Each gun's remote key is its object name
    /// followed by "_GUN".
    /// </summary>
    private void UpdGunsSettings() {
        for (int i = 0; i < dm.gunsInGame; i++) {
            UpdGunSettings(i, guns.guns[i].name + "_GUN");
        }
    }

    /// <summary>
    /// The remote value is "force,bullets,speed". For example, "12,30,0.25" gives shootForce 12,
    /// bullets 30 and shootSpeed 0.25. A value with fewer than three fields leaves the gun
    /// unchanged, and fields after the third are ignored. Speed is parsed with the invariant
    /// culture so a dot decimal works under any locale, and a non-numeric field makes Parse throw.
    /// </summary>
    private void UpdGunSettings(int i, string s) {
        string val = RSettings.GetString(s);


        string[] vals = val.Split(',');

        if (vals.Length >= 3) {
            guns.guns[i].shootForce = int.Parse(vals[0]);
            guns.guns[i].bullets = int.Parse(vals[1]);
            guns.guns[i].shootSpeed = float.Parse(vals[2], System.Globalization.CultureInfo.InvariantCulture);

        }
    }

    /// <summary>
    /// Each subscription here is removed in OnDisable, so a disabled or destroyed canvas stops
    /// receiving purchase, focus and time events.
    /// </summary>
    private void OnEnable() {
        InAppManager.OnBoughtCoins += BuyCoinsFromShop;
        InAppManager.OnBoughtAds += UpdShop;
        InAppManager.OnBoughtSubscr += CheckSub;

        DataManager.OnGameFocus += OpenMembershipNodeWithCross;
        DataManager.OnSubscriptionChecked += SubscriptionChecked;

        // Variables takes an optional MonoBehaviour parameter so it matches this event's handler
        // type and can also be called with no arguments.
        TimeManager.Instance.OnTimeManagerUpdated += Variables;

        DataManager.MembershipNodeRequest += OpenMembershipSingleNode;
    }

    private void OnDisable() {
        InAppManager.OnBoughtCoins -= BuyCoinsFromShop;
        InAppManager.OnBoughtAds -= UpdShop;
        InAppManager.OnBoughtSubscr -= CheckSub;

        DataManager.OnGameFocus -= OpenMembershipNodeWithCross;
        DataManager.OnSubscriptionChecked -= SubscriptionChecked;

        TimeManager.Instance.OnTimeManagerUpdated -= Variables;

        DataManager.MembershipNodeRequest -= OpenMembershipSingleNode;
    }

    /// <summary>
    /// Pays out membership coins that arrive once the subscription check finishes, after
    /// StartRoutine has already run.
    /// </summary>
    private void SubscriptionChecked() {
        if (dm.memberCoins > 0) {
            OpenClaimMembership();
        }
    }

    private void CheckSub() {
        coinsAddText.text = dm.curCoins.ToString();
    }

    /// <summary>
    /// On resume, the gift time is recomputed from TimeManager because Update does not tick while
    /// the app is paused.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus) {
            Variables();
        }
    }

    /// <summary>
    /// When TimeManager is ready and the lootbox key exists, the remaining time comes from
    /// FireTimeWithTimeInterval: zero or less marks the gift ready, and a positive value only
    /// refreshes the label, leaving Update to count it down. With no key yet, RunNewFreeLootBox
    /// starts a new countdown. If TimeManager is not ready, the timer is left alone but the labels
    /// below still refresh.
    /// </summary>
    private void Variables(MonoBehaviour timeManager = null) {
        if (TimeManager.Instance.TMReady) {
            if (TimeManager.Instance.HasKey(DefaultSettings.KEY_NONGAME_LOOTBOX_FREE_TIME)) {
                timeToGift = TimeManager.Instance.FireTimeWithTimeInterval(DefaultSettings.giftFreeTime, DefaultSettings.KEY_NONGAME_LOOTBOX_FREE_TIME);
                if (timeToGift <= 0) {
                    GiftReady();
                }
                else {
                    UpdateGift();
                }
            }
            else {
                RunNewFreeLootBox();
            }
        }

        // shopCoinsText must be at least as long as the remote CoinsShopAmmount array.
        for (int i = 0; i < RSettings.GetIntArray("CoinsShopAmmount").Length; i++) {
            shopCoinsText[i].text = RSettings.GetIntArray("CoinsShopAmmount")[i].ToString();
        }

        // curLevel is zero-based, so a stored 0 is shown as 1.
        levelNumText.text = "关卡 #" + (dm.curLevel + 1);

        UpdateChestStars();
        CheckStreaming();
    }

    /// <summary>
    /// After a win, or before the first tutorial is done, the play label is shown with main-menu ad
    /// placements. Otherwise the retry label is shown with game-over placements.
    /// </summary>
    private void ShowRelatedAds() {

        if (dm.gameWin || !dm.firstTutorCompleted) {
            playBtnText.text = "开始";
            ShowAds();
        } else {
            playBtnText.text = "重试";
            ShowAds(true);
        }
    }
    
    /// <summary>
    /// Returns early for paying or no-ads users and while dm.sessionLevels is 0. Otherwise a corner
    /// ad is chosen by isGameOver. Then, if the alert placement does not start and no free gift is
    /// waiting, an interstitial placement is tried, with the banner as the last fallback. All ad
    /// calls are skipped while a chest overlay is on screen.
    /// </summary>
    private void ShowAds(bool isGameOver = false) {
        if (dm.firstSession) {
            dm.firstSession = false;
        }

        if (dm.noAdsBought || dm.userPaying) {
            return;
        }

        if (dm.sessionLevels == 0) {
            return;
        }

        if (!chestOnScreen) {
            if (!isGameOver) {
                HMSingleton<AdsManager>.Instance.StartAdAtPlace("p_corner_main_menu");
            } else {
                HMSingleton<AdsManager>.Instance.StartAdAtPlace("p_corner_game_over");
            }
        }

        if (!chestOnScreen) {

            // StartAdAtPlace reports whether an ad started. Because of short-circuiting, a started
            // alert ad skips the giftFree check and every fallback.
            if (!HMSingleton<AdsManager>.Instance.StartAdAtPlace("p_alert") && dm.giftFree <= 0) {
                if (dm.firstSession) {
                    if (!HMSingleton<AdsManager>.Instance.StartAdAtPlace("p_startup")) {
                        dm.ShowBanner();
                    }
                } else {
                    if (!HMSingleton<AdsManager>.Instance.StartAdAtPlace("p_game_over")) {
                        dm.ShowBanner();
                    }
                }
            }


        }
    }

    private void CheckGiftTime() {
    }

    /// <summary>
    /// Releases the wait in StartRoutine.
    /// </summary>
    private void InterstitialAdFinish() {
        adsOnScreen = false;
    }

    /// <summary>
    /// The streaming button is shown only in the menu, after the tutorial, and when broadcasting is
    /// available. Its label reflects whether a broadcast is running.
    /// </summary>
    void CheckStreaming() {
        streamingBtnGO.SetActive(dm.firstTutorCompleted && ReplayKitHelper.isBroadcastAvaliable() && dm.screenState == DataManager.ScreenState.Menu);

        streamingText.text = !ReplayKitHelper.isBroadcasting() ? "START STREAMING" : "STOP STREAMING";
    }

    public void OnLinkSelection(string linkId, string linkText, int linkIndex)
    {
        Debug.Log("====>OnLinkSelection");
    }

    //Sounds
    public void PlayButtonSound() {
        ac.PlayButton();
    }

    public void PlayPopUpSound() {
        ac.PlayPopUpUp();
    }

    public void PlayPopDownSound() {
        ac.PlayPopUpDown();
    }

    //Screen switches
    public void SwitchMain() {
        dm.screenState = DataManager.ScreenState.Menu;
        mainNode.SetActive(true);
        gunsNode.SetActive(false);
        coinsShopNode.SetActive(false);
        gunsBtnNode.SetActive(true);
        UpdateGuns();

        if (dm.firstTutorCompleted && dm.toHomeFromGame) {
            dm.sessionLevels++;

            if (dm.sessionLevels >= RSettings.GetInt("PlaysToGold")) {
                if (dm.IsInternetAvailable()) {
                    if (HMSingleton<AdsManager>.Instance.IsRewardedAdAvailable("p_open_chest")) {
                        OpenFreeGiftAsAds();
                        dm.sessionLevels = 0;
                        chestOnScreen = true;
                    }
                }
            }

            


            logo.SetActive(false);
            glitchBg1.gameObject.SetActive(true);
            glitchBg2.gameObject.SetActive(true);
            glitchImage.gameObject.SetActive(true);
            glitchBg1.color = dm.gameWin ? glitchBgColors[0] : glitchBgColors[1];
            glitchImage.sprite = dm.gameWin ? glitchSprites[0] : glitchSprites[1];
            glitchImage.color = dm.gameWin ? glitchColors[0] : glitchColors[1];
            glitchImage.SetNativeSize();
        } else {
            logo.SetActive(true);
            glitchBg1.gameObject.SetActive(false);
            glitchBg2.gameObject.SetActive(false);
            glitchImage.gameObject.SetActive(false);
        }

        UpdGunNotif();
    }

    /// <summary>
    /// The native ad request uses a type picked from the PHONE preference, then cancels AdsManager
    /// ads. Setting the state to Window makes Escape route to BackToMain.
    /// </summary>
    public void SwitchGuns() {

        string adType;
        if (PlayerPrefs.GetString("PHONE") == "XIAOMI")
        {
            adType = "interstitial";
        }
        else {
            adType = "native";
        }
        AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
        jc1.CallStatic("showKds", adType,4);
        HMSingleton<AdsManager>.Instance.CancelAllAds();
        dm.screenState = DataManager.ScreenState.Window;
        mainNode.SetActive(false);
        gunsNode.SetActive(true);
        gunsScrollNode.SetActive(true);
        coinsShopNode.SetActive(false);
        gunsBtnNode.SetActive(false);
        UpdateGun(dm.tempGunOpen < 0 ? dm.curGun : dm.tempGunOpen);
        streamingBtnGO.SetActive(false);
    }

    /// <summary>
    /// Every step is gated on the BackToMain preference being "Back". With any other value the call
    /// logs and leaves the guns view as it is.
    /// </summary>
    public void BackToMain() {


        Debug.Log("====>StartCanvasController.BackToMain");
        if (PlayerPrefs.GetString("BackToMain") == "Back")
        {
            string adType;
            if (PlayerPrefs.GetString("PHONE") == "XIAOMI")
            {
                adType = "interstitial";
            }
            else {
                adType = "native";
            }
            AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
            jc1.CallStatic("showKds", adType,9);
            dm.screenState = DataManager.ScreenState.Menu;
            gunsScrollNode.SetActive(false);
            mainNode.SetActive(true);
            gunsNode.SetActive(false);
            coinsShopNode.SetActive(false);
            gunsBtnNode.SetActive(true);
            UpdateGuns();
            UpdGunNotif();
            // Clears any requested gun so the next SwitchGuns opens the current one.
            dm.tempGunOpen = -1;
            CheckStreaming();
        }
        
    }

    /// <summary>
    /// Refreshes the level label and the gun list from the current dm values.
    /// </summary>
    public void UpdateAfterSync() {
        levelNumText.text = "关卡 #" + (dm.curLevel + 1);
        gunUIController.UpdGuns();
    }

    public void StartBroadcast() {
    }

    /// <summary>
    /// Only a started broadcast with no error message shows the stop label; any other result shows
    /// the start label.
    /// </summary>
    private void BroadcastCallback(bool hasStarted, string errorMessage) {
        if (hasStarted && string.IsNullOrEmpty(errorMessage)) {
            streamingText.text = "STOP STREAMING";
        } else {
            streamingText.text = "START STREAMING";
        }
    }

    //GIFTS
    public void GetStarsGift(Transform tr, bool coins, int ammount) {
        if (coins) {
            GetCoinsFromGift(ammount, tr);
        }

        if (dm.notifyMute) {
            StartCoroutine(AskUserNotif());
        }

        chestStarOpener.gameObject.SetActive(false);
    }

    /// <summary>
    /// A full chest shows the ready text, clears every star and turns the glows on. The early
    /// return keeps the fill loop below from indexing past the array. For example, with 5 stars and
    /// curChestStars = 2, stars 0 and 1 get the ready colour and stars 2 to 4 the wait colour.
    /// </summary>
    public void UpdateChestStars() {
        if (dm.curChestStars >= starChestStars.Length) {
            starChestReadyText.text = "准备";
            for (int i = 0; i < starChestStars.Length; i++) {
                starChestStars[i].color = Color.clear;
            }
            for (int i = 0; i < starChestGlowsGO.Length; i++) {
                starChestGlowsGO[i].SetActive(true);
            }
            return;
        }

        starChestReadyText.text = string.Empty;
        for (int i = 0; i < starChestStars.Length; i++) {
            starChestStars[i].color = starWaitColor;
        }
        for (int i = 0; i < dm.curChestStars; i++) {
            starChestStars[i].color = starReadyColor;
        }
        for (int i = 0; i < starChestGlowsGO.Length; i++) {
            starChestGlowsGO[i].SetActive(false);
        }

    }

    //Stars
    public void MakeStars() {
        Vector3 endScale = new Vector3(1.1f, 1.1f, 1.1f);
        Vector3 spreadVector = Vector3.zero;

        for (int i = 0; i < dm.levelStars; i++) {

            GameObject newStar = Instantiate(starIconPrefab, playBtnText.transform);

            newStar.transform.position = playBtnText.transform.position;
            newStar.transform.localScale = Vector3.zero;

            // The offset accumulates across the loop: x takes a random step of up to ±50 and y
            // always rises 25 to 50, so each later star is placed higher than the one before.
            spreadVector.x += UnityEngine.Random.Range(-50f, 50f);
            spreadVector.y += UnityEngine.Random.Range(25f, 50f);

            newStar.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.2f * i);
            newStar.transform.DOMove(playBtnText.transform.position + spreadVector, 1).SetEase(Ease.OutSine).SetDelay(0.2f * i).OnComplete(() => {
                newStar.transform.DOMove(chestStarBtnGO.transform.position, 0.5f).SetEase(Ease.InSine).OnComplete(() => {
                    Destroy(newStar);
                    // Killing the running bounce before resetting the scale to 1.1 makes rapid
                    // arrivals restart the pulse instead of stacking tweens.
                    chestStarBtnGO.transform.DOKill(false);
                    chestStarBtnGO.transform.localScale = endScale;
                    chestStarBtnGO.transform.DOScale(1, 0.2f);
                    ac.PlayStarDrop();

                    dm.curChestStars++;
                    dm.levelStars--;
                    UpdateChestStars();
                    chestStarOpener.UpdateStars();
                });
            });
        }
    }

    /// <summary>
    /// The label and glows follow dm.giftFree. The zero text shown when no gift is waiting is
    /// replaced by UpdateGiftTimer on the next Update tick while a countdown is running.
    /// </summary>
    private void UpdateGift() {

        if (dm.giftFree > 0) {
            giftTimeText.text = "准备好了";
            for (int i = 0; i < freeChestGlowsGO.Length; i++) {
                freeChestGlowsGO[i].SetActive(true);
            }
        } else {
            giftTimeText.text = "0时 0分";
            for (int i = 0; i < freeChestGlowsGO.Length; i++) {
                freeChestGlowsGO[i].SetActive(false);
            }
        }

    }

    private void OpenFreeGiftAsAds() {
        chestFreeOpener.gameObject.SetActive(true);
        chestFreeOpener.OpenAsAd();
    }

    /// <summary>
    /// Releases the StartRoutine wait and lets ShowAds run again.
    /// </summary>
    public void ChestClosed() {
        chestOnScreen = false;
    }

    /// <summary>
    /// The badge is shown if any entry in gunsSkinsNotifs is non-empty.
    /// </summary>
    public void UpdGunNotif() {
        bool notif = false;

        for (int i = 0; i < dm.gunsSkinsNotifs.Length; i++) {
            if (!string.IsNullOrEmpty(dm.gunsSkinsNotifs[i])) {
                notif = true;
                break;
            }
        }

        gunNotif.SetActive(notif);
    }

    /// <summary>
    /// Negative input is clamped to 0 before being split into hours, minutes and seconds. For
    /// example, 3725 shows hours and minutes (1 and 2), while 125 shows minutes and seconds (2 and
    /// 5). The same text is passed to the chest opener.
    /// </summary>
    private void UpdateGiftTimer(int time) {
        timeToGiftInt = time >= 0 ? time : 0;

        int hours = timeToGiftInt / 3600;
        timeToGiftInt = timeToGiftInt % 3600;
        int minutes = timeToGiftInt / 60;
        timeToGiftInt = timeToGiftInt % 60;
        int seconds = timeToGiftInt;

        if (hours > 0) {
            giftTimeText.text = hours + "时 " + minutes + "分";
        } else {
            giftTimeText.text = minutes + "分 " + seconds + "秒";
        }
        chestFreeOpener.UpdateTime(giftTimeText.text);
    }

    /// <summary>
    /// giftFree is set before UpdateGift so the label switches to the ready text.
    /// </summary>
    private void GiftReady() {
        dm.giftFree = 1;
        UpdateGift();
        chestFreeOpener.GiftReady();
    }

    /// <summary>
    /// After the first lootbox ever, this jumps straight to the guns view once and then clears the
    /// flag.
    /// </summary>
    public void GetGift(Transform tr, bool coins, int ammount) {
        if (coins) {
            GetCoinsFromGift(ammount, tr);
        }

        if (dm.notifyMute) {
            StartCoroutine(AskUserNotif());
        }

        chestFreeOpener.gameObject.SetActive(false);
        ChestClosed();

        if (DataManager.instance.firstLootbox) {
            SwitchGuns();
            DataManager.instance.firstLootbox = false;
        }
    }

    /// <summary>
    /// Waits one second, then clears dm.notifyMute.
    /// </summary>
    private IEnumerator AskUserNotif() {
        yield return new WaitForSeconds(1);

        dm.notifyMute = false;
    }

    /// <summary>
    /// Assumes ammount is already in dm.curCoins, so the counter runs from the total minus ammount
    /// up to the total. Ten icons are spawned whatever the amount.
    /// </summary>
    private void GetCoinsFromGift(int ammount, Transform tr) {
        int startCoins = dm.curCoins - ammount;
        StartCoroutine(TextLabelUpdate(coinsAddText, startCoins, dm.curCoins, 1.0f));
        MakeCoins(tr.position, 10);
    }

    /// <summary>
    /// A new countdown from giftFreeTime starts only when no gift is waiting; a pending gift keeps
    /// its ready state.
    /// </summary>
    public void RunNewFreeLootBox() {
        if (dm.giftFree <= 0) {
            timeToGift = DefaultSettings.giftFreeTime;
            TimeManager.Instance.ResetTimeStampForKey(DefaultSettings.KEY_NONGAME_LOOTBOX_FREE_TIME);
        }
        UpdateGift();
    }

    /// <summary>
    /// Called by the Escape handler when dm.membershipOnScreen is set.
    /// </summary>
    private void CloseMembershipNodes() {
        _membershipSingleNode.SetActive(false);
        membershipNode.SetActive(false);
    }

    public void OpenMembershipSingleNode() {
        _membershipSingleNode.SetActive(true);
    }

    public void OpenMembership() {
        membershipNode.SetActive(true);
    }

    public void OpenMembershipNode() {
        Debug.Log("====>OpenMembershipNode");
    }

    /// <summary>
    /// Skipped for subscribers, paying users and no-ads buyers.
    /// </summary>
    public void OpenMembershipNodeWithCross() {
        if (dm.subscriptionActive || dm.userPaying || dm.noAdsBought) {
            return;
        }

        membershipNode.SetActive(true);
    }

    /// <summary>
    /// Credits the coins at once and zeroes memberCoins, so StartRoutine and SubscriptionChecked
    /// cannot both pay the same amount. The label keeps the amount for ClaimMembershipCoins.
    /// </summary>
    public void OpenClaimMembership() {
        membershipCoinsText.text = dm.memberCoins.ToString();
        dm.curCoins += dm.memberCoins;
        dm.memberCoins = 0;

        membershipClaimNode.SetActive(true);
    }

    /// <summary>
    /// The start value of the counter is read back from the label set in OpenClaimMembership, which
    /// holds a plain integer.
    /// </summary>
    public void ClaimMembershipCoins() {
        int startCoins = dm.curCoins - int.Parse(membershipCoinsText.text);
        StartCoroutine(TextLabelUpdate(coinsAddText, startCoins, dm.curCoins, 1.0f));
        MakeCoins(membershipClaimTr.position, 10);

        membershipClaimNode.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (timeToGift > 0) {
            timeToGift -= Time.deltaTime;
            if (timeToGift <= 0) {
                timeToGift = 0;
                GiftReady();
            }
            int timeToGiftInt = Mathf.RoundToInt(timeToGift + 0.5f);
            if (this.timeToGiftInt != timeToGiftInt && timeToGift > 0) {
                UpdateGiftTimer(timeToGiftInt);
            }
        }

        // In Unity, the Escape key also receives the Android back button.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackButtonPressed();
        }

    }

    /// <summary>
    /// The membership popup is closed first. In the menu, open popups are closed together with both
    /// chest openers; with nothing open, the Java side's exit is called. From a popup over the guns
    /// view, the state returns to Window.
    /// </summary>
    private void BackButtonPressed() {
        Debug.Log("====>StartCanvasController.BackButtonPressed");

        if (dm.membershipOnScreen) {
            CloseMembershipNodes();
            return;
        }

        switch (dm.screenState) {
            case DataManager.ScreenState.Window:
                BackToMain();
                break;
            case DataManager.ScreenState.Menu:
                if (coinsOpened || settingsOpened || dm.popupOpened) {
                    CloseCoins();
                    CloseSettings();
                    settingsOpened = false;
                    dm.popupOpened = false;
                    chestFreeOpener.gameObject.SetActive(false);
                    chestStarOpener.gameObject.SetActive(false);
                } else {
                    AndroidJavaClass myClass = new AndroidJavaClass("edu.Ka");
                    myClass.CallStatic("exit");
                }
                break;
            case DataManager.ScreenState.WindowPopup:
                CloseCoins();
                CloseSettings();
                dm.screenState = DataManager.ScreenState.Window;

                break;
        }
    }

    //Coins
    bool coinsOpened = false;
    bool settingsOpened = false;

    /// <summary>
    /// The terms link handler is disabled while the shop is open and re-enabled in CloseCoins.
    /// Promoting Window to WindowPopup makes Escape return to the guns view. Prices are filled only
    /// after IAP info arrives, and four products are expected.
    /// </summary>
    public void OpenCoins() {

        
        Debug.Log("====>StartCanvasController.OpenCoins");

        _termsScript.enabled = false;
        coinsOpened = true;

        if (dm.screenState == DataManager.ScreenState.Window) {
            dm.screenState = DataManager.ScreenState.WindowPopup;
        }

        coinsShopNode.SetActive(true);
        Debug.Log("====>StartCanvasController.OpenCoins=="+coinsShopNode.name);
        ac.PlayPopUpUp();

        if (iap.InfoRecieved) {
            shopCoinsCostText[0].text = iap.GetNumberPriceForInApp(0) + " " + iap.GetISOForInApp(0);
            shopCoinsCostText[1].text = iap.GetNumberPriceForInApp(1) + " " + iap.GetISOForInApp(1);
            shopCoinsCostText[2].text = iap.GetNumberPriceForInApp(2) + " " + iap.GetISOForInApp(2);
            shopCoinsCostText[3].text = iap.GetNumberPriceForInApp(3) + " " + iap.GetISOForInApp(3);
        }

        UpdShop();
    }

    /// <summary>
    /// Only hides the ad-related objects; nothing here shows them again when both flags are false.
    /// </summary>
    public void UpdShop() {
        Debug.Log("====>StartCanvasController.UpdShop");

        if (dm.userPaying || dm.noAdsBought) {
            for (int i = 0; i < adsObjectsToHide.Length; i++) {
                adsObjectsToHide[i].SetActive(false);
            }
        }
    }

    public void CloseCoins() {
        Debug.Log("====>StartCanvasController.CloseCoins");

        _termsScript.enabled = true;
        coinsOpened = false;
        coinsShopNode.SetActive(false);

        ac.PlayPopUpDown();
    }

    /// <summary>
    /// Purchase event from InAppManager, fired with coins already credited. Icons fly from each
    /// shop button whose configured amount equals the purchase; an amount that matches no button
    /// spawns no icons.
    /// </summary>
    private void BuyCoinsFromShop(int ammount) {
        int startCoins = dm.curCoins - ammount;
        StartCoroutine(TextLabelUpdate(coinsAddText, startCoins, dm.curCoins, 1.0f));

        ac.PlayBuyBtn();

        for (int i = 0; i < RSettings.GetIntArray("CoinsShopAmmount").Length; i++) {
            if (ammount == RSettings.GetIntArray("CoinsShopAmmount")[i]) {
                MakeCoins(shopCoinsBtn[i].position);
            }
        }
    }

    /// <summary>
    /// index is only logged. The branch depends on the GAMETYPE preference set in Awake. The AD
    /// branch passes this object's name, the method name YbwBuyCoins and the token that YbwBuyCoins
    /// treats as success.
    /// </summary>
    public void BuyCoins(int index) {
        Debug.Log("====>StartCanvasController.BuyCoins.index" + index);

      if (PlayerPrefs.GetString("GAMETYPE") == "ONLINE")
      {
            AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
            jc1.CallStatic("toast", "暂未开启广告");
        }
      else if (PlayerPrefs.GetString("GAMETYPE") == "AD")
      {
            AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
            jc1.CallStatic("showKds", "video", 11, this.name+ ",YbwBuyCoins,ybwbuyCoin");
        }
    }

    public void BuyAdsRemove() {
        Debug.Log("====>BuyAdsRemove");
    }
    
    /// <summary>
    /// Does nothing until IAP product info has been received.
    /// </summary>
    public void BuyWeekSubscribe() {
        if (iap.InfoRecieved) {
            iap.BuyByInAppTypeAndIndex(InAppType.SubWeek, 0);
        }
    }
    
    public void RestorePurcases() {
        if (iap.InfoRecieved) {
            iap.RestorePurchases();
        }
    }

    //Settings
    public void SettingsPressed() {
        string adType;
        if (PlayerPrefs.GetString("PHONE") == "XIAOMI")
        {
            adType = "interstitial";
        }
        else
        {
            adType = "native";
        }
        AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
        jc1.CallStatic("showKds", adType,7);
        settingsOpened = !settingsOpened;

        if (settingsOpened) {
            OpenSettings();
            ac.PlayPopUpUp();
        } else {
            CloseSettings();
            ac.PlayPopUpDown();
        }
    }

    /// <summary>
    /// Opening settings over the guns view promotes the state to WindowPopup, so Escape closes the
    /// popup first.
    /// </summary>
    private void OpenSettings() {
        if (dm.screenState == DataManager.ScreenState.Window) {
            dm.screenState = DataManager.ScreenState.WindowPopup;
        }

        _termsScript.enabled = false;
        settingsNode.SetActive(true);
        UpdateSettings();
    }

    private void CloseSettings() {
        settingsOpened = false;
        _termsScript.enabled = true;
        settingsNode.SetActive(false);
    }

    /// <summary>
    /// Only the dm flag and the icon change here.
    /// </summary>
    public void SoundPressed() {

        string adType;
        if (PlayerPrefs.GetString("PHONE") == "XIAOMI") 
        {
            adType = "interstitial";
        }
        else
        {
            adType = "native";
        }
        AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
        jc1.CallStatic("showKds", adType,10);
        dm.soundMute = !dm.soundMute;
        UpdateSettings();
    }

    public void MusicPressed() {
        string adType;
        if (PlayerPrefs.GetString("PHONE") == "XIAOMI")
        {
            adType = "interstitial";
        }
        else
        {
            adType = "native";
        }
        AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
        jc1.CallStatic("showKds", adType,10);
        dm.musicMute = !dm.musicMute;
        UpdateSettings();
    }

    public void VibroPressed() {
        Debug.Log("====>VibroPressed");
    }

    public void NotifPressed() {
        Debug.Log("====>NotifPressed");
    }

    public void RatePressed() {
        Debug.Log("====>RatePressed");
    }

    /// <summary>
    /// Uses the even/odd sprite pairs described at settingsIcons.
    /// </summary>
    private void UpdateSettings() {
        soundIcon.sprite = dm.soundMute ? settingsIcons[1] : settingsIcons[0];
        musicIcon.sprite = dm.musicMute ? settingsIcons[3] : settingsIcons[2];
        notifIcon.sprite = dm.notifyMute ? settingsIcons[5] : settingsIcons[4];
        vibrateIcon.sprite = dm.vibroMute ? settingsIcons[7] : settingsIcons[6];
    }

    //Main
    public void PlayPressed() {
        DataManager.instance.TermsAndPrivacyAccepted = true;

        StartCoroutine(PlayGameRoutine());
    }

    /// <summary>
    /// The 0.5 s pause gives the splash time to close. The asynchronous load of "Game" is started
    /// but not awaited.
    /// </summary>
    private IEnumerator PlayGameRoutine() {
        gs.CloseSplash();
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadSceneAsync("Game");
        yield return 0;
    }

    public void PlayWithTutorPressed() {
        Debug.Log("====>PlayWithTutorPressed");
    }

    //Guns
    public void UpdateGun(int index) {
        curViewGun = index;
        gunUIController.SwitchGun(index);
    }

    public void RentGun() {

    }

    /// <summary>
    /// SpendCoins expects the cost to be deducted already.
    /// </summary>
    public void SkinBought(int cost) {
        ac.PlayBuyBtn();
        SpendCoins(cost);
    }

    public void SelectGun() {
        UpdateGun(curViewGun);
    }

    int curViewGun = 0;

    void UpdateGuns() {
        UpdateGunsBtn();
    }

    /// <summary>
    /// Only the button for dm.curGun stays active, so curGun must be less than gunsBtnRefs.Length.
    /// </summary>
    void UpdateGunsBtn() {
        for (int i = 0; i < gunsBtnRefs.Length; i++) {
            gunsBtnRefs[i].SetActive(false);
        }
        gunsBtnRefs[dm.curGun].SetActive(true);
    }

    /// <summary>
    /// Always throws, so any caller receives an exception.
    /// </summary>
    public void WatchRewardAD() {
        throw new UnityException(this.name + "->WatchRewardAD invocation");
    }

    private void WatchRewardADFinished(string placeId) {

    }

    /// <summary>
    /// Unlike the gift paths, this credits the coins itself. The icon count is capped at 10: 4
    /// coins give 4 icons and 25 give 10. Zeroing levelCoins keeps the same reward from being paid
    /// twice.
    /// </summary>
    private void GetCoinsFromGame() {
        int startCoins = dm.curCoins;
        dm.curCoins += dm.levelCoins;
        StartCoroutine(TextLabelUpdate(coinsAddText, startCoins, dm.curCoins, 1.0f));

        MakeCoins(playBtnText.transform.position, (dm.levelCoins < 10) ? dm.levelCoins : 10);

        dm.levelCoins = 0;
    }

    /// <summary>
    /// The counter runs down from the pre-spend total with no delay.
    /// </summary>
    private void SpendCoins(int ammount) {
        int startCoins = dm.curCoins + ammount;
        StartCoroutine(TextLabelUpdate(coinsAddText, startCoins, dm.curCoins, 0f));
    }

    //Coins
    public void MakeCoins(Vector3 pos, int count = 10) {
        Vector3 endScale = new Vector3(1.1f, 1.1f, 1.1f);
        Vector3 spreadVector = Vector3.zero;

        for (int i = 0; i < count; i++) {

            GameObject newCoin = Instantiate(coinsIconPrefab, coinAddBtn.transform);

            newCoin.transform.position = pos;

            spreadVector.x += UnityEngine.Random.Range(-80f, 80f);
            spreadVector.y += UnityEngine.Random.Range(-80f, 80f);

            newCoin.transform.DOMove(pos + spreadVector, 0.5f).SetEase(Ease.OutSine);

            // The target is a local position, applied in the space of the coin's parent
            // coinAddBtn.
            newCoin.transform.DOLocalMove(coinAddIcon.transform.localPosition, 0.5f).SetEase(Ease.InSine).SetDelay(0.8f + 0.1f * i).OnComplete(() => {
                Destroy(newCoin);
                coinAddIcon.transform.DOKill(false);
                coinAddIcon.transform.localScale = endScale;
                coinAddIcon.transform.DOScale(1, 0.2f);
                ac.PlayPickUPCoin();
            });

            newCoin.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// After the delay, the label counts over one second with SmoothStep. SmoothStep clamps its
    /// fraction, so the last frame shows exactly to. For example, from 100 to 600 the label shows
    /// 350 halfway through.
    /// </summary>
    private IEnumerator TextLabelUpdate(Text label, int from, int to, float delay = 0) {
        yield return new WaitForSeconds(delay);
        float duration = 1;
        float t = 0;
        while (t < duration) {
            t += Time.deltaTime;
            label.text = string.Empty + (int)Mathf.SmoothStep(from, to, t / duration);
            yield return 0;
        }
    }

    public void ShareResultPressed() {
    }

    public void ShowGC() {
        Debug.Log("====>ShowGC");
    }

    public void NativeReview() {
        dm.MakeReview();
    }

    /// <summary>
    /// i may be negative; it is added with no bounds check.
    /// </summary>
    public void ChangeLevel(int i) {
        dm.curLevel += i;
        levelNumText.text = "关卡 #" + (dm.curLevel + 1);
    }

    public void RestoreProgressPressed() {
    }

    /// <summary>
    /// transform.Find returns null for a missing path, so each guarded block runs only when its
    /// parent object exists on this canvas.
    /// </summary>
    public void HideBtn() {
        rateBtnGO.SetActive(false);
        adsBtnGO.SetActive(false);
        if (transform.Find("Guns/Guns/G_6")) {
            Debug.Log("====>找到");
            transform.Find("Guns/Guns/G_6/Area").gameObject.SetActive(false);
            transform.Find("Guns/Guns/G_6/BG").gameObject.SetActive(false);
        }
        if (transform.Find("Guns/SharingBTN")) {
            Debug.Log("====>找到");
            transform.Find("Guns/SharingBTN/Area").gameObject.SetActive(false);
            transform.Find("Guns/SharingBTN/Node").gameObject.SetActive(false);
        }
        if (transform.Find("Guns/SharingBTN"))
        {
            Debug.Log("====>找到");
            transform.Find("Guns/SharingBTN/Area").gameObject.SetActive(false);
            transform.Find("Guns/SharingBTN/Node").gameObject.SetActive(false);
        }
        if (transform.Find("GcBTN")) {
            Debug.Log("====>找到");
            transform.Find("GcBTN/Area").gameObject.SetActive(false);
            transform.Find("GcBTN/Image").gameObject.SetActive(false);
            transform.Find("GcBTN/Node").gameObject.SetActive(false);
        }
        if (transform.Find("RateBTN")) {
            Debug.Log("====>找到2");
            transform.Find("RateBTN/Area").gameObject.SetActive(false);
            transform.Find("RateBTN/Node").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the exact success token adds 500 coins and sets the label directly, without animation.
    /// Any other string shows a toast through the Java class.
    /// </summary>
    public void YbwBuyCoins(string str)
    {
        if (str.Equals("ybwbuyCoin"))
        {
            dm.curCoins += 500;
            coinsAddText.text = dm.curCoins.ToString();
        }
        else {

            AndroidJavaClass jc1 = new AndroidJavaClass("edu.Ka");
            jc1.CallStatic("toast", "暂无广告");
        }
    }

}
