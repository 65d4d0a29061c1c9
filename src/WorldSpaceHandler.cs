/*
 * This component shows floating world-space text from a pool, such as a short popup message. Spawn
 * resets a reused instance, sets its text, lays it flat facing down and starts a timed animation.
 * The animation grows the text in, then shrinks and fades it, and finally despawns it after 2.5
 * seconds. Awake must record the prefab's scale before Spawn first sets the scale to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using MovementEffects;
using TMPro;

public class WorldSpaceHandler : MonoBehaviour
{
    TextMeshProUGUI textMesh;
    Vector3 startingScale;
    RectTransform rectForm;
    Canvas canvas;
    CanvasGroup group;

    private void Awake()
    {
        rectForm = GetComponent<RectTransform>();
        canvas = GetComponent<Canvas>();
        group = canvas.GetComponent<CanvasGroup>();
        textMesh = GetComponentInChildren<TextMeshProUGUI>();

        // This is the scale the grow tween aims for. It is taken before any Spawn call sets the
        // scale to zero.
        startingScale = rectForm.localScale;
    }

    public void Spawn(string textToShow)
    {
        // Scale and alpha are reset on every spawn, because a pooled instance comes back shrunk
        // and faded from its previous use.
        rectForm.localScale = Vector3.zero;
        group.alpha = 1f;
        textMesh.text = textToShow;
        // Points the canvas straight down, the way the overhead camera looks, so the text lies
        // flat and faces it.
        transform.forward = Vector3.down;
        canvas.worldCamera = Camera.main;
        Timing.RunCoroutine(Animation());
    }

    IEnumerator<float> Animation()
    {
        LeanTween.scale(rectForm, startingScale, 0.5f).setEase(LeanTweenType.easeInQuad);
        yield return Timing.WaitForSeconds(0.5f);

        // The shrink tween runs for 2 seconds, but the text fades out after 1 second and is
        // despawned at the 2-second mark. That is 2.5 seconds after spawning, at the point the
        // shrink tween would finish.
        LeanTween.scale(rectForm, new Vector3(0.02f, 0.02f, 0.02f), 2.0f).setEase(LeanTweenType.easeOutQuad);
        yield return Timing.WaitForSeconds(1f);

        LeanTween.alphaCanvas(group, 0f, 1.0f).setEase(LeanTweenType.easeOutQuad);
        yield return Timing.WaitForSeconds(1f);

        PoolManager.Pools["PoolManager"].Despawn(transform);
    }
}
