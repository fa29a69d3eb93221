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

        /// <summary>Launches and starts a match, one frame in.</summary>
        protected LevelController Play()
        {
            Launch();
            Do("tap PlayButton");
            EngineHost.Frame();
            return States.GetCurrentLogicController<MainLogicController>().GetLevelController();
        }

        /// <summary>Clears the belts and parks a blocker high above them, so no segment spawns for a while.</summary>
        protected static void Quiet(LevelController level)
        {
            level.OnReset();
            level.PutItemOnLane(0, ConveyorBeltItemType.Dummy, 100f);
        }

        /// <summary>Holds the finger over a belt.</summary>
        protected void Hold(int lane)
        {
            Do("press " + LaneScreenX[lane] + " 500");
        }

        protected static readonly int[] LaneScreenX = { 252, 444, 636, 828 };

        protected string Do(string command)
        {
            return Program.Run(command);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>The component of that type on the active object of that name.</summary>
        protected static T Named<T>(string name) where T : Component
        {
            return EngineHost.Roots.SelectMany(root => root.GetComponentsInChildren<T>()).First(c => c.name == name && c.gameObject.activeInHierarchy);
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
