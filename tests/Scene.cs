using System;
using System.IO;
using System.Reflection;
using Example;
using GameUtilitySpace;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts the game as the example does, on its own fresh save folder.</summary>
    public abstract class Scene : IDisposable
    {
        protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected Scene()
        {
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        }

        /// <summary>A new run of the game, started as the example starts (keyAd: with --ads): the lazy singletons a new process would not have are cleared first.</summary>
        protected void Start(bool keyAd = false)
        {
            foreach (var (type, field) in new[] { (typeof(GameShare_Data), "mInstance"), (typeof(GameShareRedInfoSender), "mInstance"),
                (typeof(UMGameInfoMgr), "mInstance"), (typeof(InitKeyMgr), "mInstance"), (typeof(UMCheck), "records") })
                type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            GameData.Dynamic.UM.data = null;
            AndroidControl.Depose();
            Console.SetIn(new StringReader(""));
            Program.Main(keyAd ? new[] { "--ads" } : new string[0]);
        }

        protected static string Do(string command) => Player.Command(command);

        /// <summary>What the game logs (its Debug.Log lines too) while the action runs.</summary>
        protected static string Logged(Action action)
        {
            var log = new StringWriter();
            TextWriter standardError = Console.Error;
            bool verbose = UnityEngine.Debug.verbose;
            Console.SetError(log);
            UnityEngine.Debug.verbose = true;
            try { action(); }
            finally
            {
                UnityEngine.Debug.verbose = verbose;
                Console.SetError(standardError);
            }
            return log.ToString();
        }

        public void Dispose()
        {
            UnityEngine.EngineLoop.Reset();
            try { Directory.Delete(saveDir, true); } catch (IOException) { }
        }
    }
}
