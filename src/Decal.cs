/*
 * Pooled decal that, when enabled, snaps to ground at most 10 units below on spawnMask with a
 * random yaw, and grows over a second to a random width from 2 to 5, the same on x and z;
 * disabling cancels the tween and resets scale for reuse.
 */
using UnityEngine;
using PathologicalGames;
using MovementEffects;

public class Decal : MonoBehaviour
{
    [SerializeField] private LayerMask spawnMask;

    private void OnEnable()
    {
        transform.localScale = Vector3.one;

        RaycastHit spawnHit;

        if(Physics.Raycast(transform.position, -Vector3.up, out spawnHit, 10f, spawnMask))
        {
            transform.position = spawnHit.point;
            transform.up = Vector3.up;
            transform.rotation = Quaternion.Euler(new Vector3(0f, Random.Range(0f, 359f), 0f));
        }

        transform.GetChild(0).localPosition = new Vector3(0f, 0.1f, 0f);

        float randomScale = Random.Range(2f, 5f);

        LeanTween.scale(this.gameObject, new Vector3(randomScale, 1f, randomScale), 1f).setEase(LeanTweenType.easeInQuad);
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
    }
}
