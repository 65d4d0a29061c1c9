/*
 * Gives the object a random yaw in Awake, then marks it static whatever its earlier flag.
 */
using UnityEngine;

public class RandomRotationOnStart : MonoBehaviour {

    private void Awake() {
        gameObject.isStatic = false;
        transform.rotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 359f), 0));
        gameObject.isStatic = true;
    }
}
