// Stand-in for the pause controller package (PauseController, namespace PauseControllerDLL), written from this project's calls.
using System.Collections.Generic;
using UnityEngine;

// LevelManager names the class without importing the namespace, so the class is global.
// Holds every live body still and every animator off while paused, then gives back what they had.
public class PauseController : MonoBehaviour
{
    private class BodyState
    {
        public Rigidbody body;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
    }

    private List<BodyState> bodies = new List<BodyState>();
    private List<Animator> animators = new List<Animator>();
    private List<bool> animatorsEnabled = new List<bool>();

    public void ActivatePauseProtocol()
    {
        DeactivatePauseProtocol();
        foreach (Rigidbody body in FindObjectsOfType<Rigidbody>())
        {
            bodies.Add(new BodyState { body = body, velocity = body.velocity, angularVelocity = body.angularVelocity, isKinematic = body.isKinematic });
            body.isKinematic = true;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
        foreach (Animator animator in FindObjectsOfType<Animator>())
        {
            animators.Add(animator);
            animatorsEnabled.Add(animator.enabled);
            animator.enabled = false;
        }
    }

    public void DeactivatePauseProtocol()
    {
        foreach (BodyState state in bodies)
        {
            if (state.body == null)
                continue;
            state.body.isKinematic = state.isKinematic;
            state.body.velocity = state.velocity;
            state.body.angularVelocity = state.angularVelocity;
        }
        for (int i = 0; i < animators.Count; i++)
        {
            if (animators[i] != null)
                animators[i].enabled = animatorsEnabled[i];
        }
        bodies.Clear();
        animators.Clear();
        animatorsEnabled.Clear();
    }
}

namespace PauseControllerDLL
{
    // ButtonAnimations imports this namespace; a namespace needs a type to exist.
    internal static class Placeholder
    {
    }
}
