/*
 * Runs one round of a vertical climbing shooter: a physics-driven gun is pushed upward by the
 * recoil of each shot, and the level is built just ahead of it. Start builds the gun and its two
 * wrap-around copies and picks an arena color preset. In Random mode it also seeds the generator
 * from the saved level and creates pools of walls, fronts, section layouts and obstacles. Each
 * FixedUpdate compares the gun's height with wallsMax and wallsMin to add walls (each with a
 * section and maybe a front) above it, recycle those far below, and clamp its speed. Each Update
 * moves the camera, reads touches and keeps the copies one screen width to either side. Pickups,
 * jumpers and the continue dialog call the public methods, and GameOver or NextLvl end the round,
 * after which a coroutine loads the start scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;


/// <summary>
/// Controls the whole round from one scene object; the static instance gives other scripts access
/// to public methods such as AddBullets, PickCoin, GameOver and NextLvl.
/// </summary>
public class GameController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake by the first controller to wake; a later one leaves it pointing at the first.
    /// </summary>
    public static GameController instance;
    private DataManager dm;
    private AudioController ac;

    private GlobalSplash gs;

    //podskazka
    [SerializeField]
    private TutorController tutorController;

    [Header("Settings")]
    [SerializeField]
    private Sections sections;
    [SerializeField]
    private Guns guns;
    [SerializeField]
    private Rooms rooms;
    [SerializeField]
    private LevelGenerator lg;
    [SerializeField]
    private ContinueController cc;
    [Space(10)]
    [Header("Game")]
    public GameState gState = GameState.Undefind;
    public GameType gType = GameType.Undefind;
    [SerializeField]
    private Transform cameraTR;
    [SerializeField]
    private float cameraShakeCoeff = 0.2f;
    [SerializeField]
    private bool makeWalls = true;
    /// <summary>
    /// Camera distance from the play plane, copied from sections in Start; the camera is placed at
    /// -cameraOffsetZ and frustumHeight is measured at this distance.
    /// </summary>
    private float cameraOffsetZ;
    private int fallGameOver;
    [Space(10)]
    [Header("Objects")]
    [SerializeField]
    private GameObject[] shells;
    /// <summary>
    /// globalGameTime at which each shell slot was last launched; MakeShell reuses a slot once a
    /// second has passed, matching its one-second tween.
    /// </summary>
    private float[] shellsTime;
    private int shellsCount;
    [SerializeField]
    private GameObject starFX;
    [SerializeField]
    private GameObject[] bulletsFX;
    /// <summary>
    /// Last-use time per bullet FX slot; MakeBulletFX reuses a slot after 0.3 seconds.
    /// </summary>
    private float[] bulletsFXTime;
    private int bulletsFXCount;

    [SerializeField]
    private GameObject[] coinsFX;
    /// <summary>
    /// Last-use time per coin FX slot, with the same 0.3 second reuse window as the bullet FX.
    /// </summary>
    private float[] coinsFXTime;
    private int coinsFXCount;

    [SerializeField]
    private GameObject confettiFX;
    [Space(10)]
    [Header("Debug")]
    [SerializeField]
    private Guns.GunType gunType;
    [SerializeField]
    private bool showVectors = false;
    [SerializeField]
    private bool unlimitBullets = false;
    [SerializeField]
    private ScreenShotScript screenShot;
    [SerializeField]
    private Transform proj;
    [SerializeField]
    private Material projMat;
    [SerializeField]
    private GameObject gilza;
    [SerializeField]
    private SpriteRenderer sprTest;
    [SerializeField]
    private GameBulletsScript gunBullets;
    /// <summary>
    /// Fronts placed so far in the order they were added, so index 0 is the lowest and the only one
    /// RemoveOneFront checks.
    /// </summary>
    private List<Transform> frontsInUse = new List<Transform>();
    /// <summary>
    /// Inactive front instances waiting to be placed; AddOneFront picks one at random.
    /// </summary>
    private List<Transform> frontsInWait = new List<Transform>();
    /// <summary>
    /// Active walls from bottom to top; AddOneWall appends at the top and RemoveOneWall takes index
    /// 0.
    /// </summary>
    private List<Transform> wallsInUse = new List<Transform>();
    private List<Transform> wallsInWait = new List<Transform>();
    /// <summary>
    /// One waiting list per section type, indexed by the type id minus one; a Section moves to
    /// sectionsInUse when placed and back here when recycled.
    /// </summary>
    private List<List<Section>> sectionsInWait = new List<List<Section>>();
    /// <summary>
    /// Placed sections, oldest and lowest first, released from the front by RemoveOneSection.
    /// </summary>
    private List<Section> sectionsInUse = new List<Section>();
    /// <summary>
    /// Obstacle and pickup pools are filled in MakeWalls; each Place method takes the first entry
    /// whose busy flag is clear.
    /// </summary>
    private List<Coin> coinsObj = new List<Coin>();
    private List<Bullet> bulletsObj = new List<Bullet>();
    private List<Star> starsObj = new List<Star>();

    private List<Mover> movers2Obj = new List<Mover>();
    private List<Mover> movers3Obj = new List<Mover>();
    private List<Mover> movers4Obj = new List<Mover>();

    private List<Rotator> rotators2Obj = new List<Rotator>();
    private List<Rotator> rotators3Obj = new List<Rotator>();
    private List<Rotator> rotators4Obj = new List<Rotator>();

    private List<Rotator> rotatorsTwo2Obj = new List<Rotator>();
    private List<Rotator> rotatorsTwo3Obj = new List<Rotator>();
    private List<Rotator> rotatorsTwo4Obj = new List<Rotator>();

    private List<Jumper> jumpersObj = new List<Jumper>();
    private List<Flipper> flipersObj = new List<Flipper>();
    private List<Balk> balksObj = new List<Balk>();

    /// <summary>
    /// Scaled time summed in Update; fire rate, FX slot reuse and the jump debounce are all
    /// measured against it.
    /// </summary>
    private float globalGameTime = 0;

    private Gun mGun;
    private UIGameController gUI;
    /// <summary>
    /// Half the visible width at the play plane, set in Start; the gun wraps at plus or minus this
    /// value and its copies sit twice this far to either side.
    /// </summary>
    public float maxOffsetX = 2f;
    /// <summary>
    /// Current ammo; set to bulletsMax at start and on revive, and raised by AddBullets.
    /// </summary>
    private int bullets;
    private int coins;
    private int stars;

    private Transform cameraMainTR;
    /// <summary>
    /// Visible world height at distance cameraOffsetZ; half of it below the camera's y is the edge
    /// that ends the round.
    /// </summary>
    private float frustumHeight;

    /// <summary>
    /// Y at which the next wall is placed; AddOneWall raises it by wallScale*3.
    /// </summary>
    private float wallsMax;
    /// <summary>
    /// Y of the lowest wall still in use; RemoveOneWall raises it by the same wallScale*3 step.
    /// </summary>
    private float wallsMin;
    /// <summary>
    /// Distance below wallsMax at which CheckGun adds a wall; minHeight is the distance above
    /// wallsMin at which it removes one.
    /// </summary>
    private int maxHeight;
    private int minHeight;
    /// <summary>
    /// Counts added walls from -4; AddOneSection does nothing while it is negative, so the first
    /// four walls get no section.
    /// </summary>
    private int curWallIndex;
    [Range(0, 1)]
    [SerializeField]
    private float timeD = 1;
    private float appliedTimeScale = 1;
    /// <summary>
    /// Top y of the latest placed section; a new section type is chosen only while wallsMax is
    /// above it, so sections do not overlap.
    /// </summary>
    private float sectionsMax;
    /// <summary>
    /// Floors between bullet rows, taken from the current settings band; curBulletIndex counts
    /// floors since the last row.
    /// </summary>
    private int bulletIndex;//bullet row
    private int curBulletIndex;

    private int maxFloors;
    /// <summary>
    /// Floors generated so far; when it reaches maxFloors, AddOneSection stops generating and moves
    /// the exit above the last section.
    /// </summary>
    private int curFloor;
    private int curLevel;
    /// <summary>
    /// Index into sections.sectionSettings of the band that contains curLevel.
    /// </summary>
    private int curLevelIndex;
    [SerializeField]
    private int[] starSections = new int[3];
    /// <summary>
    /// One random roll per floor, compared with the band's percent thresholds to pick that floor's
    /// section type.
    /// </summary>
    private int[] sectionPercents = new int[0];

    private int addToY;

    private Transform mGunTR;
    private Gun mGunCopyL;
    private Gun mGunCopyR;
    private Transform mGunCopyLTR;
    private Transform mGunCopyRTR;

    /// <summary>
    /// Camera target; CorrectCamera uses only its y and the z set in Start.
    /// </summary>
    private Vector3 newCameraPos = Vector3.zero;
    private Vector3 shootVec = Vector3.zero;
    private float shootCoeff = 1;
    /// <summary>
    /// globalGameTime of the last shot; starting far in the past lets the first touch fire at once.
    /// </summary>
    private float touchTime = -100;
    /// <summary>
    /// Time of the last handled jumper hit, used to ignore repeat hits within 0.1 seconds.
    /// </summary>
    private float jumpTouchTime;
    private Vector3 gunVelocity = Vector3.zero;
    private Vector3 copyGunCopyRPos = Vector3.zero;
    private Vector3 copyGunCopyLPos = Vector3.zero;

    /// <summary>
    /// Three local-space control points of the ejected shell's curved flight, rebuilt on each shot.
    /// </summary>
    private Vector3[] shellPath = new Vector3[3];
    private Vector3 shellRot = Vector3.zero;

    private float shootPosY;
    /// <summary>
    /// Y the camera follows; maxCameraPosY is the highest gun y reached while the camera was
    /// climbing with it.
    /// </summary>
    private float cameraPosY;
    private float maxCameraPosY;
    private bool vibroMuted;

    [SerializeField]
    private GameObject stonePrefab;
    [SerializeField]
    private GiraNotif giraNotif;
    /// <summary>
    /// Keeps StoneThrowerCoroutine looping; cleared on focus loss and game over so the loop ends
    /// after its current wait.
    /// </summary>
    private bool stoneActive;
    /// <summary>
    /// Handle of the running stone loop, so a new first tap can stop the old one before starting
    /// another.
    /// </summary>
    private Coroutine stoneCoroutine;
    private Jumper tempJumper;

    /// <summary>
    /// False until the first shot after start, a focus loss or game over; that first shot removes
    /// the hint and starts the stone loop.
    /// </summary>
    private bool firstTap;


    private void Awake()
    {
        // The first controller to wake becomes the instance; a later one does not replace it and
        // is not destroyed.
        if (instance == null)
        {
            instance = this;
        }
        // Caps the frame rate at 60 and closes the splash right away; Start opens it again once
        // the scene is built.
        Application.targetFrameRate = 60;
        gs = GlobalSplash.instance;
        gs.JustClose();
        PlayerPrefs.SetString("GAMETYPE", "AD");
        PlayerPrefs.SetString("PHONE", "OPPO");
    }

    /// <summary>
    /// Order matters: CreateGun must run before mGun's ammo and transform are read, Vars picks the
    /// arena, and gType must be Random before MakeWalls so the level rolls and section pools are
    /// built.
    /// </summary>
    private void Start()
    {

        dm = DataManager.instance;
        if (!dm.showTutor)
        {
            dm.ShowBanner();
        }
        cameraMainTR = Camera.main.transform;
        gUI = UIGameController.instance;
        ac = AudioController.instance;
        gs.OpenSplash();
        

        CreateGun();

        ac.MusicToGame();
        vibroMuted = dm.vibroMute;

        cameraOffsetZ = sections.cameraOffsetZ;
        // Height of the view at distance d is 2*d*tan(fov/2); with d = 10 and a 60 degree field of
        // view this gives about 11.55 units.
        frustumHeight = 2.0f * cameraOffsetZ * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        // Half the width is height times aspect over two; with 11.55 and aspect 0.5625, maxOffsetX
        // is about 3.25.
        maxOffsetX = frustumHeight * Camera.main.aspect / 2;

        bullets = mGun.bulletsMax;
        mGunTR = mGun.transform;

        gUI.UpdateCoinsLabel(dm.curCoins);

        newCameraPos.z = -cameraOffsetZ;
        Vars();
        gType = GameType.Random;
        if (makeWalls)
        {
            MakeWalls();
        }

        if (showVectors)
        {
            ShowGunVectors();
        }

        gState = GameState.Playing;
        // In the tutorial the tutor controller gets the gun's rigidbody, and the Tutorial state
        // makes CheckTouches ignore touches so shots go through TutorShoot instead.
        if (dm.showTutor)
        {
            tutorController.rb = mGun.rb;
            tutorController.enabled = true;
            gState = GameState.Tutorial;
        }
        
    }

    /// <summary>
    /// When focus is lost mid-round, the gun is frozen, the hand hint is shown and the stone loop
    /// is told to stop; clearing firstTap makes the next shot restart it.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if((!hasFocus) && (gState != GameState.GameOver))
        {
            mGun.rb.isKinematic = true;
            gUI.AppearHandTutor();
            stoneActive = false;
            if (gState == GameState.Tutorial)
            {
                tutorController.OpenJustTap();
            }
            else
            {
                firstTap = false;
            }
        }
    }

    /// <summary>
    /// Switches back to Playing only from Tutorial, so calls from GameOver and NextLvl leave the
    /// GameOver state in place.
    /// </summary>
    public void EndTutor()
    {
        tutorController.CloseTutor();
        tutorController.enabled = false;
        if (gState == GameState.Tutorial)
        {
            gState = GameState.Playing;
        }
    }

    /// <summary>
    /// The continue dialog raises static events; unsubscribing in OnDisable keeps them from holding
    /// this controller after the scene unloads.
    /// </summary>
    private void OnEnable()
    {
        ContinueController.ContinueClosed += CloseGameToStart;
        ContinueController.ContinueRevive += Revive;
    }

    private void OnDisable()
    {
        ac.StoreMusicTime();
        ContinueController.ContinueClosed -= CloseGameToStart;
        ContinueController.ContinueRevive -= Revive;
    }

    /// <summary>
    /// Called when the continue dialog closes without a revive; logs whether ammo ran out, records
    /// a loss and returns to the start scene.
    /// </summary>
    private void CloseGameToStart()
    {
        dm.LogEventWithParams(LogKeys.GameOver, bullets <= 0 ? "NoPATRONS" : "PATRONS");
        dm.gameWin = false;
        ac.PlayLvlDefeat();
        StartCoroutine(ToStart());
    }

    /// <summary>
    /// Clears the last-use times of every pooled FX slot, records the loss setting and chooses the
    /// arena before the level is built.
    /// </summary>
    private void Vars()
    {
        shellsCount = shells.Length;
        shellsTime = new float[shellsCount];
        for (int i = 0; i < shellsCount; i++)
        {
            shellsTime[i] = 0;
        }

        bulletsFXCount = bulletsFX.Length;
        bulletsFXTime = new float[bulletsFXCount];
        for (int i = 0; i < bulletsFXCount; i++)
        {
            bulletsFXTime[i] = 0;
        }

        coinsFXCount = coinsFX.Length;
        coinsFXTime = new float[coinsFXCount];
        for (int i = 0; i < coinsFXCount; i++)
        {
            coinsFXTime[i] = 0;
        }

        fallGameOver = sections.fallGameOver;
        dm.gameWin = false;
        ChooseArenaSetup();

    }

    /// <summary>
    /// Example: previous arena 2 with curArenaTheSame set and a roll of 2 gives 4; since 4 differs
    /// from 2 the flag clears. With the flag clear, a roll matching the previous arena is kept and
    /// sets the flag, so an arena repeats at most once in a row.
    /// </summary>
    private void ChooseArenaSetup()
    {
        // Random.Range with int arguments excludes the upper bound, so tempResult is
        // a 1-based arena index, 1..sceneSetups.
        int tempResult = UnityEngine.Random.Range(1, rooms.sceneSetups + 1);
        // If the same arena repeats twice in a row, the pick is remapped through a fixed table to
        // avoid a third repeat.
        if((dm.curArenaTheSame) && (dm.curArenaIndex == tempResult))
        {
            if(dm.curArenaIndex == 1)
            {
                tempResult = 3;
            }else if (dm.curArenaIndex == 2)
            {
                tempResult = 4;
            }else if (dm.curArenaIndex == 3)
            {
                tempResult = 2;
            }
            else if (dm.curArenaIndex == 4)
            {
                tempResult = 1;
            }
            else if (dm.curArenaIndex == 5)
            {
                tempResult = 3;
            }

        }
        // Compares the final pick with the previous arena before curArenaIndex is overwritten.
        if(dm.curArenaIndex == tempResult)
        {
            dm.curArenaTheSame = true;
        }else
        {
            dm.curArenaTheSame = false;
        }

        // On the first run curArenaIndex is still 0, so the roll is dropped and arena 1 is used.
        if(dm.curArenaIndex == 0)
        {
            dm.curArenaIndex = 1;
        }else
        {
            dm.curArenaIndex = tempResult;
        }
        // Applies the color preset matching the chosen arena index from 1 to 5.
        if(dm.curArenaIndex == 1)
        {
            rooms.ColorPreset1();
        }else if (dm.curArenaIndex == 2)
        {
            rooms.ColorPreset2();
        }else if (dm.curArenaIndex == 3)
        {
            rooms.ColorPreset3();
        }
        else if (dm.curArenaIndex == 4)
        {
            rooms.ColorPreset4();
        }
        else if (dm.curArenaIndex == 5)
        {
            rooms.ColorPreset5();
        }
    }

    /// <summary>
    /// Builds the player gun from the entry of guns.guns for the chosen type and skin, then creates
    /// the left and right copies used for wrap-around.
    /// </summary>
    private void CreateGun()
    {
        if (gunType == Guns.GunType.Undefined)
        {
            // The enum value is the saved gun index plus one, so after the minus one below it
            // indexes guns.guns directly.
            gunType = (Guns.GunType)(dm.curGun + 1);
        }
        //gun

        int tempCurSkin = dm.curSkin;
        // The tutorial always uses the first gun type with skin 0, whatever is saved.
        if (dm.showTutor)
        {
            gunType = Guns.GunType.g1;
            tempCurSkin = 0;
        }
        int tempTypeIndex = (int)gunType - 1;
        
        // The instance gets its ammo, force, shot shaping, fire interval, vibration and material
        // from the configuration entry before it is moved to its start point and rotated to -90 on
        // z.
        mGun = Instantiate(guns.guns[tempTypeIndex].gun);
        mGun.bulletsMax = guns.guns[tempTypeIndex].bullets;
        mGun.shootForce = guns.guns[tempTypeIndex].shootForce;
        mGun.shotProps = guns.guns[tempTypeIndex].shotVector;
        mGun.shootSpeed = guns.guns[tempTypeIndex].shootSpeed;
        mGun.taptic = guns.guns[tempTypeIndex].taptic;
        mGun.material = guns.guns[tempTypeIndex].gunMat;
        mGun.material.mainTexture = guns.guns[tempTypeIndex].skins[tempCurSkin].skin;
        mGun.transform.position = new Vector3(0, 2, 0);
        mGun.transform.eulerAngles = new Vector3(0, 0, -90);

        //copies
        mGunCopyL = Instantiate(mGun);
        // Copies are instantiated from the fully set-up gun so they share its look; MakeAsCopy is
        // applied to each, and UpdCopies moves them every frame.
        mGunCopyL.MakeAsCopy();
        mGunCopyLTR = mGunCopyL.transform;
        mGunCopyR = Instantiate(mGun);
        mGunCopyR.MakeAsCopy();
        mGunCopyRTR = mGunCopyR.transform;
        // The projection material receives this gun type's shadow texture.
        projMat.SetTexture("_ShadowTex", guns.guns[tempTypeIndex].shadow);
    }

    /// <summary>
    /// Sets the wall streaming limits, fills the wall and front pools and, in Random mode, rolls
    /// the level and creates the section and obstacle pools before adding five walls.
    /// </summary>
    private void MakeWalls()
    {
        maxHeight = sections.maxHeight;
        minHeight = sections.minHeight;
        // Trace: the five AddOneWall calls at the end see curWallIndex -4, -3, -2, -1 and 0, so
        // only the fifth wall receives the first section.
        curWallIndex = -4;
        //add walls
        wallsMax -= sections.wallScale * 3 * 2;
        // Both limits start two wall steps (wallScale*3 each) below their initial value, so the
        // first walls are placed below the gun's start.
        wallsMin -= sections.wallScale * 3 * 2;
        // Five inactive instances of every wall prefab, turned to face the camera, wait in
        // wallsInWait; fronts get the same treatment below.
        for (int j = 0; j < sections.walls.Length; j++)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject oneWall = Instantiate(sections.walls[j], transform);
                oneWall.transform.position = Vector3.zero;
                oneWall.transform.eulerAngles = new Vector3(0, 180, 0);
                oneWall.SetActive(false);
                wallsInWait.Add(oneWall.transform);
            }
        }
        //fronts
        for (int j = 0; j < sections.fronts.prefabs.Length; j++)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject oneWall = Instantiate(sections.fronts.prefabs[j], transform);
                oneWall.transform.position = Vector3.zero;
                oneWall.transform.eulerAngles = new Vector3(0, 180, 0);
                oneWall.SetActive(false);
                frontsInWait.Add(oneWall.transform);
            }
        }


        // Level content is only generated in Random mode; in Maps mode AddOneWall just toggles
        // objects already placed by the level generator.
        if (gType == GameType.Random)
        {
            //set seed by cur lvl
            UnityEngine.Random.InitState(dm.curLevel + 1);

            //corret level index
            curLevel = dm.curLevel + 1;
            // The generator is seeded with the level number, so the rolls below are tied to the
            // level. Past the last configured band the level is replaced by one of a fixed set of
            // level numbers.
            if (curLevel > sections.sectionSettings[sections.sectionSettings.Length - 1].to)
            {
                int[] tempEndLevels = { 21, 41, 61, 81, 81 };
                curLevel = tempEndLevels[(int)(UnityEngine.Random.value * 4)];//last random
            }

            //test level
            for (int i = 0; i < sections.sectionSettings.Length; i++)
            {
                // A band matches when curLevel is within from..to; the last band also accepts
                // anything above its to.
                if ((curLevel >= sections.sectionSettings[i].from)
                    && ((curLevel <= sections.sectionSettings[i].to) || ((curLevel > sections.sectionSettings[i].to) && (i >= sections.sectionSettings.Length - 1))))
                {
                    maxFloors = sections.sectionSettings[i].levelHeight;
                    // The exit sits maxFloors + 1 wall steps above the origin while curFloor is
                    // still 0; for example 10 floors and wallScale 2 give 11 * 6 = 66.
                    lg.CreateExit((maxFloors + 1 + -curFloor) * (sections.wallScale * 3));
                    Debug.Log(maxFloors + " - " + i + " - " + curLevel);//maxFloor
                    curLevelIndex = i;
                    break;
                }
            }
            //level hardness
            sectionPercents = new int[maxFloors];
            string tempDebug = "section - ";
            for (int i = 0; i < maxFloors; i++)
            {
                sectionPercents[i] = (int)(UnityEngine.Random.value * 100);
                tempDebug += sectionPercents[i] + ",";
            }
            Debug.Log(tempDebug);
            lg.CreateStars();
            // Star floors split the level in thirds after trimming about 10 percent: for maxFloors
            // 20, diff = 2 and (23 - 4) / 3 = 6, giving floors 6, 12 and 18.
            int diff = (int)((maxFloors + 3) * 0.1f);
            int tempDefineFloor = (maxFloors + 3 - diff * 2) / 3;
            starSections[0] = tempDefineFloor;
            starSections[1] = tempDefineFloor * 2;
            starSections[2] = tempDefineFloor * 3;

            // One Section is built per layout of each type, so each layout can be on screen at
            // most once at a time.
            for (int i = 0; i < sections.AllSections.Length; i++)
            {
                sectionsInWait.Add(new List<Section>());
                for (int j = 0; j < sections.AllSections[i].sectionsType.Length; j++)
                {
                    for (int a = 0; a < 1; a++)
                    {
                        sectionsInWait[i].Add(new Section(sections.AllSections[i].sectionsType[j]));
                    }
                }
            }


            // Pool sizes cap how many of each object can be active at once; a Place method finds
            // no free entry when its pool is exhausted and places nothing.
            for (int i = 0; i < 10 * 8; i++)
            {
                coinsObj.Add((Coin)CreateNewObject(lg.maps.coin));
            }

            for (int i = 0; i < 10; i++)
            {
                bulletsObj.Add((Bullet)CreateNewObject(lg.maps.bullet));
            }

            for (int i = 0; i < 5; i++)
            {
                movers2Obj.Add((Mover)CreateNewObject(lg.maps.mover_2));
            }

            for (int i = 0; i < 5; i++)
            {
                movers3Obj.Add((Mover)CreateNewObject(lg.maps.mover_3));
            }

            for (int i = 0; i < 5; i++)
            {
                movers4Obj.Add((Mover)CreateNewObject(lg.maps.mover_4));
            }

            for (int i = 0; i < 3; i++)
            {
                rotators2Obj.Add((Rotator)CreateNewObject(lg.maps.rotator_2));
            }

            for (int i = 0; i < 3; i++)
            {
                rotators3Obj.Add((Rotator)CreateNewObject(lg.maps.rotator_3));
            }

            for (int i = 0; i < 3; i++)
            {
                rotators4Obj.Add((Rotator)CreateNewObject(lg.maps.rotator_4));
            }

            for (int i = 0; i < 3; i++)
            {
                rotatorsTwo2Obj.Add((Rotator)CreateNewObject(lg.maps.rotator2_2));
            }
            for (int i = 0; i < 3; i++)
            {
                rotatorsTwo3Obj.Add((Rotator)CreateNewObject(lg.maps.rotator2_3));
            }
            for (int i = 0; i < 3; i++)
            {
                rotatorsTwo4Obj.Add((Rotator)CreateNewObject(lg.maps.rotator2_4));
            }

            for (int i = 0; i < 20; i++)
            {
                jumpersObj.Add((Jumper)CreateNewObject(lg.maps.jumper));
            }

            for (int i = 0; i < 8; i++)
            {
                flipersObj.Add((Flipper)CreateNewObject(lg.maps.fliper));
            }

            for (int i = 0; i < 10; i++)
            {
                balksObj.Add((Balk)CreateNewObject(lg.maps.balk));
            }

            // Logs an error when a band's section and percent arrays differ in length or refer to
            // a section type above AllSections.Length, since AddOneSection indexes with both.
            for (int i = 0; i < sections.sectionSettings.Length; i++)
            {
                if (sections.sectionSettings[i].sectionsArray.Length != sections.sectionSettings[i].percentsArray.Length)
                {
                    Debug.LogError("*** Section count trouble ***");
                }
                for (int j = 0; j < sections.sectionSettings[i].sectionsArray.Length; j++)
                {
                    if (sections.sectionSettings[i].sectionsArray[j] > sections.AllSections.Length)
                    {
                        Debug.LogError("*** Section count trouble ***");
                    }
                }
            }
        }

        for (int i = 0; i < 5; i++)
        {
            AddOneWall();
        }
    }

    /// <summary>
    /// Creates a pooled instance under this controller, at the origin, turned 180 degrees on y and
    /// inactive until a Place method uses it.
    /// </summary>
    private ObjectController CreateNewObject(ObjectController obj)
    {
        ObjectController newObject = Instantiate(obj, transform);
        newObject.transform.position = Vector3.zero;
        newObject.transform.eulerAngles = new Vector3(0, 180, 0);
        newObject.gameObject.SetActive(false);
        return newObject;
    }

    /// <summary>
    /// Takes a random waiting wall, mirrors it at random by flipping the sign of its x scale, and
    /// places it at wallsMax.
    /// </summary>
    private void AddOneWall()
    {
        int tempIndex = UnityEngine.Random.Range(0, wallsInWait.Count);
        wallsInWait[tempIndex].localScale = new Vector3((UnityEngine.Random.Range(0, 2) != 1 ? -sections.wallScale : sections.wallScale), sections.wallScale, sections.wallScale);
        wallsInWait[tempIndex].position = new Vector3(0, wallsMax, sections.wallOffsetZ);
        wallsInWait[tempIndex].gameObject.SetActive(true);
        wallsInUse.Add(wallsInWait[tempIndex]);
        wallsInWait.RemoveAt(tempIndex);


        if (gType == GameType.Random)
        {
            AddOneSection();
        }
        else
        {
            // In Maps mode every level object between wallsMin and wallsMax is enabled and every
            // other one disabled.
            for (int i = 0; i < lg.levelObjects.Count; i++)
            {
                if ((wallsMin <= lg.levelObjects[i].position.y) && (lg.levelObjects[i].position.y <= wallsMax))
                {
                    lg.levelObjects[i].gameObject.SetActive(true);
                }
                else
                {
                    lg.levelObjects[i].gameObject.SetActive(false);
                }
            }
        }

        AddOneFront();


        // Raising wallsMax last means the section and front added above were positioned relative
        // to this wall's base.
        wallsMax += sections.wallScale * 3;
        curWallIndex++;
    }

    /// <summary>
    /// Returns the lowest wall to the pool, then releases a section and a front if they lie wholly
    /// below the new lowest wall.
    /// </summary>
    private void RemoveOneWall()
    {
        wallsInUse[0].gameObject.SetActive(false);
        wallsInUse[0].position = Vector3.zero;
        wallsInWait.Add(wallsInUse[0]);
        wallsInUse.RemoveAt(0);

        if (gType == GameType.Random)
        {
            RemoveOneSection();
        }

        RemoveOneFront();

        wallsMin = wallsMin + sections.wallScale * 3;
    }

    /// <summary>
    /// Generates content for the floor of the newest wall; it must run before wallsMax is raised
    /// because every placed object is offset by wallsMax.
    /// </summary>
    private void AddOneSection()
    {
        // Once all floors exist, each later wall just moves the exit and the confetti two units
        // above the top of the last section.
        if (curFloor >= maxFloors)
        {
            lg.CorrectExit(sectionsMax + addToY + 2);
            confettiFX.transform.position = new Vector3(0, sectionsMax + addToY + 2, 0);
            return;
        }
        int tempSectionIndex = 0;
        bool wasChosen = false;
        if (curWallIndex < 0)
        {
            return;
        }
        // The first threshold at or above the floor's roll picks the section type, so rising
        // thresholds act as cumulative ranges: with {40, 80, 100} and types {1, 2, 3}, a roll of
        // 55 picks type 2.
        for (int i = 0; i < sections.sectionSettings[curLevelIndex].percentsArray.Length; i++)
        {
            if ((sectionPercents[curFloor] <= sections.sectionSettings[curLevelIndex].percentsArray[i]) && (wallsMax > sectionsMax))
            {
                tempSectionIndex = sections.sectionSettings[curLevelIndex].sectionsArray[i];
                wasChosen = true;
                break;
            }
        }

        // The floor and bullet counters advance even when no section is placed, so star and bullet
        // floors keep counting.
        curBulletIndex++;
        curFloor++;

        // A type whose waiting list is empty is treated as if nothing was chosen; the floor is
        // left empty apart from a possible star.
        if (wasChosen && (sectionsInWait[tempSectionIndex - 1].Count > 0))
        {
            bulletIndex = sections.sectionSettings[curLevelIndex].bulletRow;
            // Random.value scaled by the list's count gives the index of a random waiting layout
            // of this type.
            int tempRandomSectionIndex = (int)((UnityEngine.Random.value * (sectionsInWait[tempSectionIndex - 1].Count / 10f)) * 10);
            // posY records the section's top, which RemoveOneSection later compares with wallsMin.
            sectionsMax = wallsMax + sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionHeight;
            sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].posY = (int)sectionsMax;

            // If this floor is a star floor, the matching star is moved to the layout's star
            // position above wallsMax.
            for (int i = 0; i < 3; i++)
            {
                if (starSections[i] == curFloor)
                {
                    lg.CorrectStar(sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].starPos.x, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].starPos.y + addToY + wallsMax, i);
                    break;
                }
            }

            // Each layout entry holds the object type at index 1, position at 2 and rotation at 3;
            // movers and rotators also read speed values from indexes 4 to 6.
            for (int i = 0; i < sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects.Count; i++)
            {
                int tempType = (int)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][1];
                Vector3 tempPos = (Vector3)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][2];
                tempPos.y += addToY;
                Vector3 tempRot = (Vector3)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][3];
                if (tempType == MapLayers.Coin)
                {
                    PlaceCoinInSection(tempPos, tempRot, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.Balk)
                {
                    PlaceBalkInSection(tempPos, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.Jumper)
                {
                    PlaceJumperInSection(tempPos, tempRot, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.Fliper)
                {
                    PlaceFliperInSection(tempPos, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.Mover2)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    float tempSpeedPause = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][6];
                    float tempRange = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][5];

                    PlaceMoverInSection(movers2Obj, tempPos, tempRot, tempSpeed, tempSpeedPause, tempRange, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.Mover3)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    float tempSpeedPause = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][6];
                    float tempRange = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][5];

                    PlaceMoverInSection(movers3Obj, tempPos, tempRot, tempSpeed, tempSpeedPause, tempRange, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);

                }
                else if (tempType == (int)ObjectType.Mover4)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    float tempSpeedPause = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][6];
                    float tempRange = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][5];

                    PlaceMoverInSection(movers4Obj, tempPos, tempRot, tempSpeed, tempSpeedPause, tempRange, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);

                }
                else if (tempType == (int)ObjectType.Rotator2)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    PlaceRotatorInSection(rotators2Obj, tempPos, tempSpeed, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.Rotator3)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    PlaceRotatorInSection(rotators3Obj, tempPos, tempSpeed, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.Rotator4)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    PlaceRotatorInSection(rotators4Obj, tempPos, tempSpeed, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.RotatorTwo2)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    PlaceRotatorInSection(rotatorsTwo2Obj, tempPos, tempSpeed, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.RotatorTwo3)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    PlaceRotatorInSection(rotatorsTwo3Obj, tempPos, tempSpeed, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }
                else if (tempType == (int)ObjectType.RotatorTwo4)
                {
                    float tempSpeed = (float)sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].sectionObjects[i][4];
                    PlaceRotatorInSection(rotatorsTwo4Obj, tempPos, tempSpeed, sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
                }

            }

            // Bullet pickups appear every bulletIndex floors; with a bullet row of 3 they are
            // placed on floors 3, 6 and 9 when a section is placed there.
            if (curBulletIndex >= bulletIndex)
            {
                curBulletIndex = 0;
                // Each bullet position takes the first free pickup, positioned at the layout
                // offset above wallsMax and tracked in the section's active objects.
                for (int i = 0; i < sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].bulletPos.Count; i++)
                {
                    for (int j = 0; j < bulletsObj.Count; j++)
                    {
                        if (!bulletsObj[j].busy)
                        {
                            sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].curBulletPos.x = sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].bulletPos[i].x;
                            sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].curBulletPos.y = wallsMax + sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].bulletPos[i].y;
                            bulletsObj[j].objTR.position = sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].curBulletPos;
                            bulletsObj[j].gameObject.SetActive(true);
                            bulletsObj[j].busy = true;
                            sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex].activeObjects.Add(bulletsObj[j]);
                            break;
                        }
                    }
                }
            }

            // The layout leaves the waiting list so it cannot be placed twice while in use.
            sectionsInUse.Add(sectionsInWait[tempSectionIndex - 1][tempRandomSectionIndex]);
            sectionsInWait[tempSectionIndex - 1].RemoveAt(tempRandomSectionIndex);
        }
        else
        {
            // With no section placed, a star due on this floor is put at x 0, two units above the
            // wall's base.
            for (int i = 0; i < 3; i++)
            {
                if (starSections[i] == curFloor)
                {
                    lg.CorrectStar(0f, 2 + wallsMax, i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Releases at most one section per removed wall, and only when wallsMin has reached its top.
    /// </summary>
    private void RemoveOneSection()
    {
        if (sectionsInUse.Count <= 0)
        {
            return;
        }
        // Sections are released oldest first, so a tall section blocks release of later ones until
        // the walls pass it.
        if (wallsMin < sectionsInUse[0].posY)
        {
            return;
        }
        sectionsInUse[0].DisactivateSection();
        sectionsInWait[sectionsInUse[0].sectionIndex - 1].Add(sectionsInUse[0]);
        sectionsInUse.RemoveAt(0);
    }

    /// <summary>
    /// Takes the first free mover from the given pool, places it above wallsMax, starts its motion
    /// and registers it with the section; the last Setup argument is 1 for positive speed and -1
    /// otherwise.
    /// </summary>
    private void PlaceMoverInSection(List<Mover> array, Vector3 pos, Vector3 rot, float speed, float range, float sleep, Section curSection)
    {
        pos.y += wallsMax;
        for (int i = 0; i < array.Count; i++)
        {
            if (!array[i].busy)
            {
                array[i].objTR.position = pos;
                array[i].objTR.eulerAngles = rot;
                array[i].busy = true;
                array[i].gameObject.SetActive(true);
                array[i].Setup(speed, sleep, range, ((speed > 0) ? 1 : -1));
                curSection.activeObjects.Add(array[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Takes the first free rotator from the given pool, places it above wallsMax with its speed
    /// and registers it with the section.
    /// </summary>
    private void PlaceRotatorInSection(List<Rotator> array, Vector3 pos, float speed, Section curSection)
    {
        pos.y += wallsMax;
        for (int i = 0; i < array.Count; i++)
        {
            if (!array[i].busy)
            {
                array[i].objTR.position = pos;
                array[i].speed = speed;
                array[i].busy = true;
                array[i].gameObject.SetActive(true);
                curSection.activeObjects.Add(array[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Takes the first free coin, places it above wallsMax, applies only the y rotation and
    /// registers it with the section.
    /// </summary>
    private void PlaceCoinInSection(Vector3 pos, Vector3 rot, Section curSection)
    {
        pos.y += wallsMax;
        for (int i = 0; i < coinsObj.Count; i++)
        {
            if (!coinsObj[i].busy)
            {
                coinsObj[i].objTR.position = pos;
                coinsObj[i].SetRot(rot.y);
                coinsObj[i].gameObject.SetActive(true);
                coinsObj[i].busy = true;
                curSection.activeObjects.Add(coinsObj[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Takes the first free jumper, places and rotates it above wallsMax, activates it and
    /// registers it with the section.
    /// </summary>
    private void PlaceJumperInSection(Vector3 pos, Vector3 rot, Section curSection)
    {
        pos.y += wallsMax;
        for (int i = 0; i < jumpersObj.Count; i++)
        {
            if (!jumpersObj[i].busy)
            {
                jumpersObj[i].objTR.position = pos;
                jumpersObj[i].objTR.eulerAngles = rot;
                jumpersObj[i].gameObject.SetActive(true);
                jumpersObj[i].busy = true;
                jumpersObj[i].Activate();
                curSection.activeObjects.Add(jumpersObj[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Takes the first free balk, places it above wallsMax and registers it with the section.
    /// </summary>
    private void PlaceBalkInSection(Vector3 pos, Section curSection)
    {
        pos.y += wallsMax;
        for (int i = 0; i < balksObj.Count; i++)
        {
            if (!balksObj[i].busy)
            {
                balksObj[i].objTR.position = pos;
                balksObj[i].gameObject.SetActive(true);
                balksObj[i].busy = true;

                curSection.activeObjects.Add(balksObj[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Takes the first free flipper, places it above wallsMax, resets it and registers it with the
    /// section.
    /// </summary>
    private void PlaceFliperInSection(Vector3 pos, Section curSection)
    {
        pos.y += wallsMax;
        for (int i = 0; i < flipersObj.Count; i++)
        {
            if (!flipersObj[i].busy)
            {
                flipersObj[i].objTR.position = pos;
                flipersObj[i].gameObject.SetActive(true);
                flipersObj[i].busy = true;
                flipersObj[i].ResetObj();

                curSection.activeObjects.Add(flipersObj[i]);
                break;
            }
        }
    }

    /// <summary>
    /// The 1..100 roll against sections.fronts.percent makes it a percentage chance. Fronts are
    /// only added above y 0 and before the last floor, at a random y offset from -2 to 1 and a tilt
    /// of -20 to 19 degrees per axis, in front of the walls at z -5.
    /// </summary>
    private void AddOneFront()
    {
        int tempChance = UnityEngine.Random.Range(1, 101);
        if ((tempChance <= sections.fronts.percent) && (frontsInWait.Count > 0) && (wallsMax > 0) && (curFloor < maxFloors))
        {
            int tempIndex = UnityEngine.Random.Range(0, frontsInWait.Count);
            frontsInWait[tempIndex].position = new Vector3(0, wallsMax + UnityEngine.Random.Range(-2, 2), -5);
            frontsInWait[tempIndex].eulerAngles = new Vector3(UnityEngine.Random.Range(-20, 20), (UnityEngine.Random.Range(-20, 20)), UnityEngine.Random.Range(-20, 20));
            frontsInWait[tempIndex].gameObject.SetActive(true);
            frontsInUse.Add(frontsInWait[tempIndex]);
            frontsInWait.RemoveAt(tempIndex);
        }

    }

    /// <summary>
    /// Releases the lowest front only when it lies at or below wallsMin; it is checked once per
    /// removed wall.
    /// </summary>
    private void RemoveOneFront()
    {
        if(frontsInUse.Count <= 0)
        {
            return;
        }
        if(wallsMin < frontsInUse[0].position.y)
        {
            return;
        }
        frontsInUse[0].gameObject.SetActive(false);
        frontsInUse[0].position = Vector3.zero;
        frontsInWait.Add(frontsInUse[0]);
        frontsInUse.RemoveAt(0);

    }

    /// <summary>
    /// Gun checks run in FixedUpdate so the velocity clamp works in step with the physics updates.
    /// </summary>
    void FixedUpdate()
    {
        CheckGun();
    }

    /// <summary>
    /// Update keeps the ammo display above the gun, applies slider changes to time scale, advances
    /// the game clock, then moves the camera, handles touches and updates the copies.
    /// </summary>
    void Update()
    {
        UpdateBulletsUI();
        if (appliedTimeScale != timeD)
        {
            appliedTimeScale = timeD;
            Time.timeScale = appliedTimeScale;
        }
        globalGameTime += Time.deltaTime;
        CorrectCamera();
        CheckTouches();
        UpdCopies();
    }

    /// <summary>
    /// The camera follows the gun exactly while it climbs; while it falls the camera stays halfway
    /// between the gun and its highest point, e.g. peak 20 and gun 14 put the camera at 17.
    /// </summary>
    private void CorrectCamera()
    {
        if(gState == GameState.GameOver)
        {
            return;
        }
        if(cameraPosY < mGunTR.position.y)
        {
            cameraPosY = mGunTR.position.y;
            maxCameraPosY = cameraPosY;
        }else
        {
            cameraPosY = mGunTR.position.y;
            cameraPosY += (maxCameraPosY - cameraPosY)/2;
        }
        newCameraPos.y = cameraPosY;
        // A lerp factor of 1 puts the camera straight on the target each frame.
        cameraTR.position = Vector3.Lerp(cameraTR.position, newCameraPos, 1f);
    }

    private void CorrectCameraGameOver()
    {
        cameraTR.LookAt(mGunTR.position);
        newCameraPos.x = cameraTR.eulerAngles.x;
        newCameraPos.y = 0;
        newCameraPos.z = 0;
        cameraTR.eulerAngles = newCameraPos;
        
    }

    /// <summary>
    /// Pushes the camera away from the shot direction by cameraShakeCoeff and tweens it back to its
    /// resting local position in 0.1 seconds.
    /// </summary>
    private void ShakeCamera(Vector3 vec)
    {

        cameraMainTR.localPosition = -vec * cameraShakeCoeff;
        cameraMainTR.DOLocalMove(Vector3.zero, 0.1f);
    }

    /// <summary>
    /// Two-second shake of strength 1 with vibrato 10 used at game over.
    /// </summary>
    private void ShakeCameraGameOver()
    {
        cameraMainTR.DOShakePosition(2, 1 ,10);
    }

    /// <summary>
    /// The guard makes repeated calls harmless. Freezes and hides the gun, its copies and
    /// projection, stops the stones and shows the continue dialog for the coins gathered;
    /// CloserAppear(0) runs when Appear returns true.
    /// </summary>
    public void GameOver()
    {
        if (gState == GameState.GameOver)
        {
            return;
            
        }


        gState = GameState.GameOver;


        ShakeCameraGameOver();
        mGun.rb.isKinematic = true;
        mGun.rb.velocity = Vector3.zero;

        ac.PlayGameOver();

        mGunCopyR.gameObject.SetActive(false);
        mGunCopyL.gameObject.SetActive(false);
        proj.gameObject.SetActive(false);
        mGun.gameObject.SetActive(false);

        if (cc.Appear(coins))
        {
            gUI.CloserAppear(0);
        }
        stoneActive = false;
        firstTap = false;
        gunBullets.BulletsCountChanged(100);
        EndTutor();
    }

    /// <summary>
    /// Raised by the continue dialog; a coin revive deducts the remote ReviveCost value, then the
    /// gun is restored upright at the camera's height with full ammo.
    /// </summary>
    private void Revive(bool forCoins)
    {
        if (forCoins)
        {
            dm.curCoins -= RSettings.GetInt("ReviveCost");
        }

        gUI.CloserDisappear();
        mGun.gameObject.SetActive(true);
        mGunCopyR.gameObject.SetActive(true);
        mGunCopyL.gameObject.SetActive(true);
        gState = GameState.Playing;
        proj.gameObject.SetActive(true);
        mGun.rb.isKinematic = true;
        mGun.rb.velocity = Vector3.zero;
        mGun.MakeAsNormal();
        mGun.transform.position = new Vector3(0, cameraPosY, 0);
        mGun.transform.eulerAngles = new Vector3(0, 0, -90);
        bullets = mGun.bulletsMax;

        StartCoroutine(CorrectAfterRevive());
    }

    /// <summary>
    /// The gun is made non-kinematic without gravity for 0.01 seconds, then frozen again with zero
    /// velocity and upright; the next shot unfreezes it.
    /// </summary>
    private IEnumerator CorrectAfterRevive()
    {
        mGun.rb.useGravity = false;
        mGun.rb.isKinematic = false;
        yield return new WaitForSeconds(0.01f);

        mGun.rb.useGravity = true;
        mGun.rb.isKinematic = true;
        mGun.rb.velocity = Vector3.zero;
        mGun.transform.eulerAngles = new Vector3(0, 0, -90);
    }

    /// <summary>
    /// Winning also uses the GameOver state, which blocks touches and repeated calls. Results go to
    /// the data manager, the level number advances, the tutorial is marked done and the start scene
    /// is loaded.
    /// </summary>
    public void NextLvl()
    {
        if (gState == GameState.GameOver)
        {
            return;
        }
        gState = GameState.GameOver;
        confettiFX.SetActive(true);

        lg.levelFinish.color = lg.finishColor;
        mGun.MakeAsCopy();
        mGunCopyR.gameObject.SetActive(false);
        mGunCopyL.gameObject.SetActive(false);
        mGun.FlyAway();
        proj.gameObject.SetActive(false);
        dm.levelCoins = coins;
        dm.curLevel++;
        dm.gameWin = true;
        dm.levelStars = stars;
        gUI.CloserAppear(1);
        ac.PlayLvlWin();
        StartCoroutine(ToStart());
        StartCoroutine(FinishFog());
        gunBullets.BulletsCountChanged(100);
        dm.firstTutorCompleted = true;
        dm.showTutor = false;
        EndTutor();
    }

    /// <summary>
    /// Ends the round when the gun falls below the bottom of the view, streams walls by height,
    /// then limits the gun's speed.
    /// </summary>
    private void CheckGun()
    {

        if (mGunTR.position.y < cameraPosY - frustumHeight/2)
        {
            GameOver();
        }

        // Each check adds or removes at most one wall per physics step, so a fast gun is caught up
        // over several steps.
        if (mGunTR.position.y > wallsMax - maxHeight)
        {
            AddOneWall();
        }
        if (mGunTR.position.y > wallsMin + minHeight)
        {
            RemoveOneWall();
        }
        //check speed
        gunVelocity.x = mGun.rb.velocity.x;
        // Horizontal speed beyond 2 either way is pulled back by at most 0.4 per step (3 becomes
        // 2.6), and upward speed above shootForce drops by at most 2 per step.
        gunVelocity.y = mGun.rb.velocity.y;
        gunVelocity.z = mGun.rb.velocity.z;
        if (gunVelocity.x > 2)
        {
            gunVelocity.x = Mathf.MoveTowards(gunVelocity.x, 2, 0.4f);
        }
        else if (gunVelocity.x < -2)
        {
            gunVelocity.x = Mathf.MoveTowards(gunVelocity.x, -2, 0.4f);
        }
        if (gunVelocity.y > mGun.shootForce)
        {
            gunVelocity.y = Mathf.MoveTowards(gunVelocity.y, mGun.shootForce, 2);
        }
        mGun.rb.velocity = gunVelocity;
    }

    /// <summary>
    /// Keeps the ammo display one unit above the gun.
    /// </summary>
    private void UpdateBulletsUI()
    {
        Vector3 curPos = mGunTR.position;

        curPos.y += 1;
        gunBullets.transform.position = curPos;
    }

    //check gun copies and walls
    private void UpdCopies()
    {
        //check left and right
        if (mGunTR.position.x > maxOffsetX)
        {
            // Crossing either edge teleports the gun to the opposite edge through its rigidbody,
            // keeping its height.
            mGun.rb.MovePosition(new Vector3(-maxOffsetX, mGunTR.position.y, 0f));
        }
        else if (mGunTR.position.x < -maxOffsetX)
        {
            mGun.rb.MovePosition(new Vector3(maxOffsetX, mGunTR.position.y, 0f));
        }

        //update copies transform
        copyGunCopyRPos.x = mGunTR.position.x + maxOffsetX + maxOffsetX;
        copyGunCopyRPos.y = mGunTR.position.y;
        copyGunCopyRPos.z = 0;
        mGunCopyRTR.position = copyGunCopyRPos;
        copyGunCopyLPos.x = mGunTR.position.x - maxOffsetX - maxOffsetX;
        copyGunCopyLPos.y = mGunTR.position.y;
        mGunCopyLTR.position = copyGunCopyLPos;
        mGunCopyRTR.eulerAngles = mGunTR.eulerAngles;
        mGunCopyLTR.eulerAngles = mGunTR.eulerAngles;
        // copyGunCopyRPos is reused here to place the projection at the gun itself, with the gun's
        // rotation.
        copyGunCopyRPos.x = mGunTR.position.x;
        copyGunCopyRPos.y = mGunTR.position.y;
        copyGunCopyRPos.z = 0;
        proj.position = copyGunCopyRPos;
        proj.eulerAngles = mGunTR.eulerAngles;
    }

    /// <summary>
    /// Fires one shot: starts the stone loop on the first tap, handles an empty magazine, then
    /// applies a shaped recoil impulse at the rear gun point.
    /// </summary>
    private void Shoot()
    {
        if(!firstTap)
        {
            firstTap = true;
            gUI.RemoveTutor();
            if (stoneCoroutine != null)
            {
                StopCoroutine(stoneCoroutine);
            }
            // Stones are thrown in every Random level, but in Maps mode only when the level
            // generator reports giraOnLevel.
            if (gType == GameType.Random)
            {
                stoneActive = true;
                stoneCoroutine = StartCoroutine(StoneThrowerCoroutine());
            }else if ((gType == GameType.Maps) && lg.giraOnLevel)
            {
                stoneActive = true;
                stoneCoroutine = StartCoroutine(StoneThrowerCoroutine());
            }
        }
        if (unlimitBullets)
        {

        }
        else if (bullets <= 0)
        {
            // With no ammo the room flashes, the camera shakes, a warning vibration and empty
            // sound play, and the gun is unfrozen so it falls.
            StartCoroutine(ZeroPatronsFog());
            ShakeCamera(Vector3.up);
            mGun.ZeroShot();

            TapticManager.Notification(TapticNotification.Warning);
            ac.PlayEmpty();
            mGun.rb.isKinematic = false;
            return;
        }

        // The direction from gunPoint_2 to gunPoint_1, normalized in the xy plane.
        shootVec.x = mGun.gunPoint_1.position.x - mGun.gunPoint_2.position.x;
        shootVec.y = mGun.gunPoint_1.position.y - mGun.gunPoint_2.position.y;
        shootVec.Normalize();

        AfterShoot(shootVec);

        mGun.rb.isKinematic = false;

        if (mGun.rb.velocity.y > 0)
        {
        }
        else
        {
            // If the gun is falling, its velocity is first divided by shotProps.x * 10 so the shot
            // is not spent cancelling the fall.
            mGun.rb.velocity = mGun.rb.velocity / (mGun.shotProps.x * 10);
        }

        // Sideways push is divided by shotProps.x and a downward part is scaled by 1 -
        // shotProps.y: with shotProps (2, 0.5), (0.6, -0.8) becomes (0.3, -0.4).
        shootVec.x /= mGun.shotProps.x;

        if (shootVec.y < 0)
        {
            shootVec.y -= (mGun.shotProps.y * shootVec.y);
        }

        // Applying the impulse at the rear point also turns the gun, not only moves it.
        mGun.rb.AddForceAtPosition(shootVec * mGun.shootForce, mGun.gunPoint_2.position, ForceMode.Impulse);
    }

    /// <summary>
    /// Flashes the room's no-ammo color for 0.2 seconds of real time, so it is not affected by the
    /// time scale.
    /// </summary>
    private IEnumerator ZeroPatronsFog()
    {
        rooms.ColorZeroPatronsPreset();
        yield return new WaitForSecondsRealtime(0.2f);
        rooms.ColorReturnPreset();

    }

    /// <summary>
    /// Flashes the finish color for 0.2 seconds of real time when the level is won.
    /// </summary>
    private IEnumerator FinishFog()
    {
        rooms.ColorFinishPreset();
        yield return new WaitForSecondsRealtime(0.2f);
        rooms.ColorReturnPreset();
    }

    /// <summary>
    /// Effects of a fired shot: sound for the saved gun, one round spent with the label and ammo
    /// display updated, camera shake along the shot, a shell, and vibration unless muted.
    /// </summary>
    private void AfterShoot(Vector3 vec)
    {
        if (ac != null)
        {
            ac.PlayShoot(dm.curGun);
        }

        shootPosY = mGunTR.position.y;

        bullets--;
        gUI.UpdateBulletsLabel(bullets.ToString() + "/" + mGun.bulletsMax);
        mGun.Shoot();
        //update bullets UI
        gunBullets.BulletsCountChanged(bullets);

        //shake camera
        ShakeCamera(vec);

        //make gilza
        MakeShell(mGun.gunPoint_1.position);

        //make vibro
        if (!vibroMuted)
        {
            TapticManager.Impact(mGun.taptic);
        }
    }

    /// <summary>
    /// Uses the first slot idle for 0.3 seconds, or slot 0 when all are busy; switching the object
    /// off and on restarts it at the pickup's position.
    /// </summary>
    private void MakeBulletFX(Vector3 pos)
    {
        int tempIndex = 0;
        for (int i = 0; i < bulletsFXCount; i++)
        {
            if (bulletsFXTime[i] + 0.3f <= globalGameTime)
            {
                tempIndex = i;
                break;
            }
        }
        bulletsFX[tempIndex].SetActive(false);
        bulletsFX[tempIndex].SetActive(true);
        bulletsFX[tempIndex].transform.position = pos;
        bulletsFXTime[tempIndex] = globalGameTime;
    }

    /// <summary>
    /// The single star effect is switched off and on again at the star's position.
    /// </summary>
    private void MakeStarFX(Vector3 pos)
    {
        starFX.SetActive(false);
        starFX.SetActive(true);
        starFX.transform.position = pos;
    }

    /// <summary>
    /// Same slot choice as the bullet effect, with its own array and 0.3 second window.
    /// </summary>
    private void MakeCoinFX(Vector3 pos)
    {
        int tempIndex = 0;
        for (int i = 0; i < coinsFXCount; i++)
        {
            if (coinsFXTime[i] + 0.3f <= globalGameTime)
            {
                tempIndex = i;
                break;
            }
        }
        coinsFX[tempIndex].SetActive(false);
        coinsFX[tempIndex].SetActive(true);
        coinsFX[tempIndex].transform.position = pos;
        coinsFXTime[tempIndex] = globalGameTime;
    }

    /// <summary>
    /// Launches a shell from the muzzle along a curved path with a random spin; a slot is reused
    /// after one second, when its one-second tween has ended.
    /// </summary>
    private void MakeShell(Vector3 pos)
    {
        int tempIndex = 0;
        for (int i = 0; i < shellsCount; i++)
        {
            if (shellsTime[i] + 1 <= globalGameTime)
            {
                tempIndex = i;
                break;
            }
        }
        int tempDir = UnityEngine.Random.Range(0, 360);
        shells[tempIndex].SetActive(true);
        shells[tempIndex].transform.position = pos;
        shellsTime[tempIndex] = globalGameTime;

        shellPath[0].x = shells[tempIndex].transform.localPosition.x;
        shellPath[0].y = shells[tempIndex].transform.localPosition.y;
        shellPath[0].z = shells[tempIndex].transform.localPosition.z;
        // The middle point leans one unit in a random direction and halfway toward the camera; the
        // end point drops one unit and sits at z -1.
        shellPath[1].x = shellPath[0].x * 0.5f + Mathf.Sin(tempDir * Mathf.Deg2Rad) * 1;
        shellPath[1].y = shellPath[0].y * 0.5f + Mathf.Cos(tempDir * Mathf.Deg2Rad) * 1;
        shellPath[1].z = cameraOffsetZ / 2;
        shellPath[2].x = Mathf.Sin(tempDir * Mathf.Deg2Rad) * 0.3f;
        shellPath[2].y = Mathf.Cos(tempDir * Mathf.Deg2Rad) * 0.3f - 1;
        shellPath[2].z = -1;

        shellRot.x = UnityEngine.Random.Range(-360, 360);
        shellRot.y = UnityEngine.Random.Range(-360, 360);
        shellRot.z = UnityEngine.Random.Range(-360, 360);
        shells[tempIndex].transform.DORotate(shellRot, 1, RotateMode.LocalAxisAdd);
        // The lambda captures tempIndex, so the completion hides the same slot that was launched.
        shells[tempIndex].transform.DOLocalPath(shellPath, 1, PathType.CatmullRom, PathMode.Full3D, 5)
        .OnComplete(() => { shells[tempIndex].SetActive(false); });
    }

    /// <summary>
    /// Every 5 seconds while stoneActive stays set, a stone is announced; once it is cleared the
    /// loop exits after its current wait.
    /// </summary>
    private IEnumerator StoneThrowerCoroutine()
    {

        while (stoneActive)
        {
            yield return new WaitForSeconds(5);
            PrepareForStone();
        }
        yield return new WaitForSeconds(UnityEngine.Random.Range(5, 10));
    }

    /// <summary>
    /// Rechecks the flag because it may have been cleared during the wait, then shows the warning
    /// at a random 0.1..0.9 fraction of the width.
    /// </summary>
    private void PrepareForStone()
    {
        if (!stoneActive)
        {
            return;
        }
        float tempPosX = UnityEngine.Random.Range(0.1f, 0.9f);
        giraNotif.Appear(tempPosX);
        StartCoroutine(ThrowStone(tempPosX));
    }

    /// <summary>
    /// Three seconds after the warning, a stone drops from 3 units above the top of the view at the
    /// matching x: 0.25 with maxOffsetX 3 gives -1.5. It is destroyed after 3 seconds.
    /// </summary>
    private IEnumerator ThrowStone(float rPosX)
    {
        yield return new WaitForSeconds(3);
        GameObject stone = Instantiate(stonePrefab, new Vector3(maxOffsetX * 2 * rPosX - maxOffsetX, cameraTR.position.y + frustumHeight / 2 + 3f, 0), Quaternion.Euler(0, 180, 0));
        stone.GetComponent<Rigidbody>().isKinematic = false;
        giraNotif.Disappear();
        Destroy(stone, 3);
    }

    /// <summary>
    /// Below the maximum a pickup refills to bulletsMax; at or above it, one round is added, so
    /// ammo can exceed the maximum.
    /// </summary>
    public void AddBullets(GameObject bullet)
    {
        if (gState == GameState.GameOver)
        {
            return;
        }
        if (bullets < mGun.bulletsMax)
        {
            bullet.SetActive(false);
            bullets = mGun.bulletsMax;
        }
        else
        {
            bullet.SetActive(false);
            bullets += 1;
        }
        gunBullets.BulletsCountChanged(bullets);

        mGun.ResetColors();
        ac.PlayPickUPBullets();
        MakeBulletFX(bullet.transform.position);
    }

    /// <summary>
    /// Ignored after the round ends; otherwise counts the coin, hides it and plays its sound and
    /// effect.
    /// </summary>
    public void PickCoin(GameObject coin)
    {
        if (gState == GameState.GameOver)
        {
            return;
        }
        coins += 1;

        coin.SetActive(false);
        ac.PlayPickUPCoin();
        MakeCoinFX(coin.transform.position);
    }

    /// <summary>
    /// Ignored after the round ends; the UI is updated with the count before it is increased, and
    /// the sound gets the new count.
    /// </summary>
    public void PickStar(GameObject star)
    {
        if (gState == GameState.GameOver)
        {
            return;
        }

        gUI.UpdateStar(stars);
        stars++;

        star.SetActive(false);
        ac.PlayPickUPStar(stars);

        MakeStarFX(star.transform.position);
    }

    /// <summary>
    /// Hits within 0.1 seconds of the last one are ignored; otherwise the jumper flashes and
    /// deactivates, the gun's velocity is cut to a tenth and an impulse of 20 is applied along the
    /// jumper's up axis.
    /// </summary>
    public void PickJump(GameObject jump)
    {
        if ((globalGameTime - .1f) > jumpTouchTime)
        {
            tempJumper = jump.GetComponent<Jumper>();
            tempJumper.Flash();
            tempJumper.Diactivate();
            jumpTouchTime = globalGameTime;
            MakeContact();
            //reset falling
            mGun.rb.velocity = mGun.rb.velocity / 10f;
            mGun.rb.AddForce(jump.transform.up * 20, ForceMode.Impulse);
        }
    }

    /// <summary>
    /// Hides the block 0.1 seconds after contact.
    /// </summary>
    public void PickBlock(GameObject block)
    {
        StartCoroutine(RemoveBlock(block));
    }

    private IEnumerator RemoveBlock(GameObject block)
    {
        yield return new WaitForSeconds(0.1f);
        block.SetActive(false);
    }

    public void CheckWalls()
    {

    }

    public void MakeContact()
    {
        ac.PlayContact();
    }

    /// <summary>
    /// Touches count only in Playing and when the membership screen is not shown. Holding a touch
    /// fires every shootSpeed seconds of game time.
    /// </summary>
    private void CheckTouches()
    {
        if (dm.membershipOnScreen)
        {
            return;
        }
        if (gState != GameState.Playing)
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (touchTime + mGun.shootSpeed <= globalGameTime)
            {
                touchTime = globalGameTime;
                Shoot();

            }
        }
        else
        {
            // Releasing resets the timer to -10, so a fresh touch fires at once for any shootSpeed
            // up to 10 seconds.
            touchTime = -10;
        }
    }

    /// <summary>
    /// Debug view: draws 180 unit directions at 2 degree steps, shaped the same way Shoot shapes
    /// the recoil, for 100 seconds.
    /// </summary>
    private void ShowGunVectors()
    {
        const float testPoint = 180;
        const float DegStep = 360 / testPoint;
        for (int i = 0; i < testPoint; i++)
        {
            Vector3 tempPoint = new Vector3(Mathf.Sin(DegStep * i * Mathf.Deg2Rad) * 2, Mathf.Cos(DegStep * i * Mathf.Deg2Rad) * 2, 0);
            tempPoint.Normalize();
            tempPoint.x /= mGun.shotProps.x;
            if (tempPoint.y < 0)
            {
                tempPoint.y = tempPoint.y - (mGun.shotProps.y * tempPoint.y);
            }
            Debug.DrawLine(Vector3.zero, tempPoint, Color.yellow, 100);

        }

    }

    /// <summary>
    /// Fires for the tutorial and stamps touchTime so the normal fire interval is counted from this
    /// shot.
    /// </summary>
    public void TutorShoot()
    {
        touchTime = globalGameTime;
        Shoot();
    }

    /// <summary>
    /// Loads the scene at build index 2.
    /// </summary>
    public void ReloadScene()
    {
        SceneManager.LoadScene(2);
    }

    /// <summary>
    /// Closes the splash after half a second, waits another half second, flags the return to home,
    /// updates scores and loads scene 1 asynchronously.
    /// </summary>
    private IEnumerator ToStart()
    {
        yield return new WaitForSeconds(0.5f);
        gs.CloseSplash();
        yield return new WaitForSeconds(0.5f);
        dm.toHomeFromGame = true;
        dm.UpdateScores();
        SceneManager.LoadSceneAsync(1);
        yield return 0;
    }

    /// <summary>
    /// Same splash timing as ToStart, but reloads scene 2 without touching saved data.
    /// </summary>
    private IEnumerator Restart()
    {
        yield return new WaitForSeconds(0.5f);
        gs.CloseSplash();
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadSceneAsync(2);
        yield return 0;
    }

    /// <summary>
    /// CheckTouches acts only in Playing, and GameOver marks both a loss and a win.
    /// </summary>
    public enum GameState
    {
        Undefind,
        Tutorial,
        Playing,
        Pause,
        GameOver
    }

    /// <summary>
    /// Random builds floors from section layouts; Maps shows objects placed by the level generator.
    /// </summary>
    public enum GameType
    {
        Undefind,
        Maps,
        Random
    }


}
