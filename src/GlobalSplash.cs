/*
 * Keeps one persistent splash overlay that covers or reveals the screen by setting or tweening the
 * material's _Close float, 1 for closed and 0 for open, and shows an in-app screen from
 * InAppManager's hide event until its unhide event.
 */
using UnityEngine;
using DG.Tweening;

public class GlobalSplash : MonoBehaviour
{

    public static GlobalSplash instance;
    [SerializeField] Material mat;
    [SerializeField] RectTransform splash;
    [SerializeField] GameObject inAppScreen;

    /// <summary>
    /// Off-screen anchored position used once the splash is open; z is 0 from the Vector2
    /// conversion.
    /// </summary>
    Vector3 openPos = new Vector2(-3000, 0);
    private void Awake()
    {
        // Only the first instance is stored and kept across scene loads.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void OnEnable()
    {
        // Subscribed only while enabled and removed again in OnDisable.
        InAppManager.OnNeedToHideScreen += ShowInAppScreen;
        InAppManager.OnNeedToUnHideScreen += HideInAppScreen;
    }

    private void OnDisable()
    {
        InAppManager.OnNeedToHideScreen -= ShowInAppScreen;
        InAppManager.OnNeedToUnHideScreen -= HideInAppScreen;
    }


    void ShowInAppScreen()
    {
        inAppScreen.SetActive(true);
    }

    void HideInAppScreen()
    {
        inAppScreen.SetActive(false);
    }

    public void OpenSplash()
    {
        splash.anchoredPosition = Vector2.zero;
        mat.DOKill();
        // Animates _Close to 0 over 0.5 s, then MoveAside moves the splash aside; killing this tween
        // first skips that move.
        mat.DOFloat(0, "_Close", 0.5f).OnComplete(MoveAside);
    }


    public void CloseSplash()
    {
        splash.anchoredPosition = Vector2.zero;
        mat.DOKill();
        mat.DOFloat(1, "_Close", 0.5f);

    }


    public void JustClose()
    {
        splash.anchoredPosition = Vector2.zero;
        mat.DOKill();
        // Jumps straight to fully closed without a tween.
        mat.SetFloat("_Close", 1);
    }


    public void JustOpen()
    {
        splash.anchoredPosition = openPos;
        mat.DOKill();
        mat.SetFloat("_Close", 0);
    }



    void MoveAside()
    {
        splash.anchoredPosition = openPos;
    }
}
