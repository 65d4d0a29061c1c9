// Stand-in for Unity's Texture and Texture2D (UnityEngine), written for this project's scripts: named assets.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
