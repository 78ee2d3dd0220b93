using System;
using UnityEngine;

/// <summary>
/// The membership screen. While it is shown, taps in the game and the back key leave it alone.
/// </summary>
public class MembershipScript : MonoBehaviour
{
    public static event Action OnMembershipClosed;

    private void OnEnable()
    {
        // The screen may sit in a scene whose objects wake before the DataManager does.
        if (DataManager.instance != null)
        {
            DataManager.instance.membershipOnScreen = true;
        }
    }

    private void OnDisable()
    {
        if (DataManager.instance != null)
        {
            DataManager.instance.membershipOnScreen = false;
        }
    }

    public void ClosePressed()
    {
        gameObject.SetActive(false);
        if (OnMembershipClosed != null)
        {
            OnMembershipClosed();
        }
    }
}
