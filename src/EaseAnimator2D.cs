/// <summary>
/// Which end of an Animator2d animation is eased. None keeps the motion linear.
/// </summary>
public enum EaseAnimator2D
{
    None,
    EaseIn,
    EaseOut,
    EaseInOut
}
