/*
 * Loops a showcase animation from Awake for up to 1000 cycles. Each cycle turns on trail emission
 * and plays the swing and trail animations. The explosion particles play 0.15 s in, and the linked
 * soldier flashes its muzzle at 0.25 s. Emission stops halfway through swingDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using PigeonCoopToolkit.Effects.Trails;

public class Showcase_NinjaController : MonoBehaviour {

    [SerializeField] private SmoothTrail trail;
    [SerializeField] private Showcase_SoldierController soldier;
    [SerializeField] private ParticleSystem[] explosions;

    private Animator trailAnim;
    private Animator anim;

    [SerializeField] private float swingDelay = 1f;

    void Awake() {
        anim = GetComponent<Animator>();
        trailAnim = trail.GetComponent<Animator>();

        trail.Emit = false;
        Timing.RunCoroutine(NinjaShowcase());
    }

    private IEnumerator<float> NinjaShowcase() {
        // One cycle lasts 0.25 + swingDelay seconds, which is 1.25 s with the default of 1.
        for (int i = 0; i < 1000; i++) {
            trail.Emit = true;
            anim.Play("WeaponSwing");
            trailAnim.Play("Swing");
            // Run as its own coroutine so its 0.15 s delay does not hold up the swing timing.
            Timing.RunCoroutine(CallExplosions());
            yield return Timing.WaitForSeconds(0.25f);
            soldier.CallShowcaseMuzzleFire();
            yield return Timing.WaitForSeconds(swingDelay / 2f);
            trail.Emit = false;
            yield return Timing.WaitForSeconds(swingDelay / 2f);
        }
    }

    private IEnumerator<float> CallExplosions() {
        yield return Timing.WaitForSeconds(0.15f);
        for (int i = 0; i < explosions.Length; i++) {
            explosions[i].Play();
        }
    }

}
