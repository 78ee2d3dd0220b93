// The rules, branches and error paths the jobs rest on, related cases together.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ELBELIA.TimeManagerSingleton;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    const string Done = "firstTutorCompleted";

    [Fact]
    public void Continue_CoinReviveTakesReviveCostAndASecondLossClosesAtOnce()
    {
        // 100 coins cover one 50-coin revive.
        G.Menu((Done, 1), ("curCoins", 100));
        P.Enter();
        Assert.True(P.Fall());
        // Buy spends 50 and puts the gun back within 5 units of the camera rig's height.
        G.Do("click Buy", "wait 0.6");
        Assert.Equal(50, G.Dm.curCoins);
        Assert.Null(G.Text(P.Title));
        Assert.True(P.Gun.activeInHierarchy);
        Assert.InRange(P.Gun.transform.position.y - G.Active("CameraRig").transform.position.y, -5f, 5f);

        // A second fall in the same level goes straight to the menu; the panel is checked every
        // frame and never appears, and no more coins are taken.
        G.Do("tap");
        bool panel = false;
        Assert.True(G.Until(() => { panel |= G.Text(P.Title) != null; return Engine.CurrentScene == 1; }, 8));
        Assert.False(panel);
        Assert.Equal(50, G.Dm.curCoins);
    }

    [Fact]
    public void Continue_BuyWithTooFewCoinsOpensTheShopWhichHoldsTheCountdown()
    {
        // 10 coins are short of the 50-coin revive, so Buy opens the shop instead.
        G.Menu((Done, 1), ("curCoins", 10));
        P.Enter();
        Assert.True(P.Fall());
        G.Do("click Buy");
        Assert.True(G.Button("CloseShop"));
        Assert.Equal("500", G.Text("GameCanvas/Shop/BuyCoins0/Amount"));
        // The price is a number followed by a three-letter currency code.
        Assert.Matches("^[0-9.]+ [A-Z]{3}$", G.Text("GameCanvas/Shop/BuyCoins0/Cost"));
        // The shop holds the countdown: after 8 s the game scene is still loaded, although an
        // unheld countdown ends about 4 s after the panel appears (Job05).
        G.Do("wait 8");
        Assert.Equal(2, Engine.CurrentScene);

        // Restoring finds no past purchase on this save.
        G.Do("click RestorePurcases");
        Assert.False(G.Dm.noAdsBought || G.Dm.subscriptionActive);
        // BuyCoins0 adds 500 to the 10 coins.
        G.Do("click BuyCoins0", "wait 2.5");
        Assert.Equal(510, G.Dm.curCoins);
        Assert.Equal("510", G.Text("GameCanvas/Top/Coins/CoinsAll"));

        // Closing the shop lets the countdown run again, and it returns to the menu.
        G.Do("click CloseShop", "wait 1");
        Assert.False(G.Button("CloseShop"));
        Assert.True(G.Until(() => Engine.CurrentScene == 1, 7));
    }

    [Fact]
    public void Continue_VideoReviveIsFreeAndOfflineTheBuyButtonTakesItsPlace()
    {
        G.Menu((Done, 1), ("curCoins", 100));
        P.Enter();
        Assert.True(P.Fall());
        // A watched video revives the gun and takes no coins.
        G.Do("click WatchAD", "wait 0.6");
        Assert.Null(G.Text(P.Title));
        Assert.True(P.Gun.activeInHierarchy);
        Assert.Equal(100, G.Dm.curCoins);

        G.Menu((Done, 1));
        P.Enter();
        Assert.True(P.Fall());
        // The network goes off 3.5 s into the panel; the video then fails, its button goes, and
        // the panel stays until the countdown returns to the menu.
        G.Do("net off", "wait 3.5", "click WatchAD", "wait 5");
        Assert.False(G.Button("WatchAD"));
        Assert.Equal(2, Engine.CurrentScene);
        Assert.NotNull(G.Text(P.Title));
        Assert.True(G.Until(() => Engine.CurrentScene == 1, 3));

        G.Menu((Done, 1));
        // If the network is off before the level starts, the panel comes up with Buy but no video
        // button.
        G.Do("net off");
        P.Enter();
        Assert.True(P.Fall());
        Assert.False(G.Button("WatchAD"));
        Assert.True(G.Button("Buy"));
    }

    /// <summary>
    /// Puts a pooled level object of the type where the gun is, as a section would place it.
    /// </summary>
    static void Meet<T>() where T : ObjectController
    {
        // First throws when no pooled instance is inactive; two frames after activation let the
        // gun touch it.
        T o = Engine.Live<T>().First(c => !c.gameObject.activeSelf);
        o.transform.position = P.Gun.transform.position;
        o.gameObject.SetActive(true);
        G.Do("frames 2");
    }

    [Fact]
    public void Ammo_BelowTheMaximumRefillsToItAndAtTheMaximumAddsOne()
    {
        G.Menu((Done, 1));
        P.Enter();
        // Three shots, one frame apart, leave 5 of 8.
        G.Do("tap", "frames 1", "tap", "frames 1", "tap", "frames 1");
        Assert.Equal("5/8", G.Text("GameCanvas/Top/Bullets"));
        // Below the maximum, a pickup refills to 8, so the next shot shows 7/8.
        Meet<Bullet>();
        G.Do("tap", "frames 1");
        Assert.Equal("7/8", G.Text("GameCanvas/Top/Bullets"));
        // At 7 the first pickup refills to 8 and the second adds one to make 9, so after one shot
        // the counter shows 8/8.
        Meet<Bullet>();
        Meet<Bullet>();
        G.Do("tap", "frames 1");
        Assert.Equal("8/8", G.Text("GameCanvas/Top/Bullets"));
    }

    [Fact]
    public void GiftTimer_ShowsHoursAndMinutesFromAnHourOnAndMinutesAndSecondsBelow()
    {
        const string label = "StartCanvas/Main/ChestFreeOpener.SetActive/GiftTime";
        // ago is 600 minus the time left; 3725 s left (1 h 2 min 5 s) shows hours and minutes, and
        // 125 s left (2 min 5 s) shows minutes and seconds.
        G.Menu(JobTests.GiftStamp(600 - 3725));
        Assert.Equal("1时 2分", G.Text(label));
        G.Menu(JobTests.GiftStamp(600 - 125));
        Assert.Matches("^2分 \\d秒$", G.Text(label));
    }

    [Fact]
    public void TimeManager_CountsElapsedAndFireTimeWithTheServerAndWithoutIt()
    {
        // The same checks run once with the time server reachable and once with the network off.
        foreach (bool server in new[] { true, false })
        {
            G.Bare();
            if (!server)
            {
                G.Do("net off");
            }
            TimeManager tm = TimeManager.Instance;
            // Before the manager is ready, an unknown key reads -1 elapsed and a 60 s interval
            // reports 61.
            Assert.Equal(-1, tm.ElapsedTimeForKey("k"));
            Assert.Equal(61, tm.FireTimeWithTimeInterval(60, "k"));
            tm.ResetTimeStampForKey("early");
            tm.UpdateNow();
            // With the server the manager is ready within the first second; without it, readiness
            // comes only within the next second.
            Assert.Equal(server, G.Until(() => tm.IsReady(), 1f));
            Assert.True(G.Until(() => tm.IsReady(), 1f));
            Assert.Equal(server, tm.serverTimeReady);
            // A stamp 100 s back reads 100 s elapsed, leaves 500 of a 600 s interval, and a 60 s
            // interval stops at 0 rather than going negative.
            tm.ResetTimeStampForKey("k", -100);
            Assert.InRange(tm.ElapsedTimeForKey("k"), 100, 101);
            Assert.InRange(tm.FireTimeWithTimeInterval(600, "k"), 499, 500);
            Assert.Equal(0, tm.FireTimeWithTimeInterval(60, "k"));
            // "early" was stamped before the manager was ready and still reads 0 to 2 s elapsed.
            Assert.InRange(tm.ElapsedTimeForKey("early"), 0, 2);
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // A key never stamped counts from Unix time 0, so its elapsed time equals the current
            // Unix seconds.
            Assert.InRange(tm.ElapsedTimeForKey("never"), now - 2, now + 2);
            tm.ResetTimeStampForKey("later", 50);
            // An offset of +50 stamps 50 s ahead, so a 60 s interval leaves 110.
            Assert.InRange(tm.FireTimeWithTimeInterval(60, "later"), 109, 111);
        }
    }

    [Fact]
    public void StarChest_GivesALockedGunSkinAndCoinsOnceNoSkinIsLeft()
    {
        // With one star chest already opened, this chest gives a locked skin instead of coins.
        G.Menu((Done, 1), ("curChestStars", 10), ("starChestCount", 1));
        G.Do("click ChestStarOpener.SetActive", "click ChestStarOpener.OpenChest", "wait 2.5");
        Assert.Null(G.Text("StartCanvas/ChestStarOpener/GiftCoins/Amount"));
        Assert.Equal(0, G.Dm.curCoins);
        // The won skin is saved as open and listed as a "gun-skin" notice, and its remote skin
        // entry starts with "coins".
        string won = Assert.Single(G.Dm.gunsSkinsNotifs);
        int gun = int.Parse(won.Split('-')[0]), skin = int.Parse(won.Split('-')[1]);
        Assert.Equal(1, G.Dm.GetGunSkin(gun, skin));
        Assert.StartsWith("coins", RSettings.GetString("gun" + (gun + 1) + "_SKINS").Split(',')[skin]);
        Assert.Equal("NEW", G.Text("StartCanvas/GunsBtn/GunNotif/Text"));
        G.Do("click ChestStarOpener.ClaimGift", "click SwitchGuns");
        // The guns screen opens on the gun the skin belongs to.
        Assert.Equal("GUN" + (gun + 1), G.Text("StartCanvas/Guns/GunName"));

        var prefs = new List<(string, object)> { (Done, 1), ("curChestStars", 10), ("starChestCount", 1) };
        // Skins 0 to 3 are opened for every gun except the last.
        for (int g = 0; g < RSettings.GunsCount - 1; g++)
        {
            for (int k = 0; k < 4; k++)
            {
                prefs.Add(("gunSkin_" + g + "_" + k, 1));
            }
        }
        G.Menu(prefs.ToArray());
        // Guns listed in another order than their global numbers: the open skins still count.
        foreach (GunSettings g in Host.GameHost.Assets.Guns.guns)
        {
            g.globalIndex = (g.globalIndex + 1) % RSettings.GunsCount;
        }
        // With those skins open, the chest gives coins from StarGiftAmmount and adds no notice.
        G.Do("click ChestStarOpener.SetActive", "click ChestStarOpener.OpenChest", "wait 2.5");
        int gift = int.Parse(G.Text("StartCanvas/ChestStarOpener/GiftCoins/Amount"));
        Assert.Contains(gift, RSettings.GetIntArray("StarGiftAmmount"));
        Assert.Equal(gift, G.Dm.curCoins);
        Assert.Empty(G.Dm.gunsSkinsNotifs);
    }

    [Fact]
    public void Stars_ALevelOfEveryBandPlacesItsThreeStarsInsideTheTower()
    {
        // One level from each band; curLevel is saved as level - 1 because the game plays the
        // level after the saved one.
        foreach (int level in new[] { 1, 2, 6, 21, 41, 61, 83 })
        {
            G.Menu((Done, 1), ("curLevel", level - 1));
            P.Enter();
            // Stars wait at x 50 until their floor places them.
            Func<bool> placed = () => Engine.Live<Star>().Count(s => s.transform.position.x < 10) == 3;
            // Play stops as soon as all three stars have been placed.
            P.Play(placed, 30);
            Assert.True(placed(), "level " + level);
        }
    }

    [Fact]
    public void SectionMap_PutsEveryTileAndObjectFromTheRightPoolInPlace()
    {
        G.Menu((Done, 1));
        // The tile layer is 5 wide and 4 high and is read row by row from the top; the object
        // layer gives positions in pixels.
        string map = "{\"layers\":[{\"width\":5,\"height\":4,\"data\":[1,3,0,5,0, 0,0,24,0,21, 6,0,23,0,7, 0,0,0,0,0]},"
            + "{\"objects\":[{\"name\":\"Rotator2\",\"x\":64,\"y\":32,\"properties\":{\"Distance\":2,\"Speed\":1.5}},"
            + "{\"name\":\"Rotator4\",\"x\":32,\"y\":64,\"properties\":{\"Distance\":3,\"Speed\":-1}},"
            + "{\"name\":\"Balka1\",\"x\":96,\"y\":96,\"properties\":{\"Distance\":4,\"Speed\":-2,\"Sleep\":1,\"Angle\":90}}]}]}";
        // Section types 1 to 3 all get this one map, so whichever type the level picks, it builds
        // this map.
        Host.GameHost.Assets.Sections.AllSections = Enumerable.Range(1, 3)
            .Select(t => new SectionsSettings { sectionsType = new[] { new TextAsset(map) { name = "Section_" + t + "_1" } } }).ToArray();
        // A level of one floor puts its first star on that floor.
        Host.GameHost.Assets.Sections.sectionSettings[0].levelHeight = 1;
        P.Enter();
        // The map's one floor sits on the wall at y 12; row 0 of a 4-row map is 4 above it.
        string[] expected =
        {
            "Coin (-2, 16, 0) 0", "Balk (-1, 16, 4) 0", "Jumper (1, 16, 0) 0", "Star (0, 15, 0) 0", "Flipper (2, 15, 3) 0",
            "Jumper (-2, 14, 0) 45", "Bullet (0, 14, 0) 0", "Jumper (2, 14, 0) 315",
            "Rotator_2 (0, 15, 4) 0", "Rotator_2_3 (-1, 14, 4) 0", "Mover_4 (1, 13, 4) 90"
        };
        // Rotators are printed at angle 0 because their angle changes while they turn.
        string[] placed = Engine.Live<ObjectController>()
            .Where(o => o.gameObject.activeInHierarchy && o.transform.position.x < 10)
            .Select(o => $"{o.objType} ({o.transform.position.x:0}, {o.transform.position.y:0}, {o.transform.position.z:0}) {(o is Rotator ? 0 : o.transform.eulerAngles.z):0}")
            .ToArray();
        // Column c of 5 sits at x = c - 2 and row r at y = 16 - r, so tile 1 at row 0, column 0 is
        // the Coin at (-2, 16); objects divide pixels by 32, so x 64, y 32 is column 2, row 1,
        // giving (0, 15).
        Assert.Equal(expected.OrderBy(x => x), placed.OrderBy(x => x));
    }

    [Fact]
    public void GunStats_RemoteStringIsAppliedAndIgnoredWhenShort()
    {
        // The value map is private and static, so a change here outlives the test unless the
        // finally block puts the shipped string back.
        var values = (Dictionary<string, string>)typeof(RSettings).GetField("values", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        string shipped = values["gun1_GUN"];
        try
        {
            foreach (string remote in new[] { "20,3,0.5", "9,4" })
            {
                // The shipped string goes in before each boot, and the remote one after the boot
                // but before the menu loads.
                values["gun1_GUN"] = shipped;
                G.Boot((Done, 1));
                values["gun1_GUN"] = remote;
                G.Until(() => Engine.CurrentScene == 1, 10);
                G.Do("wait 1", "click SwitchGuns");
                GunSettings gun = Host.GameHost.Assets.Guns.guns[0];
                // A three-part string sets force, bullets and speed; "9,4" has too few parts and
                // leaves the gun at 14, 8 and 0.25.
                Assert.Equal(remote == "9,4" ? (14f, 8, 0.25f) : (20f, 3, 0.5f), (gun.shootForce, gun.bullets, gun.shootSpeed));
                Assert.Equal(gun.bullets.ToString(), G.Text("StartCanvas/Guns/GunBullets"));
            }
        }
        finally
        {
            values["gun1_GUN"] = shipped;
        }
    }

    [Fact]
    public void Arena_FirstRunUsesArenaOneAndNoArenaComesThreeTimesInARow()
    {
        // seedFor gives the first seed from 0 to 99 whose first Range(1, 6) draw equals the arena;
        // the upper bound is exclusive, so draws run from 1 to 5.
        Func<int, int> seedFor = arena => Enumerable.Range(0, 100).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(1, 6) == arena; });
        G.Menu((Done, 1));
        G.Do("click PlayPressed");
        // Even though the seed favouring arena 3 is set on every frame while the game scene loads,
        // the first play still uses arena 1.
        G.Until(() => { UnityEngine.Random.InitState(seedFor(3)); return Engine.CurrentScene == 2; }, 5);
        G.Do("frames 2");
        List<int> arenas = new List<int> { G.Dm.curArenaIndex };
        // Each arena is drawn three times running; the third draw must give way.
        for (int arena = 1; arena <= 5; arena++)
        {
            int seed = seedFor(arena);
            for (int i = 0; i < 3; i++)
            {
                // Reseeding after the reload and before the frames run makes that arena the first
                // draw.
                GameController.instance.ReloadScene();
                UnityEngine.Random.InitState(seed);
                G.Do("frames 2");
                arenas.Add(G.Dm.curArenaIndex);
                Assert.Equal(Host.GameHost.Assets.Rooms.globalCameraColor[G.Dm.curArenaIndex - 1], Camera.main.backgroundColor);
            }
        }
        // 16 entries: the first play, then three plays for each of the five arenas.
        Assert.Equal(1, arenas[0]);
        Assert.Equal(5, arenas.Distinct().Count());
        for (int i = 2; i < arenas.Count; i++)
        {
            // Within each run of three, the third play must not repeat the same arena a third
            // time.
            Assert.False(arenas[i] == arenas[i - 1] && arenas[i] == arenas[i - 2], string.Join(",", arenas));
        }
    }

    [Fact]
    public void FreeChest_IsOfferedForAVideoEveryPlaysToGoldLevels()
    {
        const string watch = "ChestFreeOpener.WatchAdPressed";
        G.Menu((Done, 1), ("curCoins", 5));
        // PlaysToGold lost levels in a row, each panel closed by hand; the video offer stays
        // hidden until the last one.
        for (int i = 1; i <= RSettings.GetInt("PlaysToGold"); i++)
        {
            Assert.False(G.Button(watch));
            P.Enter();
            Assert.True(P.Fall());
            G.Do("click ContinueController.ClosePressed");
            Assert.True(G.Until(() => Engine.CurrentScene == 1, 3));
            G.Do("wait 1.5");
        }
        Assert.True(G.Button(watch));
        // The chest is offered for a video, not as a plain open.
        Assert.False(G.Button("ChestFreeOpener.OpenChest"));
        G.Do("click " + watch, "wait 2.5");
        int gift = int.Parse(G.Text("StartCanvas/ChestFreeOpener/GiftCoins/Amount"));
        Assert.Contains(gift, RSettings.GetIntArray("FreeGiftAmmount"));
        Assert.Equal(5 + gift, G.Dm.curCoins);
        // Opening it puts the session level count back to 0.
        Assert.Equal(0, G.Dm.sessionLevels);
    }

    [Fact]
    public void Tutorial_PastTheFirstLevelEndsAfterItsTaps()
    {
        const string tutor = "TutorController.TutorPressed";
        // The tutorial flag is unset and the saved level is 1, so the tutorial runs on a level
        // past the first.
        G.Menu(("curLevel", 1));
        P.Enter();
        G.Do("click " + tutor);
        // After the first press the button comes back within 5 s, and the second press ends the
        // tutorial.
        Assert.True(G.Until(() => G.Button(tutor), 5));
        G.Do("click " + tutor);
        Assert.False(G.Button(tutor));
        Assert.Null(G.Text("GameCanvas/TutorText/Text"));
        Assert.Equal(GameController.GameState.Playing, GameController.instance.gState);
        G.Do("frames 1", "tap");
        // Each of the two presses fired a shot, and the tap fires a third, leaving 5 of 8.
        Assert.Equal("5/8", G.Text("GameCanvas/Top/Bullets"));
    }
}
