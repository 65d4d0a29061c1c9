// Stand-in for the MEC coroutine package (MovementEffects.Timing), written from this project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public static class Timing
    {
        private class Routine
        {
            public IEnumerator<float> body;
            public float resumeAt;
            public bool dead;
        }

        private static List<Routine> routines = new List<Routine>();

        // The yielded value is the time to resume at; anything not in the future resumes next frame.
        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }

        public static void RunCoroutine(IEnumerator<float> body)
        {
            Routine routine = new Routine { body = body };
            routines.Add(routine);
            Step(routine);
        }

        public static void KillAllCoroutines()
        {
            foreach (Routine routine in routines)
                routine.dead = true;
            routines.Clear();
        }

        private static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in MEC coroutine: " + e);
                more = false;
            }
            if (routine.dead)
                return;
            if (!more)
            {
                routine.dead = true;
                routines.Remove(routine);
                return;
            }
            float now = Time.time;
            routine.resumeAt = routine.body.Current > now ? routine.body.Current : now + 0.001f;
        }

        // Once a frame; coroutines started while this runs wait for the next frame.
        internal static void HostUpdate()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.dead && Time.time >= routine.resumeAt - 0.0001f)
                    Step(routine);
            }
        }

        internal static void HostReset()
        {
            KillAllCoroutines();
        }
    }
}
