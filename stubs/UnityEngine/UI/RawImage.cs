// Stand-in for Unity's RawImage (UnityEngine.UI), written for this project's scripts.
namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}
