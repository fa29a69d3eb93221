using System.IO;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// Reads GameData from the persistent data folder at start and writes it back when the
    /// application pauses or quits.
    /// </summary>
    public class GameDataManager : Logic.JuicyManager<GameDataManager>
    {
        private const string FILE_NAME = "GameData.json";

        public GameData GameData { get; private set; }

        private string FilePath => Path.Combine(Application.persistentDataPath, FILE_NAME);

        public override void OnCreate()
        {
            base.OnCreate();

            GameData = File.Exists(FilePath) ? JsonUtility.FromJson<GameData>(File.ReadAllText(FilePath)) : new GameData();
        }

        public override void OnPause()
        {
            base.OnPause();
            Save();
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            Save();
        }

        private void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonUtility.ToJson(GameData));
        }
    }
}
