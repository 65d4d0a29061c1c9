// Stand-in for the energy bar package (EnergyBar, namespace Mad), written from this project's calls.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueMin = 0;
    public int valueMax = 100;
    public int valueCurrent = 0;
}

namespace Mad
{
    // The scripts only import this namespace; a namespace needs a type to exist.
    internal static class Placeholder
    {
    }
}
