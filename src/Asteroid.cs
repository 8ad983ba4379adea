/*
 * Represents one chunk of an asteroid in the scene and links its GameObject to its part model and
 * parent model in the saved game. Explode spawns the particle prefab and can credit five units of
 * cargo of this asteroid's type. It then calls Remove, which deletes the part from the model and
 * destroys the object.
 */
using UnityEngine;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class Asteroid : MonoBehaviour
    {
        public bool Checked;
        public int AsteroidType;
        public AsteroidModel ParentModel;
        public AsteroidPartModel Model;
        /// <summary>
        /// Each coordinate is cast to int, which truncates toward zero, so (2.7, -1.4, 0.9) gives
        /// (2, -1, 0).
        /// </summary>
        public Vector3Int Location => new Vector3Int((int)transform.position.x,(int)transform.position.y,(int)transform.position.z);
        public GameObject Particles;



        // Use this for initialization
        void Awake()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }


        public void Explode(bool addCargo)
        {
            var particles = Instantiate(Particles, transform.position, Quaternion.identity);
            particles.GetComponent<DestroyOverTime>().Initialize(1f);
            if (addCargo)
            {
                GlobalLogic.Instance.Game.AddCargo(AsteroidType, 5);
            }
            Remove();
        }

        public void Remove()
        {
            GlobalLogic.Instance.Game.RemoveAsteroidPart(ParentModel,Model);            
            Destroy(gameObject);
        }

        /// <summary>
        /// The amount is ignored, so any hit explodes the part and adds cargo.
        /// </summary>
        public void Mine(int amount)
        {
            Explode(true);
        }
    }
}
