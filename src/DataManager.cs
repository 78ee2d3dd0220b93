using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using HM;
using ELBELIA.TimeManagerSingleton;

/// <summary>
/// The player's progress and settings, saved in PlayerPrefs as they change, and the state the
/// scenes share during a session. Lives in the Splash scene and is kept across scenes.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    public enum ScreenState
    {
        Menu,
        Window,
        WindowPopup
    }

    public static event Action OnSoundMuteChanged;
    public static event Action<bool> OnMusicMute;
    public static event Action OnGameFocus;
    public static event Action OnSubscriptionChecked;
    public static event Action MembershipNodeRequest;

    // PlayerPrefs keys.
    private const string kSaved = "dataSaved";
    private const string kCoins = "curCoins";
    private const string kLevel = "curLevel";
    private const string kGun = "curGun";
    private const string kSkin = "curSkin";
    private const string kChestStars = "curChestStars";
    private const string kStarChestCount = "starChestCount";
    private const string kTutor = "firstTutorCompleted";
    private const string kSoundMute = "soundMute";
    private const string kMusicMute = "musicMute";
    private const string kNotifyMute = "notifyMute";
    private const string kVibroMute = "vibroMute";
    private const string kNoAds = "noAdsBought";
    private const string kUserPaying = "userPaying";
    private const string kSubscription = "subscriptionActive";
    private const string kTerms = "TermsAndPrivacyAccepted";
    private const string kReview1 = "reviewLevel1Showed";
    private const string kReview2 = "reviewLevel2Showed";
    private const string kFirstLootbox = "firstLootbox";
    private const string kGiftFree = "giftFree";
    private const string kSkinsNotifs = "gunsSkinsNotifs";
    private const string kLvlsCoins = "lvlsCoins";
    private const string kGunSkin = "gunSkin_";

    private const string kShareFile = "share.png";

    // Session state.
    [HideInInspector] public bool firstTimeRun;
    [HideInInspector] public bool canLoadStart;
    [HideInInspector] public bool showTutor;
    [HideInInspector] public bool showCrossAfterTutor;
    [HideInInspector] public bool firstSession = true;
    [HideInInspector] public bool gameWin;
    [HideInInspector] public bool toHomeFromGame;
    [HideInInspector] public int levelCoins;
    [HideInInspector] public int levelStars;
    [HideInInspector] public int sessionLevels;
    [HideInInspector] public int tempGunOpen = -1;
    [HideInInspector] public ScreenState screenState = ScreenState.Menu;
    [HideInInspector] public bool popupOpened;
    [HideInInspector] public bool reviveOpened;
    [HideInInspector] public bool membershipOnScreen;
    [HideInInspector] public int memberCoins;
    [HideInInspector] public float gameMusicSeconds;
    [HideInInspector] public int curArenaIndex;
    [HideInInspector] public bool curArenaTheSame;

    /// <summary>
    /// Coins already taken in each map level, by the coin's index in the level.
    /// </summary>
    [HideInInspector] public List<List<int>> lvlsCoins = new List<List<int>>();

    [HideInInspector] public int gunsInGame = RSettings.GunsCount;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public static void Init()
    {
        instance.ReadSaved();

        TimeManager.Instance.OnTimeManagerUpdated += instance.TimeManagerUpdated;
        TimeManager.Instance.UpdateNow();
        AnalyticsManager.Instance.Initialize();
        InAppManager.instance.InitStore();
    }

    private void ReadSaved()
    {
        firstTimeRun = PlayerPrefs.GetInt(kSaved, 0) == 0;
        SetInt(kSaved, 1);

        showTutor = !firstTutorCompleted;
        lvlsCoins = ParseLvlsCoins(PlayerPrefs.GetString(kLvlsCoins, string.Empty));
    }

    private void TimeManagerUpdated(TimeManager tm)
    {
        tm.OnTimeManagerUpdated -= TimeManagerUpdated;
        canLoadStart = true;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && OnGameFocus != null)
        {
            OnGameFocus();
        }
    }

    /// <summary>
    /// Called by the InAppManager once the store has told whether the weekly subscription is
    /// active. A member gets the member coins to claim in the menu.
    /// </summary>
    public void SubscriptionReported(bool active, int coins)
    {
        subscriptionActive = active;
        if (active)
        {
            userPaying = true;
            memberCoins = coins;
        }
        if (OnSubscriptionChecked != null)
        {
            OnSubscriptionChecked();
        }
    }

    //----------------- Saved values

    public int curCoins
    {
        get { return PlayerPrefs.GetInt(kCoins, 0); }
        set { SetInt(kCoins, value); }
    }

    public int curLevel
    {
        get { return PlayerPrefs.GetInt(kLevel, 0); }
        set { SetInt(kLevel, value); }
    }

    public int curGun
    {
        get { return PlayerPrefs.GetInt(kGun, 0); }
        set { SetInt(kGun, value); }
    }

    public int curSkin
    {
        get { return PlayerPrefs.GetInt(kSkin, 0); }
        set { SetInt(kSkin, value); }
    }

    public int curChestStars
    {
        get { return PlayerPrefs.GetInt(kChestStars, 0); }
        set { SetInt(kChestStars, value); }
    }

    public int starChestCount
    {
        get { return PlayerPrefs.GetInt(kStarChestCount, 0); }
        set { SetInt(kStarChestCount, value); }
    }

    /// <summary>
    /// Above zero while a free gift chest is ready to open.
    /// </summary>
    public int giftFree
    {
        get { return PlayerPrefs.GetInt(kGiftFree, 0); }
        set { SetInt(kGiftFree, value); }
    }

    public bool firstTutorCompleted
    {
        get { return GetBool(kTutor, false); }
        set { SetBool(kTutor, value); }
    }

    public bool soundMute
    {
        get { return GetBool(kSoundMute, false); }
        set
        {
            bool changed = value != soundMute;
            SetBool(kSoundMute, value);
            if (changed && OnSoundMuteChanged != null)
            {
                OnSoundMuteChanged();
            }
        }
    }

    public bool musicMute
    {
        get { return GetBool(kMusicMute, false); }
        set
        {
            bool changed = value != musicMute;
            SetBool(kMusicMute, value);
            if (changed && OnMusicMute != null)
            {
                OnMusicMute(value);
            }
        }
    }

    /// <summary>
    /// Notifications stay off until the player is asked, after the first chest reward.
    /// </summary>
    public bool notifyMute
    {
        get { return GetBool(kNotifyMute, true); }
        set { SetBool(kNotifyMute, value); }
    }

    public bool vibroMute
    {
        get { return GetBool(kVibroMute, false); }
        set { SetBool(kVibroMute, value); }
    }

    public bool noAdsBought
    {
        get { return GetBool(kNoAds, false); }
        set { SetBool(kNoAds, value); }
    }

    public bool userPaying
    {
        get { return GetBool(kUserPaying, false); }
        set { SetBool(kUserPaying, value); }
    }

    public bool subscriptionActive
    {
        get { return GetBool(kSubscription, false); }
        set { SetBool(kSubscription, value); }
    }

    public bool TermsAndPrivacyAccepted
    {
        get { return GetBool(kTerms, false); }
        set { SetBool(kTerms, value); }
    }

    public bool reviewLevel1Showed
    {
        get { return GetBool(kReview1, false); }
        set { SetBool(kReview1, value); }
    }

    public bool reviewLevel2Showed
    {
        get { return GetBool(kReview2, false); }
        set { SetBool(kReview2, value); }
    }

    /// <summary>
    /// True until the first free chest has been claimed.
    /// </summary>
    public bool firstLootbox
    {
        get { return GetBool(kFirstLootbox, true); }
        set { SetBool(kFirstLootbox, value); }
    }

    /// <summary>
    /// New skins the player has not looked at yet, each "gun-skin".
    /// </summary>
    public string[] gunsSkinsNotifs
    {
        get
        {
            string val = PlayerPrefs.GetString(kSkinsNotifs, string.Empty);
            return val.Length == 0 ? new string[0] : val.Split(';');
        }
        set
        {
            PlayerPrefs.SetString(kSkinsNotifs, value == null ? string.Empty : string.Join(";", value));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 0 while the skin is locked, 1 once it is open.
    /// </summary>
    public int GetGunSkin(int gun, int skin)
    {
        return PlayerPrefs.GetInt(kGunSkin + gun + "_" + skin, 0);
    }

    public void SetGunSkin(int gun, int skin, int state)
    {
        SetInt(kGunSkin + gun + "_" + skin, state);
    }

    /// <summary>
    /// Saves the progress, at the end of every level.
    /// </summary>
    public void UpdateScores()
    {
        PlayerPrefs.SetString(kLvlsCoins, FormatLvlsCoins(lvlsCoins));
        PlayerPrefs.Save();
    }

    private static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    private static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// Levels are split by ';' and coin indexes by ',': "0,3;;2" is three levels.
    /// </summary>
    private static List<List<int>> ParseLvlsCoins(string saved)
    {
        List<List<int>> result = new List<List<int>>();
        if (saved.Length == 0)
        {
            return result;
        }
        foreach (string level in saved.Split(';'))
        {
            List<int> coins = new List<int>();
            if (level.Length > 0)
            {
                foreach (string coin in level.Split(','))
                {
                    coins.Add(int.Parse(coin));
                }
            }
            result.Add(coins);
        }
        return result;
    }

    private static string FormatLvlsCoins(List<List<int>> levels)
    {
        string[] parts = new string[levels.Count];
        for (int i = 0; i < levels.Count; i++)
        {
            parts[i] = string.Join(",", levels[i]);
        }
        return string.Join(";", parts);
    }

    //----------------- Services

    public void LogEventWithParams(string key, string param)
    {
        AnalyticsManager.Instance.LogHMGameEvent(key, param);
    }

    public bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// No banner for players who removed ads or pay.
    /// </summary>
    public void ShowBanner()
    {
        if (noAdsBought || userPaying)
        {
            return;
        }
        HMSingleton<AdsManager>.Instance.ShowBanner();
    }

    /// <summary>
    /// Asks the system's review prompt; true when it was asked.
    /// </summary>
    public bool MakeNativeReview()
    {
        return UnityEngine.iOS.Device.RequestStoreReview();
    }

    /// <summary>
    /// Opens the game's page in the store.
    /// </summary>
    public void MakeReview()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    /// <summary>
    /// Saves the picture as a PNG among the game's files and hands it to the system to share.
    /// </summary>
    public void ShareWithImage(Texture2D image)
    {
        string path = Path.Combine(Application.persistentDataPath, kShareFile);
        File.WriteAllBytes(path, image.EncodeToPNG());
        Application.OpenURL("file://" + path);
    }
}
