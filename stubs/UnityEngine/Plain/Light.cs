// Stand-in for Unity's Light (UnityEngine), written for this project's scripts.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
