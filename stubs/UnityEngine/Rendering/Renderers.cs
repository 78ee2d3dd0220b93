// Stand-in for Unity's engine: Mesh, MeshFilter and the renderers (Renderer, MeshRenderer, SpriteRenderer). Nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        private Material own;

        public Material sharedMaterial { get; set; }

        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial != own)
                {
                    own = new Material(sharedMaterial);
                    sharedMaterial = own;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
