/*
 * Keeps the first instance as a global handle and maps sound types to audio; only BtnNormal plays
 * anything, through AudioController.
 */
using UnityEngine;

public class UIButtonManager : MonoBehaviour
{
    public static UIButtonManager instance;
    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public enum ButtonSoundType
    {
        None,
        BtnNormal,
        BtnBuy,
        BtnPlay
    }

    public void PlaySound(ButtonSoundType type) {
        switch (type)
        {
            case ButtonSoundType.BtnNormal:
                AudioController.instance.PlayButton();
                break;
        }
    }

}
