using System;
using System.IO;
using System.Linq;
using NordeTix.Example;
using NordeTix.Logic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NordeTix.Tests
{
    /// <summary>
    /// Launches the game as the start joins it, on a data folder of its own, and keeps what it prints.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;

        protected GameTest()
        {
            Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Console.SetOut(output);
        }

        protected string Data { get; }

        protected string Printed => output.ToString();

        protected static GameStateManager States => JuicyManager<GameStateManager>.Instance;

        protected static PlayerStatsController Stats => JuicyManager<PlayerManager>.Instance.PlayerStatsController;

        /// <summary>Starts the game on the data folder and runs until Home is shown.</summary>
        protected void Launch(bool acceptPrivacyPolicy = true)
        {
            Program.Start(Data);
            EngineHost.Run(0.5f);
            if (acceptPrivacyPolicy && !Stats.PrivacyPolicyAndTosAccepted)
            {
                Do("tap AcceptButton");
            }
        }

        /// <summary>Launches and starts a match.</summary>
        protected LevelController Play()
        {
            Launch();
            Do("tap PlayButton");
            return States.GetCurrentLogicController<MainLogicController>().GetLevelController();
        }

        protected string Do(string command)
        {
            return Program.Run(command);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public void Dispose()
        {
            EngineHost.Quit();
            EngineHost.Reset();
            Time.timeScale = 1f;
            Console.SetOut(console);
            if (Directory.Exists(Data))
            {
                Directory.Delete(Data, true);
            }
        }
    }
}
