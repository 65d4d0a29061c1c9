/*
 * Handles enemy melee attacks. On every physics step in which a collider stays inside this trigger
 * and the parent EnemyController allows attacking, a ray from one unit above the enemy toward the
 * collider checks for a player or destructible within reach. On a hit it plays the attack, deals
 * damage and shakes the camera.
 */
using UnityEngine;

public class MeleeTriggerEnemy : MonoBehaviour
{
	Transform enemy;
	EnemyController enemyC;

	[SerializeField] LayerMask meleeCheckMask;

	[SerializeField] int damageToInflict = 1;

	float meleeAttackDistance = 5f;

	void Awake()
	{
		enemy = transform.parent;
		enemyC = enemy.GetComponent<EnemyController>();
		meleeAttackDistance = transform.localScale.z + 0.1f;
	}

	void OnTriggerStay(Collider other)
	{
		// This flag is the only limit on repeat hits here, since OnTriggerStay fires every physics
		// step.
		if (enemyC.canFireOrAttack)
		{
			RaycastHit meleeHit;
			Vector3 direction = (other.transform.position - enemy.position).normalized;

			if (Physics.Raycast((enemy.position + Vector3.up), direction, out meleeHit, meleeAttackDistance, meleeCheckMask))
			{
				if (meleeHit.transform.CompareTag("Player") || meleeHit.transform.CompareTag("Destructible"))
				{
					enemyC.CallMeleeAttack();
					meleeHit.transform.GetComponent<Health>().TakeDamage(damageToInflict, 1f, 0f, 0f, false);
					Camera.main.GetComponent<CameraController>().CameraShake(.2f, .2f);
				}
			}
		}
	}
}
