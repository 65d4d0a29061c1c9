/*
 * Child trigger that, on first contact with a Player-tagged collider, hands that transform to the
 * parent Pickup_Ego and sets it moving.
 */
using UnityEngine;

public class EgoAttractor : MonoBehaviour
{
    Pickup_Ego ego;

    private void Awake()
    {
        ego = GetComponentInParent<Pickup_Ego>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !ego.moveToPlayer)
        {
            ego.player = other.transform;
            ego.moveToPlayer = true;
        }
    }
}
