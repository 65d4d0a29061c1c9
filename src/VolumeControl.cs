/*
 * This component drives one UI slider for either music or sound effects volume. At load it copies
 * the sound manager's current level into the slider and the global manager. When the slider is
 * later moved, the setter that matches the slider's mode applies the value to the sound manager,
 * mirrors it on the global manager and saves it. An animator on a linked object shows whether the
 * slider is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeControl : MonoBehaviour
{
    public enum volumeType { Music, SFX };
    public volumeType control;

    [SerializeField] private GameObject objectToAnimate;
    private Animator anim;

    private Slider mainSlider;

    private void Awake()
    {
        mainSlider = GetComponent<Slider>();

        // Both branches copy the value back from the slider rather than from the sound manager, so
        // the global manager holds the slider's value after the slider has applied its own range.
        if (control == volumeType.Music)
        {
            mainSlider.value = SoundManager.GetVolumeMusic();
            GlobalManager.instance.musicLevel = mainSlider.value;
        }

        if (control == volumeType.SFX)
        {
            mainSlider.value = SoundManager.GetVolumeSFX();
            GlobalManager.instance.sfxLevel = mainSlider.value;
        }

        anim = objectToAnimate.GetComponent<Animator>();
    }

    /// <summary>
    /// This does nothing on an SFX slider or while the slider is not interactable. That lets one
    /// handler be wired to both sliders without crossing their values.
    /// </summary>
    public void SetMusicVolume()
    {
        if (mainSlider.interactable)
        {
            if (control == volumeType.Music)
            {
                SoundManager.SetVolumeMusic(mainSlider.value);

                // Save it to global manager
                GlobalManager.instance.musicLevel = mainSlider.value;
                // The level is written to the global manager before SaveVolumeLevels runs, so the
                // save picks up the new value.
                GlobalManager.instance.SaveVolumeLevels();
            }
        }
    }

    public void SetSFXVolume()
    {
        if (mainSlider.interactable)
        {
            if (control == volumeType.SFX)
            {
                SoundManager.SetVolumeSFX(mainSlider.value);

                // Save it to global manager
                GlobalManager.instance.sfxLevel = mainSlider.value;
                GlobalManager.instance.SaveVolumeLevels();
            }
        }
    }

    public void Selected()
    {
        // Animator state names are given as plain strings and must match states in the linked
        // object's controller.
        anim.Play("Highlighted");
    }

    public void Deselected()
    {
        anim.Play("Normal");
    }
}
