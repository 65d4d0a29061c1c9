/*
 * Checks player melee hits. When another collider enters this trigger, a ray from one unit above
 * the parent confirms a line to an enemy or destructible, then enemies are pushed back, the target
 * is damaged and the camera shakes. Enemy projectiles entering the trigger are reflected along its
 * forward.
 */
using UnityEngine;

public class MeleeTrigger : MonoBehaviour
{
	Transform player;

	[SerializeField] LayerMask meleeCheckMask;

	[HideInInspector] public int damageToInflict = 1;
	[HideInInspector] public float meleePushForce = 20f;

	float meleeAttackDistance = 5f;

	void Awake()
	{
		player = transform.parent;
		// Reach matches the trigger's z scale plus 0.1.
		meleeAttackDistance = transform.localScale.z + .1f;
	}

	void OnTriggerEnter(Collider other)
	{
		RaycastHit meleeHit;
		Vector3 direction = (other.transform.position - player.position).normalized;

		// Only the first hit on meleeCheckMask counts, so anything in between blocks the strike.
		if (Physics.Raycast((player.position + Vector3.up), direction, out meleeHit, meleeAttackDistance, meleeCheckMask))
		{
			if (meleeHit.transform.CompareTag("Enemy") || meleeHit.transform.CompareTag("Destructible"))
			{
				if (meleeHit.transform.CompareTag("Enemy"))
				{
					Vector3 pushbackDir = (meleeHit.transform.position - player.position).normalized * meleePushForce;
					meleeHit.transform.GetComponent<EnemyController>().PushbackEnemy(pushbackDir, 0.4f);
				}

				meleeHit.transform.GetComponent<Health>().TakeDamage(damageToInflict, damageToInflict / 3f, 0.4f, 0.25f, true);

				Camera.main.GetComponent<CameraController>().CameraShake(.2f, .2f);
			}
		}

		if (other.CompareTag("EnemyProjectile"))
		{
			other.GetComponent<ProjectileBase>().ReflectProjectile(transform.forward);
		}
	}
}
