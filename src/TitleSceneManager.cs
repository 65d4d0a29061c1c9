/*
 * Turns every environment off in Awake, then turns one random one back on.
 */
using UnityEngine;

public class TitleSceneManager : MonoBehaviour {

    [SerializeField] private GameObject[] environments;

    private void Awake() {

        for(int i = 0; i < environments.Length; i++) {
            environments[i].SetActive(false);
        }

        // The int overload of Random.Range excludes its upper bound, so any valid index can come
        // up.
        int index = Random.Range(0, environments.Length);
        environments[index].SetActive(true);
    }


}
