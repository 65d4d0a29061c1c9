// Stand-in for Unity's Projector (UnityEngine), written for this project's scripts.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
    }
}
