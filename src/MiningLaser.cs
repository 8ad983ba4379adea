/*
 * Drives a fired laser shot along the camera's current facing and mines the first asteroid part it
 * touches.
 */
using UnityEngine;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class MiningLaser : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            var body = GetComponent<Rigidbody>();
            // The push follows the camera's forward every frame, so the shot's path bends when the
            // camera turns.
            body.AddForce(Camera.main.transform.forward * 200, ForceMode.Acceleration);
            // Shots more than 20 units from the camera are destroyed without hitting anything.
            if (Vector3.Distance(Camera.main.transform.position, transform.position) > 20)
            {
                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Asteroid")
            {
                // Mining explodes the part and adds cargo, and the shot is used up.
                other.gameObject.GetComponent<Asteroid>().Mine(GlobalLogic.Instance.Game.MiningLaserStrength);
                Destroy(gameObject);
            }
        }
    }
}
