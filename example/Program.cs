/*
 * Plays the game from a text script. Main picks the data folder and the script, and Start resets
 * the engine and loads the Loading scene. Each input line then goes through Run, and its reply is
 * printed. Run maps each command word to an EngineHost call, to Tap, which clicks a named button,
 * or to Look, which reports the state, texts, lives and belt contents. Both Tap and Look find
 * active components with Live.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NordeTix.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix.Example
{
    /// <summary>
    /// The start: loads the Loading scene, runs the engine loop and plays the device from commands,
    /// one a line, read from the file named as argument or from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The default data folder is "data" under the application's base directory.
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                // "--data" takes the next argument as the folder. Any other argument becomes the
                // script, and the last one wins. A trailing "--data" with nothing after it is
                // taken as the script name.
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else
                {
                    script = args[i];
                }
            }

            using TextReader input = script == null ? Console.In : new StreamReader(script);
            // The input is opened before Start, so a missing script file throws before the engine
            // is touched.
            Start(data);
            string line;
            // Reading stops at end of input or once the engine has quit. Quit is still called
            // afterwards, and Main always returns 0.
            while (!EngineHost.HasQuit && (line = input.ReadLine()) != null)
            {
                Console.WriteLine(Run(line));
            }

            EngineHost.Quit();
            return 0;
        }

        /// <summary>Launches the game on the data folder: a new engine, the project registered, the first scene loaded.</summary>
        public static void Start(string dataFolder)
        {
            // The engine is reset and the data path set before registration and the scene load, so
            // both happen after the folder is in place.
            EngineHost.Reset();
            Application.persistentDataPath = dataFolder;
            Scenes.Register();
            EngineHost.LoadScene("Loading");
        }

        /// <summary>Runs one command and returns what it prints.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with '#' are echoed back trimmed and run nothing.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return line.Trim();
            }

            // Arguments are read by index without a count check, so "wait" alone throws
            // IndexOutOfRangeException and a bad number throws FormatException. Replies echo the
            // words as typed: "wait 0.5" prints "> wait 0.5".
            switch (words[0])
            {
                case "seed":
                    UnityEngine.Random.InitState(int.Parse(words[1]));
                    return "> seed " + words[1];
                case "wait":
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "> wait " + words[1];
                case "tap":
                    return Tap(words[1]);
                case "press":
                    EngineHost.Press(Number(words[1]), Number(words[2]));
                    return "> press " + words[1] + " " + words[2];
                case "move":
                    EngineHost.Move(Number(words[1]), Number(words[2]));
                    return "> move " + words[1] + " " + words[2];
                case "release":
                    EngineHost.Release();
                    return "> release";
                case "look":
                    return Look();
                case "pause":
                    EngineHost.Pause(true);
                    return "> pause";
                case "resume":
                    EngineHost.Pause(false);
                    return "> resume";
                case "quit":
                    EngineHost.Quit();
                    return "> quit";
                default:
                    return "unknown command: " + line.Trim();
            }
        }

        private static float Number(string word)
        {
            // The invariant culture makes "0.5" parse the same on any machine locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        private static List<T> Live<T>()
        {
            // The roots are copied to a list before each root's children are searched, and only
            // objects active in the hierarchy are kept. T must be a Component, or the cast throws.
            return EngineHost.Roots.ToList().SelectMany(root => root.GetComponentsInChildren<T>()).Where(c => ((Component)(object)c).gameObject.activeInHierarchy).ToList();
        }

        /// <summary>An open dialog covers the screen, so only its own buttons take the tap.</summary>
        private static string Tap(string name)
        {
            // Only the first live dialog counts.
            DialogState dialog = Live<DialogState>().FirstOrDefault();
            List<Button> buttons = dialog == null ? Live<Button>() : dialog.GetComponentsInChildren<Button>().ToList();
            // A button must match the name and be active, enabled and interactable, and the first
            // such button is clicked.
            Button button = buttons.FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable);
            if (button == null)
            {
                return "> tap " + name + ": no active button " + name;
            }

            button.onClick.Invoke();
            return "> tap " + name;
        }

        /// <summary>The screen: state and dialog, the texts shown, the hearts, and the items on the belts.</summary>
        private static string Look()
        {
            List<string> lines = new List<string> { "> look" };
            // Without a GameStateManager the report is just "state: Loading".
            GameStateManager manager = UnityEngine.Object.FindObjectOfType<GameStateManager>();
            if (manager == null)
            {
                lines.Add("  state: Loading");
                return string.Join(Environment.NewLine, lines);
            }

            DialogState dialog = Live<DialogState>().FirstOrDefault();
            lines.Add("  state: " + manager.GetCurrentGameState()?.GetType().Name + (dialog == null ? string.Empty : " | dialog: " + dialog.GetType().Name));
            // Only active, non-empty texts are listed, with newlines written as \n so each text
            // stays on one line.
            lines.Add("  texts: " + string.Join(" | ", Live<Text>().Where(t => t.isActiveAndEnabled && t.text.Length > 0).Select(t => t.name + "=" + t.text.Replace("\n", "\\n"))));
            // Lives and belts appear only while the current logic controller is a
            // MainLogicController.
            if (manager.GetCurrentGameState()?.LogicController is MainLogicController main)
            {
                lines.Add("  lives: " + JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetLives());
                ConveyorBeltController[] lanes = main.GetLevelController().GetConveyorBeltControllers();
                foreach (ConveyorBeltController lane in lanes)
                {
                    lines.Add("  belt " + lane.LaneId + ": " + string.Join(", ", lane.GetActiveConveyorBeltItems()
                        .OrderByDescending(item => item.transform.position.y)
                        .Select(item => item.ConveyorBeltItemType + "@" + item.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture))));
                }
            }

            return string.Join(Environment.NewLine, lines);
        }
    }
}
