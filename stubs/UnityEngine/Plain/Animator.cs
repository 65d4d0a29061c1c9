// Stand-in for Unity's Animator (UnityEngine), written for this project's scripts: it remembers the state played and the parameters set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private string stateName = "";
        private List<string> parameterNames = new List<string>();
        private List<float> parameterValues = new List<float>();

        public void Play(string stateName)
        {
            this.stateName = stateName;
        }

        /// <summary>
        /// The layer index is ignored and a state shows as soon as Play is called; in Unity, Play
        /// takes effect at the next Animator update.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateName);
        }

        public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f);
        public bool GetBool(string name) => Get(name) != 0f;
        public void SetFloat(string name, float value) => Set(name, value);
        public float GetFloat(string name) => Get(name);

        private void Set(string name, float value)
        {
            int i = parameterNames.IndexOf(name);
            if (i < 0)
            {
                parameterNames.Add(name);
                parameterValues.Add(value);
            }
            else
            {
                parameterValues[i] = value;
            }
        }

        private float Get(string name)
        {
            int i = parameterNames.IndexOf(name);
            return i < 0 ? 0f : parameterValues[i];
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name)
        {
            this.name = name;
        }

        public bool IsName(string name) => this.name == name;
    }
}
