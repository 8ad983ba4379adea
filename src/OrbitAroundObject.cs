using UnityEngine;

namespace ZentaVia.Games.BCB.Asteroids
{
    /// <summary>
    /// Make the object move in a circular orbit around a specified center object.
    /// Also the object can gradualy approach to this center position.
    /// This script should be placed on the object you want to orbit.
    /// </summary>
    public class OrbitAroundObject : MonoBehaviour
    {

        public Transform center;                    // The center transform we are orbitting around.
        public Vector3 axis = Vector3.up;           // The rotation axis.

        public float radius = 200.0f;               // Target radius for our object.
        public float radiusSpeed = 0.5f;            // The speed by which our object should approach the target radius.
        public float rotationSpeed = 80.0f;         // The speed of our object's movement.

        public Vector3 desiredPosition;
        void Start()
        {
            // Snaps onto the orbit at the inspector radius, then sets the target to 2. At 0.5
            // units per second, 200 down to 2 takes 396 seconds.
            transform.position = (transform.position - center.position).normalized * radius + center.position;
            radius = 2f;
        }

        void Update()
        {
            // Spin the object around the target at the desired speed.
            transform.RotateAround(center.position, axis, rotationSpeed * Time.deltaTime);

            // Move our position a step closer to the target.
            desiredPosition = (transform.position - center.position).normalized * radius + center.position;
            // MoveTowards never overshoots, so the radius settles exactly at the target.
            transform.position = Vector3.MoveTowards(transform.position, desiredPosition, Time.deltaTime * radiusSpeed);

        }
    }
}
