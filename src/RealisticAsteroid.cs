/*
 * Gives a decorative asteroid a small random tumble that is applied again every frame.
 */
using UnityEngine;

using Vector3 = UnityEngine.Vector3;
using Random = UnityEngine.Random;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class RealisticAsteroid : MonoBehaviour
    {
        private Vector3 _RotSpeed;
        // Use this for initialization
        void Awake()
        {
            // These are degrees added per frame, not per second, so the spin rate follows the
            // frame rate; the z range leans negative.
            _RotSpeed = new Vector3(Random.Range(-0.125f,0.125f), Random.Range(-0.125f, 0.125f), Random.Range(-0.25f, 0.125f));
        }

        // Update is called once per frame
        void Update()
        {
            var rotX = this.transform.rotation.eulerAngles.x + _RotSpeed.x;
            // eulerAngles returns values from 0 to 360, so an angle that passes 359 snaps to 0,
            // and a negative step from 0 yields a small negative angle that Quaternion.Euler still
            // accepts.
            if(rotX > 359 || rotX < -359)
            {
                rotX = 0;
            }
            var rotY = this.transform.rotation.eulerAngles.y + _RotSpeed.y;
            if (rotY > 359 || rotY < -359)
            {
                rotY = 0;
            }
            var rotZ = this.transform.rotation.eulerAngles.z + _RotSpeed.z;
            if (rotZ > 359 || rotZ < -359)
            {
                rotZ = 0;
            }

            var rot = new Vector3(rotX, rotY, rotZ);

            transform.rotation = Quaternion.Euler(rot);
        }
    }
}
