using System;
using System.IO;
using Example;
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

        protected void Start(bool keyAd = false) => GameScene.Build(keyAd);

        protected static string Do(string command) => Player.Command(command);

        public void Dispose()
        {
            UnityEngine.EngineLoop.Reset();
            try { Directory.Delete(saveDir, true); } catch (IOException) { }
        }
    }
}
