using System;

namespace Example
{
    /// <summary>
    /// The start: builds the start scene, then reads one command a line (tap, drag, hold, release,
    /// key, wait, show, quit) and prints what each does. With --ads the scene's GameAwake.KeyAd is on.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            GameScene.Build(Array.IndexOf(args, "--ads") >= 0);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(Player.Command(line));
                if (UnityEngine.Application.quitRequested) break;
            }
        }
    }
}
