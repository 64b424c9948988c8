using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the program afresh for each test, as the host does: new PlayerPrefs, the scenes registered, Boot
    /// loaded, which loads Game and its level, then the loading screen waited out unless a shorter wait is given.
    /// A test fails if any script logged an exception.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly GameHost Host;
        protected readonly List<string> Logs = new List<string>();
        private readonly List<string> exceptions = new List<string>();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest(float wait = 2.5f)
        {
            // A static of the scripts that lives as long as the process: a new program starts it at 0.
            typeof(LoadingScreen).GetField("isLoaded", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .SetValue(null, 0);
            Application.logMessageReceived += Record;
            Host = new GameHost(folder, SystemLanguage.English);
            Host.Wait(wait);
        }

        protected GameData Data => Host.Data;

        protected BatteryContainer Chain => Host.Container;

        private void Record(string message, string stackTrace, LogType type)
        {
            Logs.Add(message);
            if (type == LogType.Exception)
            {
                exceptions.Add(message);
            }
        }

        /// <summary>Runs typed commands as the player types them, and returns what they print.</summary>
        protected string Run(params string[] commands) => string.Concat(commands.Select(Host.Execute));

        /// <summary>Reloads Game on the given level, as continuing to it would.</summary>
        protected void Level(int chapter, int level)
        {
            Data.Levels.SetLevel(chapter, level);
            SceneManager.LoadScene("Game");
            Host.Wait(0.5f);
        }

        /// <summary>Starts the run and steers left onto the pick-ups, as the README's session does.</summary>
        protected void StartRun() => Run("tap", "hold", "drag -20", "release");

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

        protected static GameObject Named(string name) => GameObject.Find(name);

        /// <summary>Hides the object and shows it again, as a screen closed and reopened is.</summary>
        protected static void ShowAgain(GameObject gameObject)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Record;
            EngineLoop.Reset();
            Directory.Delete(folder, true);
            Assert.Empty(exceptions);
        }
    }
}
