// Stand-in for Unity's Gradient (UnityEngine), written for this project's scripts: held and passed on, never read.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
    }
}
