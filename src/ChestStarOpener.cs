/*
 * Runs the star-chest popup: it shows progress toward ten stars, plays the opening animation and
 * grants a reward. OnEnable and OpenChest both start from ResetNode, and OpenChestRoutine calls
 * AppearGift midway through its timeline. AppearGift spends ten stars and picks a gun-skin or coin
 * reward, recording the choice in giftState and coinsAmmount. ClaimGift later passes those fields
 * to StartCanvasController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChestStarOpener : MonoBehaviour
{
	[SerializeField]
	private StartCanvasController startCanvasController;
	[SerializeField]
	private Guns guns;
	[SerializeField]
	private MeshFilter gunMF;

	[SerializeField]
	private Image chestShadowImg, chestImg, gunImg;
	[SerializeField]
	private Image flashImg;
	[SerializeField]
	private Button closerBtn;
	[SerializeField]
	private RectTransform pattern;
	[SerializeField]
	private Text nameText, giftCoinsText;
	[SerializeField]
	private GameObject openBtnGO;
	[SerializeField]
	private GameObject lockedBtnGO, claimBtnGO, giftCoinsGO, closeGO, sharingAddGO;
	[SerializeField]
	private Material gunChestMat;

	[SerializeField]
	private Image[] stars;
	[SerializeField]
	private Color starReadyColor, starWaitColor;
	/// <summary>
	/// giftState is 0 when nothing is granted yet, 1 for a gun skin and 2 for coins; coinsAmmount
	/// is only meaningful when giftState is 2.
	/// </summary>
	private int giftState, coinsAmmount;
	private string gunString;

	private void Start()
	{
	}
	private void OnEnable()
	{
		DataManager.instance.popupOpened = true;
		DataManager.instance.screenState = DataManager.ScreenState.Menu;
		ResetNode();
		// ResetNode disables the closer button, so it is enabled again here after the reset.
		closerBtn.interactable = true;
	
        AudioController.instance.PlayPopUpUp();
	}
	private void OnDisable()
	{
		AudioController.instance.PlayPopUpDown();
	}

	private void ResetNode() //Сброс параметров
	{
		giftState = 0;
		closerBtn.interactable = false;
		nameText.text = "星盒";
		pattern.sizeDelta = new Vector2(768.0f, 112.0f);
		giftCoinsGO.SetActive(false);
		gunImg.gameObject.SetActive(false);
		closeGO.SetActive(true);
		flashImg.gameObject.SetActive(false);
		chestShadowImg.gameObject.SetActive(true);
		flashImg.color = Color.white;
		// Running tweens from an earlier opening are killed first; otherwise they would keep
		// overwriting the scale, rotation and colours reset below.
		chestImg.DOKill();
		chestShadowImg.DOKill();
		chestShadowImg.transform.DOKill();
		chestShadowImg.transform.localScale = Vector3.one;
		chestShadowImg.transform.eulerAngles = Vector3.zero;
		chestShadowImg.color = Color.black;
		chestImg.color = Color.black;
		claimBtnGO.SetActive(false);
		UpdateStars();
	}

	public void UpdateStars()
	{
		if (DataManager.instance.curChestStars < 10) //Не хватает звезд
		{
			lockedBtnGO.SetActive(true);
			openBtnGO.SetActive(false);

			// All stars are set to the waiting colour, then the first curChestStars are set to
			// ready; with 7 stars, indices 0–6 are ready and 7–9 are waiting.
			for(int i = 0; i < stars.Length; i++)
			{
				stars[i].color = starWaitColor;
			}
			for(int i = 0; i < DataManager.instance.curChestStars; i++)
			{
				stars[i % 10].color = starReadyColor;
			}
		}
		else //Хватает звезд
		{
			lockedBtnGO.SetActive(false);
			openBtnGO.SetActive(true);
		}
	}

	public void OpenChest()
	{
		ResetNode();
		StartCoroutine(OpenChestRoutine());
	}

	/// <summary>
	/// Timeline: at 0s the chest starts lightening over 5s, shrinking and shaking over 2s; at 2s it
	/// swells to 2x with InBack; at 2.05s the flash appears, the chest hides and the gift is shown;
	/// at 2.35s the flash fades out over 1s.
	/// </summary>
	private IEnumerator OpenChestRoutine()
	{
        AudioController.instance.PlayChestOpen();
		lockedBtnGO.SetActive(false);
		openBtnGO.SetActive(false);
		claimBtnGO.SetActive(false);
		//Растемняем
		chestImg.DOColor(Color.white, 5.0f);
		chestShadowImg.DOColor(Color.white, 5.0f);
		//Эффект движения
		chestShadowImg.transform.DOScale(0.7f, 2.0f);
		chestShadowImg.transform.DOShakeRotation(2.0f, 30.0f, 10, 30.0f);
		//Вспышка и появление

		yield return new WaitForSeconds(2.0f);
		chestShadowImg.transform.DOScale(2.0f, 0.2f).SetEase(Ease.InBack);
		yield return new WaitForSeconds(0.05f);
		//Enable flash
		flashImg.gameObject.SetActive(true);
		chestShadowImg.gameObject.SetActive(false);
		AppearGift();
		//Flash Disappear
		yield return new WaitForSeconds(0.3f);
		flashImg.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f);
		yield return 0;
	}

	public void ClaimGift()
	{
		// The second argument tells the receiver whether the reward was coins, since coinsAmmount
		// is only set in that case.
		startCanvasController.GetStarsGift(claimBtnGO.transform, giftState == 2, coinsAmmount);
	}

	private void AppearGift()
	{
		// The ten stars are spent when the gift appears, not when the open button is pressed.
		DataManager.instance.curChestStars -= 10;
		startCanvasController.UpdateChestStars();
		nameText.text = "奖励";
		pattern.sizeDelta = new Vector2(898.0f, 112.0f);
		closeGO.SetActive(false);
		claimBtnGO.SetActive(true);

		// The reward type follows a fixed cycle from the remote "StarChestRaw" array, indexed by
		// how many chests were opened; with a 4-entry array and starChestCount 5, entry 1 is used.
		// A value of 2 means a gun skin.
		int randGift = RSettings.GetIntArray("StarChestRaw")
      [DataManager.instance.starChestCount % RSettings.GetIntArray("StarChestRaw").Length];

		DataManager.instance.starChestCount++;

		if (randGift == 2) //Приз оружие
		{
			List<string> notOpenExceptions = new List<string>();
			for (int i = 0; i < guns.guns.Length; i++)
			{
				int globalIndex = guns.guns[i].globalIndex;
				// Each gun's "_SKINS" setting holds one comma-separated entry per skin. Only skins
				// whose entry contains "coins" and that are still locked are eligible, and each
				// one is stored as "gun-skin".
				string[] skinsExceptions = RSettings.GetString(guns.guns[i].name + "_SKINS").Split(',');

				for(int j = 0; j < guns.guns[i].skins.Length; j++) //Проверка на закрытость
				{
					if (skinsExceptions[j].Contains("coins") && DataManager.instance.GetGunSkin(i, j) == 0)
					{
						notOpenExceptions.Add(i + "-" + j);
					}
				}
			}

			// If no skin qualifies, giftState stays 0 and the coins branch below runs instead.
			if (notOpenExceptions.Count > 0) //Выдать оружие //Если есть, что раздать
			{
				giftState = 1;
				int toOpen = Random.Range(0, notOpenExceptions.Count);
				int gIndex = int.Parse(notOpenExceptions[toOpen].Split('-')[0]);
				int sIndex = int.Parse(notOpenExceptions[toOpen].Split('-')[1]);
				Debug.Log(guns.guns[gIndex].name + "_" + guns.guns[gIndex].skins[sIndex].index);

				// The preview uses a shared material, so its texture, mask and _Fade value are
				// overwritten for each reward.
				gunMF.mesh = guns.guns[gIndex].mesh; //New Chest
				gunChestMat.mainTexture = guns.guns[gIndex].skins[sIndex].skin;
				gunChestMat.SetTexture("_ToonMask", guns.guns[gIndex].materialMask);
				sharingAddGO.gameObject.SetActive(false);

				//Gift appear
				gunImg.gameObject.SetActive(true);
				gunMF.transform.eulerAngles = Vector3.zero;
				// 1825 degrees is five full turns plus 25, added to the local axis over 4s while
				// the material fades from 1 to 0.
				gunMF.transform.DORotate(new Vector3(0.0f, 1825.0f, 0.0f), 4.0f, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic, 1.0f, 1.0f);
				gunChestMat.SetFloat("_Fade", 1);
				gunChestMat.DOFloat(0.0f, "_Fade", 4.0f);

				// The skin is recorded as owned and queued for a notification before the player
				// claims it.
				DataManager.instance.SetGunSkin(gIndex, sIndex, 1);
				AddToNotif(gIndex, sIndex); 
				DataManager.instance.tempGunOpen = gIndex; //Во избежаниии перезахода
			}
		}
		if (giftState == 0) //Выдать монеты //Если нечего раздать
		{
			// The coin amount is picked at random from the remote "StarGiftAmmount" list and added
			// to the balance straight away.
			coinsAmmount = RSettings.GetIntArray("StarGiftAmmount")[Random.Range(0, RSettings.GetIntArray("StarGiftAmmount").Length)];
			DataManager.instance.curCoins += coinsAmmount;
			giftState = 2;
			giftCoinsGO.SetActive(true);
			giftCoinsText.text = coinsAmmount.ToString();
		}
	}

	private void AddToNotif(int gI, int sI)
	{
		// The array is copied into one that is one element longer, and the new "gun-skin" entry is
		// appended at the end.
		string[] gunsNotif = DataManager.instance.gunsSkinsNotifs;
		string[] newGunsNotif = new string[gunsNotif.Length + 1];
		for (int i = 0; i < gunsNotif.Length; i++)
		{
			newGunsNotif[i] = gunsNotif[i];
		}
		newGunsNotif[gunsNotif.Length] = gI + "-" + sI;
		DataManager.instance.gunsSkinsNotifs = newGunsNotif;
		startCanvasController.UpdGunNotif();
	}
}
