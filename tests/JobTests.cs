// One short test a job: 1 start, 2 menu, 3 play, 4 finish, 5 continue, 6 tutorial, 7 lost focus, 8 settings,
// 9 coin shops, 10 guns, 11 free gift chest, 12 star chest, 13 membership, back key, review prompts, cloud merge
// and level change (14, the components no scene calls, is in ComponentTests); driven through the host's scenes
// as a player drives them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The saved key for a finished first-run tutorial; most tests pass it as 1 to skip the tutorial,
/// while Job06 and the review test leave it unset.
/// </summary>
public class JobTests : GameTest
{
    const string Done = "firstTutorCompleted";

    [Fact]
    public void Job01_StartShowsTheMenuWithSavedDataTimeAndSkins()
    {
        // The saved level is 4, and the menu labels the next level, so LevelNum later reads #5.
        G.Boot(("curLevel", 4), ("curCoins", 120));
        // Five frames in, the splash screen is up: its terms button is among the buttons Show
        // prints, before the menu scene has loaded.
        Assert.Contains("SplashController.AcceptTermsAndPrivacyPressed", G.Do("frames 5", "show"));
        Assert.True(G.Until(() => Engine.CurrentScene == 1, 10));
        G.Do("wait 1");
        Assert.Equal("关卡 #5", G.Text("StartCanvas/Main/LevelNum"));
        Assert.Equal("120", G.Text("StartCanvas/Top/OpenCoins/Coins"));
        Assert.True(ELBELIA.TimeManagerSingleton.TimeManager.Instance.TMReady);
        // On a fresh save, gun 0's skin 0 is already open, and the start has written the gunSkin
        // key for gun 5 skin 3.
        Assert.Equal(1, G.Dm.GetGunSkin(0, 0));
        Assert.True(PlayerPrefs.HasKey("gunSkin_5_3"));
    }

    [Fact]
    public void Job02_MenuShowsLevelCoinsMusicChestStarsAndGiftTimer()
    {
        // Three saved chest stars: star slots count from 0, so Star_2 is the last gold one and
        // Star_3 the first grey one.
        G.Menu((Done, 1), ("curLevel", 2), ("curCoins", 120), ("curChestStars", 3));
        string show = G.Do("show");
        Assert.Contains("StartCanvas/Main/LevelNum: 关卡 #3", show);
        Assert.Contains("StartCanvas/Top/OpenCoins/Coins: 120", show);
        Assert.Contains("music: mainTheme playing", show);
        Assert.Contains("ChestStarOpener.SetActive/Star_2: [Star #FFD91A]", show);
        Assert.Contains("ChestStarOpener.SetActive/Star_3: [Star #4C4C4C]", show);
        // On a fresh save the free-gift timer reads 9 or 10 minutes a few seconds after boot.
        Assert.Matches("^(9|10)分 \\d+秒$", G.Text("StartCanvas/Main/ChestFreeOpener.SetActive/GiftTime"));
        Assert.Contains("StartCanvas/Main/Logo: [Logo]", show);
    }

