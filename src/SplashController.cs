/*
 * Runs the splash screen. After a short delay it initialises DataManager and starts loading the
 * Start scene with activation held back, then waits for data before closing the splash and letting
 * the scene activate. StartGame is the only place activation is allowed, and it is reached either
 * from the coroutine or from the membership-closed event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    AsyncOperation sceneLoader;
    GlobalSplash gs;

    [SerializeField] private Guns guns;

    [SerializeField] private GameObject membershipNode;

    [Header("Terms and privacy")]
    [SerializeField]
    GameObject _termsAndPrivacy;

    private void Awake()
    {        
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        gs = GlobalSplash.instance;
        gs.JustOpen();
        StartCoroutine(ShowLogo());
    }

    public void StartGame()
    {
        gs.JustClose();
        // Relies on ShowLogo having already created sceneLoader.
        sceneLoader.allowSceneActivation = true;
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so the static event cannot call into a disabled or
        // destroyed controller.
        MembershipScript.OnMembershipClosed += RunGameAfterMembership;
    }

    private void OnDisable()
    {
        MembershipScript.OnMembershipClosed -= RunGameAfterMembership;
    }

    private IEnumerator ShowLogo()
    {
        yield return new WaitForSeconds(1.5f);

        DataManager.Init();

        sceneLoader = SceneManager.LoadSceneAsync("Start");

        sceneLoader.allowSceneActivation = false;

        SetupSkins();

        // Polls canLoadStart once a second for at most five seconds, then always waits two more
        // seconds before starting.
        for (int i = 0; i < 5; i++)
        {
            if (!DataManager.instance.canLoadStart)
            {
                yield return new WaitForSeconds(1f);
            }
            else
            {
                break;
            }
        }

        yield return new WaitForSeconds(2f);

        if (DataManager.instance.firstTimeRun)
        {
            DataManager.instance.showCrossAfterTutor = true;
            StartGame();
        }
        else
        {
            StartGame();
        }

        yield return 0;
    }

    public void AcceptTermsAndPrivacyPressed()
    {
        DataManager.instance.TermsAndPrivacyAccepted = true;
        _termsAndPrivacy.SetActive(false);
        AudioController.instance.PlayButton();
    }

    private void OpenMembership()
    {
        membershipNode.SetActive(true);
    }

    public void RunGameAfterMembership()
    {
        membershipNode.SetActive(false);

        StartGame();
    }

    private void SetupSkins()
    {
        for (int i = 0; i < guns.guns.Length; i++)
        {
            for (int j = 0; j < guns.guns[i].skins.Length; j++)
            {
                int state = DataManager.instance.GetGunSkin(i, j);
                // Each stored skin state is read and written back unchanged, and afterwards gun 0
                // skin 0 is forced to state 1.
                DataManager.instance.SetGunSkin(i, j, state);
            }
        }

        DataManager.instance.SetGunSkin(0, 0, 1);
    }
}
