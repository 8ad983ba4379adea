using UnityEngine;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class LookAtObject : MonoBehaviour {
        public Transform ObjectToLookAt;
        // Use this for initialization
        void Start () {
		
	    }
	
	    // Update is called once per frame
	    void Update () {
            // Re-aimed each frame so it follows a moving target.
            gameObject.transform.LookAt(ObjectToLookAt);
        }
    }
}