    [Fact]
    public void Job03_TapsShootTheGunUpWhileTheLevelStreamsAroundIt()
    {
        G.Menu((Done, 1), ("curLevel", 20));
        P.Enter();
        // Camera colour 0 goes with arena 1, which the first play of a run uses (curArenaIndex - 1
        // picks the colour, as the arena rule test checks).
        Assert.Equal(Host.GameHost.Assets.Rooms.globalCameraColor[0], Camera.main.backgroundColor);
        float y0 = P.Gun.transform.position.y;
        G.Do("tap", "wait 0.4");
        // One tap spends one of the 8 bullets and lifts the gun more than 2 units within 0.4 s.
        Assert.Equal("7/8", G.Text("GameCanvas/Top/Bullets"));
        Vector3 gun = P.Gun.transform.position;
        Assert.True(gun.y > y0 + 2);
        // The camera rig follows the gun's height, compared to 3 decimal places.
        Assert.Equal(gun.y, G.Active("CameraRig").transform.position.y, 3);
        float w = 2 * GameController.instance.maxOffsetX;
        // Every Gun after the first is a screen-wrap copy, sitting one tower width w to each side;
        // with maxOffsetX 3, w is 6 and the sorted offsets are -6 and 6.
        float[] copies = Engine.Live<Gun>().Skip(1).Select(g => g.transform.position.x - gun.x).OrderBy(x => x).ToArray();
        Assert.Equal(new[] { -w, w }, copies, (a, b) => Mathf.Abs(a - b) < 0.01f);

        // The flags gather over the whole run because each sight may last only a few frames.
        bool warned = false, stone = false, wrapped = false, front = false;
        float lastX = gun.x, wallTop = 0;
        P.Play(() =>
        {
            warned |= G.Active("GiraMarker") != null;
            // A stone counts only after a GiraMarker has been seen, so the warning is shown to
            // come before the stone.
            stone |= warned && G.Active("Stone(Clone)") != null;
            front |= Engine.LiveObjects().Any(g => g.name.StartsWith("Front_") && g.activeInHierarchy);
            // The highest active wall's y measures how far the level has streamed upward.
            wallTop = Engine.LiveObjects().Where(g => g.name.StartsWith("Wall_") && g.activeInHierarchy).Max(g => g.transform.position.y);
            float x = P.Gun.transform.position.x;
            // A jump of more than half a width in one frame is read as a wrap across the edge;
            // with w 6, x going from 2.9 to -2.9 jumps 5.8, which is more than 3.
            wrapped |= Mathf.Abs(x - lastX) > w / 2;
            lastX = x;
            // Play stops once these three hold; front is not part of the stop condition and is
            // only asserted afterwards.
            return stone && wrapped && wallTop > 40;
        }, 20);
        Assert.True(stone && wrapped && front && wallTop > 40, $"stone {stone} wrap {wrapped} front {front} top {wallTop}");

        // Empties the magazine one tap and one frame at a time, stopping at 0/8 or after 12 taps.
        for (int i = 0; i < 12 && G.Text("GameCanvas/Top/Bullets") != "0/8"; i++)
        {
            G.Do("tap", "frames 1");
        }
        Material mat = P.Gun.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        Color before = mat.color;
        // A tap with no bullets left keeps the counter at 0/8 but changes the colour of the gun's
        // shared material, which was read just before the tap.
        G.Do("tap");
        Assert.Equal("0/8", G.Text("GameCanvas/Top/Bullets"));
        Assert.NotEqual(before, mat.color);
    }

    [Fact]
    public void Job04_TheExitWinsTheLevelAndTheMenuCountsItsCoinsAndStars()
    {
        G.Menu((Done, 1), ("curLevel", 10));
        P.Enter();
        // The stop condition never holds, so play goes on until the level ends and leaves the game
        // scene, or until 30 s have passed.
        P.Play(() => false, 30);
        Assert.True(G.Until(() => Engine.CurrentScene == 1, 3));
        // The level's takings are read before the menu's count moves them into the saved totals.
        int coins = G.Dm.levelCoins, stars = G.Dm.levelStars;
        Assert.True(G.Dm.gameWin && coins > 0 && stars > 0, $"win {G.Dm.gameWin} coins {coins} stars {stars}");
        G.Do("wait 4");
        // Saved level 10 becomes 11 and the label shows the next one, #12; the test saved no coins
        // and no stars, so the totals equal this level's takings.
        Assert.Equal(11, G.Dm.curLevel);
        Assert.Equal(coins, G.Dm.curCoins);
        Assert.Equal(stars, G.Dm.curChestStars);
        string show = G.Do("show");
        Assert.Contains("StartCanvas/Main/LevelNum: 关卡 #12", show);
        Assert.Contains("StartCanvas/Main/GlitchImage: [Win", show);
        Assert.Contains("StartCanvas/Top/OpenCoins/Coins: " + coins, show);
        // With s stars won, slot s-1 is the last gold slot and slot s the first grey one; for
        // example, 3 stars lights slots 0 to 2.
        Assert.Contains($"ChestStarOpener.SetActive/Star_{stars - 1}: [Star #FFD91A]", show);
        Assert.Contains($"ChestStarOpener.SetActive/Star_{stars}: [Star #4C4C4C]", show);
    }

