/*
 * Extends the UI Button so a press shrinks the listed RectTransforms with DOTween and a release
 * springs them back, and a press also asks UIButtonManager for a sound. A non-interactable button
 * can instead shake sideways from positions captured in Start. With autoAnim set, RefreshButton
 * runs a coroutine that presses and releases the objects on a timer until it is called with
 * autoAnim cleared.
 */
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButton : Button
{
    public float scaleOffset = 0.9f;
    public UIButtonManager.ButtonSoundType soundType = UIButtonManager.ButtonSoundType.BtnNormal;
    public RectTransform[] objectsToScale;
    public bool animIfDisabled;
    public bool audioIfDisabled;

    public bool autoAnim;
    Vector2[] objectsPos;
    bool buttonPressed;
    bool autoAnimChecking;
    Coroutine autoAnimRoutine;

    protected override void Start() {
        base.Start();
        Variables();
    }
    protected override void OnEnable(){
        base.OnEnable();
        // A deactivated object loses its running coroutine, so clearing the flags here lets
        // RefreshButton start a new loop.
        buttonPressed = false;
        autoAnimChecking = false;

        if (autoAnim)
            RefreshButton();
    }

    void Variables()
    {
        // Origins are stored only when the shake is enabled, since only AnimDisabledObjects reads
        // them.
        if (animIfDisabled) {
            objectsPos = new Vector2[objectsToScale.Length];
            for (int i = 0; i < objectsToScale.Length; i++)
            {

                objectsPos[i] = objectsToScale[i].anchoredPosition;
            }
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        PressObjects();

        // Needs UIButtonManager.instance set before any press.
        if (interactable || (!interactable && audioIfDisabled))
            UIButtonManager.instance.PlaySound(soundType);

    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        ReleaseObjects();
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        ReleaseObjects();
    }

    void PressObjects()
    {
        if (!interactable && !animIfDisabled)
            return;

        if (!interactable && animIfDisabled)
        {
            AnimDisabledObjects();
            return;
        }

        for (int i = 0; i < objectsToScale.Length; i++)
        {
            // Killing first stops a running release tween from fighting the 0.1 s shrink to
            // scaleOffset, 0.9 by default.
            objectsToScale[i].DOKill();
            objectsToScale[i].DOScale(scaleOffset, 0.1f);
        }

        buttonPressed = true;
    }

    void ReleaseObjects()
    {
        for (int i = 0; i < objectsToScale.Length; i++)
        {
            // The elastic ease over 0.6 s overshoots full size before settling at 1.
            objectsToScale[i].DOScale(1f, 0.6f).SetEase(Ease.OutElastic, 1f);
        }

        buttonPressed = false;
    }

    void AnimDisabledObjects()
    {        
        
        for (int i = 0; i < objectsToScale.Length; i++)
        {
            objectsToScale[i].DOKill();

            //Just to ensure the origin position
            objectsToScale[i].anchoredPosition = objectsPos[i];
            // Shakes 10 units along x for 1 s with 5 vibrations.
            objectsToScale[i].DOPunchPosition(new Vector3(10f,0,0), 1f, 5);
        }
    }

    IEnumerator AutoAnim()
    {
        autoAnimChecking = true;

        yield return new WaitForSeconds(1f);

        // After a 1 s delay, each cycle is a 0.2 s press, a release and a 2 s pause; a real press
        // in progress skips the timed press.
        while (autoAnimChecking) {

            if (!buttonPressed){
                PressObjects();

                yield return new WaitForSeconds(0.2f);

                ReleaseObjects();
            }
  
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Resets every scaled object to full size, then starts or stops the timed loop;
    /// autoAnimChecking keeps a second loop from starting.
    /// </summary>
    public void RefreshButton() {
        for (int i = 0; i < objectsToScale.Length; i++)
        {
            objectsToScale[i].transform.localScale = Vector3.one;
        }         

        if (autoAnim){
            if (!autoAnimChecking){
                autoAnimRoutine = StartCoroutine(AutoAnim());
            }
        }
        else
        {
            // Clearing the flag and stopping the loop keeps a quick restart from running two.
            autoAnimChecking = false;
            if (autoAnimRoutine != null)
            {
                StopCoroutine(autoAnimRoutine);
            }

            ReleaseObjects();
            

        }       
    }
    

}
