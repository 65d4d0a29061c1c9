// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer (UnityEngine), written for this project's scripts.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        private Material[] shared = new Material[0];

        // The first read gives this renderer its own copy, as Unity does; setting assigns the material as is.
        public Material material
        {
            get => shared.Length > 0 ? Own(0) : null;
            set
            {
                if (shared.Length == 0)
                {
                    shared = new Material[1];
                }
                shared[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[shared.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = Own(i);
                }
                return result;
            }
            set => shared = value == null ? new Material[0] : (Material[])value.Clone();
        }

        private Material Own(int index)
        {
            Material m = shared[index];
            if (m != null && !ReferenceEquals(m.owner, this))
            {
                m = new Material(shared[index]);
                m.name = shared[index].name + " (Instance)";
                m.owner = this;
                shared[index] = m;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
