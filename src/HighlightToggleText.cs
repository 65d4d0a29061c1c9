/*
 * Syncs a checkbox with one global setting, picked by the toggle field, each time the object is
 * enabled. It also switches a separate animator between highlighted and normal states on select
 * and deselect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HighlightToggleText : MonoBehaviour
{
    public enum toggleItem { fullscreen, screenshake }
    public toggleItem toggle;

    //this script is attached to an object that already has a checkbox attached, and reads from that.
    private Toggle checkBox;

    [SerializeField] private GameObject objectToAnimate = null;
    private Animator anim;

    private void Start()
    {
        checkBox = GetComponent<Toggle>();
        anim = objectToAnimate.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        StartCoroutine(DelayInitialReferences());
    }

    /// <summary>
    /// On the first enable, OnEnable runs before Start, so checkBox is still unassigned. Waiting
    /// until the end of the frame lets Start fetch it before it is read.
    /// </summary>
    private IEnumerator DelayInitialReferences()
    {
        yield return new WaitForEndOfFrame();
        if (toggle == toggleItem.fullscreen)
        {
            checkBox.isOn = GlobalManager.instance.runInFullscreen;
        }
        if(toggle == toggleItem.screenshake)
        {
            checkBox.isOn = GlobalManager.instance.useScreenShake;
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
