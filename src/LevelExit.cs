/*
 * Keeps a level exit hidden and inert until ShowExitAppearing, three seconds later, moves it to
 * the final enemy's position, enables its collider and starts its particles. On first player
 * contact it blocks pausing, freezes gameplay, advances the scene index, tweens the player onto
 * the exit and runs a character-specific sequence: a helicopter pickup for Soldier or a spinning
 * vanish for Ninja. Both sequences hide the player and end with the camera's level-complete
 * zoom-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using PathologicalGames;

public class LevelExit : MonoBehaviour
{
    /// <summary>
    /// Set on the first player entry so later trigger events can't advance the scene twice or start
    /// a second sequence.
    /// </summary>
    bool exitCalled;

    [SerializeField] private GameObject appearEffect;
    [SerializeField] private AudioClip appearSound;

    [Header("Helicopter Exit")]
    [SerializeField] private GameObject helicopter;
    [SerializeField] private Transform moveToPoint;
    [SerializeField] private Transform moveAfterPickupPoint;

    [Header("Ninja Exit")]
    [SerializeField] private GameObject ninjaSpawnParticles;
    [SerializeField] private AudioClip ninjaSpawnSound;

    private ParticleSystem[] particleSystems;
    private PlayerController player;

    void Start()
    {
        // Passing true also collects particle systems on inactive children; this array is reused
        // to stop and restart the exit's effects.
        particleSystems = GetComponentsInChildren<ParticleSystem>(true);
        for(int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }

        // The collider stays off until ExitSequence enables it, so the player can't use the exit
        // before it appears.
        GetComponent<Collider>().enabled = false;
        helicopter.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !exitCalled)
        {
            exitCalled = true;

            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

            GlobalManager.instance.canPause = false;

            // Pulls the player onto the exit's centre and turns them to face 180 degrees on y,
            // both over half a second.
            LeanTween.move(player.gameObject, transform.position, 0.5f);
            LeanTween.rotate(player.gameObject, new Vector3(0, 180, 0), 0.5f);

            GlobalManager.instance.gameplayFrozen = true;
            // The scene index advances at trigger time, before either exit sequence plays.
            GlobalManager.instance.currentScene++;

            player.PlayerExit();

            // Only Soldier and Ninja start an exit sequence.
            if (GlobalManager.instance.playerCharacter == GlobalManager.character.Soldier)
            {
                Timing.RunCoroutine(PlayerHelicopterExitSequence());
            }

            if (GlobalManager.instance.playerCharacter == GlobalManager.character.Ninja)
            {
                Timing.RunCoroutine(PlayerNinjaExitSequence());
            }
        }
    }

    IEnumerator<float> PlayerHelicopterExitSequence()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop(); //Shut off the Capsule's particles since we have a deciated Helicopter particle instead...
        }

        yield return Timing.WaitForSeconds(0.5f);

        Camera.main.GetComponent<CameraController>().LevelCompleteZoom();

        helicopter.SetActive(true);
        helicopter.GetComponent<AudioSource>().Play();

        // The flight takes 3 seconds, but the celebration starts after 2, so the player cheers as
        // the helicopter is still slowing in.
        LeanTween.move(helicopter, moveToPoint.position, 3f).setEase(LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(2f);

        player.CallLevelEndCelebration();

        yield return Timing.WaitForSeconds(1.5f);
        Camera.main.GetComponent<CameraController>().LevelCompleteZoomOut();
        // Counting from the trigger, the zoom-out comes at 4 seconds, the player vanishes at 6 and
        // the helicopter leaves at 6.5.
        yield return Timing.WaitForSeconds(2f);

        player.HidePlayerRenderers();

        yield return Timing.WaitForSeconds(0.5f);

        LeanTween.move(helicopter, moveAfterPickupPoint.position, 3f).setEase(LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(2f);

        helicopter.GetComponent<AudioSource>().Stop();
    }

    IEnumerator<float> PlayerNinjaExitSequence()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }

        yield return Timing.WaitForSeconds(1f);

        // A target of 6480 degrees is eighteen full turns over 3.75 seconds, easing in so the spin
        // speeds up.
        LeanTween.rotate(player.gameObject, new Vector3(0, 6480, 0), 3.75f).setEase(LeanTweenType.easeInQuad);

        // Sound and particles come at 4 seconds, with 0.75 seconds of spin left; the next wait
        // hides the player as it ends.
        yield return Timing.WaitForSeconds(3);

        if (ninjaSpawnSound)
        {
            SoundManager.PlaySFX(ninjaSpawnSound, false, 0, SoundManager.GetVolumeSFX() * 1f, 1, player.transform.position);
        }

        if (ninjaSpawnParticles)
        {
            Transform particles = PoolManager.Pools["PoolManager"].Spawn(ninjaSpawnParticles, player.transform.position, Quaternion.identity);
            PoolManager.Pools["PoolManager"].Despawn(particles, particles.GetComponent<ParticleSystem>().main.duration);
        }

        yield return Timing.WaitForSeconds(0.75f);

        player.HidePlayerRenderers();

        // The camera is retargeted to the object tagged LevelExit, found by tag each time.
        Camera.main.GetComponent<CameraController>().target = GameObject.FindGameObjectWithTag("LevelExit").transform; //Focus on exit, just for effect
        Camera.main.GetComponent<CameraController>().LevelCompleteZoom();

        // As for the helicopter, the zoom out brings up the level complete screen.
        yield return Timing.WaitForSeconds(2f);
        Camera.main.GetComponent<CameraController>().LevelCompleteZoomOut();
    }

    public void ShowExitAppearing(Vector3 finalEnemyPos)
    {
        Timing.RunCoroutine(ExitSequence(finalEnemyPos));
    }

    IEnumerator<float> ExitSequence(Vector3 enemyPos)
    {
        // Waits 3 seconds after the final enemy's death before the exit appears.
        yield return Timing.WaitForSeconds(3f);

        transform.position = enemyPos;
        GetComponent<Collider>().enabled = true;

        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }

        if (appearEffect)
        {
            Transform effect = PoolManager.Pools["PoolManager"].Spawn(appearEffect, transform.position, Quaternion.identity);
            // Each pooled effect is returned once its particle system's main duration has passed.
            PoolManager.Pools["PoolManager"].Despawn(effect, effect.GetComponent<ParticleSystem>().main.duration);
        }

        if (appearSound)
        {
            SoundManager.PlaySFX(appearSound, false, 0, SoundManager.GetVolumeSFX() * 1f, 1f, transform.position);
        }
    }
}
