/*
 * Tells the parent enemy once when the player enters this trigger sphere with a clear line of
 * sight. The flag blocks repeat reports until the player leaves.
 */
using UnityEngine;

public class EnemySightTrigger : MonoBehaviour
{
    [HideInInspector]
    public bool playerInTrigger;
    [SerializeField]
    private LayerMask sightMask = 512;
    private float sightDistance;
    private EnemyController enemy;

    private void Awake()
    {
        enemy = GetComponentInParent<EnemyController>();
        // The sight ray reaches 2 units past the trigger edge: a radius of 10 gives 12.
        sightDistance = GetComponent<SphereCollider>().radius + 2;
    }

    // Use this for initialization
    void Start ()
    {
        playerInTrigger = false;
    }
	
	void OnTriggerEnter (Collider other)
    {
        if(!playerInTrigger && other.CompareTag("Player"))
        {
            RaycastHit hit;
            // The ray aims one unit above the player's origin. If the first mask hit is not the
            // player, sight is blocked and nothing fires until the player re-enters.
            if(Physics.Raycast(transform.position, other.transform.position + Vector3.up - transform.position, out hit, sightDistance, sightMask))
            {
                if(hit.transform.CompareTag("Player"))
                {
                    playerInTrigger = true;
                    enemy.ApproachedRanged();
                }
            }
        }
	}

    void OnTriggerExit (Collider other)
    {
        if (playerInTrigger && other.CompareTag("Player"))
        {
            playerInTrigger = false;
        }
    }
}
