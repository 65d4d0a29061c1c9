/*
 * Keeps the LevelManager's rigidbody list in step with this object's enabled state, adding its
 * Rigidbody on enable and removing it on disable, except in the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CachePauseVelocity : MonoBehaviour
{
    private void OnEnable()
    {
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().AddRigidbodyToList(GetComponent<Rigidbody>());
        }
    }

    private void OnDisable()
    {
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().RemoveRigidbodyFromList(GetComponent<Rigidbody>());
        }
    }
}
