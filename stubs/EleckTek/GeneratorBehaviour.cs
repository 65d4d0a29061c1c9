// Stand-in for the EleckTek level generator (EleckTek.GeneratorBehaviour), written from this project's calls.
using UnityEngine;

namespace EleckTek
{
    // Lays a MapWidth x MapHeight grid of 10-unit tiles from the origin, as its children: tile i spans
    // i * 10 to i * 10 + 10. The outer ring is BorderTile; the tiles inside are picked at random.
    public class GeneratorBehaviour : MonoBehaviour
    {
        public int MapWidth = 16;
        public int MapHeight = 16;
        public GameObject[] TilePrefabs;
        public GameObject BorderTile;

        public void Generate()
        {
            for (int x = 0; x < MapWidth; x++)
            {
                for (int z = 0; z < MapHeight; z++)
                {
                    bool border = x == 0 || z == 0 || x == MapWidth - 1 || z == MapHeight - 1;
                    GameObject prefab = border ? BorderTile : TilePrefabs[Random.Range(0, TilePrefabs.Length)];
                    Instantiate(prefab, new Vector3(x * 10f + 5f, 0f, z * 10f + 5f), Quaternion.identity, transform);
                }
            }
        }
    }
}
