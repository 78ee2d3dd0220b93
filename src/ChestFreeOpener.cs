using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HM;

/// <summary>
/// The free gift popup of the menu: a chest of coins that opens when its countdown is done, or at
/// once for a rewarded video when StartCanvasController offers it after enough levels.
/// </summary>
public class ChestFreeOpener : MonoBehaviour
{
    [SerializeField]
    private StartCanvasController startCanvasController;

    [SerializeField]
    private Image chestShadowImg, chestImg;
    [SerializeField]
    private Image flashImg;
    [SerializeField]
    private Text nameText, timeText, giftCoinsText;
    [SerializeField]
    private GameObject openBtnGO;
    [SerializeField]
    private GameObject lockedBtnGO, adBtnGO, claimBtnGO, giftCoinsGO, closeGO;

    private bool asAd;
    private bool opening;
    private int coinsAmmount;

    private void OnEnable()
    {
        DataManager.instance.popupOpened = true;
        DataManager.instance.screenState = DataManager.ScreenState.Menu;
        asAd = false;
        ResetNode();

        AudioController.instance.PlayPopUpUp();
    }

    private void OnDisable()
    {
        DataManager.instance.popupOpened = false;
        // Every way out (claim, close, the back key) lets the menu's start routine go on.
        startCanvasController.ChestClosed();
        AudioController.instance.PlayPopUpDown();
    }

    private void ResetNode()
    {
        opening = false;
        nameText.text = "免费宝箱";
        giftCoinsGO.SetActive(false);
        claimBtnGO.SetActive(false);
        adBtnGO.SetActive(false);
        closeGO.SetActive(true);
        flashImg.gameObject.SetActive(false);
        chestShadowImg.gameObject.SetActive(true);
        flashImg.color = Color.white;
        chestImg.DOKill();
        chestShadowImg.DOKill();
        chestShadowImg.transform.DOKill();
        chestShadowImg.transform.localScale = Vector3.one;
        chestShadowImg.transform.eulerAngles = Vector3.zero;
        chestShadowImg.color = Color.black;
        chestImg.color = Color.black;
        UpdateButtons();
    }

    /// <summary>
    /// The open button while a gift waits, else the locked button with the countdown.
    /// </summary>
    private void UpdateButtons()
    {
        bool ready = DataManager.instance.giftFree > 0;
        openBtnGO.SetActive(ready && !asAd && !opening);
        lockedBtnGO.SetActive(!ready && !asAd && !opening);
    }

    public void UpdateTime(string text)
    {
        timeText.text = text;
    }

    public void GiftReady()
    {
        timeText.text = string.Empty;
        UpdateButtons();
    }

    /// <summary>
    /// The chest offered for a rewarded video; StartCanvasController shows the popup first.
    /// </summary>
    public void OpenAsAd()
    {
        asAd = true;
        UpdateButtons();
        adBtnGO.SetActive(true);
    }

    public void OpenChest()
    {
        if (opening || DataManager.instance.giftFree <= 0)
        {
            return;
        }
        DataManager.instance.LogEventWithParams(LogKeys.FreeGiftPressed, "FREE");
        StartCoroutine(OpenChestRoutine());
    }

    public void WatchAdPressed()
    {
        if (opening)
        {
            return;
        }
        HMSingleton<AdsManager>.Instance.StartRewardedAd((adPlace, rewardReceived) => { WatchAdFinished(rewardReceived); });
    }

    private void WatchAdFinished(bool rewarded)
    {
        if (rewarded)
        {
            DataManager.instance.LogEventWithParams(LogKeys.WatchedVideo, "CHEST");
            StartCoroutine(OpenChestRoutine());
        }
        else
        {
            Close();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator OpenChestRoutine()
    {
        opening = true;
        AudioController.instance.PlayChestOpen();
        openBtnGO.SetActive(false);
        lockedBtnGO.SetActive(false);
        adBtnGO.SetActive(false);
        closeGO.SetActive(false);

        // The gift is taken at once, so leaving mid-animation cannot open the chest twice.
        int[] ammounts = RSettings.GetIntArray("FreeGiftAmmount");
        coinsAmmount = ammounts[Random.Range(0, ammounts.Length)];
        DataManager.instance.curCoins += coinsAmmount;
        if (!asAd)
        {
            DataManager.instance.giftFree = 0;
        }

        chestImg.DOColor(Color.white, 2.0f);
        chestShadowImg.DOColor(Color.white, 2.0f);
        chestShadowImg.transform.DOScale(0.7f, 1.5f);
        chestShadowImg.transform.DOShakeRotation(1.5f, 30.0f, 10, 30.0f);
        yield return new WaitForSeconds(1.5f);

        chestShadowImg.transform.DOScale(2.0f, 0.2f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.05f);
        flashImg.gameObject.SetActive(true);
        chestShadowImg.gameObject.SetActive(false);
        AppearGift();

        yield return new WaitForSeconds(0.3f);
        flashImg.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f);
    }

    private void AppearGift()
    {
        nameText.text = "奖励";
        giftCoinsText.text = coinsAmmount.ToString();
        giftCoinsGO.SetActive(true);
        claimBtnGO.SetActive(true);
    }

    public void ClaimGift()
    {
        bool wasFree = !asAd;
        // GetGift counts the coins into the menu's label and hides this popup.
        startCanvasController.GetGift(claimBtnGO.transform, true, coinsAmmount);
        // Only the free chest starts the next countdown; the video chest leaves a running one be.
        if (wasFree)
        {
            startCanvasController.RunNewFreeLootBox();
        }
    }
}
