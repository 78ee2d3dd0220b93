/*
 * Shows the remaining shots as a row of sprites tinted on or off, and scales the whole row out
 * when the count no longer fits. The hide flag keeps the scale tweens from restarting on repeated
 * calls.
 */
using DG.Tweening;
using UnityEngine;

public class GameBulletsScript : MonoBehaviour {

    [SerializeField]
    new SpriteRenderer[] bullets;

    [SerializeField]
    Color colorOn, colorOff;

    bool hide;

    public void BulletsCountChanged(int count) {
        // Hides when count is not below the sprite count: with 3 sprites, count 3 hides the row
        // and count 2 lights the first two.
        if (count + 1 > bullets.Length) {
            HideBullets();
        } else {
            ShowBullets(count);
        }
    }

    public void HideBullets() {

        if (hide)
            return;

        hide = true;
        transform.DOKill();
        transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
    }

    public void ShowBullets(int count) {

        if (hide) {
            transform.DOKill();
            transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

            hide = false;
        }

        for (int i = 0; i < bullets.Length; i++) {
            if (i < count) {
                bullets[i].color = colorOn;
            } else {
                bullets[i].color = colorOff;
            }
        }
    }
}
