/*
 * Shows a continue prompt after waitTimeToKeyPrompt seconds, and from then on lets player 0's Fire
 * button send the game to the title scene through GlobalManager.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using MovementEffects;

public class AlphaEndScene : MonoBehaviour
{
    [SerializeField] private GameObject pressToContinuePrompt;
    [SerializeField] private float waitTimeToKeyPrompt = 4f;

    private bool canProceed;

    private void Start()
    {
        pressToContinuePrompt.SetActive(false);

        Timing.RunCoroutine(CanProceed());
    }

    private void Update()
    {
        if(canProceed)
        {
            if(ReInput.players.GetPlayer(0).GetButtonDown("Fire"))
            {
                // Cleared before the call so a later press cannot request the title scene again.
                canProceed = false;
                GlobalManager.instance.CallTitleScene();
            }
        }
    }

    private IEnumerator<float> CanProceed()
    {
        yield return Timing.WaitForSeconds(waitTimeToKeyPrompt);

        pressToContinuePrompt.SetActive(true);

        canProceed = true;
    }
}
