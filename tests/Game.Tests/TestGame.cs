// Starts the game through the host, as the program does, on a fresh data folder; tests then drive it with
// the host's commands and read what they print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Host;
using MiniJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class TestGame
    {
        readonly StringWriter printed = new StringWriter();
        readonly Commands commands;

        readonly string dataFolder;

        public TestGame(bool debug = false, string dataFolder = null)
        {
            this.dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Engine.Output = line => this.printed.WriteLine(line);
            // A fresh program start: the counters that price the catalogues' unpriced items start at zero, the UI at the mouse.
            DiggerTool.num_vehicles = DiggerTool.num_tools = 0;
            Mission.num_WFH_missions = 0;
            UICamera.currentScheme = UICamera.ControlScheme.Mouse;
            Host.Game.Start(this.dataFolder, debug, 1);
            this.commands = new Commands(this.printed);
        }

        /// <summary>Runs host commands, one a line; returns what they printed.</summary>
        public string Run(string script)
        {
            int start = this.printed.GetStringBuilder().Length;
            foreach (string line in script.Split('\n'))
            {
                this.commands.Run(line);
            }
            return this.printed.GetStringBuilder().ToString(start, this.printed.GetStringBuilder().Length - start);
        }

        /// <summary>A text asset holding the text, as Resources.Load gives a text file.</summary>
        public static TextAsset Text(string text)
        {
            return (TextAsset)Activator.CreateInstance(typeof(TextAsset), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { Encoding.UTF8.GetBytes(text) }, null);
        }

        /// <summary>The value `get PATH COMPONENT.MEMBER` prints.</summary>
        public string Get(string path, string member)
        {
            string line = this.Run("get " + path + " " + member).Trim();
            return line.Substring(line.IndexOf(" = ", StringComparison.Ordinal) + 3);
        }

        /// <summary>The player walks forward a few steps: from the start, into the reach of the machine it faces.</summary>
        public const string WalkUp = "axis Vertical 1\nframes 15\naxis Vertical 0\n";

        /// <summary>A job site as GameGUI.LoadCurrentLevel starts it (InitMission with one of the job's vehicle
        /// sets, then the load), on a fresh start; its tutorial, where it has one, skipped (F8), as its steps
        /// keep the player out of the machines.</summary>
        public static TestGame Site(string scene, params string[] usable)
        {
            return Site(false, scene, usable);
        }

        /// <summary>The same, in a debug build or not.</summary>
        public static TestGame Site(bool debug, string scene, params string[] usable)
        {
            TestGame game = new TestGame(debug);
            game.Run("frames 2");
            GameState.Instance.StartNewGame(GameGUI.Instance.Missions, GameGUI.Instance.tools, 10000, new[] { "excavator_xs" }, new string[0]);
            Dictionary<string, object> root = Json.Deserialize(Resources.Load<TextAsset>("db_jobs").text) as Dictionary<string, object>;
            foreach (Dictionary<string, object> mission in (List<object>)root["Missions"])
            {
                if ((string)mission["scene"] == scene)
                {
                    Mission job = new Mission(mission);
                    job.UsableVehicles = usable;
                    GameState.Instance.InitMission(job);
                }
            }
            game.Run("load " + scene + "\nframes 2\nkey F8\nframes 1");
            return game;
        }

        /// <summary>The same data folder started again, as after quitting the program.</summary>
        public TestGame Restart(bool debug = false)
        {
            return new TestGame(debug, this.dataFolder);
        }

        /// <summary>Whether the Steam stand-in holds the achievement.</summary>
        public static bool Achieved(AchievementID id)
        {
            bool achieved = false;
            Steamworks.Instance.IsAchievementAchieved(id, ref achieved);
            return achieved;
        }
    }
}