    [Fact]
    public void Job05_AFallOffersTheContinuePanelUntilItsCountdownEnds()
    {
        G.Menu((Done, 1), ("curCoins", 100));
        P.Enter();
        // One tap and nothing more lets the gun fall out of view, which brings up the continue
        // panel.
        G.Do("tap");
        Assert.True(G.Until(() => G.Text("GameCanvas/Continue/Title") == "CONTINUE?", 6));
        G.Do("wait 0.5");
        Assert.True(G.Button("Buy") && G.Button("WatchAD") && G.Button("ContinueController.ClosePressed"));
        // The coin revive costs 50 of the 100 saved coins.
        Assert.Equal("50", G.Text("GameCanvas/Continue/Buy/Cost"));
        // 4 s after the panel appears the game scene is still loaded; the countdown then returns
        // to the menu within 3 more seconds.
        G.Do("wait 3.5");
        Assert.Equal(2, Engine.CurrentScene);
        Assert.True(G.Until(() => Engine.CurrentScene == 1, 3));
        G.Do("wait 2");
        Assert.Contains("StartCanvas/Main/GlitchImage: [Lose", G.Do("show"));
        Assert.Equal("重试", G.Text("StartCanvas/Main/PlayPressed/PlayText"));
        // Letting the countdown run out takes no coins.
        Assert.Equal(100, G.Dm.curCoins);
    }

