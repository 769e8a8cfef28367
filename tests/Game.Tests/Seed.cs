using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Writes a --data folder's PlayerPrefs before the start, through the engine's PlayerPrefs (the
    /// encrypted values through PlayerPrefsUtility), and reads saved values back. In-process use of
    /// the engine's statics is serialized by Gate.
    /// </summary>
    public static class Seed
    {
        public static readonly object Gate = new object();

        public static string NewFolder() { return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")); }

        public static string Write(Action prefs, string folder = null)
        {
            folder = folder ?? NewFolder();
            lock (Gate)
            {
                Engine.SetPersistentDataPath(folder);
                prefs();
                PlayerPrefs.Save();
            }
            return folder;
        }

        public static T Read<T>(string folder, Func<T> read)
        {
            lock (Gate)
            {
                Engine.SetPersistentDataPath(folder);
                return read();
            }
        }

        /// <summary>A run of a game past its tutorial, with coins and gems to spend.</summary>
        public static HostRun Rich(Action more = null, string coins = "1000000")
        {
            return new HostRun(Write(() => { Finished(coins); more?.Invoke(); }));
        }

        /// <summary>A game past its tutorial, with coins and gems to spend.</summary>
        public static void Finished(string coins = "1000000", int gems = 100)
        {
            foreach (var key in new[] { "IsFinish", "IsFirstMerge", "IsFirstRoad", "IsFirstBuy", "IsFirstX2Speed", "IsClickX2Speed" })
                PlayerPrefsUtility.SetBool(key, true);
            PlayerPrefs.SetString("TotalCoins", coins);
            PlayerPrefs.SetInt("TotalGems", gems);
        }

        /// <summary>Parking slots with these car levels (-1 empty); the first `open` slots are unlocked.</summary>
        public static void Cars(int open, params int[] levels)
        {
            var cars = new CarsData { Cars = new List<CarData>() };
            for (int i = 0; i < 12; i++)
            {
                int level = i < levels.Length ? levels[i] : -1;
                cars.Cars.Add(new CarData { Level = Math.Max(level, 0), IsEmpty = level < 0, IsUnlocked = i < open });
            }
            cars.Save();
            PlayerPrefs.SetInt("NumSlotAvaible", open);
            PlayerPrefs.SetInt("NumRunSlotAvaible", 2);
        }

        /// <summary>Puts the car of this slot on the road slot of the same index.</summary>
        public static void OnRoad(int slot)
        {
            var cars = JsonHelper.FromJson<CarData>(PlayerPrefsUtility.GetEncryptedString("carsdata"));
            cars[slot].IsOnRoad = true;
            cars[slot].SlotIndex = slot;
            new CarsData { Cars = cars }.Save();
        }

        public static void AwaySeconds(double seconds)
        {
            PlayerPrefs.SetString("LastTimeQuit", DateTime.Now.AddSeconds(-seconds).ToBinary().ToString());
        }
    }
}
