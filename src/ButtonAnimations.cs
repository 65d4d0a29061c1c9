/*
 * Plays the Animator's Highlighted or Normal state when Selected or Deselected is called, doing
 * nothing while the Button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using PauseControllerDLL;
using Rewired;
using UnityEngine.SceneManagement;
using MovementEffects;

public class ButtonAnimations : MonoBehaviour
{
    //========================================
    // CUSTOM ANIMATION SCRIPT//
    //========================================

    Button button;

    Animator anim;

    private void Awake()
    {
        button = GetComponent<Button>();
        anim = GetComponent<Animator>();
    }

    public void Selected()
    {
        if(button.interactable)
        {
            // These state names must exist on the Animator for Play to find them.
            anim.Play("Highlighted");
        }
    }

    public void Deselected()
    {
        if(button.interactable)
        {
            anim.Play("Normal");
        }
    }
}
