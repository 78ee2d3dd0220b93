// Stand-in for Unity's engine: RenderSettings and Gizmos (scene settings kept, nothing drawn).
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
