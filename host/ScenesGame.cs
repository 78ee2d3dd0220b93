// Scene 2 "Game" as the Unity scene holds it: the camera rig, GameController with its level,
// effect pools and stone, and the game canvas (bullets, stars, tutorial, continue panel, shop).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The scene objects are created first and then handed to UIGameController,
        /// ContinueController and GameController through Build.Set, each call naming the target
        /// member by a string; those strings must stay in step with the components' member names,
        /// since the compiler does not check them.
        /// </summary>
        public static void Game(GameAssets a)
        {
            // The rig GameController moves; the main camera is its child.
            GameObject rig = Build.World(null, "CameraRig", new Vector3(0, 0, -a.Sections.cameraOffsetZ));
            // The rig sits at z = -cameraOffsetZ, so an offset of 10 puts both cameras at z = -10,
            // behind the origin, and moving the rig moves them together.
            GameObject cam = Build.Node(rig.transform, "Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            Camera shotCam = Build.Node(rig.transform, "ScreenShotCamera").AddComponent<Camera>();
            // A disabled Camera renders nothing on its own each frame; it is only handed to
            // ScreenShotScript as gCamera.
            shotCam.enabled = false;
            ScreenShotScript screenShot = Build.Node(null, "ScreenShot").AddComponent<ScreenShotScript>();
            Build.Set(screenShot, "gCamera", shotCam);

            LevelGenerator lg = Build.Node(null, "LevelGenerator").AddComponent<LevelGenerator>();
            lg.maps = a.Maps;
            lg.finishColor = new Color(0.3f, 1f, 0.4f, 1f);

            // Effect pools and the gun's shadow projector.
            Transform fx = Build.Node(null, "Effects").transform;
            // Six shell objects are created inactive under Effects and handed to GameController as
            // one array.
            GameObject[] shells = new GameObject[6];
            for (int i = 0; i < shells.Length; i++)
            {
                shells[i] = Build.Node(fx, "Shell", false);
            }
            GameObject[] bulletsFX = new GameObject[3];
            GameObject[] coinsFX = new GameObject[3];
            // One loop fills both three-slot pools, so bulletsFX and coinsFX always have the same
            // length.
            for (int i = 0; i < 3; i++)
            {
                bulletsFX[i] = Build.Node(fx, "BulletFX", false);
                coinsFX[i] = Build.Node(fx, "CoinFX", false);
            }
            GameObject starFX = Build.Node(fx, "StarFX", false);
            GameObject confetti = Build.Node(fx, "Confetti", false);
            GameObject proj = Build.Node(null, "Projector");

            // The bullets shown over the gun.
            GameObject gunBulletsGO = Build.Node(null, "GunBullets");
            GameBulletsScript gunBullets = gunBulletsGO.AddComponent<GameBulletsScript>();
            SpriteRenderer[] bulletSprites = new SpriteRenderer[10];
            for (int i = 0; i < bulletSprites.Length; i++)
            {
                // Sprites step 0.1 from -0.45, so index 0 sits at x -0.45 and index 9 at 0.45, a
                // row centered on GunBullets.
                bulletSprites[i] = Build.World(gunBulletsGO.transform, "Bullet_" + i, new Vector3(-0.45f + 0.1f * i, 0, 0)).AddComponent<SpriteRenderer>();
            }
            Build.Set(gunBullets, "bullets", bulletSprites);
            Build.Set(gunBullets, "colorOn", Color.white);
            // The two colors differ only in alpha, 1 against 0.25.
            Build.Set(gunBullets, "colorOff", new Color(1f, 1f, 1f, 0.25f));

            // ---- Game canvas
            RectTransform canvas = Build.Canvas("GameCanvas");
            UIGameController ui = canvas.gameObject.AddComponent<UIGameController>();
            RectTransform top = Build.UI(canvas, "Top", 0, 850);
            Text bulletsLabel = Build.Label(top, "Bullets", "", -400, 0);
            RectTransform starsNode = Build.UI(top, "Stars");
            Image[] stars = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                // x = -100 + 100 * i places the three stars at -100, 0 and 100.
                stars[i] = Build.Img(starsNode, "Star_" + i, -100 + 100 * i, 0);
            }
            // The coins group starts hidden; ContinueController also receives it as coinsGO.
            RectTransform coinsNode = Build.UI(top, "Coins", 0, 0, false);
            Image coinsIcon = Build.Img(coinsNode, "CoinIcon", -80, 0);
            Text coinsAll = Build.Label(coinsNode, "CoinsAll", "0", 20, 0);

            RectTransform tutorTap = Build.UI(canvas, "TutorTap", 0, -500);
            Build.Label(tutorTap, "Text", "TAP TO SHOOT");
            // TutorTap and TutorialNode share y -500, but only TutorTap starts visible.
            RectTransform tutorialNode = Build.UI(canvas, "TutorialNode", 0, -500, false);
            Build.Label(tutorialNode, "Text", "TUTORIAL");

            // The stone warning across the top of the screen.
            RectTransform gira = Build.UI(canvas, "Gira", 0, 0);
            GiraNotif giraNotif = gira.gameObject.AddComponent<GiraNotif>();
            // The marker sits near the top at y 880; GiraNotif receives both the canvas and the
            // marker.
            RectTransform marker = Build.UI(gira, "GiraMarker", 0, 880);
            Build.Label(marker, "Text", "!");
            Build.Set(giraNotif, "canvasRT", canvas);
            Build.Set(giraNotif, "marker", marker);

            // The tutorial: its tap button while the gun points into the window, and its text.
            TutorController tutor = Build.Node(null, "TutorController").AddComponent<TutorController>();
            // As a disabled component, TutorController gets no Update calls until something
            // enables it.
            tutor.enabled = false;
            RectTransform tutorNode = Build.UI(canvas, "Tutor", 0, 0, false);
            // The button calls tutor.TutorPressed and plays no button sound.
            UIButton tutorBtn = Build.Btn(tutorNode, "TutorController.TutorPressed", tutor.TutorPressed);
            tutorBtn.soundType = UIButtonManager.ButtonSoundType.None;
            RectTransform tutorText = Build.UI(canvas, "TutorText", 0, -300, false);
            Build.Label(tutorText, "Text", "TAP WHEN THE GUN POINTS DOWN");
            // The tutorial gets the same rooms asset as GameController.
            Build.Set(tutor, "rooms", a.Rooms);
            Build.Set(tutor, "tutorNode", tutorNode.gameObject);
            Build.Set(tutor, "tutorText", tutorText.gameObject);

            // The dark curtain after a loss or a win.
            Image closer = Build.Img(canvas, "Closer");

            // The continue panel, parked off screen until a loss.
            RectTransform cont = Build.UI(canvas, "Continue", -2500, 0);
            ContinueController cc = cont.gameObject.AddComponent<ContinueController>();
            Build.Label(cont, "Title", "CONTINUE?", 0, 500);
            Image closerImage = Build.Img(cont, "Countdown", 0, 200);
            Image glitch = Build.Img(cont, "GlitchImage", 0, 200);
            // Both Buy buttons call cc.Buy and share a name; they differ in position (x -200
            // against 0) and each has its own cost label, continueCostText and
            // continueCostBigText.
            UIButton buy = Build.Btn(cont, "Buy", cc.Buy, -200, -150);
            Text buyCost = Build.Label(buy.transform, "Cost", "");
            UIButton buyBig = Build.Btn(cont, "Buy", cc.Buy, 0, -150);
            Text buyBigCost = Build.Label(buyBig.transform, "Cost", "");
            // The free button is a third choice at x 200, calling cc.WatchAD.
            UIButton watch = Build.Btn(cont, "WatchAD", cc.WatchAD, 200, -150);
            Build.Label(watch.transform, "Text", "FREE");
            // The decline button sits below the three offers at y -400.
            UIButton no = Build.Btn(cont, "ContinueController.ClosePressed", cc.ClosePressed, 0, -400);
            Build.Set(cc, "rt", cont);
            Build.Set(cc, "continueCostText", buyCost);
            Build.Set(cc, "continueCostBigText", buyBigCost);
            Build.Set(cc, "closerImage", closerImage);
            Build.Set(cc, "glitchImage", glitch);
            Build.Set(cc, "buyBtnRT", buy.GetComponent<RectTransform>());
            Build.Set(cc, "buyBigBtnRT", buyBig.GetComponent<RectTransform>());
            Build.Set(cc, "watchBtnRT", watch.GetComponent<RectTransform>());
            Build.Set(cc, "noBtnRT", no.GetComponent<RectTransform>());
            // ContinueController receives the top bar's coins and stars groups as well as its own
            // buttons.
            Build.Set(cc, "coinsGO", coinsNode.gameObject);
            Build.Set(cc, "starsGO", starsNode.gameObject);

            // The game's coin shop, opened from the continue panel.
            RectTransform shop = Build.UI(canvas, "Shop", 0, 0, false);
            Text[] shopAmounts = new Text[4];
            Text[] shopCosts = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                // A for loop variable is shared across iterations, so each lambda needs its own
                // copy; capturing i directly would pass 4 to every button.
                int pack = i;
                // Rows step down 200: packs 0 to 3 sit at y 450, 250, 50 and -150.
                UIButton b = Build.Btn(shop, "BuyCoins" + i, () => ui.BuyCoins(pack), 0, 450 - 200 * i);
                b.soundType = UIButtonManager.ButtonSoundType.BtnBuy;
                shopAmounts[i] = Build.Label(b.transform, "Amount", "", -150, 0);
                shopCosts[i] = Build.Label(b.transform, "Cost", "", 150, 0);
            }
            Build.Btn(shop, "RestorePurcases", ui.RestorePurcases, 0, -450);
            // Only this no-ads button is kept, since it goes into adsObjectsToHide below.
            UIButton noAds = Build.Btn(shop, "BuyAdsRemove", ui.BuyAdsRemove, 0, -570);
            Build.Btn(shop, "CloseShop", ui.CloseShop, 420, 700);

            RectTransform membership = Build.UI(canvas, "Membership", 0, 0, false);
            MembershipScript ms = membership.gameObject.AddComponent<MembershipScript>();
            // This panel only has a title and a close button, with no subscribe button.
            Build.Label(membership, "Title", "VIP MEMBERSHIP: NO ADS AND COINS EVERY WEEK", 0, 400);
            Build.Btn(membership, "MembershipScript.ClosePressed", ms.ClosePressed, 420, 700);

            Build.Set(ui, "bulletsLabel", bulletsLabel);
            Build.Set(ui, "closer", closer);
            Build.Set(ui, "stars", stars);
            Build.Set(ui, "starsComplite", Build.Sprite("StarFull"));
            Build.Set(ui, "tutorialNode", tutorialNode.gameObject);
            Build.Set(ui, "tutorTap", tutorTap.gameObject);
            Build.Set(ui, "starsNode", starsNode.gameObject);
            Build.Set(ui, "starColor", new Color(1f, 0.85f, 0.1f, 1f));
            // The closer fades between fully clear black and black at 70 percent alpha.
            Build.Set(ui, "closerColorTo", new Color(0f, 0f, 0f, 0.7f));
            Build.Set(ui, "closerColorFrom", new Color(0f, 0f, 0f, 0f));
            Build.Set(ui, "shopAmmountText", shopAmounts);
            Build.Set(ui, "shopCostText", shopCosts);
            Build.Set(ui, "coinsAllText", coinsAll);
            Build.Set(ui, "coinsAllIcon", coinsIcon);
            Build.Set(ui, "shopNode", shop.gameObject);
            Build.Set(ui, "coinsIconPrefab", a.CoinIcon);
            Build.Set(ui, "cc", cc);
            // adsObjectsToHide holds only the shop's no-ads button.
            Build.Set(ui, "adsObjectsToHide", new GameObject[] { noAds.gameObject });
            Build.Set(ui, "_membershipNode", membership.gameObject);

            // GameController is added after everything it references exists, so every Set below
            // has a value to pass.
            GameController gc = Build.Node(null, "GameController").AddComponent<GameController>();
            Build.Set(gc, "tutorController", tutor);
            Build.Set(gc, "sections", a.Sections);
            Build.Set(gc, "guns", a.Guns);
            Build.Set(gc, "rooms", a.Rooms);
            Build.Set(gc, "lg", lg);
            Build.Set(gc, "cc", cc);
            Build.Set(gc, "cameraTR", rig.transform);
            Build.Set(gc, "shells", shells);
            Build.Set(gc, "starFX", starFX);
            Build.Set(gc, "bulletsFX", bulletsFX);
            Build.Set(gc, "coinsFX", coinsFX);
            Build.Set(gc, "confettiFX", confetti);
            Build.Set(gc, "screenShot", screenShot);
            Build.Set(gc, "proj", proj.transform);
            Build.Set(gc, "projMat", Build.Material("ProjectorMat"));
            Build.Set(gc, "gunBullets", gunBullets);
            Build.Set(gc, "stonePrefab", a.Stone);
            Build.Set(gc, "giraNotif", giraNotif);
            // Runs after the last Set on gc; FillAll then runs once the canvas tree is complete.
            Build.Fill(gc);
            Build.FillAll(canvas.gameObject);
        }
    }
}
