// Job 14: the components no scene calls, each used as its caller would use it.
using System;
using System.Collections;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest
{
    /// <summary>
    /// Completion callback handed to MoveTo. It sets done[0] the first time it is stepped. The flag
    /// lives in an array because an iterator cannot take a ref parameter, and the test must still
    /// see the change.
    /// </summary>
    static IEnumerator Flag(bool[] done)
    {
        done[0] = true;
        yield break;
    }

    [Fact]
    public void Animator2d_EasesFromTheStartThroughTheMiddleToTheTarget()
    {
        // Every pairing of ease and graph must map progress 0 to 0 and progress 1 to 1, within
        // four decimal places, whatever the rate.
        foreach (EaseAnimator2D ease in Enum.GetValues(typeof(EaseAnimator2D)))
        {
            foreach (Graph graph in Enum.GetValues(typeof(Graph)))
            {
                Easing e = new Easing { ease = ease, rate = 2, graph = graph };
                Assert.Equal(1f, Animator2d.ProgressFactorWithTime(1f, e), 4);
                Assert.Equal(0f, Animator2d.ProgressFactorWithTime(0f, e), 4);
            }
        }
        G.Bare();
        GameObject go = new GameObject("Anim");
        RectTransform rt = go.AddComponent<RectTransform>();
        Image img = go.AddComponent<Image>();
        Animator2d a = go.AddComponent<Animator2d>();
        // Each mid is the expected x halfway through the move to 100. The numbers work out as
        // 100·0.5² = 25, 100·(1 − 0.5²) = 75, 100·(1 − √0.5) ≈ 29.29 and 100·√0.75 ≈ 86.6.
        var cases = new (EaseAnimator2D ease, Graph graph, float mid)[]
        {
            (EaseAnimator2D.None, Graph.Pow, 50f), (EaseAnimator2D.EaseIn, Graph.Pow, 25f), (EaseAnimator2D.EaseOut, Graph.Pow, 75f),
            (EaseAnimator2D.EaseInOut, Graph.Pow, 50f), (EaseAnimator2D.EaseIn, Graph.Sqrt, 29.29f), (EaseAnimator2D.EaseOut, Graph.Circle, 86.6f)
        };
        foreach (var c in cases)
        {
            // Every case restarts from x = 0, so its midpoint and its end at 100 are measured from
            // the same start.
            rt.anchoredPosition = Vector2.zero;
            Engine.Frame();
            bool[] done = { false };
            a.MoveTo(new Vector3(100, 0, 0), 1f, new Easing { ease = c.ease, rate = 2, graph = c.graph }, Flag(done));
            G.Do("frames 29");
            Assert.Equal(c.mid, rt.anchoredPosition.x, 1);
            G.Do("frames 33");
            Assert.Equal(100f, rt.anchoredPosition.x);
            // done[0] is true only if the animator ran the callback coroutine once the move was
            // complete.
            Assert.True(done[0]);
        }
        a.ScaleTo(2f, 0.5f);
        a.FadeTo(0f, 0.5f);
        // MoveBy returns an id. Stopping that id must halt only this move: the scale still reaches
        // 2 and the alpha 0, while y keeps the value it had when stopped.
        int stopped = a.MoveBy(new Vector3(0, 50, 0), 1f);
        G.Do("frames 10");
        a.StopAnimation(stopped);
        float y = rt.anchoredPosition.y;
        G.Do("frames 40");
        Assert.Equal(Vector3.one * 2, go.transform.localScale);
        Assert.Equal(0f, img.color.a);
        Assert.Equal(y, rt.anchoredPosition.y);
    }

    /// <summary>
    /// The object stays inactive while Build.Set writes each named field. As in Unity, enabling
    /// runs only at SetActive(true), so the component's startup code already sees the final values.
    /// </summary>
    static T Make<T>(string name, params (string field, object value)[] fields) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (var f in fields)
        {
            Build.Set(c, f.field, f.value);
        }
        go.SetActive(true);
        return c;
    }

    static Image Img()
    {
        return new GameObject("Img").AddComponent<Image>();
    }

    [Fact]
    public void CompleteController_ShowsTheLevelFliesInLightsItsStarsAndGoesHome()
    {
        G.Menu(("curLevel", 4));
        RectTransform rt = new GameObject("Panel").AddComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(-2500, 0);
        Text label = new GameObject("Level").AddComponent<Text>();
        Image[] stars = { Img(), Img(), Img() };
        Sprite full = Build.Sprite("Full");
        // Private fields are filled by name. The panel starts off screen at x = −2500.
        CompleteController cc = Make<CompleteController>("Complete", ("rt", rt), ("levelNumText", label), ("stars", stars), ("starComplite", full), ("starCompliteColor", Color.yellow));
        G.Do("frames 1");
        // curLevel 4 is expected to show as "5", one-based.
        Assert.Equal("5", label.text);
        cc.Appear(2);
        G.Do("wait 2.5");
        Assert.Equal(Vector2.zero, rt.anchoredPosition);
        // Appear(2) lights the first two of the three stars with the full sprite. The third star
        // keeps a null sprite.
        Assert.Equal(new[] { full, full, null }, stars.Select(i => i.sprite));
        bool home = false;
        Action onHome = () => home = true;
        // CompleteToHome is a static event. Removing the handler in finally keeps it from
        // outliving this test and firing in later ones.
        CompleteController.CompleteToHome += onHome;
        try
        {
            cc.HomePressed();
            G.Do("wait 0.6");
        }
        finally
        {
            CompleteController.CompleteToHome -= onHome;
        }
        Assert.True(home);
        Assert.Equal(new Vector2(-2500, 0), rt.anchoredPosition);
    }

    [Fact]
    public void iPhoneXFix_PicksTheTallLayoutBelowHalfAspectAndTheNormalOneAbove()
    {
        // The slot type is looked up by name. CreateInstance is passed true so that a non-public
        // constructor is also accepted.
        Type slotType = typeof(iPhoneXFix).Assembly.GetType("iPhoneXFixObjects");
        // 0.46 lies below the 0.5 threshold and 0.5625 (9/16) above it. Each aspect gets a fresh
        // scene.
        foreach (float aspect in new[] { 0.46f, 0.5625f })
        {
            G.Bare();
            Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
            cam.tag = "MainCamera";
            cam.aspect = aspect;
            RectTransform rt = new GameObject("Top").AddComponent<RectTransform>();
            object slot = Activator.CreateInstance(slotType, true);
            slotType.GetField("rt").SetValue(slot, rt);
            slotType.GetField("normalPos").SetValue(slot, new Vector2(0, 800));
            slotType.GetField("fixPos").SetValue(slot, new Vector2(0, 700));
            // A typed array of the slot type is built, because the field's element type can only
            // be reached through reflection here.
            Array slots = Array.CreateInstance(slotType, 1);
            slots.SetValue(slot, 0);
            CanvasScaler scaler = new GameObject("Canvas").AddComponent<CanvasScaler>();
            Make<iPhoneXFix>("Fix", ("objects", slots), ("canvasScalers", new[] { scaler }), ("scaleCanvas", true));
            bool tall = aspect < 0.5f;
            // The tall aspect must get fixPos (y 700) and match 0. The normal aspect must get
            // normalPos (y 800) and match 1.
            Assert.Equal(new Vector2(0, tall ? 700 : 800), rt.anchoredPosition);
            Assert.Equal(tall ? 0f : 1f, scaler.matchWidthOrHeight);
        }
    }

    [Fact]
    public void GlitchShake_BurstsTheGlitchAndSettlesBackToZero()
    {
        G.Bare();
        Material mat = Build.Material("Glitch");
        mat.SetFloat("_Glitch", 0.5f);
        Make<GlitchShake>("Glitch", ("mat", mat));
        // The 0.5 set beforehand must be cleared to 0 as soon as the component is enabled.
        Assert.Equal(0f, mat.GetFloat("_Glitch"));
        float peak = 0;
        bool offset = false;
        // 480 frames are run. The test records the largest absolute _Glitch value and whether
        // _GlitchTex was ever offset, because a burst can come at any frame in that span.
        for (int i = 0; i < 60 * 8; i++)
        {
            Engine.Frame();
            peak = Mathf.Max(peak, Mathf.Abs(mat.GetFloat("_Glitch")));
            offset |= mat.GetTextureOffset("_GlitchTex") != Vector2.zero;
        }
        Assert.True(peak > 0 && offset);
        // After a burst, both _Glitch and the texture offset must return to exactly zero.
        G.Until(() => mat.GetFloat("_Glitch") == 0 && mat.GetTextureOffset("_GlitchTex") == Vector2.zero, 4);
        Assert.Equal(0f, mat.GetFloat("_Glitch"));
    }

    [Fact]
    public void ScreenShots_RenderToPngAndTheShopShotIsShared()
    {
        G.Menu();
        Camera cam = new GameObject("ShotCamera").AddComponent<Camera>();
        ScreenShotScript shot = Make<ScreenShotScript>("Shot", ("gCamera", cam));
        byte[] png = shot.TakeScreenShot();
        // After the shot, the camera is expected to be back at field of view 60 with no target
        // texture.
        Assert.Equal((60f, null), (cam.fieldOfView, cam.targetTexture));
        Assert.Equal((448, 448), PngSize(png));
        shot.OnlyTakeScreenShot();
        // Every pixel ReadPixels copies in this host is opaque black, so two captures of the same
        // size encode to identical bytes.
        Assert.Equal(png, shot.EncodedScreenShot());

        // The shop shot takes its size, 64×32, from the RenderTexture it is given, not from the
        // camera.
        ShopScreenShot shop = Make<ShopScreenShot>("Shop", ("gCamera", cam), ("rt", new RenderTexture(64, 32, 24)));
        Assert.Equal((64, 32), PngSize(shop.TakeScreenShot()));
        shop.SaveScreenShot();
        string file = System.IO.Path.Combine(Application.persistentDataPath, "share.png");
        Assert.Equal((64, 32), PngSize(System.IO.File.ReadAllBytes(file)));
        Assert.Contains("OpenURL: file://" + file, G.Log);
    }

    static (int, int) PngSize(byte[] png)
    {
        // Only the first four bytes of the PNG signature are checked.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // Width and height are the first two big-endian ints of IHDR. They sit at offsets 16 and
        // 20, after the 8-byte signature, the 4-byte chunk length and "IHDR". For example, 448 is
        // stored as 0, 0, 1, 192, which gives 1 << 8 | 192 = 448.
        return (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
    }

    [Fact]
    public void OffersAndGameColors_ReadTheirData()
    {
        G.Bare();
        // readOffers is static, so it is invoked with no instance and no arguments.
        var offers = (System.Collections.Generic.List<Hashtable>)typeof(DataManager).Assembly.GetType("SpecialOffers").GetMethod("readOffers").Invoke(null, null);
        Assert.Equal(new object[] { 5, 10, 20 }, offers.Select(o => o["OfferLvl"]));
        Assert.Equal("去除广告", offers[0]["OfferStr"]);
        string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Offers.txt");
        string text = System.IO.File.ReadAllText(file);
        // A trailing newline is appended to the shipped Offers.txt to check that it does not
        // produce a fourth, empty offer. The finally block restores the text so that other tests
        // read the original.
        System.IO.File.WriteAllText(file, text + "\n");
        try
        {
            offers = (System.Collections.Generic.List<Hashtable>)typeof(DataManager).Assembly.GetType("SpecialOffers").GetMethod("readOffers").Invoke(null, null);
            Assert.Equal(3, offers.Count);
        }
        finally
        {
            System.IO.File.WriteAllText(file, text);
        }
        Type colors = typeof(DataManager).Assembly.GetType("GameColors");
        string ready = (string)colors.GetField("Chest_ReadyToOpen").GetValue(null);
        // The hex string from the Chest_ReadyToOpen field must parse to these 8-bit channels with
        // alpha 1.
        Color c = (Color)colors.GetMethod("getColorFromHexStr").Invoke(null, new object[] { ready });
        Assert.Equal(new Color(253 / 255f, 158 / 255f, 41 / 255f, 1f), c);
    }

    [Fact]
    public void LevelGenerator_BuildsAMapLevelSkippingTheCoinsAlreadyTaken()
    {
        G.Menu();
        // Coins 2 and 5 are marked as already taken on level 0.
        G.Dm.lvlsCoins = new System.Collections.Generic.List<System.Collections.Generic.List<int>> { new System.Collections.Generic.List<int> { 2, 5 } };
        LevelGenerator lg = new GameObject("Level").AddComponent<LevelGenerator>();
        lg.maps = GameHost.Assets.Maps;
        lg.GenerateLvl(0);
        // Only the untaken indices get coins. Those seven coins match "Coin 7" in the count below.
        Assert.Equal(new[] { 1, 3, 4, 6, 7, 8, 9 }, lg.coinsOnLevel.Select(c => c.coinIndex));
        Assert.Equal(new Vector3(0, 21, 0), lg.levelFinish.transform.position);
        Assert.True(lg.giraOnLevel);
        // OrderBy on an enum sorts by its underlying value, not by name. The expected string
        // therefore lists the kinds in declaration order.
        string kinds = string.Join(",", lg.levelObjects.Select(t => t.GetComponent<ObjectController>().objType).GroupBy(k => k).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count()));
        Assert.Equal("Coin 7,Bullet 2,Balk 4,Mover_4 1,Rotator_3 1,Rotator_2_2 1,Jumper 3,Flipper 1,Star 3", kinds);
        // A map run shows each object as its floor comes into view, which starts a mover.
        Transform mover = lg.levelObjects.First(t => t.GetComponent<Mover>() != null);
        Vector3 from = mover.GetChild(0).localPosition;
        // Turning the mover off and on runs its enable path, as happens when its floor comes into
        // view.
        mover.gameObject.SetActive(false);
        mover.gameObject.SetActive(true);
        G.Do("frames 5");
        Transform platform = mover.GetChild(0);
        Assert.NotEqual(from, platform.localPosition);
    }

    [Fact]
    public void LevelObjects_MoveSpinAndResetAsTheirPlacersSetThemUp()
    {
        G.Bare();
        Maps maps = GameHost.Assets.Maps;
        Mover mover = UnityEngine.Object.Instantiate(maps.mover_2);
        mover.Setup(-2f, 0.5f, 1f, 1);
        Transform platform = mover.transform.GetChild(0);
        // The platform must sit at x = 1 after 10 frames and still after 30, then be below 0 after
        // 50.
        G.Do("frames 10");
        Assert.Equal(1f, platform.localPosition.x, 3);
        G.Do("frames 20");
        Assert.Equal(1f, platform.localPosition.x, 3);
        G.Do("frames 20");
        Assert.True(platform.localPosition.x < 0);

        Rotator rotator = UnityEngine.Object.Instantiate(maps.rotator_3);
        rotator.speed = 2;
        Bullet bullet = UnityEngine.Object.Instantiate(maps.bullet);
        bullet.SetRot(30);
        Star star = UnityEngine.Object.Instantiate(maps.star);
        Coin coin = UnityEngine.Object.Instantiate(maps.coin);
        coin.SetRot(40);
        Transform coinModel = coin.transform.Find("Model");
        Assert.Equal(40f, coinModel.localEulerAngles.y, 3);
        G.Do("frames 10");
        // Each expected angle after 10 frames is ten times the object's speed: rotator 2 → 20°,
        // ObjRotator 3 → 30° and JumperRotator 4 → 40°. The coin keeps the 40° set by SetRot.
        Assert.Equal(20f, rotator.transform.eulerAngles.z, 3);
        Transform bulletModel = bullet.transform.Find("Model");
        Assert.Equal((23f, 50f), (Mathf.Round(bulletModel.localEulerAngles.x), Mathf.Round(bulletModel.localEulerAngles.y)));
        Assert.Equal(20f, star.transform.Find("Model").localEulerAngles.y, 3);
        Assert.Equal(40f, coinModel.localEulerAngles.y, 3);

        Jumper jumper = UnityEngine.Object.Instantiate(maps.jumper);
        BoxCollider pad = jumper.GetComponent<BoxCollider>();
        Transform look = jumper.transform.Find("Model");
        jumper.Activate();
        Assert.Equal((new Vector3(1, -1, 1), true), (look.localScale, pad.enabled));
        G.Do("frames 2");
        jumper.Flash();
        jumper.Diactivate();
        // After its first read, material returns the same copy each time (see the Renderer stub),
        // so the later _Fade check reads this same object.
        Material flash = look.GetComponent<MeshRenderer>().material;
        Assert.Equal((1f, false), (flash.GetFloat("_Fade"), pad.enabled));
        G.Do("wait 1.1");
        // 1.1 s after Diactivate, the model must have shrunk to zero and the flash faded to 0.
        Assert.Equal((Vector3.zero, 0f), (look.localScale, flash.GetFloat("_Fade")));

        Flipper flipper = UnityEngine.Object.Instantiate(maps.fliper);
        Rigidbody rb = flipper.GetComponent<Rigidbody>();
        rb.velocity = Vector3.one;
        flipper.transform.eulerAngles = new Vector3(0, 0, 40);
        flipper.ResetObj();
        Assert.Equal(Vector3.zero, rb.velocity);
        // ResetObj must zero the velocity and return the rotation to (0, 180, 0). The tolerance
        // covers float error in the Euler angles.
        Assert.True((flipper.transform.eulerAngles - new Vector3(0, 180, 0)).magnitude < 0.01f);

        Transform spun = new GameObject("Spun").transform;
        Make<ObjRotator>("Spinner", ("rotationVec", new Vector3(0, 3, 5))).transform.eulerAngles = Vector3.zero;
        // Single also fails unless exactly one ObjRotator is live, so the Make above must not
        // leave a duplicate.
        ObjRotator spinner = Engine.Live<ObjRotator>().Single();
        Make<JumperRotator>("Pad", ("tr", spun), ("speed", 4f));
        G.Do("frames 10");
        Assert.Equal(new Vector3(0, 30, 0), spinner.transform.localEulerAngles);
        Assert.Equal(40f, spun.localEulerAngles.x, 3);
    }

    [Fact]
    public void EditorTools_PrintTheSectionNameTheirObjectAndSetTheCentreOfMass()
    {
        G.Bare();
        TextAsset section = new TextAsset("{\"layers\":[]}");
        Make<SectionReader>("Reader", ("section", section));
        Make<EasyButtons.Tests.ButtonsExample>("Example").SayMyName();
        G.Do("frames 1");
        // SectionReader is expected to log its TextAsset's text, and SayMyName to log its object's
        // name.
        Assert.Contains(section.text, G.Log);
        Assert.Contains("Example", G.Log);

        Gun gun = UnityEngine.Object.Instantiate(GameHost.Assets.Guns.guns[0].gun);
        gun.transform.position = new Vector3(1, 2, 0);
        ShowRBCentr centre = Make<ShowRBCentr>("Centre", ("gun", gun));
        centre.transform.position = new Vector3(1.5f, 2, 0);
        // The marker sits 0.5 right of the gun. The centre of mass is the marker's offset from the
        // gun, set on both the gun and its rigidbody.
        centre.SetCenterMass();
        Assert.Equal(new Vector3(0.5f, 0, 0), gun.centerOfMass);
        Assert.Equal(new Vector3(0.5f, 0, 0), gun.rb.centerOfMass);
        gun.rb.centerOfMass = Vector3.up;
        centre.ShowCenterMass();
        // ShowCenterMass copies the rigidbody's current centre of mass into the private cm field,
        // so the value set just before must come back.
        Assert.Equal(Vector3.up, (Vector3)Build.Get(centre, "cm"));
    }

    [Fact]
    public void UiHelpers_PulseShakeWhenDisabledPopAndSlideIn()
    {
        G.Menu();
        RectTransform look = new GameObject("Look").AddComponent<RectTransform>();
        look.anchoredPosition = new Vector2(10, 20);
        UIButton pulse = Make<UIButton>("Pulse", ("objectsToScale", new[] { look }), ("autoAnim", true));
        G.Do("wait 1.15");
        // With autoAnim, the pulse is expected to shrink the target below 0.95 and return it to 1
        // within the next second.
        Assert.True(look.localScale.x < 0.95f);
        G.Do("wait 1");
        Assert.Equal(1f, look.localScale.x, 2);

        bool clicked = false;
        UIButton off = Make<UIButton>("Off", ("objectsToScale", new[] { look }), ("animIfDisabled", true));
        off.onClick.AddListener(() => clicked = true);
        off.interactable = false;
        G.Do("frames 1");
        // The stub Press still delivers pointer down and up before it checks interactable, so the
        // disabled button reacts. Press returns false and the listener never runs.
        Assert.False(off.Press());
        G.Do("frames 6");
        // The shake must move the target away from (10, 20) and settle it back there within a
        // second.
        Assert.NotEqual(new Vector2(10, 20), look.anchoredPosition);
        G.Do("wait 1");
        Assert.Equal(new Vector2(10, 20), look.anchoredPosition);
        Assert.False(clicked);

        UIPopUpScript pop = Make<UIPopUpScript>("Popup", ("withSound", true));
        // The popup is expected to open at 0.9 scale and reach 1 within 0.3 s. CloseNode then
        // deactivates it.
        Assert.Equal(0.9f, pop.transform.localScale.x, 3);
        G.Do("wait 0.3");
        Assert.Equal(1f, pop.transform.localScale.x, 3);
        pop.CloseNode();
        Assert.False(pop.gameObject.activeSelf);

        RectTransform node = new GameObject("Node").AddComponent<RectTransform>();
        UIAnimController anim = new GameObject("Anim").AddComponent<UIAnimController>();
        anim.AnimNodes = new[] { new AnimNode { autoPlay = true, nodes = new[] { new UINode { node = node, offsetPos = new Vector2(0, -300), speed = 0.5f, type = UIAnimController.AnimType.FromOffset } } } };
        G.Do("frames 1");
        // FromOffset starts the node near its −300 offset, so after one frame y is still below
        // −250. Within 0.6 s it must reach zero.
        Assert.True(node.anchoredPosition.y < -250);
        G.Do("wait 0.6");
        Assert.Equal(Vector2.zero, node.anchoredPosition);
    }

    [Fact]
    public void GunScroll_TurnsWithTheDragCoastsAndEasesBackToItsDefault()
    {
        G.Bare();
        GunScrollScript scroll = Make<GunScrollScript>("Preview");
        scroll.ClickedHero(new PointerEventData { position = new Vector2(100, 0) });
        scroll.RotateHero(new PointerEventData { position = new Vector2(140, 0) });
        G.Do("frames 1");
        // A 40-pixel drag to the right is expected to turn the preview to 340°, that is −20°.
        Assert.Equal(340f, scroll.transform.eulerAngles.y, 2);
        scroll.StopDrugging();
        G.Do("frames 1");
        float coasting = scroll.transform.eulerAngles.y;
        // After release, the preview keeps turning the same way, then comes to rest within 3 s.
        Assert.True(coasting < 340f);
        G.Do("wait 3");
        float stopped = scroll.transform.eulerAngles.y;
        G.Do("wait 1");
        Assert.Equal(stopped, scroll.transform.eulerAngles.y);
        scroll.TurnOff();
        G.Do("wait 1.1");
        float y = scroll.transform.eulerAngles.y;
        // eulerAngles wraps into [0, 360), so a return to 0 can read just under 360.
        Assert.True(y < 0.1f || y > 359.9f, "angle " + y);
    }

    [Fact]
    public void TextLinks_ReportTheLinkUnderAPressWhileEnabled()
    {
        G.Menu();
        // The menu scene holds exactly one link handle. The listener records id, text and index.
        TMP_TextLinkHandle links = Engine.Live<TMP_TextLinkHandle>().Single();
        string got = null;
        links.onLinkClick.AddListener((id, text, index) => got = id + "|" + text + "|" + index);
        Vector3 at = links.transform.position;
        // Presses 390 units left and right of the handle's position are expected to land on links
        // 0 and 1.
        Input.SimulateMouseDown(at + new Vector3(-390, 0, 0));
        G.Do("frames 1");
        Assert.Equal("terms|Terms of Use|0", got);
        Assert.Contains("====>OnLinkSelection", G.Log);
        Input.SimulateMouseDown(at + new Vector3(390, 0, 0));
        G.Do("frames 1");
        Assert.Equal("privacy|Privacy Policy|1", got);
        got = null;
        G.Do("click OpenCoins");
        // Once the "click OpenCoins" step has run, the same press must report no link.
        Input.SimulateMouseDown(at + new Vector3(-390, 0, 0));
        G.Do("frames 1");
        Assert.Null(got);
    }
}
