using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is static: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh game per test, as the start joins it (own PlayerPrefs file), driven by console
    /// commands. Log holds what the game printed (ads, billing, analytics).
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly string _prefs = Path.GetTempFileName();
        protected readonly StringWriter Log = new StringWriter();

        protected GameTest()
        {
            Console.SetOut(Log);
            Restart();
        }

        /// <summary>Quits and starts the game again on the saved file; returns the display.</summary>
        protected string Restart()
        {
            EngineLoop.Reset();
            PlayerPrefs.FilePath = _prefs;
            Game.Scenes.Start();
            return Run();
        }

        /// <summary>Runs the commands, then returns the display.</summary>
        protected string Run(params string[] commands)
        {
            foreach (string command in commands)
                Game.Program.Execute(command, Log);
            StringWriter screen = new StringWriter();
            Game.Program.Screen(screen);
            return screen.ToString();
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            File.Delete(_prefs);
        }
    }
}
