// Stand-in for Unity's Material (UnityEngine), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        private readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        internal Renderer owner;

        /// <summary>
        /// Unity's Material has no parameterless constructor; it needs a shader or material.
        /// </summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            textureOffsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return textureOffsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        }
    }
}
