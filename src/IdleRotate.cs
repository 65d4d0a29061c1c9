/*
 * Spins the object about its own up axis every frame, by rotateSpeed degrees per second.
 */
using UnityEngine;

public class IdleRotate : MonoBehaviour
{
    [SerializeField]
    private float rotateSpeed = 10f;

    private void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            transform.RotateAround(transform.position, transform.up, Time.deltaTime * rotateSpeed);
        }
    }
}
