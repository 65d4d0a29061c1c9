// Stand-in for Unity's MonoBehaviour, Coroutine and WaitForEndOfFrame (UnityEngine), written for this project's scripts.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                // Unity logs this error to its console; here it goes to standard error.
                System.Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int epoch, resumeFrame;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
