/*
 * Hurts the player on contact with the parent enemy while that enemy can move.
 */
using UnityEngine;

public class HurtTrigger : MonoBehaviour {

    private EnemyController enemy;

	void Awake () {
        enemy = GetComponentInParent<EnemyController>();
	}

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && enemy.enemyCanMove)
        {
            enemy.TouchedPlayer();

            if (other.GetComponent<Health>())
            {
                // Runs every physics step the player stays inside, but Health ignores player hits
                // while the one-second flash from this call is running.
                other.GetComponent<Health>().TakeDamage(1, 1, 0.4f, 0, false);
            }
        }
    }
}
