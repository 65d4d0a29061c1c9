/*
 * Relays CallNoEgoSound to the UIManager found on the main camera during Awake.
 */
using UnityEngine;

public class CallHeartbeat : MonoBehaviour {

    UIManager ui;

    private void Awake() {
        ui = Camera.main.GetComponent<UIManager>();
    }

    public void CallNoEgoSound() {
        ui.CallNoEgoPulseSound();
    }
}
