/// <summary>
/// Width and height of a UI rect, as Animator2d resizes it.
/// </summary>
public struct Size
{
    public float width;
    public float height;

    public Size(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public static Size operator +(Size a, Size b)
    {
        return new Size(a.width + b.width, a.height + b.height);
    }

    public static Size operator -(Size a, Size b)
    {
        return new Size(a.width - b.width, a.height - b.height);
    }

    public static Size operator *(Size a, float f)
    {
        return new Size(a.width * f, a.height * f);
    }
}
