/// <summary>
/// Ease of an Animator2d animation. The default value (EaseAnimator2D.None) is linear.
/// </summary>
public struct Easing
{
    public EaseAnimator2D ease;
    public float rate;
    public Graph graph;
}
