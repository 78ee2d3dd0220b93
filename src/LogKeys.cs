/*
 * Holds the string keys for logged events as public static fields, which any code can reassign
 * because they are neither const nor readonly.
 */
using UnityEngine;

class LogKeys {

    /// <summary>
    /// Keys ending in an underscore keep any text joined after them separated; keys without one,
    /// such as ConnectToFBPressed, are complete as they stand.
    /// </summary>
    public static string StarChestOpened = "StarChestOpened_";

    public static string LevelWin = "LevelWin_";
    public static string LevelLoose = "LevelLoose_";
    /// <summary>
    /// The field name and its value differ; the string it holds reads ChallengeModePressed_.
    /// </summary>
    public static string ChallengeModeRun = "ChallengeModePressed_";

    public static string ConnectToFBPressed = "ConnectToFBPressed";
    public static string DisconnectFBPressed = "DisconnectFBPressed";

    public static string NotificationsOnPressed = "NotificationsOnPressed";
    public static string NotificationsOffPressed = "NotificationsOffPressed";
    public static string WatchedVideo = "WatchedVideo_";
    public static string CoinsAddPressed = "CoinsAddPressed";
    public static string CoinsBuyComplete = "CoinsBuyComplete_";

    /// <summary>
    /// GunBuyComplete and GunBought hold different strings, so events recorded under each stay
    /// apart.
    /// </summary>
    public static string GunBuyComplete = "GunBuyComplete_";
    public static string GunPlay = "GunPlay_";
    public static string GunBought = "GunBought_";

    public static string GunWatch = "GunWatch_";
    public static string GunWatched = "GunWatched_";
    public static string GunSubscribed = "GunSubscribed_";

    public static string GunsShopPressed = "GunsShopPressed";

    public static string SettingsBtnPressed = "SettingsBtnPressed";
    public static string HowToPlayPressed = "HowToPlayPressed";
    public static string FreeGiftPressed = "FreeGiftPressed";
    public static string CupBtnPressed = "CupBtnPressed";

    public static string ReviewPressed = "ReviewPressed";

    public static string TapticOffPressed = "TapticOffPressed";

    public static string SharingComplete = "SharingComplete_";
    public static string SharingPressed = "SharingPressed";
    public static string StartStreamingPressed = "StartStreamingPressed";

    public static string ContinueComplete = "ContinueComplete_";
    public static string GameOver = "GameOver_";

    public static string OfferBuyComplete = "OfferBuyComplete_";
    public static string AdsBuyComplete = "AdsBuyComplete";

    public static string GameScore = "GameScore_";



}
