/*
 * Owns the single in-memory GameData and moves it to and from one binary save file in the
 * persistent data folder. The first read of currentGameData loads the file or, when it is absent,
 * creates a new game in memory only. SaveGame then overwrites the file with the whole object and
 * logs its contents.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public static class GamePersistenceUtil
    {
        public const string DefaultSaveName = "svgmdt.shslp";

        private static GameData _currentGameData = null;
        public static GameData currentGameData
        {
            get
            {
                if (_currentGameData == null)
                {
                    LoadGame();
                }
                return _currentGameData;
            }
        }

        public static void SaveGame ()
        {
            Devlog.Append("Saving game, printing data to be saved...");
            // Reading currentGameData here loads the game first if nothing has been loaded yet.
            Devlog.Append(currentGameData.ToString());

            var path = Application.persistentDataPath.Trim();
            if (!Directory.Exists (path))
            {
                Directory.CreateDirectory (path);
            }

            path = Path.Combine (path, DefaultSaveName);
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create truncates any earlier save, so each save replaces the file entirely.
            using (FileStream file = File.Create(path))
            {
                bf.Serialize(file, currentGameData);
            }
        }
         
        public static void LoadGame ()
        {
            var path = Path.Combine(Application.persistentDataPath.Trim (), DefaultSaveName);
            if (File.Exists (path))
            {
                Devlog.Append("Saved game existed, printing loaded data...");
                BinaryFormatter bf = new BinaryFormatter();
                using (FileStream file = File.Open(path, FileMode.Open))
                {
                    _currentGameData = (GameData)bf.Deserialize(file);
                }
                Devlog.Append(_currentGameData.ToString());
            }
            else
            {
                Devlog.Append("Saved game did not exist, creating a new game...");
                // The new game is not written to disk until the next SaveGame call.
                _currentGameData = new GameData();
            }
        }
    }
}
