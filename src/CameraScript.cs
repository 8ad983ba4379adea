/*
 * Flies the player's ship as a free camera. Keyboard input accelerates a damped velocity and mouse
 * movement turns the ship. The pose is written back to the game model every frame, so saves keep
 * it. Movement runs only while the game state is Active and the cursor is locked; a click locks
 * the cursor and Escape frees it. Hitting an asteroid trigger reverses and amplifies the velocity
 * and explodes that part without cargo.
 */
using UnityEngine;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class CameraScript : MonoBehaviour
    {

        public float acceleration = 50; // how fast you accelerate
        public float accSprintMultiplier = 4; // how much faster you go when "sprinting"
        public float lookSensitivity = 1; // mouse look sensitivity
        public float dampingCoefficient = 5; // how quickly you break to a halt after you stop your input
        public bool focusOnEnable = true; // whether or not to focus and lock cursor immediately on enable

        Rigidbody _Body;

        void Awake()
        {
            _Body = GetComponent<Rigidbody>();
            // Restores the ship pose stored in the game model, where the rotation is kept as Euler
            // angles.
            transform.position = GlobalLogic.Instance.Game.ShipLocation.Position;
            transform.rotation = Quaternion.Euler(GlobalLogic.Instance.Game.ShipRotation.Position);
        }

        Vector3 velocity; // current velocity

        void OnTriggerEnter(Collider other)
        {
            if(other.tag == "Asteroid")
            {
                // Flips the velocity and multiplies it by ten, a bounce that damping then slows
                // down again.
                velocity *= -10;
                other.GetComponent<Asteroid>().Explode(false);
            }
        }

        static bool Focused
        {
            // Focus is read from and written to the global cursor state, so every instance shares
            // it.
            get => Cursor.lockState == CursorLockMode.Locked;
            set
            {
                Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
                Cursor.visible = !value;
            }
        }

        void OnEnable()
        {
            if (focusOnEnable) Focused = true;
        }

        void OnDisable()
        {
            Focused = false;
        }

        void Update()
        {
            // Until placement of the saved asteroids sets the state to Active, nothing moves and
            // the pose is not written back.
            if(GlobalLogic.Instance.Game.State != GameStates.Active)
            {
                return;
            }
            // Damping removes a fraction, dampingCoefficient times deltaTime, of the velocity each
            // frame; at 5 and 0.02 s that is a tenth. Position then advances by the damped
            // velocity.
            try
            {

            
                // Update
                if (Focused) UpdateInput();
                else if (Input.GetMouseButtonDown(0)) Focused = true;

                // Physics
                velocity = Vector3.Lerp(velocity, Vector3.zero, dampingCoefficient * Time.deltaTime);
                transform.position += velocity * Time.deltaTime;
            }
            catch
            {
                // Any exception during input or motion stops the ship instead of leaving it
                // drifting.
                velocity = Vector3.zero;
            }

            // Written back every active frame, so the periodic save holds the current pose.
            GlobalLogic.Instance.Game.ShipLocation.Position = transform.position;
            GlobalLogic.Instance.Game.ShipRotation.Position = transform.rotation.eulerAngles;
        }

        void UpdateInput()
        {
            // Position
            velocity += GetAccelerationVector() * Time.deltaTime;

            // Rotation
            Vector2 mouseDelta = lookSensitivity * new Vector2(Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"));
            Quaternion rotation = transform.rotation;
            // Yaw is applied around world up on the left and pitch around local right on the
            // right, which keeps the view from rolling.
            Quaternion horiz = Quaternion.AngleAxis(mouseDelta.x, Vector3.up);
            Quaternion vert = Quaternion.AngleAxis(mouseDelta.y, Vector3.right);
            transform.rotation = horiz * rotation * vert;

            // Release cursor on escape keypress
            if (Input.GetKeyDown(KeyCode.Escape))
                Focused = false;
        }

        Vector3 GetAccelerationVector()
        {
            Vector3 moveInput = default;

            // A local function that adds a direction while its key is held, so opposite keys
            // cancel out.
            void AddMovement(KeyCode key, Vector3 dir)
            {
                if (Input.GetKey(key))
                    moveInput += dir;

            }
            AddMovement(KeyCode.W, Vector3.forward);
            AddMovement(KeyCode.S, Vector3.back);
            AddMovement(KeyCode.D, Vector3.right);
            AddMovement(KeyCode.A, Vector3.left);
            AddMovement(KeyCode.Space, Vector3.up);
            AddMovement(KeyCode.LeftControl, Vector3.down);
            // Normalizing keeps diagonal input from being faster, and TransformVector turns the
            // local direction into world space.
            Vector3 direction = transform.TransformVector(moveInput.normalized);

            // Holding Left Shift multiplies the acceleration; with the defaults, 50 times 4 gives
            // 200.
            if (Input.GetKey(KeyCode.LeftShift))
                return direction * (acceleration * accSprintMultiplier); // "sprinting"
            return direction * acceleration; // "walking"
        }
    }
}
