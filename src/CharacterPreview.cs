/*
 * Drives one entry of a character selection preview, whose model is one of several Animator
 * objects under a shared parent Animator. On enable the entry drops to zero scale, clears both
 * texts and ignores ShowModel for 0.2 seconds. ShowModel marks it selected, fills in the name and
 * details and sets the parent's Showing flag. UpdateModel then hides every sibling model and shows
 * this one, but only while the entry is selected. HideModel clears the selection and texts and
 * plays the parent's Hide state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using TMPro;

public class CharacterPreview : MonoBehaviour {

    /// <summary>
    /// Filled once in Awake with every model under the shared parent, including this entry's own.
    /// </summary>
    List<GameObject> allCharacters = new List<GameObject>();
    [SerializeField] private GameObject characterToShow;

    [SerializeField] TextMeshProUGUI nameText;
    [SerializeField] TextMeshProUGUI detailsText;

    [SerializeField] private string characterName;
    [TextArea(1, 3)] [SerializeField] private string characterDetails;

    private Animator parentAnimator;

    private bool canAnimateCharacter;
    private bool selected;

    private void Awake() {
        parentAnimator = characterToShow.transform.parent.GetComponent<Animator>();

        characterToShow.SetActive(false);

        // Passing true includes inactive children, so models hidden by other entries are still
        // collected.
        Animator[] anims = characterToShow.transform.parent.GetComponentsInChildren<Animator>(true);
        for(int i = 0; i < anims.Length; i++) {
            // GetComponentsInChildren also returns the parent's own Animator, which is not a model
            // and is skipped.
            if(anims[i].transform != parentAnimator.transform) {
                allCharacters.Add(anims[i].gameObject);
            }
        }
    }

    private void OnEnable() {
        transform.localScale = Vector3.zero;

        canAnimateCharacter = false;

        nameText.text = string.Empty;
        detailsText.text = string.Empty;

        Timing.RunCoroutine(DelayAllowingAnimation());
    }

    private IEnumerator<float> DelayAllowingAnimation() {
        yield return Timing.WaitForSeconds(0.2f);
        canAnimateCharacter = true;
    }

    public void ShowModel() {
        // A call within 0.2 s of enabling changes nothing, so the texts stay cleared and Showing
        // stays unset.
        if (!canAnimateCharacter) {
            return;
        }

        selected = true;

        nameText.text = characterName;
        detailsText.text = characterDetails;

        parentAnimator.SetBool("Showing", true);
    }

    public void UpdateModel() {
        // Only a selected entry swaps models, so several entries can receive the same call.
        if (!selected) {
            return;
        }

        for(int i = 0; i < allCharacters.Count; i++) {
            allCharacters[i].SetActive(false);
        }

        characterToShow.SetActive(true);
    }

    public void HideModel() {
        selected = false;

        parentAnimator.SetBool("Showing", false);
        parentAnimator.Play("Hide");

        nameText.text = string.Empty;
        detailsText.text = string.Empty;
    }
}
