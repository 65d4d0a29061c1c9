/*
 * When the player enters this trigger, hands the player's transform to the parent health pack and
 * starts its move, only once.
 */
using UnityEngine;

public class HealthAttractor : MonoBehaviour
{
    private Pickup_HealthPack health;

    void Awake()
    {
        health = GetComponentInParent<Pickup_HealthPack>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !health.moveToPlayer)
        {
            health.player = other.transform;
            health.moveToPlayer = true;
        }
    }
}
