// Stand-in for Unity's Bounds (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Extents = size * 0.5f;
        }

        public Vector3 extents { get => m_Extents; }
    }
}
