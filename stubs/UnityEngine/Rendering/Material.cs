// Stand-in for Unity's engine: Material, a plain store of shader properties (no shader, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// Takes no shader here, unlike Unity's Material, which has no parameterless constructor
        /// and is built from a Shader or another Material.
        /// </summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { textures.TryGetValue("_MainTex", out Texture t); return t; }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string property, Color value)
        {
            colors[property] = value;
        }

        public Color GetColor(string property)
        {
            colors.TryGetValue(property, out Color c);
            return c;
        }

        public void SetFloat(string property, float value)
        {
            floats[property] = value;
        }

        public float GetFloat(string property)
        {
            floats.TryGetValue(property, out float f);
            return f;
        }

        public void SetTexture(string property, Texture value)
        {
            textures[property] = value;
        }

        public void SetTextureOffset(string property, Vector2 value)
        {
            offsets[property] = value;
        }

        public Vector2 GetTextureOffset(string property)
        {
            offsets.TryGetValue(property, out Vector2 v);
            return v;
        }
    }
}
