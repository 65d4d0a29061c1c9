using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GraphicsLevelControl : MonoBehaviour
{
    [SerializeField] private AudioClip moveSliderSound;
    private Slider mainSlider;
    private float currentSliderValue;
    [SerializeField] private TextMeshProUGUI qualityNameDisplay = null;
    [SerializeField] private GameObject objectToAnimate = null;
    private Animator anim;

    private void Awake()
    {
        anim = objectToAnimate.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        mainSlider = GetComponent<Slider>();
        // Setting value below can fire the slider's change event. While interactable is false,
        // SetGraphicsLevel ignores that call, so restoring the saved position plays no sound and
        // leaves the temp level alone.
        mainSlider.interactable = false;

        mainSlider.value = GlobalManager.instance.qualityLevelSlider;
        currentSliderValue = mainSlider.value;
        qualityNameDisplay.text = QualitySettings.names[GlobalManager.instance.qualityLevel];
        mainSlider.interactable = true;
    }

    // THIS SHOULD ONLY BE ADDED TO VALUE; ADDING TO INT ALSO WORKS I THINK BUT NOT ON SLIDER OR ENUM
    public void SetGraphicsLevel()
    {
        if (mainSlider.interactable)
        {
            if(moveSliderSound)
            {
                SoundManager.PlaySFX(moveSliderSound, true, 0, SoundManager.GetVolumeSFX() * 1, 1, transform.position);
            }


            // The temp level moves by as many steps as the slider did, so a click on the track
            // that jumps several quality levels is followed exactly.
            if (mainSlider.value > currentSliderValue)
            {
                GlobalManager.instance.tempQualityLevel += (int)(mainSlider.value - currentSliderValue);
            }
            if (mainSlider.value < currentSliderValue)
            {
                GlobalManager.instance.tempQualityLevel -= (int)(currentSliderValue - mainSlider.value);
            }
            currentSliderValue = mainSlider.value;
            GlobalManager.instance.tempQualityLevelSlider = mainSlider.value;

            qualityNameDisplay.text = QualitySettings.names[GlobalManager.instance.tempQualityLevel];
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
