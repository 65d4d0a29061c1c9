/*
 * Shifts the object's position by scrollSpeed each frame, not each second.
 */
using UnityEngine;

public class ScrollDirectionalLight : MonoBehaviour {

    [SerializeField] private Vector3 scrollSpeed = new Vector3(0.05f, 0.02f, 0.01f);

    void Update() {
        transform.position += scrollSpeed;
    }
}
