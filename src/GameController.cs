/*
 * Runs the play scene. On start it places the saved asteroids one at a time, sets the game state
 * to Active once all exist, and saves the game every five seconds. Each frame, a click fires a
 * mining laser when the cooldown has passed and item 0 is selected. The scroll wheel moves the
 * selected item index between 0 and 9, and the selected slot gets a green border.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class GameController : MonoBehaviour
    {
        public AsteroidGenerator Asteroid;
        public Transform MiningLaserMount;
        public MiningLaser MiningLaserPrefab;
        public float FireRate = 2f;
        private float _NextFireTime;
        private int _AsteroidIndex;
        public List<Image> ItemBorders;
        public List<SpriteRenderer> Items;
        public RectTransform ProgressBar;
        public float ProgressBarMaxWidth;

        void Start()
        {
            // The first shot is allowed only FireRate seconds after start.
            _NextFireTime = Time.time + FireRate;
            _AsteroidIndex = 0;
            StartCoroutine(PlaceAsteroid());
            // SaveGame is called by name, first after 5 seconds and then every 5 seconds.
            InvokeRepeating("SaveGame", 5f, 5f);
        }

        void SaveGame()
        {
            GlobalLogic.Instance.Game.Save();
        }

            /// <summary>
            /// Places one asteroid per call, then waits 0.1 s before starting a new coroutine for
            /// the next one, so 30 asteroids take about three seconds and their creation is spread
            /// over frames.
            /// </summary>
            System.Collections.IEnumerator PlaceAsteroid()
        {
            // With no saved asteroids, the game becomes Active at once.
            if (_AsteroidIndex >= GlobalLogic.Instance.Game.Asteroids.Count)
            {
                GlobalLogic.Instance.Game.State = GameStates.Active;
                yield break;
            }
            var loc = GlobalLogic.Instance.Game.Asteroids[_AsteroidIndex].Location.Position;
            var asteroid = Instantiate(Asteroid, loc, Quaternion.identity);
            asteroid.CreateAsteroid(GlobalLogic.Instance.Game.Asteroids[_AsteroidIndex]);
            yield return new WaitForSeconds(0.1f);
            _AsteroidIndex++;
            if (_AsteroidIndex < GlobalLogic.Instance.Game.Asteroids.Count)
            {
                StartCoroutine(PlaceAsteroid());
            }
            else
            {
                GlobalLogic.Instance.Game.State = GameStates.Active;
            }

        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) && (Time.time > _NextFireTime))
            {
                _NextFireTime = Time.time + FireRate;
                // Only item 0 fires a shot, but any selected index restarts the cooldown.
                switch (GlobalLogic.Instance.Game.SelectedItemIndex)
                {
                    case 0:
                        Instantiate(MiningLaserPrefab, MiningLaserMount.position, Quaternion.identity);
                        break;
                }
            }

            var val = Input.GetAxis("Mouse ScrollWheel");
            if (val < 0f)
            {
                GlobalLogic.Instance.Game.SelectedItemIndex -= 1;
            }
            if (val > 0f)
            {
                GlobalLogic.Instance.Game.SelectedItemIndex += 1;
            }

            // Clamping after the change keeps the index within the ten slots, so scrolling past
            // either end stays at 0 or 9.
            GlobalLogic.Instance.Game.SelectedItemIndex = Mathf.Clamp(GlobalLogic.Instance.Game.SelectedItemIndex, 0, 9);

            // Expects ItemBorders to hold at least ten entries.
            for (int i = 0; i < 10; i++)
            {
                if (GlobalLogic.Instance.Game.SelectedItemIndex == i)
                {
                    ItemBorders[i].color = Color.green;
                }
                else
                {
                    ItemBorders[i].color = Color.white;
                }
            }
        }
    }
}
