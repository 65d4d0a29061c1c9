/*
 * Fades one material of this cover to transparent over half a second while a Player-tagged
 * collider is inside the trigger, and restores the starting color at once when it leaves.
 */
using UnityEngine;

public class CoverAlpha : MonoBehaviour
{
    [SerializeField] private int materialIndex = 1;
    private Material coverMaterial;

    private Color startingColor;

    private void Start()
    {
        // Renderer.materials gives this renderer its own material copies, so only this cover
        // fades.
        coverMaterial = GetComponentInChildren<Renderer>().materials[materialIndex];

        startingColor = coverMaterial.color;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            LeanTween.cancel(gameObject);
            LeanTween.value(gameObject, UpdateAlpha, startingColor.a, 0f, 0.5f).setEase(LeanTweenType.easeInQuad);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            LeanTween.cancel(gameObject);

            coverMaterial.color = startingColor;
        }
    }

    void UpdateAlpha(float newAlpha)
    {
        coverMaterial.color = new Color(startingColor.r, startingColor.g, startingColor.b, newAlpha);
    }
}
