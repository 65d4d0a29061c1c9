// Stand-in for the EleckTek level generator (EleckTek.GeneratorBehaviour), written from this project's calls.
using UnityEngine;

namespace EleckTek
{
    // Lays a MapWidth x MapHeight grid of randomly picked 10-unit tiles from the origin, as its children.
    public class GeneratorBehaviour : MonoBehaviour
    {
        public int MapWidth = 16;
        public int MapHeight = 16;
        public GameObject[] TilePrefabs;

        public void Generate()
        {
            for (int x = 0; x < MapWidth; x++)
            {
                for (int z = 0; z < MapHeight; z++)
                {
                    GameObject prefab = TilePrefabs[Random.Range(0, TilePrefabs.Length)];
                    Instantiate(prefab, new Vector3(x * 10f, 0f, z * 10f), Quaternion.identity, transform);
                }
            }
        }
    }
}
