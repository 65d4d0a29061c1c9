/*
 * Starts burning once the barrel's Health reads exactly 1, playing particles and sound. After
 * burnTime seconds it deals the final point of damage itself, and it stops the effects once Health
 * reports death.
 */
using UnityEngine;

public class ExplodingBarrel : MonoBehaviour
{
    private float burnTime = 3;
    private bool barrelBurning;
    private bool exploded;

    private ParticleSystem burningParticles;
    private Health barrelHealth;
    private AudioSource burnSource;

    private void Awake()
    {
        barrelHealth = GetComponent<Health>();
        burnSource = GetComponent<AudioSource>();
        burnSource.Stop();
        burningParticles = GetComponentInChildren<ParticleSystem>();
        burningParticles.Stop();
    }

    private void Update ()
    {
        if (!barrelHealth.alreadyDead)
        {
            if (!barrelBurning)
            {
                // Only an exact value of 1 starts the fuse, so a single hit from 2 or more
                // straight to 0 skips burning.
                if (barrelHealth.currentHealth == 1)
                {
                    barrelBurning = true;
                    burningParticles.Play();
                    burnSource.Play();
                }
            }
            if (barrelBurning)
            {
                burnTime -= Time.deltaTime;

                // The exploded flag keeps the self-damage to one call, even if Health does not
                // flag death on the same frame.
                if (!exploded && burnTime < 0)
                {
                    exploded = true;
                    barrelHealth.TakeDamage(1, 0.0f, 0.0f, 0.0f, false);
                }
            }
        }
        else if (burningParticles.isPlaying)
        {
            burningParticles.Stop();
            burnSource.Stop();
        }
    }
}
