/*
 * Holds the game's persistent state and its save format. A single static GlobalLogic loads a
 * GameModel when it is first used, and the scene scripts read and change that one model. GameModel
 * holds cargo, ship pose, item selection and asteroid models. It saves itself by binary
 * serialization into a Base64 string in PlayerPrefs. Loading reverses this through a binder that
 * accepts only the listed model types, and it falls back to a fresh model on failure or a version
 * mismatch.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZentaVia.Games.BCB.Asteroids
{
    public class GlobalLogic
    {
        public GameModel Game;
        public GlobalLogic()
        {
            Game = GameModel.Load();            
        }

        /// <summary>
        /// The static field initializer creates the instance, so the saved game is loaded when the
        /// class is first touched.
        /// </summary>
        public static GlobalLogic Instance = new GlobalLogic();
    }

    [Serializable]
    public class AsteroidModel
    {
        public LocationModel Location;
        public LocationModel Rotation;
        public int AsteroidType;
        /// <summary>
        /// Each entry becomes one mineable Asteroid part when the asteroid is placed.
        /// </summary>
        public List<AsteroidPartModel> Parts;

        public static AsteroidModel CreateNew()
        {
            return new AsteroidModel
            {
                Location = new LocationModel(),
                Rotation = new LocationModel(),
                Parts = new List<AsteroidPartModel>()
            };
        }
    }

    [Serializable]
    public class AsteroidPartModel
    {
        public LocationModel Location;
        public bool Checked;
        public int HitPoints;
    }

    [Serializable]
    public class GameModel
    {
        public GameStates State;
        /// <summary>
        /// Sums all cargo amounts; an empty dictionary gives 0.
        /// </summary>
        public int TotalCargo
        {
            get
            {
                var sum = 0;
                foreach(var amount in Cargo.Values)
                {
                    sum += amount;
                }
                return sum;
            }
        }
        /// <summary>
        /// CreateNew overrides this with 25.
        /// </summary>
        public int MaxCargo = 20;
        /// <summary>
        /// Integer percentage of capacity; 10 of 25 gives 40.
        /// </summary>
        public int PercentCargoFull => (int)(((float)TotalCargo / MaxCargo) * 100);
        public Dictionary<int, int> Cargo;
        public int Credits;
        public LocationModel MiningLaserTarget;
        public bool MiningLaserOn;
        public int MiningLaserStrength;
        public int SelectedItemIndex;
        public List<AsteroidModel> Asteroids;
        public string GameVersion;

        public LocationModel ShipLocation;
        public LocationModel ShipRotation;

        /// <summary>
        /// Starting state for a new or unreadable save: empty cargo and asteroid lists, laser
        /// strength 1 and zeroed location models.
        /// </summary>
        public static GameModel CreateNew()
        {
            return new GameModel
            {
                Cargo = new Dictionary<int, int>(),
                MaxCargo = 25,
                MiningLaserOn = false,
                MiningLaserTarget = new LocationModel(),
                MiningLaserStrength = 1,
                Asteroids = new List<AsteroidModel>(),
                ShipLocation = new LocationModel(),
                ShipRotation = new LocationModel()
            };
        }

        /// <summary>
        /// Removal is by reference, and a part that is not in the list is ignored.
        /// </summary>
        public void RemoveAsteroidPart(AsteroidModel asteroid, AsteroidPartModel part)
        {
            asteroid.Parts.Remove(part);
        }

        public void RemoveAsteroid(AsteroidModel asteroid)
        {
            Asteroids.Remove(asteroid);
        }

        public void AddCargo(int type, int amount)
        {
            // Keeps total cargo at or below capacity: at 23 of 25, adding 5 adds only 2. When the
            // hold is full it adds 0, which still creates an entry for a new type.
            if(TotalCargo + amount > MaxCargo)
            {
                //clamp
                amount = MaxCargo - TotalCargo;
            }

            if (Cargo.ContainsKey(type))
            {
                Cargo[type] += amount;
            }
            else
            {
                Cargo.Add(type, amount);
            }
        }

        public static GameModel Load()
        {
            var model = CreateNew();
            // A fresh model's GameVersion serves as the current version for the comparison below.
            var curVer = model.GameVersion;
            try
            { 
                // The binder limits which types the stream may create to the saved model types.
                BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveDataBinder() };
                var b64 = PlayerPrefs.GetString("gamedata");
                // A missing or blank save leaves the fresh model in place.
                if (!string.IsNullOrWhiteSpace(b64))
                { 
                    byte[] bytes = System.Convert.FromBase64String(b64);

                    //serialization
                    using (MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length))
                    {
                        // Write the bytes to the stream
                        ms.Write(bytes, 0, bytes.Length);
                        // Be sure to set the position to the start of the written data
                        ms.Position = 0;
                        // A stream whose root is another type yields null through the as cast, and
                        // the check below replaces that null.
                        model = formatter.Deserialize(ms) as GameModel;
                    }
                }                
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                model = CreateNew();
            }

            // A save written with a different GameVersion is discarded instead of loaded.
            if(model == null || model.GameVersion != curVer)
            {
                model = CreateNew();
            }

            return model;
        }
        /// <summary>
        /// Logs the error and returns false if serialization or storing fails; the stored string is
        /// replaced only on success.
        /// </summary>
        public bool Save()
        {
            var noErrors = true;
            try
            { 
                // Writing needs no binder, but the types it writes must be among those Load's
                // binder accepts.
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    formatter.Serialize(ms, this);
                    PlayerPrefs.SetString("gamedata", System.Convert.ToBase64String(ms.ToArray()));
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                noErrors = false;
            }

            return noErrors;
        }
    }

    /// <summary>
    /// Lets the saved game's data make only the types that a GameModel is saved as.
    /// </summary>
    public class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Every type a saved GameModel graph contains, including the dictionary's comparer and the
        /// generic lists.
        /// </summary>
        static readonly Type[] _SavedTypes =
        {
            typeof(GameModel), typeof(GameStates), typeof(Dictionary<int, int>), typeof(KeyValuePair<int, int>),
            EqualityComparer<int>.Default.GetType(), typeof(List<AsteroidModel>), typeof(AsteroidModel),
            typeof(List<AsteroidPartModel>), typeof(AsteroidPartModel), typeof(LocationModel)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the name the stream carries; an unknown name gives null, which is not in
            // the list and is therefore rejected as well.
            var type = Type.GetType(typeName + ", " + assemblyName);
            if (!_SavedTypes.Contains(type))
            {
                throw new SerializationException("Not a type of the saved game: " + typeName);
            }
            return type;
        }
    }

    [Serializable]
    public class LocationModel
    {
        public float X;
        public float Y;
        public float Z;

        /// <summary>
        /// Vector3 is not in the binder's list, so positions are stored as these three floats and
        /// converted here.
        /// </summary>
        public Vector3 Position
        {
            get => new Vector3(X,Y,Z);
            set 
            {
                X = value.x;
                Y = value.y;
                Z = value.z;
            }
        }
    }
}
