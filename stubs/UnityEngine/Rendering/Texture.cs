// Stand-in for Unity's engine: Texture, TextureFormat and RenderTexture (a render target that stays blank).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class RenderTexture : Texture
    {
        // The target ReadPixels reads from; null means the screen.
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
