// Scene 1 "Start", the menu, as the Unity scene holds it: StartCanvasController with every node it
// switches, the guns screen, the coin shop, settings, both chests, membership and cloud progress.
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public static void Start(GameAssets a)
        {
            // The gun count sizes gunsBtnRefs and the guns screen: one icon and one G_ slot per
            // entry in a.Guns.guns.
            int gunCount = a.Guns.guns.Length;
            Build.Node(null, "Main Camera").AddComponent<Camera>().tag = "MainCamera";

            RectTransform canvas = Build.Canvas("StartCanvas");
            StartCanvasController sc = canvas.gameObject.AddComponent<StartCanvasController>();
            // The animation controller shares the canvas object with StartCanvasController; its
            // AnimNodes are filled near the end.
            UIAnimController anim = canvas.gameObject.AddComponent<UIAnimController>();

            // ---- Top bar: coins (opens the shop)
            RectTransform top = Build.UI(canvas, "Top", 0, 880);
            // The coin counter itself is the shop button; it plays no button sound.
            UIButton coinAdd = Build.Btn(top, "OpenCoins", sc.OpenCoins, 360, 0);
            coinAdd.soundType = UIButtonManager.ButtonSoundType.None;
            Image coinAddIcon = Build.Img(coinAdd.transform, "CoinIcon", -80, 0);
            Text coinsAddText = Build.Label(coinAdd.transform, "Coins", "0", 20, 0);

            // ---- Main
            RectTransform main = Build.UI(canvas, "Main");
            Image logo = Build.Img(main, "Logo", 0, 550);
            logo.sprite = Build.Sprite("Logo");
            // The glitch images share the logo's position at (0, 550); later siblings draw on top,
            // so they cover the logo in this order.
            Image glitchBg1 = Build.Img(main, "GlitchBg1", 0, 550);
            Image glitchBg2 = Build.Img(main, "GlitchBg2", 0, 550);
            Image glitchImage = Build.Img(main, "GlitchImage", 0, 550);
            Text levelNum = Build.Label(main, "LevelNum", "", 0, 300);
            UIButton play = Build.Btn(main, "PlayPressed", sc.PlayPressed, 0, -250);
            play.soundType = UIButtonManager.ButtonSoundType.BtnPlay;
            Text playText = Build.Label(play.transform, "PlayText", "");
            UIButton settingsBtn = Build.Btn(main, "SettingsPressed", sc.SettingsPressed, -420, 700);
            UIButton membershipBtn = Build.Btn(main, "OpenMembership", sc.OpenMembership, 420, 700);
            Build.Label(membershipBtn.transform, "Label", "VIP");
            // ChangeLevel is always passed 1 from this button.
            Build.Btn(main, "ChangeLevel1", () => sc.ChangeLevel(1), 0, 180);

            // No handler is given here; a listener that shows the free chest popup is added once
            // that popup exists.
            UIButton freeChestBtn = Build.Btn(main, "ChestFreeOpener.SetActive", null, -300, -600);
            Text giftTime = Build.Label(freeChestBtn.transform, "GiftTime", "", 0, -90);
            GameObject freeGlow = Build.Node(freeChestBtn.transform, "Glow");

            // Its listener is also added later, after the star chest popup is built.
            UIButton starChestBtn = Build.Btn(main, "ChestStarOpener.SetActive", null, 300, -600);
            Image[] starChestStars = new Image[10];
            for (int i = 0; i < starChestStars.Length; i++)
            {
                // x = -90 + 20 * i spreads the ten small stars from -90 to 90 under the chest
                // button.
                starChestStars[i] = Build.Img(starChestBtn.transform, "Star_" + i, -90 + 20 * i, -90);
                starChestStars[i].sprite = Build.Sprite("Star");
            }
            Text starChestReady = Build.Label(starChestBtn.transform, "Ready", "", 0, 90);
            GameObject starGlow = Build.Node(starChestBtn.transform, "Glow");

            UIButton streaming = Build.Btn(main, "StartBroadcast", sc.StartBroadcast, 0, -420);
            Text streamingText = Build.Label(streaming.transform, "Text", "");

            // The current gun's button, opening the guns screen.
            RectTransform gunsBtnNode = Build.UI(canvas, "GunsBtn", 0, -800);
            Build.Btn(gunsBtnNode, "SwitchGuns", sc.SwitchGuns);
            GameObject[] gunsBtnRefs = new GameObject[gunCount];
            // All icons stack at the node's origin; icon i takes the sprite named after gun i, so
            // gunsBtnRefs[i] matches a.Guns.guns[i].
            for (int i = 0; i < gunCount; i++)
            {
                Image icon = Build.Img(gunsBtnNode, "GunIcon_" + i);
                icon.sprite = Build.Sprite(a.Guns.guns[i].name);
                gunsBtnRefs[i] = icon.gameObject;
            }
            // The NEW badge is offset to the button's upper right and handed to sc as gunNotif.
            GameObject gunNotif = Build.UI(gunsBtnNode, "GunNotif", 80, 60).gameObject;
            Build.Label(gunNotif.transform, "Text", "NEW");

            // Paths HideBtn looks for, directly under the canvas.
            RectTransform rateBtn = Build.UI(canvas, "RateBTN", -420, -880);
            // The clickable part is the Area child; Node, and Image on GcBTN, are plain siblings.
            Build.Btn(Build.UI(rateBtn, "Area"), "NativeReview", sc.NativeReview);
            Build.UI(rateBtn, "Node");
            RectTransform gcBtn = Build.UI(canvas, "GcBTN", 420, -880);
            Build.Btn(Build.UI(gcBtn, "Area"), "ShowGC", sc.ShowGC);
            Build.UI(gcBtn, "Image");
            Build.UI(gcBtn, "Node");
            RectTransform adsBtn = Build.UI(canvas, "AdsBTN", 0, -880);
            Build.Btn(adsBtn, "BuyAdsRemove", sc.BuyAdsRemove);

            // The terms line with its links, and the first-run hint about them.
            RectTransform termsRT = Build.UI(canvas, "TermsLinks", 0, -930);
            // The TextMeshPro text gets a fixed 800 by 40 box.
            termsRT.sizeDelta = new Vector2(800, 40);
            TextMeshProUGUI termsText = termsRT.gameObject.AddComponent<TextMeshProUGUI>();
            // The link tags mark two clickable spans with the IDs terms and privacy; clicks go to
            // sc.OnLinkSelection.
            termsText.text = "<link=\"terms\">Terms of Use</link> & <link=\"privacy\">Privacy Policy</link>";
            TMP_TextLinkHandle termsScript = termsRT.gameObject.AddComponent<TMP_TextLinkHandle>();
            termsScript.onLinkClick.AddListener(sc.OnLinkSelection);
            // The hint shares y -880 with the bottom buttons; its button sits 40 below inside the
            // hint node.
            RectTransform termsHint = Build.UI(canvas, "TermsAndPrivacyTxt", 0, -880);
            Build.Label(termsHint, "Text", "By playing you accept our terms");
            Build.Btn(termsHint, "TermsAndPrivacyPressed", sc.TermsAndPrivacyPressed, 0, -40);

            // ---- Guns screen
            RectTransform gunsNode = Build.UI(canvas, "Guns", 0, 0, false);
            // The inner node is also named Guns; sc holds it as gunsScrollNode, apart from the
            // outer screen.
            RectTransform gunsScroll = Build.UI(gunsNode, "Guns", 0, 600);
            for (int i = 0; i < gunCount; i++)
            {
                // A copy per iteration so each lambda keeps its own gun index rather than the
                // final loop value.
                int gun = i;
                // Names count from 1 while UpdateGun counts from 0; x = -450 + 180 * i puts gun 0
                // at -450 and gun 5 at 450.
                RectTransform g = Build.UI(gunsScroll, "G_" + (i + 1), -450 + 180 * i, 0);
                Build.Btn(Build.UI(g, "Area"), "UpdateGun" + i, () => sc.UpdateGun(gun));
                Build.UI(g, "BG");
            }
            RectTransform sharing = Build.UI(gunsNode, "SharingBTN", 420, 800);
            Build.Btn(Build.UI(sharing, "Area"), "ShareResultPressed", sc.ShareResultPressed);
            Build.UI(sharing, "Node");
            Text gunName = Build.Label(gunsNode, "GunName", "", 0, 400);
            Text gunBullets = Build.Label(gunsNode, "GunBullets", "", 0, 330);
            // A 3D preview under a UI node: GunUIController receives its MeshFilter as gunMF, with
            // GunPreviewMat.
            GameObject preview = Build.World(gunsNode, "GunPreview", new Vector3(0, 100, 0));
            MeshFilter previewMF = preview.AddComponent<MeshFilter>();
            preview.AddComponent<MeshRenderer>();
            GunScrollScript scroll = preview.AddComponent<GunScrollScript>();
            scroll.autoRotate = true;

            GunUIController gunUI = gunsNode.gameObject.AddComponent<GunUIController>();
            RectTransform skins = Build.UI(gunsNode, "Skins", 0, -250);
            // Four slots step 250 from -375, so they sit at -375, -125, 125 and 375.
            GunUIController.SkinSlot[] slots = new GunUIController.SkinSlot[4];
            for (int i = 0; i < slots.Length; i++)
            {
                // Copied for the same reason as gun above.
                int skin = i;
                RectTransform node = Build.UI(skins, "Skin_" + i, -375 + 250 * i, 0);
                Build.Btn(node, "SkinPressed" + i, () => gunUI.SkinPressed(skin));
                RectTransform locked = Build.UI(node, "Locked");
                Build.Label(locked, "Text", "LOCKED", 0, 30);
                Text cost = Build.Label(locked, "Cost", "", 0, -30);
                RectTransform selected = Build.UI(node, "Selected");
                Build.Label(selected, "Text", "SELECTED");
                RectTransform isNew = Build.UI(node, "New", 80, 80);
                Build.Label(isNew, "Text", "NEW");
                // Each slot keeps its node and the Locked, Selected and New children, plus the
                // cost label.
                slots[i] = new GunUIController.SkinSlot { node = node.gameObject, lockedGO = locked.gameObject, costText = cost, selectedGO = selected.gameObject, newGO = isNew.gameObject };
            }
            UIButton selectBtn = Build.Btn(gunsNode, "SelectGun", sc.SelectGun, 0, -500);
            // The rent button starts hidden below the select button; sc sees it as buyBtn, and
            // SelectedGun starts hidden at the select button's position.
            UIButton rentBtn = Build.Btn(gunsNode, "RentGun", sc.RentGun, 0, -600, false);
            Text gunBuyCost = Build.Label(rentBtn.transform, "Cost", "");
            GameObject selectedBtn = Build.UI(gunsNode, "SelectedGun", 0, -500, false).gameObject;
            Build.Btn(gunsNode, "BackToMain", sc.BackToMain, -420, 880);
            Build.Set(gunUI, "startCanvasController", sc);
            Build.Set(gunUI, "guns", a.Guns);
            Build.Set(gunUI, "gunNameText", gunName);
            Build.Set(gunUI, "gunBulletsText", gunBullets);
            Build.Set(gunUI, "skinSlots", slots);
            Build.Set(gunUI, "gunMF", previewMF);
            Build.Set(gunUI, "gunPreviewMat", Build.Material("GunPreviewMat"));
            Build.Set(gunUI, "gunScroll", scroll);

            // ---- Coin shop
            RectTransform shop = Popup(canvas, "CoinsShop");
            Transform[] shopBtns = new Transform[4];
            Text[] shopAmounts = new Text[4];
            Text[] shopCosts = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                int pack = i;
                // Same layout as the game scene's shop: packs 0 to 3 at y 450, 250, 50 and -150,
                // with pack copied for the lambda.
                UIButton b = Build.Btn(shop, "BuyCoins" + i, () => sc.BuyCoins(pack), 0, 450 - 200 * i);
                b.soundType = UIButtonManager.ButtonSoundType.BtnBuy;
                shopBtns[i] = b.transform;
                shopAmounts[i] = Build.Label(b.transform, "Amount", "", -150, 0);
                shopCosts[i] = Build.Label(b.transform, "Cost", "", 150, 0);
            }
            Build.Btn(shop, "BuyWeekSubscribe", sc.BuyWeekSubscribe, 0, -400);
            // The restore button goes to sc as _restorePurchaseBtn, and noAds goes into
            // adsObjectsToHide.
            UIButton restore = Build.Btn(shop, "RestorePurcases", sc.RestorePurcases, 0, -520);
            UIButton noAds = Build.Btn(shop, "BuyAdsRemove", sc.BuyAdsRemove, 0, -640);
            Build.Btn(shop, "CloseCoins", sc.CloseCoins, 420, 700);

            // ---- Settings
            RectTransform settings = Popup(canvas, "Settings");
            // Each button's Icon image is kept for sc; the on and off sprites for them come in
            // settingsIcons below.
            Image soundIcon = Build.Img(Build.Btn(settings, "SoundPressed", sc.SoundPressed, -150, 300).transform, "Icon");
            Image musicIcon = Build.Img(Build.Btn(settings, "MusicPressed", sc.MusicPressed, 150, 300).transform, "Icon");
            Image notifIcon = Build.Img(Build.Btn(settings, "NotifPressed", sc.NotifPressed, -150, 100).transform, "Icon");
            Image vibroIcon = Build.Img(Build.Btn(settings, "VibroPressed", sc.VibroPressed, 150, 100).transform, "Icon");
            Build.Btn(settings, "RatePressed", sc.RatePressed, 0, -100);
            Build.Btn(settings, "RestoreProgressPressed", sc.RestoreProgressPressed, 0, -200);
            Build.Btn(settings, "PlayWithTutorPressed", sc.PlayWithTutorPressed, 0, -300);

            RectTransform cloud = Build.UI(settings, "CloudProgress", 0, -450);
            CloudProgressNodeScript cpns = cloud.gameObject.AddComponent<CloudProgressNodeScript>();
            Build.Btn(cloud, "CloudProgressNodeScript.MergeData", cpns.MergeData);
            // Nodes 1 to 3 start hidden; CloudProgressNodeScript receives them and their labels.
            RectTransform node1 = Build.UI(cloud, "Node1", 0, 0, false);
            Text levelCur = Build.Label(node1, "LevelCur", "");
            Text skinsCur = Build.Label(node1, "SkinsCur", "", 0, -50);
            RectTransform node2 = Build.UI(cloud, "Node2", 0, 0, false);
            Text levelCloud = Build.Label(node2, "LevelCloud", "");
            Text skinsCloud = Build.Label(node2, "SkinsCloud", "", 0, -50);
            RectTransform node3 = Build.UI(cloud, "Node3", 0, 0, false);
            Build.Btn(node3, "CloudProgressNodeScript.CloseAll", cpns.CloseAll);
            Build.Set(cpns, "sc", sc);
            Build.Set(cpns, "node1", node1.gameObject);
            Build.Set(cpns, "node2", node2.gameObject);
            Build.Set(cpns, "node3", node3.gameObject);
            Build.Set(cpns, "levelCurText", levelCur);
            Build.Set(cpns, "skinsCurText", skinsCur);
            Build.Set(cpns, "levelCloudText", levelCloud);
            Build.Set(cpns, "skinsCloudText", skinsCloud);

            // ---- Free gift chest
            RectTransform free = Popup(canvas, "ChestFreeOpener");
            ChestFreeOpener cfo = free.gameObject.AddComponent<ChestFreeOpener>();
            // The free chest button only activates the popup object; sc is not involved in opening
            // it.
            freeChestBtn.onClick.AddListener(() => free.gameObject.SetActive(true));
            Text freeName = Build.Label(free, "Name", "", 0, 600);
            Image freeShadow = Build.Img(free, "ChestShadow", 0, 200);
            // Chest is created after its shadow at the same spot, so it draws over it.
            Image freeChest = Build.Img(free, "Chest", 0, 200);
            Image freeFlash = Build.Img(free, "Flash");
            Text freeTime = Build.Label(free, "Time", "", 0, -100);
            // Open, locked and ad buttons share y -300; ChestFreeOpener receives all three.
            UIButton freeOpen = Build.Btn(free, "ChestFreeOpener.OpenChest", cfo.OpenChest, 0, -300);
            RectTransform freeLocked = Build.UI(free, "Locked", 0, -300);
            Build.Label(freeLocked, "Text", "LOCKED");
            UIButton freeAd = Build.Btn(free, "ChestFreeOpener.WatchAdPressed", cfo.WatchAdPressed, 0, -300);
            UIButton freeClaim = Build.Btn(free, "ChestFreeOpener.ClaimGift", cfo.ClaimGift, 0, -450);
            RectTransform freeCoins = Build.UI(free, "GiftCoins", 0, 0);
            Text freeCoinsText = Build.Label(freeCoins, "Amount", "");
            UIButton freeClose = Build.Btn(free, "ChestFreeOpener.Close", cfo.Close, 420, 700);
            Build.Set(cfo, "startCanvasController", sc);
            Build.Set(cfo, "chestShadowImg", freeShadow);
            Build.Set(cfo, "chestImg", freeChest);
            Build.Set(cfo, "flashImg", freeFlash);
            Build.Set(cfo, "nameText", freeName);
            Build.Set(cfo, "timeText", freeTime);
            Build.Set(cfo, "giftCoinsText", freeCoinsText);
            Build.Set(cfo, "openBtnGO", freeOpen.gameObject);
            Build.Set(cfo, "lockedBtnGO", freeLocked.gameObject);
            Build.Set(cfo, "adBtnGO", freeAd.gameObject);
            Build.Set(cfo, "claimBtnGO", freeClaim.gameObject);
            Build.Set(cfo, "giftCoinsGO", freeCoins.gameObject);
            Build.Set(cfo, "closeGO", freeClose.gameObject);

            // ---- Star chest
            RectTransform star = Popup(canvas, "ChestStarOpener");
            ChestStarOpener cso = star.gameObject.AddComponent<ChestStarOpener>();
            starChestBtn.onClick.AddListener(() => star.gameObject.SetActive(true));
            RectTransform pattern = Build.UI(star, "Pattern", 0, 600);
            Text starName = Build.Label(pattern, "Name", "");
            Image starShadow = Build.Img(star, "ChestShadow", 0, 200);
            Image starChest = Build.Img(star, "Chest", 0, 200);
            Image gunImg = Build.Img(star, "GunImg", 0, 200);
            // The 3D gun model sits at gunImg's origin; ChestStarOpener receives its MeshFilter as
            // gunMF.
            GameObject gunModel = Build.World(gunImg.transform, "GunModel", Vector3.zero);
            MeshFilter gunMF = gunModel.AddComponent<MeshFilter>();
            gunModel.AddComponent<MeshRenderer>();
            Image starFlash = Build.Img(star, "Flash");
            Image[] starStars = new Image[10];
            for (int i = 0; i < starStars.Length; i++)
            {
                // x = -270 + 60 * i spreads the ten stars from -270 to 270.
                starStars[i] = Build.Img(star, "Star_" + i, -270 + 60 * i, -100);
                starStars[i].sprite = Build.Sprite("Star");
            }
            UIButton starOpen = Build.Btn(star, "ChestStarOpener.OpenChest", cso.OpenChest, 0, -300);
            RectTransform starLocked = Build.UI(star, "Locked", 0, -300);
            Build.Label(starLocked, "Text", "10 STARS OPEN IT");
            UIButton starClaim = Build.Btn(star, "ChestStarOpener.ClaimGift", cso.ClaimGift, 0, -450);
            RectTransform starCoins = Build.UI(star, "GiftCoins", 0, 0);
            Text starCoinsText = Build.Label(starCoins, "Amount", "");
            // Popup always adds UIPopUpScript, so this lookup finds it.
            UIPopUpScript starPopup = star.GetComponent<UIPopUpScript>();
            // The close button calls the popup's CloseNode, not a ChestStarOpener method.
            UIButton starClose = Build.Btn(star, "ChestStarOpener.CloseNode", starPopup.CloseNode, 420, 700);
            GameObject sharingAdd = Build.UI(star, "SharingAdd", 0, -600).gameObject;
            Build.Set(cso, "startCanvasController", sc);
            Build.Set(cso, "guns", a.Guns);
            Build.Set(cso, "gunMF", gunMF);
            Build.Set(cso, "chestShadowImg", starShadow);
            Build.Set(cso, "chestImg", starChest);
            Build.Set(cso, "gunImg", gunImg);
            Build.Set(cso, "flashImg", starFlash);
            Build.Set(cso, "closerBtn", starClose);
            Build.Set(cso, "pattern", pattern);
            Build.Set(cso, "nameText", starName);
            Build.Set(cso, "giftCoinsText", starCoinsText);
            Build.Set(cso, "openBtnGO", starOpen.gameObject);
            Build.Set(cso, "lockedBtnGO", starLocked.gameObject);
            Build.Set(cso, "claimBtnGO", starClaim.gameObject);
            Build.Set(cso, "giftCoinsGO", starCoins.gameObject);
            Build.Set(cso, "closeGO", starClose.gameObject);
            Build.Set(cso, "sharingAddGO", sharingAdd);
            Build.Set(cso, "gunChestMat", Build.Material("GunChestMat"));
            Build.Set(cso, "stars", starStars);
            // The same two colors go to sc below, so chest and menu stars match.
            Build.Set(cso, "starReadyColor", StarReady);
            Build.Set(cso, "starWaitColor", StarWait);

            // ---- Membership: the offer, the offer on request, and the member's coins.
            GameObject membership = Membership(canvas, "Membership", sc);
            GameObject membershipSingle = Membership(canvas, "MembershipSingle", sc);
            RectTransform claim = Popup(canvas, "MembershipClaim");
            Build.Label(claim, "Title", "MEMBER COINS", 0, 300);
            Text memberCoins = Build.Label(claim, "Amount", "");
            UIButton claimBtn = Build.Btn(claim, "ClaimMembershipCoins", sc.ClaimMembershipCoins, 0, -300);

            // ---- The menu's entrance animation.
            anim.AnimNodes = new AnimNode[]
            {
                new AnimNode
                {
                    // One Start-tagged group: the play button comes from 600 below and the top bar
                    // from 300 above, both over 0.5 with OutBack; delays 0.1 and 0.2 start the
                    // play button first.
                    tag = UIAnimController.AnimNodeTag.Start,
                    nodes = new UINode[]
                    {
                        new UINode { node = play.GetComponent<RectTransform>(), offsetPos = new Vector2(0, -600), speed = 0.5f, delay = 0.1f, ease = Ease.OutBack, type = UIAnimController.AnimType.FromOffset },
                        new UINode { node = top, offsetPos = new Vector2(0, 300), speed = 0.5f, delay = 0.2f, ease = Ease.OutBack, type = UIAnimController.AnimType.FromOffset },
                    }
                }
            };

            Build.Set(sc, "animController", anim);
            Build.Set(sc, "chestFreeOpener", cfo);
            Build.Set(sc, "chestStarOpener", cso);
            Build.Set(sc, "guns", a.Guns);
            Build.Set(sc, "cpns", cpns);
            Build.Set(sc, "mainNode", main.gameObject);
            Build.Set(sc, "gunsNode", gunsNode.gameObject);
            Build.Set(sc, "gunsScrollNode", gunsScroll.gameObject);
            // Assigned directly as a field, unlike the Set calls around it.
            sc.coinsShopNode = shop.gameObject;
            Build.Set(sc, "gunsBtnNode", gunsBtnNode.gameObject);
            Build.Set(sc, "coinAddBtn", coinAdd.gameObject);
            Build.Set(sc, "coinAddIcon", coinAddIcon.gameObject);
            Build.Set(sc, "coinsAddText", coinsAddText);
            Build.Set(sc, "shopCoinsBtn", shopBtns);
            Build.Set(sc, "shopCoinsText", shopAmounts);
            Build.Set(sc, "shopCoinsCostText", shopCosts);
            Build.Set(sc, "_restorePurchaseBtn", restore.gameObject);
            Build.Set(sc, "logo", logo.gameObject);
            Build.Set(sc, "levelNumText", levelNum);
            Build.Set(sc, "streamingText", streamingText);
            Build.Set(sc, "playBtnText", playText);
            Build.Set(sc, "glitchImage", glitchImage);
            Build.Set(sc, "glitchBg1", glitchBg1);
            Build.Set(sc, "glitchBg2", glitchBg2);
            // Index 0 is the win look, 1 the loss look.
            Build.Set(sc, "glitchSprites", new Sprite[] { Build.Sprite("Win"), Build.Sprite("Lose") });
            // Same order as the sprites: win color first, loss second, for both text and
            // background.
            Build.Set(sc, "glitchColors", new Color[] { new Color(1f, 0.85f, 0.2f, 1f), new Color(1f, 0.3f, 0.3f, 1f) });
            Build.Set(sc, "glitchBgColors", new Color[] { new Color(0.2f, 0.6f, 0.2f, 1f), new Color(0.5f, 0.1f, 0.1f, 1f) });
            Build.Set(sc, "gunNotif", gunNotif);
            Build.Set(sc, "chestStarBtnGO", starChestBtn.gameObject);
            Build.Set(sc, "_termsAndPrivacyTxt", termsHint.gameObject);
            Build.Set(sc, "_termsScript", termsScript);
            Build.Set(sc, "gunBullets", gunBullets);
            // buyBtn is the RentGun button built on the guns screen.
            Build.Set(sc, "buyBtn", rentBtn.gameObject);
            Build.Set(sc, "selectBtn", selectBtn.gameObject);
            Build.Set(sc, "selectedBtn", selectedBtn);
            Build.Set(sc, "gunBuyCostText", gunBuyCost);
            Build.Set(sc, "gunsBtnRefs", gunsBtnRefs);
            Build.Set(sc, "gunUIController", gunUI);
            Build.Set(sc, "settingsNode", settings.gameObject);
            Build.Set(sc, "soundIcon", soundIcon);
            Build.Set(sc, "musicIcon", musicIcon);
            Build.Set(sc, "notifIcon", notifIcon);
            Build.Set(sc, "vibrateIcon", vibroIcon);
            // On and off pairs: sound, music, notifications, vibration.
            Build.Set(sc, "settingsIcons", new Sprite[]
            {
                Build.Sprite("SoundOn"), Build.Sprite("SoundOff"), Build.Sprite("MusicOn"), Build.Sprite("MusicOff"),
                Build.Sprite("NotifOn"), Build.Sprite("NotifOff"), Build.Sprite("VibroOn"), Build.Sprite("VibroOff")
            });
            Build.Set(sc, "adsObjectsToHide", new GameObject[] { noAds.gameObject });
            Build.Set(sc, "rateBtnGO", rateBtn.gameObject);
            Build.Set(sc, "adsBtnGO", adsBtn.gameObject);
            Build.Set(sc, "streamingBtnGO", streaming.gameObject);
            Build.Set(sc, "giftTimeText", giftTime);
            Build.Set(sc, "coinsIconPrefab", a.CoinIcon);
            Build.Set(sc, "starIconPrefab", a.StarIcon);
            Build.Set(sc, "starChestStars", starChestStars);
            Build.Set(sc, "starChestReadyText", starChestReady);
            Build.Set(sc, "starReadyColor", StarReady);
            Build.Set(sc, "starWaitColor", StarWait);
            // Each glow list holds a single object.
            Build.Set(sc, "freeChestGlowsGO", new GameObject[] { freeGlow });
            Build.Set(sc, "starChestGlowsGO", new GameObject[] { starGlow });
            // Hidden until the first level is done.
            Build.Set(sc, "_hideList", new GameObject[] { gunsBtnNode.gameObject, freeChestBtn.gameObject, starChestBtn.gameObject, membershipBtn.gameObject });
            Build.Set(sc, "membershipNode", membership);
            Build.Set(sc, "membershipClaimNode", claim.gameObject);
            Build.Set(sc, "membershipCoinsText", memberCoins);
            Build.Set(sc, "membershipClaimTr", claimBtn.transform);
            Build.Set(sc, "_membershipSingleNode", membershipSingle);

            // Runs last, after every node and Set above.
            Build.FillAll(canvas.gameObject);
        }

        /// <summary>
        /// StarReady has the same values as the game scene's starColor.
        /// </summary>
        static readonly Color StarReady = new Color(1f, 0.85f, 0.1f, 1f);
        static readonly Color StarWait = new Color(0.3f, 0.3f, 0.3f, 1f);

        /// <summary>
        /// A hidden popup that pops in when shown.
        /// </summary>
        static RectTransform Popup(Transform parent, string name)
        {
            // Build.UI with false leaves the node hidden; the OutBack ease set on UIPopUpScript
            // shapes how it pops in.
            RectTransform rt = Build.UI(parent, name, 0, 0, false);
            UIPopUpScript pop = rt.gameObject.AddComponent<UIPopUpScript>();
            Build.Set(pop, "ease", Ease.OutBack);
            return rt;
        }

        /// <summary>
        /// The membership offer: the weekly subscription and the close button.
        /// </summary>
        static GameObject Membership(Transform parent, string name, StartCanvasController sc)
        {
            // Each call adds a new hidden node with its own MembershipScript, whose ClosePressed
            // that node's close button calls.
            RectTransform rt = Build.UI(parent, name, 0, 0, false);
            MembershipScript ms = rt.gameObject.AddComponent<MembershipScript>();
            Build.Label(rt, "Title", "VIP MEMBERSHIP: NO ADS AND COINS EVERY WEEK", 0, 400);
            Build.Btn(rt, "BuyWeekSubscribe", sc.BuyWeekSubscribe, 0, -200);
            Build.Btn(rt, "MembershipScript.ClosePressed", ms.ClosePressed, 420, 700);
            return rt.gameObject;
        }
    }
}
