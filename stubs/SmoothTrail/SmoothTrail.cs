// Stand-in for the trail effect component (PigeonCoopToolkit.Effects.Trails.SmoothTrail), written from this project's calls.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmoothTrail : MonoBehaviour
    {
        public bool Emit = true;
    }
}
