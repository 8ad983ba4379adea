using UnityEngine;


namespace ZentaVia.Games.BCB.Asteroids
{
    public class DestroyOverTime : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Destroys this object after lifetime seconds. Invoke looks up Expire by name, so renaming
        /// it breaks this.
        /// </summary>
        public void Initialize(float lifetime)
        {
            Invoke("Expire", lifetime);
        }

        private void Expire()
        {
            Destroy(gameObject);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
