/*
 * Makes a UI panel pop in: each enable snaps it to openScale and tweens it to full size. Popup and
 * button sounds are optional.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIPopUpScript : MonoBehaviour {
    [SerializeField] private Vector3 openScale = new Vector3(0.9f, 0.9f, 0.9f);
    [SerializeField] private float openSpeed = 0.2f;
    [SerializeField] private Ease ease;
    [SerializeField] private bool withSound;
    private AudioController ac;

    private void Awake() {
        if (withSound) {
            // Cached only when withSound is set; each sound method checks the same flag before
            // using it.
            ac = AudioController.instance;
        }
    }

    private void OnEnable() {
        OpenSound();
        transform.localScale = openScale;
        // Runs on every enable, so reopening after CloseNode replays the pop-in.
        transform.DOScale(1, openSpeed).SetEase(ease);
    }

    public void CloseNode() {
        CloseSound();
        // The close sound is triggered before the object is deactivated.
        gameObject.SetActive(false);
    }

    private void CloseSound() {
        if (withSound) {
            ac.PlayPopUpDown();
        }
    }

    private void OpenSound() {
        if (withSound) {
            ac.PlayPopUpUp();
        }
    }

    public void BtnSound() {
        if (withSound) {
            ac.PlayPlayBtn();
        }
    }
}
