/*
 * Builds one asteroid from its saved AsteroidModel by instantiating a child part for each part
 * model. It then spins the asteroid every frame and turns its parts on or off by their distance
 * from the camera. CreateAsteroid must run before the first Update, because Show and Hide walk the
 * parts list that it creates. Remove tears down the parts and the model entry before destroying
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class AsteroidGenerator: MonoBehaviour
    {
        /// <summary>
        /// Spin rates in degrees per second, copied from the model's Rotation values by
        /// CreateAsteroid.
        /// </summary>
        float _DeltaRotX = 0;
        float _DeltaRotY = 0;
        float _DeltaRotZ = 0;
        List<Asteroid> _Parts;
        public float Distance => Vector3.Distance(this.transform.position,Camera.main.transform.position);
        public List<Asteroid> AsteroidPrefabs;
        public AsteroidModel Model;
        void Update()
        {
            // Parts within 500 units of the main camera are active; farther parts are deactivated,
            // so their scripts stop updating.
            if(Distance < 500)
            {
                Show();
            }
            else
            {
                Hide();
            }

            // Rate times frame time is added to the current Euler angles, which keeps the spin
            // independent of frame rate; 10 degrees per second over a 0.02 s frame adds 0.2
            // degrees.
            var rotX = this.transform.rotation.eulerAngles.x + _DeltaRotX * Time.deltaTime;
            var rotY = this.transform.rotation.eulerAngles.y + _DeltaRotY * Time.deltaTime;
            var rotZ = this.transform.rotation.eulerAngles.z + _DeltaRotZ * Time.deltaTime;

            this.transform.rotation = Quaternion.Euler(rotX, rotY, rotZ);
        }


        public void Show()
        {
            foreach(var part in _Parts)
            {
                // Parts already destroyed, for example by mining, compare equal to null and are
                // skipped.
                if(part !=null)
                {
                    part.gameObject.SetActive(true);
                }
            }
        }

        public void Hide()
        {
            foreach (var part in _Parts)
            {
                if (part != null)
                {
                    part.gameObject.SetActive(false);
                }
            }
        }

        public void Remove()
        {
            foreach (var part in _Parts)
            {
                if (part != null)
                {
                    part.Remove();
                }
            }
            GlobalLogic.Instance.Game.RemoveAsteroid(Model);
            Destroy(gameObject);
        }

        public void CreateAsteroid(AsteroidModel model)
        {
            Model = model;
            _Parts = new List<Asteroid>();
            _DeltaRotX = model.Rotation.Position.x;
            _DeltaRotY = model.Rotation.Position.y;
            _DeltaRotZ = model.Rotation.Position.z;
            foreach (var part in model.Parts)
            {
                // Every part uses the prefab chosen by the asteroid's type, so that type must be a
                // valid index into AsteroidPrefabs.
                var prefab = AsteroidPrefabs[model.AsteroidType];
                // The part is parented to this object so it rotates with it; the part location is
                // used as its world position at placement.
                var asteroid = Instantiate(prefab, part.Location.Position, Quaternion.identity, transform);
                asteroid.Model = part;
                asteroid.ParentModel = model;
                _Parts.Add(asteroid);
            }
        }
    }
}
