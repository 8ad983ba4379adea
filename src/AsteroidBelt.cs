/*
 * Scatters randomly chosen asteroid prefabs once on start across a jittered grid, with x and y
 * starting at -5 and z running further, up to 16.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class AsteroidBelt : MonoBehaviour
    {
        public List<RealisticAsteroid> AsteroidPrefabs;
        // Use this for initialization
        void Start()
        {
            ReleaseAsteroids();
        }

        private void ReleaseAsteroids()
        {
            // Each axis advances by a random 3 to 5 units, so spacing varies from row to row; x
            // taking -5, -1.2, 2.5 and then reaching 6.4 gives three columns.
            for (float x = -5; x < 6; x += Random.Range(3f, 5f))
            {
                for (float y = -5; y < 6; y += Random.Range(3f, 5f))
                {
                    for (float z = -5; z < 16; z += Random.Range(3f, 5f))
                    {
                        Instantiate(AsteroidPrefabs[Random.Range(0, AsteroidPrefabs.Count)], new Vector3(x,y,z), Quaternion.identity);
                    }
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
