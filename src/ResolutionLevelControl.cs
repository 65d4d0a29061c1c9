/*
 * Lets a slider pick a screen resolution by its index in Screen.resolutions. OnEnable loads the
 * saved index from GlobalManager. SetResolution then moves a temporary index by however far the
 * slider moved, shows that entry's width and height, and marks the settings as changed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ResolutionLevelControl : MonoBehaviour
{
    [SerializeField] private AudioClip moveSliderSound;
    private Slider mainSlider;
    private float currentSliderValue;
    [SerializeField] private TextMeshProUGUI resolutionStringDisplay = null;
    [SerializeField] private GameObject objectToAnimate = null;
    private Animator anim;

    private void Awake()
    {
        anim = objectToAnimate.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        mainSlider = GetComponent<Slider>();
        // Setting the value below can fire the slider's change callback. SetResolution returns
        // early while interactable is false, so loading the saved index is not counted as a user
        // change.
        mainSlider.interactable = false;

        // The slider covers exactly the valid indices, for example 0 to 4 when five resolutions
        // are reported.
        mainSlider.maxValue = Screen.resolutions.Length -1;
        mainSlider.value = GlobalManager.instance.resolutionSelected;
        currentSliderValue = mainSlider.value;
        resolutionStringDisplay.text = Screen.resolutions[GlobalManager.instance.resolutionSelected].width + " x " + Screen.resolutions[GlobalManager.instance.resolutionSelected].height;

        mainSlider.interactable = true;
    }

    // THIS SHOULD ONLY BE ADDED TO VALUE; ADDING TO INT ALSO WORKS I THINK BUT NOT ON SLIDER OR ENUM
    public void SetResolution()
    {
        if (mainSlider.interactable)
        {
            if (moveSliderSound)
            {
                SoundManager.PlaySFX(moveSliderSound, true, 0, SoundManager.GetVolumeSFX() * 1, 1, transform.position);
            }


            // Moves the temp index by as many entries as the slider moved, so a jump of several
            // steps lands on the matching resolution.
            if (mainSlider.value > currentSliderValue)
            {
                // For example, if the slider goes from 2 to 4, the temporary index goes up by 2.
                GlobalManager.instance.tempResolutionSelected += (int)(mainSlider.value - currentSliderValue);
            }
            if (mainSlider.value < currentSliderValue)
            {
                GlobalManager.instance.tempResolutionSelected -= (int)(currentSliderValue - mainSlider.value);
            }
            // The next move is measured from here, so the same step is not counted twice.
            currentSliderValue = mainSlider.value;


            resolutionStringDisplay.text = Screen.resolutions[GlobalManager.instance.tempResolutionSelected].width + " x " + Screen.resolutions[GlobalManager.instance.tempResolutionSelected].height;
            GlobalManager.instance.settingHaveChangedFromOriginal = true;
        }
    }

    public void Selected()
    {
        anim.Play("Highlighted");
    }

    public void Deselected()
    {
        anim.Play("Normal");
    }
}
