/*
 * Child trigger that, on first contact with a Player-tagged collider, hands that transform to the
 * parent Pickup_Ammo and sets it moving.
 */
using UnityEngine;

public class AmmoAttractor : MonoBehaviour
{
    Pickup_Ammo ammo;

    private void Awake()
    {
        ammo = GetComponentInParent<Pickup_Ammo>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player") && !ammo.moveToPlayer)
        {
            ammo.player = other.transform;
            ammo.moveToPlayer = true;
        }
    }
}
