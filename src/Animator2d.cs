/*
 * Tweens an object's position, scale, rect size and image alpha over time using Unity coroutines.
 * Each public start method increments a shared counter, starts one coroutine on this component,
 * stores it in a dictionary under that counter, and returns the counter as a handle for
 * StopAnimation. Every coroutine computes the fraction of time still remaining each frame and
 * passes it through ProgressFactorWithTime, which picks one of the ease helpers. It then writes
 * target minus distance times that factor. Awake must run first, because the cached RectTransform
 * and Image decide which property gets written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Animator2d : MonoBehaviour
{
    /// <summary>
    /// Null on non-UI objects. Position code then falls back to transform.localPosition, while
    /// ResizeToValue reads and writes it without a check.
    /// </summary>
    private RectTransform rTransform;
    private Image image;

    /// <summary>
    /// Incremented before each start, so the first handle is 1. Neither 0 nor the -1 returned by
    /// ResizeBy ever names an animation.
    /// </summary>
    private int animationId = 0;
    /// <summary>
    /// Entries leave only through StopAnimation or StopAllAnimations, not when a coroutine ends by
    /// itself.
    /// </summary>
    private Dictionary<int, Coroutine> coroutines = new Dictionary<int, Coroutine>();

    void Awake()
    {
        rTransform = gameObject.GetComponent<RectTransform>();
        image = gameObject.GetComponent<Image>();
    }

    /// <summary>
    /// Splits the input at 0.5 and rescales each half to 0..1, applying ease-out to the low half
    /// and ease-in to the high half. Each result is then squeezed into 0..0.5 or 0.5..1. Example
    /// with Pow and rate 2: 0.25 becomes EaseOut(0.5) = 0.25, then 0.125.
    /// </summary>
    private static float FactorEaseInOut(float factor, float rate, Graph graph)
    {
        if (factor < 0.5f)
        {
            factor *= 2;
            return FactorEaseOut(factor, rate, graph) * 0.5f;
        }
        else
        {
            factor = 2 * factor - 1f;
            return (FactorEaseIn(factor, rate, graph) + 1f) * 0.5f;
        } 
    }
    

    /// <summary>
    /// Each graph maps 0 to 0 and 1 to 1, and with rate 1 every graph reduces to the identity.
    /// Because the input is the remaining-time fraction, Pow with rate 2 at half time gives 0.25.
    /// The value is then 75% of the way to the target.
    /// </summary>
    private static float FactorEaseOut(float factor, float rate, Graph graph)
    {
        switch(graph)
        {
            case Graph.Pow:		return Mathf.Pow(factor, rate);
            case Graph.Sqrt:	return 1 - Mathf.Pow(1f - factor, 1f / rate);
            case Graph.Circle:	return 1f - Mathf.Pow(1f - Mathf.Pow(factor, rate), 1f / rate);
            default:
                return factor;
        }
    }

    /// <summary>
    /// These are mirror images of the ease-out curves. Pow with rate 2 at half time gives 1 - 0.25
    /// = 0.75, leaving the value only 25% of the way to the target.
    /// </summary>
    private static float FactorEaseIn(float factor, float rate, Graph graph)
    {
        switch (graph)
        {
            case Graph.Pow:		return 1f - Mathf.Pow(1 - factor, rate);
            case Graph.Sqrt:	return Mathf.Pow(factor, 1f / rate);
            case Graph.Circle:	return Mathf.Pow(1 - Mathf.Pow(1f - factor, rate), 1f / rate);
            default:
                return factor;
        }
    }

    //----------------- API

    private Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // Cubic Bezier in Bernstein form: t = 0 yields p0, and t = 1 yields p3. At t = 0.5 the
        // weights are 1/8, 3/8, 3/8 and 1/8.
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;

        Vector3 p = uuu * p0;
        p += 3 * uu * t * p1;
        p += 3 * u * tt * p2;
        p += ttt * p3;

        return p;
    }

    public void StopAllAnimations()
    {
        // Also stops finish routines and any other coroutine running on this component, since
        // those are not tracked by id.
        StopAllCoroutines();
        coroutines.Clear();
    }

    public void StopAnimation(int animId)
    {
        // The dictionary indexer throws KeyNotFoundException for an id that was never returned or
        // was already stopped. A finish routine already started by the animation keeps running.
        StopCoroutine(coroutines[animId]);
        coroutines.Remove(animId);
    }

    /// <summary>
    /// Moves object to specified position. Returns animation ID which can be used to stop animation.
    /// </summary>
    public int MoveTo(Vector3 targetPosition, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        // The id is reserved before the coroutine starts, so it stays unique even when several
        // animations run at once.
        animationId++;
        Coroutine c = StartCoroutine(MoveToPosition(targetPosition, animationTime, easing, finishRoutine));
        coroutines.Add(animationId, c);
        return animationId;
    }

    /// <summary>
    /// Moves object by specified value. Returns animation ID which can be used to stop animation.
    /// </summary>
    public int MoveBy(Vector3 deltaPosition, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        animationId++;

        // The start is read at call time only to build the absolute target. MoveToPosition rereads
        // the same property when it starts.
        Vector3 startValue = rTransform != null ? rTransform.anchoredPosition3D : transform.localPosition;
        Coroutine c = StartCoroutine(MoveToPosition(startValue + deltaPosition, animationTime, easing, finishRoutine));
        coroutines.Add(animationId, c);
        return animationId;
    }

    /// <summary>
    /// Scales object to target value
    /// </summary>
    /// <returns>Returns animation ID which can be used to stop animation.</returns>
    public int ScaleTo(float targetScale, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        // Applies the same factor to x, y and z, for a uniform scale.
        return ScaleTo(new Vector3(targetScale, targetScale, targetScale), animationTime, easing, finishRoutine);
    }

    /// <summary>
    /// Scales object to target value. Returns animation ID which can be used to stop animation.
    /// </summary>
    public int ScaleTo(Vector3 targetScale, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        animationId++;
        Coroutine c = StartCoroutine(ScaleToValue(targetScale, animationTime, easing, finishRoutine));
        coroutines.Add(animationId, c);
        return animationId;
    }

    /// <summary>
    /// Scales object by specified value. Returns animation ID which can be used to stop animation.
    /// </summary>
    public int ScaleBy(Vector3 deltaScale, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        animationId++;
        Vector3 startValue = transform.localScale;
        Coroutine c = StartCoroutine(ScaleToValue(startValue + deltaScale, animationTime, easing, finishRoutine));
        coroutines.Add(animationId, c);
        return animationId;
    }

    /// <summary>
    /// Resizes object to target value. Returns animation ID which can be used to stop animation.
    /// </summary>
    public int ResizeTo(Size targetSize, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        animationId++;
        Coroutine c = StartCoroutine(ResizeToValue(targetSize, animationTime, easing, finishRoutine));
        coroutines.Add(animationId, c);
        return animationId;
    }

    /// <summary>
    /// Resizes object by specified value. NOTE: Only usable with UI elements. Returns animation ID which can be used to stop animation.
    /// </summary>
    public int ResizeBy(Size deltaSize, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        // Logs and returns -1 without consuming an id, because the size is read from the
        // RectTransform.
        if (rTransform == null) { Log.Red("ResizeBy is usable for UI objects only"); return -1; }

        animationId++;
        Size startValue = new Size(rTransform.rect.width, rTransform.rect.height);
        Coroutine c = StartCoroutine(ResizeToValue(startValue + deltaSize, animationTime, easing, finishRoutine));
        coroutines.Add(animationId, c);
        return animationId;
    }
    
    /// <summary>
    /// Fades object to target alpha. Returns animation ID which can be used to stop animation.
    /// </summary>
    public int FadeTo(float targetAlpha, float animationTime,
        Easing easing = default, IEnumerator finishRoutine = null)
    {
        animationId++;
        Coroutine c = StartCoroutine(FadeToValue(targetAlpha, animationTime, easing, finishRoutine));
        coroutines.Add(animationId, c);
        return animationId;
    }

    /// <summary>
    /// Receives the remaining-time fraction, from 1 at the start down to 0 at the end, not the
    /// elapsed fraction. An unrecognised ease value leaves the input unchanged, giving linear
    /// motion.
    /// </summary>
    public static float ProgressFactorWithTime(float factor, Easing easing)
    {
        switch (easing.ease)
        {
            case EaseAnimator2D.EaseIn: return FactorEaseIn(factor, easing.rate, easing.graph);
            case EaseAnimator2D.EaseOut: return FactorEaseOut(factor, easing.rate, easing.graph);
            case EaseAnimator2D.EaseInOut: return FactorEaseInOut(factor, easing.rate, easing.graph);
            default: return factor;
        }
    }

    IEnumerator MoveToPosition(Vector3 targetValue, float animationTime, Easing easing, IEnumerator finishRoutine)
    {
        // StartCoroutine runs this body synchronously up to the first yield, so the start value is
        // captured at the moment of the call.
        Vector3 startValue = rTransform != null ? rTransform.anchoredPosition3D : transform.localPosition;
        Vector3 distance = targetValue - startValue;

        // A zero duration snaps to the target and waits one frame. The loop below is then skipped
        // because timeLeft is 0, so the division never sees a zero. A negative duration also skips
        // the loop and leaves the position unchanged.
        if (animationTime == 0)
        {
            if (rTransform != null) rTransform.anchoredPosition3D = targetValue;
            else transform.localPosition = targetValue;
            yield return null;
        }

        float timeLeft = animationTime;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // Clamping lets the last frame evaluate the curve at exactly 0, which lands on the
            // target instead of overshooting it.
            if (timeLeft < 0) timeLeft = 0;
            float factor = ProgressFactorWithTime(timeLeft / animationTime, easing);

            if (rTransform != null) rTransform.anchoredPosition3D = targetValue - distance * factor;
            else transform.localPosition = targetValue - distance * factor;
            yield return null;
        }

        // The finish routine starts only after the loop completes. It is not added to the id
        // dictionary, so only StopAllAnimations can stop it.
        if (finishRoutine != null) StartCoroutine(finishRoutine);
        yield break;
    }

    IEnumerator ScaleToValue(Vector3 targetValue, float animationTime, Easing easing, IEnumerator finishRoutine)
    {
        Vector3 startValue = transform.localScale;
        Vector3 distance = targetValue - startValue;

        if (animationTime == 0)
        {
            transform.localScale = targetValue;
            yield return null;
        }

        float timeLeft = animationTime;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft < 0) timeLeft = 0;
            float factor = ProgressFactorWithTime(timeLeft / animationTime, easing);

            transform.localScale = targetValue - distance * factor;
            yield return null;
        }

        if (finishRoutine != null) StartCoroutine(finishRoutine);
        yield break;
    }

    IEnumerator ResizeToValue(Size targetValue, float animationTime, Easing easing, IEnumerator finishRoutine)
    {
        // The start is read from the rect's width and height, while each frame writes sizeDelta.
        Size startValue = new Size(rTransform.rect.width, rTransform.rect.height);
        Size distance = targetValue - startValue;

        if (animationTime == 0)
        {
            rTransform.sizeDelta = new Vector2(targetValue.width, targetValue.height);
            yield return null;
        }

        float timeLeft = animationTime;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft < 0) timeLeft = 0;
            float factor = ProgressFactorWithTime(timeLeft / animationTime, easing);

            Size newValue = targetValue - distance * factor;
            rTransform.sizeDelta = new Vector2(newValue.width, newValue.height);
            yield return null;
        }

        if (finishRoutine != null) StartCoroutine(finishRoutine);
        yield break;
    }

    IEnumerator FadeToValue(float targetValue, float animationTime, Easing easing, IEnumerator finishRoutine)
    {
        // Color is a struct, so the alpha is changed on a copy that is assigned back each frame.
        // The RGB values captured here overwrite any colour change made elsewhere during the fade.
        Color color = image.color;

        float startValue = color.a;
        float distance = targetValue - startValue;

        if (animationTime == 0)
        {
            color.a = targetValue;
            image.color = color;
            yield return null;
        }

        float timeLeft = animationTime;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft < 0) timeLeft = 0;
            float factor = ProgressFactorWithTime(timeLeft / animationTime, easing);

            color.a = targetValue - distance * factor;
            image.color = color;
            yield return null;
        }

        if (finishRoutine != null) StartCoroutine(finishRoutine);
        yield break;
    }

} // class Animator2d