    [Fact]
    public void Job06_FirstRunTutorialSlowsTimeInTheAimingWindowUntilTheLevelEnds()
    {
        // With no prefs the tutorial flag is unset, so the first-run tutorial runs.
        G.Menu();
        P.Enter();
        Assert.Equal("TAP WHEN THE GUN POINTS DOWN", G.Text("GameCanvas/TutorText/Text"));
        G.Do("click TutorController.TutorPressed");
        Assert.Null(G.Text("GameCanvas/TutorText/Text"));
        // After the first press, time slows below 0.1 scale once the gun swings into the aiming
        // window, which is checked as an angle between 250 and 290 degrees.
        Assert.True(G.Until(() => Time.timeScale < 0.1f, 5));
        float z = P.Gun.transform.eulerAngles.z;
        Assert.InRange(z, 250f, 290f);
        Assert.Equal("TAP WHEN THE GUN POINTS DOWN", G.Text("GameCanvas/TutorText/Text"));
        Assert.Equal(Host.GameHost.Assets.Rooms.globalCameraColor[5], Camera.main.backgroundColor);
        G.Do("click TutorController.TutorPressed");
        // The second press restores full time; each of the two presses fired a shot, so 8 bullets
        // became 6.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("6/8", G.Text("GameCanvas/Top/Bullets"));

        P.Play(() => false, 30);
        Assert.True(G.Until(() => Engine.CurrentScene == 1, 3));
        // Finishing the level marks the tutorial completed and leaves time at normal speed.
        Assert.True(G.Dm.firstTutorCompleted);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job07_LosingFocusFreezesTheGunAndStopsStonesUntilTheNextTap()
    {
        G.Menu((Done, 1), ("curLevel", 20));
        P.Enter();
        // Focus goes off 0.3 s after a shot, while the gun is still moving.
        G.Do("tap", "wait 0.3", "focus off");
        Vector3 frozen = P.Gun.transform.position;
        // Nine seconds with focus back but no tap leave the gun where it froze, show the tap
        // prompt and bring no warning or stone.
        G.Do("focus on", "wait 9");
        Assert.Equal(frozen, P.Gun.transform.position);
        Assert.Equal("TAP TO SHOOT", G.Text("GameCanvas/TutorTap/Text"));
        Assert.True(G.Active("GiraMarker") == null && G.Active("Stone(Clone)") == null);
        // The next tap moves the gun again and removes the prompt.
        G.Do("tap", "wait 0.3");
        Assert.NotEqual(frozen, P.Gun.transform.position);
        Assert.Null(G.Text("GameCanvas/TutorTap/Text"));
        // Once play resumes, stones come again: a GiraMarker shows within 6 s.
        P.Play(() => G.Active("GiraMarker") != null, 6);
        Assert.NotNull(G.Active("GiraMarker"));
    }

    [Fact]
    public void Job08_SettingsSwitchSoundAndMusicWithTheirIcons()
    {
        G.Menu();
        G.Do("click SettingsPressed");
        Assert.Equal("[SoundOn]", G.Text("StartCanvas/Settings/SoundPressed/Icon"));
        Assert.Equal("[MusicOn]", G.Text("StartCanvas/Settings/MusicPressed/Icon"));
        // Music goes off first, then sound; the icons, the music state and the saved mute flags
        // all follow.
        G.Do("click MusicPressed", "click SoundPressed");
        string show = G.Do("show");
        Assert.Contains("StartCanvas/Settings/MusicPressed/Icon: [MusicOff]", show);
        Assert.Contains("StartCanvas/Settings/SoundPressed/Icon: [SoundOff]", show);
        Assert.Contains("music: mainTheme paused", show);
        Assert.True(G.Dm.musicMute && G.Dm.soundMute);
        // A second SettingsPressed closes the panel.
        G.Do("click SettingsPressed");
        Assert.Null(G.Text("StartCanvas/Settings/SoundPressed/Icon"));

        // Turning music back on resumes the same track rather than leaving it paused.
        G.Do("click SettingsPressed", "click MusicPressed", "wait 1");
        Assert.Contains("music: mainTheme playing", G.Do("show"));
    }

    [Fact]
    public void Job09_MenuCoinShopShowsPricesGivesVideoCoinsAndLeavesUnpaidBuysUnpaid()
    {
        G.Menu((Done, 1), ("curCoins", 100));
        G.Do("click OpenCoins");
        Assert.Equal("0.99 USD", G.Text("StartCanvas/CoinsShop/BuyCoins0/Cost"));
        Assert.Equal("7000", G.Text("StartCanvas/CoinsShop/BuyCoins3/Amount"));
        // BuyCoins0 adds 500 to the saved 100, and the top bar updates at once.
        G.Do("click BuyCoins0");
        Assert.Equal(600, G.Dm.curCoins);
        Assert.Equal("600", G.Text("StartCanvas/Top/OpenCoins/Coins"));
        // With the network off the video buy does not pay, and a toast line is logged instead.
        G.Do("net off", "click BuyCoins1", "net on");
        Assert.Contains("edu.Ka toast 暂无广告", G.Log);
        // The store does not answer paid here, so the weekly subscription adds no coins, sets no
        // flags and opens no claim panel.
        G.Do("click BuyWeekSubscribe", "wait 1");
        Assert.Equal(600, G.Dm.curCoins);
        Assert.False(G.Dm.subscriptionActive || G.Dm.userPaying);
        Assert.Null(G.Text("StartCanvas/MembershipClaim/Amount"));
        G.Do("click CloseCoins");
        Assert.False(G.Button("BuyCoins0"));
    }

    [Fact]
    public void Job10_GunsScreenSwitchesGunsBuysAndSelectsSkinsAndClearsTheNewNotice()
    {
        // A notice is saved as "gun-skin", so "2-1" marks gun 2's skin 1 as new and puts NEW on
        // the guns button.
        G.Menu((Done, 1), ("curCoins", 1000), ("gunsSkinsNotifs", "2-1"));
        Assert.Equal("NEW", G.Text("StartCanvas/GunsBtn/GunNotif/Text"));
        G.Do("click SwitchGuns");
        Assert.Equal("GUN1", G.Text("StartCanvas/Guns/GunName"));
        Assert.Equal("8", G.Text("StartCanvas/Guns/GunBullets"));
        // UpdateGun1 shows the gun at index 1, whose first skin is locked at 300.
        G.Do("click UpdateGun1");
        Assert.Equal("GUN2", G.Text("StartCanvas/Guns/GunName"));
        Assert.Equal("300", G.Text("StartCanvas/Guns/Skins/Skin_0/Locked/Cost"));
        // The first press buys the skin (1000 to 700) and opens it; the second press selects it.
        G.Do("click SkinPressed0");
        Assert.Equal(700, G.Dm.curCoins);
        Assert.Equal(1, G.Dm.GetGunSkin(1, 0));
        Assert.Null(G.Text("StartCanvas/Guns/Skins/Skin_0/Locked/Cost"));
        G.Do("click SkinPressed0");
        Assert.Equal((1, 0), (G.Dm.curGun, G.Dm.curSkin));
        Assert.Equal("SELECTED", G.Text("StartCanvas/Guns/Skins/Skin_0/Selected/Text"));
        // At 700 coins, pressing skin 3 opens the coin shop and buys nothing.
        G.Do("click SkinPressed3");
        Assert.True(G.Button("CloseCoins"));
        Assert.Equal(700, G.Dm.curCoins);
        // Viewing gun 2 shows NEW on its skin 1 and empties the saved notice list.
        G.Do("click CloseCoins", "click UpdateGun2");
        Assert.Equal("NEW", G.Text("StartCanvas/Guns/Skins/Skin_1/New/Text"));
        Assert.Empty(G.Dm.gunsSkinsNotifs);
        G.Do("click BackToMain");
        Assert.Null(G.Text("StartCanvas/GunsBtn/GunNotif/Text"));
        // The guns button now shows the icon of the selected gun, index 1.
        Assert.Equal("[gun2]", G.Text("StartCanvas/GunsBtn/GunIcon_1"));
        Assert.True(G.Button("PlayPressed"));
    }

    /// <summary>
    /// The free chest's countdown as saved, started the given seconds ago.
    /// </summary>
    public static (string, object)[] GiftStamp(int ago)
    {
        // Both keys get the same stamp, ago seconds back; a negative ago stamps a time ahead,
        // which leaves more than the ten-minute wait.
        int t = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - ago;
        return new (string, object)[] { ("kdtsnongame_lootbox_free_time", t), ("kstsnongame_lootbox_free_time", t), (Done, 1) };
    }

    [Fact]
    public void Job11_FreeGiftChestIsReadyAfterItsTimeOpensAndClaims()
    {
        // The stamp is 601 s old, past the ten-minute wait, so the chest reads as ready.
        G.Menu(GiftStamp(601));
        Assert.Equal("准备好了", G.Text("StartCanvas/Main/ChestFreeOpener.SetActive/GiftTime"));
        G.Do("click ChestFreeOpener.SetActive");
        Assert.Equal("免费宝箱", G.Text("StartCanvas/ChestFreeOpener/Name"));
        G.Do("click ChestFreeOpener.OpenChest", "wait 2.5");
        // The gift is one of the amounts in the remote FreeGiftAmmount list; the save started with
        // 0 coins, so the total equals the gift.
        int gift = int.Parse(G.Text("StartCanvas/ChestFreeOpener/GiftCoins/Amount"));
        Assert.Contains(gift, RSettings.GetIntArray("FreeGiftAmmount"));
        Assert.Equal(gift, G.Dm.curCoins);
        Assert.Equal(0, G.Dm.giftFree);
        // Claiming closes the chest and opens the guns screen on GUN1.
        G.Do("click ChestFreeOpener.ClaimGift", "wait 2");
        Assert.Null(G.Text("StartCanvas/ChestFreeOpener/Name"));
        Assert.Equal("GUN1", G.Text("StartCanvas/Guns/GunName"));
        G.Do("click BackToMain");
        Assert.Equal(gift.ToString(), G.Text("StartCanvas/Top/OpenCoins/Coins"));
        // The timer has started again from about ten minutes.
        Assert.Matches("^(9|10)分 \\d+秒$", G.Text("StartCanvas/Main/ChestFreeOpener.SetActive/GiftTime"));
    }

    [Fact]
    public void Job12_TenStarsOpenTheStarChestForCoins()
    {
        // Ten stars fill the chest; with no saved starChestCount it gives coins, the stars go back
        // to 0 and the count becomes 1.
        G.Menu((Done, 1), ("curChestStars", 10));
        Assert.Equal("准备", G.Text("StartCanvas/Main/ChestStarOpener.SetActive/Ready"));
        G.Do("click ChestStarOpener.SetActive", "click ChestStarOpener.OpenChest", "wait 2.5");
        int gift = int.Parse(G.Text("StartCanvas/ChestStarOpener/GiftCoins/Amount"));
        Assert.Contains(gift, RSettings.GetIntArray("StarGiftAmmount"));
        Assert.Equal((gift, 0, 1), (G.Dm.curCoins, G.Dm.curChestStars, G.Dm.starChestCount));
        G.Do("click ChestStarOpener.ClaimGift", "wait 2");
        Assert.Equal(gift.ToString(), G.Text("StartCanvas/Top/OpenCoins/Coins"));
        Assert.Null(G.Text("StartCanvas/ChestStarOpener/GiftCoins/Amount"));
        Assert.Null(G.Text("StartCanvas/Main/ChestStarOpener.SetActive/Ready"));
        Assert.Contains("ChestStarOpener.SetActive/Star_0: [Star #4C4C4C]", G.Do("show"));
    }

    [Fact]
    public void Job13_MembershipOfferOnFocusAndMemberCoinsOnceTheStoreConfirms()
    {
        const string offer = "StartCanvas/Membership/Title";
        G.Menu((Done, 1));
        G.Do("click OpenMembership");
        Assert.NotNull(G.Text(offer));
        // Escape closes the offer, and a lost and regained focus brings it back for a player
        // without membership.
        G.Do("key escape");
        Assert.Null(G.Text(offer));
        G.Do("focus off", "focus on", "frames 1");
        Assert.NotNull(G.Text(offer));
        G.Do("click MembershipScript.ClosePressed");
        Assert.Null(G.Text(offer));
        try
        {
            // The static flag makes the store answer the next purchase as paid; the finally block
            // clears it so later tests in the same process see it off.
            UnityEngine.Purchasing.StoreStandIn.AnswerPaidForTests = true;
            G.Do("click OpenCoins", "click BuyWeekSubscribe");
            // While the store's answer is pending, the in-app screen shows its connecting text.
            Assert.Contains("InAppScreen/Text: Connecting to the store...", G.Do("show"));
            G.Do("wait 0.5");
        }
        finally
        {
            UnityEngine.Purchasing.StoreStandIn.AnswerPaidForTests = false;
        }
        // Once the purchase is confirmed, the claim panel shows 300 and the coins are already
        // counted in.
        Assert.Equal("300", G.Text("StartCanvas/MembershipClaim/Amount"));
        Assert.True(G.Dm.subscriptionActive);
        Assert.Equal(300, G.Dm.curCoins);
        // Claiming closes the panel and adds nothing more: the total stays at 300.
        G.Do("click ClaimMembershipCoins", "wait 2.5");
        Assert.Null(G.Text("StartCanvas/MembershipClaim/Amount"));
        Assert.Equal("300", G.Text("StartCanvas/Top/OpenCoins/Coins"));
        // With membership active, a focus cycle no longer brings up the offer.
        G.Do("click CloseCoins", "focus off", "focus on", "frames 1");
        Assert.Null(G.Text(offer));
    }

    [Fact]
    public void Job13_BackKeyClosesWhatIsOpenInEveryMenuStateThenQuits()
    {
        G.Menu((Done, 1));
        // One escape closes both the coin shop and the settings panel it was opened over.
        G.Do("click SettingsPressed", "click OpenCoins", "key escape");
        Assert.False(G.Button("SoundPressed") || G.Button("CloseCoins"));
        G.Do("click ChestStarOpener.SetActive", "key escape");
        Assert.False(G.Button("ChestStarOpener.CloseNode"));
        // From the guns screen, escape closes only the coin shop and leaves the guns screen open.
        G.Do("click SwitchGuns", "click OpenCoins", "key escape");
        Assert.False(G.Button("CloseCoins"));
        Assert.True(G.Button("BackToMain"));
        // The next escape returns to the main screen; from there a further escape sets the host's
        // Quit flag.
        G.Do("key escape");
        Assert.True(G.Button("PlayPressed") && !G.Button("BackToMain"));
        Assert.False(Host.GameHost.Quit);
        G.Do("key escape");
        Assert.True(Host.GameHost.Quit);
    }

    [Fact]
    public void Job13_ReviewPromptsCloudMergeAndLevelChange()
    {
        // Level 5 sets only the first review flag; level 15 sets both.
        G.Menu(("curLevel", 5));
        Assert.True(G.Dm.reviewLevel1Showed && !G.Dm.reviewLevel2Showed);
        G.Menu(("curLevel", 15));
        Assert.True(G.Dm.reviewLevel1Showed && G.Dm.reviewLevel2Showed);

        G.Menu(("curLevel", 3), ("gunSkin_2_1", 1));
        // The cloud file holds level 7 and one skin list per gun, separated by ';'.
        System.IO.File.WriteAllText(System.IO.Path.Combine(Engine.DataPath, "cloud.json"), "{\"UserGameLevel\":\"7\",\"UserGameGuns\":\"1,1;0,0,1\"}");
        G.Do("click SettingsPressed", "click CloudProgressNodeScript.MergeData");
        // The merge takes the file's level 7 over the saved 3, so the label reads #8.
        Assert.Equal(7, G.Dm.curLevel);
        Assert.Equal("关卡 #8", G.Text("StartCanvas/Main/LevelNum"));
        // Skins open in either source end up open: gun 0 skin 1 and gun 1 skin 2 come from the
        // file, and gun 2 skin 1 comes from the saved prefs.
        Assert.Equal((1, 1, 1), (G.Dm.GetGunSkin(0, 1), G.Dm.GetGunSkin(1, 2), G.Dm.GetGunSkin(2, 1)));
        string cloud = System.IO.File.ReadAllText(System.IO.Path.Combine(Engine.DataPath, "cloud.json"));
        // The merge is written back with each gun padded to five entries; the file's "1,1" becomes
        // "1,1,0,0,0" and the saved skin gives gun 2 "0,1,0,0,0".
        Assert.Contains("\"UserGameGuns\":\"1,1,0,0,0;0,0,1,0,0;0,1,0,0,0;", cloud);
        Assert.Contains("\"UserGameLevel\":\"7\"", cloud);

        // ChangeLevel1 moves the level from 7 to 8, so the label reads #9.
        G.Do("click SettingsPressed", "click ChangeLevel1");
        Assert.Equal("关卡 #9", G.Text("StartCanvas/Main/LevelNum"));
        Assert.Equal(8, G.Dm.curLevel);
    }
}
