/*
 * Runs the start screen: it wires the Continue and New Game buttons and, for a new game, fills a
 * fresh game model with asteroids across a cube of integer positions. GenerateSystem resets a
 * shared placement cursor and progress sum, then starts TryPlaceAsteroid, a coroutine that may
 * place an asteroid at the cursor, waits, moves the cursor by a random stride and starts itself
 * again. Once the cursor leaves the cube the game is saved and the game scene loaded. Update reads
 * the progress sum each frame to size the bar and lock the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace ZentaVia.Games.BCB.Asteroids
{
    /// <summary>
    /// Start dereferences all four UI fields below, so each must be assigned before the scene runs.
    /// </summary>
    public class SystemController : MonoBehaviour
    {
        /// <summary>
        /// Full width of the progress bar.
        /// </summary>
        public float MaxProgressBar = 1120;

        public RectTransform ProgressBar;
        public Button ContinueButton;
        public Button NewGameButton;
        public Text NewGameText;

        /// <summary>
        /// Placement cursor: Z advances fastest, then Y, then X, like an odometer, each running
        /// from _MinValue until it passes _MaxValue.
        /// </summary>
        private int _XPlacement;
        private int _YPlacement;
        private int _ZPlacement;

        /// <summary>
        /// Bounds of the cube the cursor sweeps, from -500 to 500 on each axis.
        /// </summary>
        private int _MinValue = -500;
        private int _MaxValue = 500;

        /// <summary>
        /// Set by GenerateSystem; while true, Update disables both buttons and redraws the bar.
        /// </summary>
        private bool _GeneratingSystem;
        /// <summary>
        /// Running sum of every random stride, 150 to 299 per step, read by Update for the bar.
        /// </summary>
        private float _Progress;
        private DateTime _StartTime;

        private void Start()
        {
            _GeneratingSystem = false;

            ProgressBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);

            ContinueButton.onClick.AddListener(LaunchGame);
            NewGameButton.onClick.AddListener(GenerateSystem);

            NewGameText.enabled = false;

            GlobalLogic.Instance.Game.State = GameStates.Loading;
        }

        public void LaunchGame()
        {
            // Loads by name, so a scene called GameScene must be included in the build.
            SceneManager.LoadScene("GameScene");
        }   

        private void Update()
        {
            // Continue needs at least one asteroid in the current game; both buttons lock during
            // generation so a second click cannot start another coroutine chain.
            ContinueButton.interactable = !_GeneratingSystem && GlobalLogic.Instance.Game.Asteroids.Count > 0;
            NewGameButton.interactable = !_GeneratingSystem;

            if (_GeneratingSystem)
            {
                // 30000 is the expected total of the random steps, so the bar reaches full width
                // near the end; e.g. progress 15000 gives 0.5 and a bar half as wide. It can overshoot
                // or stop short because steps are random.
                float percentage = _Progress / 30000;
                float distance = MaxProgressBar * percentage;

                ProgressBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, distance);
            }
        }

        public void GenerateSystem()
        {
            // Replaces the whole game model, so asteroids from an earlier game are dropped before
            // placement starts.
            GlobalLogic.Instance.Game = GameModel.CreateNew();
            _StartTime = DateTime.Now;

            _Progress = 0;
            
            _GeneratingSystem = true;
            NewGameText.enabled = true;

            _XPlacement = _YPlacement = _ZPlacement = _MinValue;

            StartCoroutine(TryPlaceAsteroid());
        }

        private IEnumerator TryPlaceAsteroid()
        {
            // Range with int arguments returns 0 to 99, so about 25 of every 100 steps place an
            // asteroid.
            if (UnityEngine.Random.Range(0, 100) < 25)
            {
                // A position is used only if all three coordinates lie outside -10 to 10; for
                // example (-500, 5, 300) is skipped because Y is 5, so three slabs through the
                // centre stay empty.
                if (_XPlacement < -10 || _XPlacement > 10)
                {
                    if (_YPlacement < -10 || _YPlacement > 10)
                    {
                        if (_ZPlacement < -10 || _ZPlacement > 10)
                        {
                            // AsteroidType below takes 0 to 6, and Rotation holds a random vector
                            // with each component from -1 to 1.
                            AsteroidModel asteroid = new AsteroidModel()
                            {
                                Location = new LocationModel()
                                {
                                    Position = new Vector3(_XPlacement, _YPlacement, _ZPlacement)
                                },

                                AsteroidType = UnityEngine.Random.Range(0, 7),

                                Rotation = new LocationModel()
                                {
                                    Position = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))
                                }
                            };

                            asteroid.Parts = CreateAsteroidParts(asteroid);

                            GlobalLogic.Instance.Game.Asteroids.Add(asteroid);
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.2f);

            bool tryAgain = true;
            
            // One random stride of 150 to 299 feeds the progress sum and whichever axes carry
            // over.
            int rand = UnityEngine.Random.Range(150, 300);
            _Progress += rand;
            _ZPlacement += rand;

            // Carry: for example Z at 400 plus 200 gives 600, which passes 500, so Z returns to
            // -500 and Y moves on by the same 200.
            if (_ZPlacement > _MaxValue)
            {
                _ZPlacement = _MinValue;
                _YPlacement += rand;

                if (_YPlacement > _MaxValue)
                {
                    _YPlacement = _MinValue;
                    _XPlacement += rand;

                    if (_XPlacement > _MaxValue)
                    {
                        tryAgain = false;
                        
                        // Saves before loading the scene; LoadScene finishes on the next frame, so
                        // the log lines after it still run.
                        GlobalLogic.Instance.Game.Save();
                        LaunchGame();

                        Debug.Log($"{_Progress}");

                        TimeSpan ts = DateTime.Now - _StartTime;
                        Debug.Log($"GEN TIME: {ts.Minutes}:{ts.Seconds}");
                    }
                }
            }

            if (tryAgain)
            {
                // Each step starts a fresh coroutine for the next one instead of looping, and the
                // chain ends only when tryAgain is false.
                StartCoroutine(TryPlaceAsteroid());
            }
        }

        /// <summary>
        /// Builds one asteroid as a blob of unit cells around its Location.Position, grown in
        /// breadth-first waves where each new cell may add any of its six neighbours inside a
        /// random box.
        /// </summary>
        public List<AsteroidPartModel> CreateAsteroidParts(AsteroidModel model)
        {
            List<AsteroidPartModel> asteroidParts = new List<AsteroidPartModel>();

            float x = UnityEngine.Random.Range(-1f, 1f);
            float y = UnityEngine.Random.Range(-1f, 1f);
            float z = UnityEngine.Random.Range(-1f, 1f);

            Vector3 middle = model.Location.Position;

            // Box sizes run from 8 to 19 cells per axis; for example XParts 11 gives 11/2 = 5 by
            // integer division, so minX is centre minus 6, maxX centre plus 6, and the strict
            // tests below allow X offsets -5 to 5.
            int XParts = UnityEngine.Random.Range(8, 20);
            int YParts = UnityEngine.Random.Range(8, 20);
            int ZParts = UnityEngine.Random.Range(8, 20);

            int type = model.AsteroidType;

            float minX = middle.x - XParts / 2 - 1;
            float minY = middle.y - YParts / 2 - 1;
            float minZ = middle.z - ZParts / 2 - 1;

            float maxX = middle.x + XParts / 2 + 1;
            float maxY = middle.y + YParts / 2 + 1;
            float maxZ = middle.z + ZParts / 2 + 1;

            // Holds cells found in the current wave, starting with the centre cell; the outer loop
            // ends once a wave finds none.
            List<AsteroidPartModel> tempList = new List<AsteroidPartModel>();
            tempList.Add(new AsteroidPartModel()
            {
                Location = new LocationModel()
                {
                    Position = middle
                }
            });

            while (tempList.Count > 0)
            {
                // New cells join the result only here, so the foreach below adds to tempList
                // without changing the list it walks, and one pass marks every part checked.
                asteroidParts.AddRange(tempList);
                tempList.Clear();

                while (asteroidParts.Any(p => !p.Checked))
                {
                    foreach (var part in asteroidParts.Where(p => !p.Checked))
                    {
                        part.Checked = true;

                        // The distance is cast to int before scaling: under 1 gives 0, so a
                        // neighbour passes on 99 rolls of 100; 2.5 gives 50, passing on 49; 4 or
                        // more gives at least 100, so those cells add nothing.
                        int chance = ((int)Vector3.Distance(middle, part.Location.Position) * 25);

                        float lx = part.Location.Position.x;
                        float ly = part.Location.Position.y;
                        float lz = part.Location.Position.z;

                        // Positions stay whole numbers, since the centre comes from the integer
                        // cursor and each step is 1, so the int casts lose nothing; a neighbour
                        // refused here may still be added from another cell.
                        if (ly + 1 < maxY &&
                            !asteroidParts.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly + 1, (int)lz)) &&
                            !tempList.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly + 1, (int)lz)) &&
                            UnityEngine.Random.Range(0, 100) > chance)
                        {
                            // Hit points scale with the asteroid type, for example type 3 gives
                            // 30.
                            tempList.Add(new AsteroidPartModel
                            {
                                HitPoints = 10 * type,
                                Location = new LocationModel()
                                {
                                    Position = new Vector3(lx, ly + 1, lz)
                                }
                            });
                        }

                        // The remaining five tests repeat the one above for down on Y, then up and
                        // down on X and Z, each against its own box bound.
                        if (ly - 1 > minY &&
                         !asteroidParts.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly - 1, (int)lz)) &&
                         !tempList.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly - 1, (int)lz)) &&
                         UnityEngine.Random.Range(0, 100) > chance)
                        {
                            tempList.Add(new AsteroidPartModel
                            {
                                HitPoints = 10 * type,
                                Location = new LocationModel()
                                {
                                    Position = new Vector3(lx, ly - 1, lz)
                                }
                            });
                        }

                        if (lx + 1 < maxX &&
                         !asteroidParts.Any(p => p.Location.Position == new Vector3Int((int)lx + 1, (int)ly, (int)lz)) &&
                         !tempList.Any(p => p.Location.Position == new Vector3Int((int)lx + 1, (int)ly, (int)lz)) &&
                         UnityEngine.Random.Range(0, 100) > chance)
                        {
                            tempList.Add(new AsteroidPartModel
                            {
                                HitPoints = 10 * type,
                                Location = new LocationModel()
                                {
                                    Position = new Vector3(lx + 1, ly, lz)
                                }
                            });
                        }

                        if (lx - 1 > minX &&
                         !asteroidParts.Any(p => p.Location.Position == new Vector3Int((int)lx - 1, (int)ly, (int)lz)) &&
                         !tempList.Any(p => p.Location.Position == new Vector3Int((int)lx - 1, (int)ly, (int)lz)) &&
                         UnityEngine.Random.Range(0, 100) > chance)
                        {
                            tempList.Add(new AsteroidPartModel
                            {
                                HitPoints = 10 * type,
                                Location = new LocationModel()
                                {
                                    Position = new Vector3(lx - 1, ly, lz)
                                }
                            });
                        }

                        if (lz + 1 < maxZ &&
                         !asteroidParts.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly, (int)lz + 1)) &&
                         !tempList.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly, (int)lz + 1)) &&
                         UnityEngine.Random.Range(0, 100) > chance)
                        {
                            tempList.Add(new AsteroidPartModel
                            {
                                HitPoints = 10 * type,
                                Location = new LocationModel()
                                {
                                    Position = new Vector3(lx, ly, lz + 1)
                                }
                            });
                        }

                        if (lz - 1 > minZ &&
                         !asteroidParts.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly, (int)lz - 1)) &&
                         !tempList.Any(p => p.Location.Position == new Vector3Int((int)lx, (int)ly, (int)lz - 1)) &&
                         UnityEngine.Random.Range(0, 100) > chance)
                        {
                            tempList.Add(new AsteroidPartModel
                            {
                                HitPoints = 10 * type,
                                Location = new LocationModel()
                                {
                                    Position = new Vector3(lx, ly, lz - 1)
                                }
                            });
                        }
                    }
                }
            }

            return asteroidParts;
        }
    }
}
