/// <summary>
/// Curve shape of an Animator2d ease.
/// </summary>
public enum Graph
{
    Pow,
    Sqrt,
    Circle
}
