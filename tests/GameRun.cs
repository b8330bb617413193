using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BalloonBlocks.Tests
{
    /// <summary>Runs the game as a player would: one line of held keys per frame on standard
    /// input, what it prints captured. Settings live in a folder of the test run's own.</summary>
    static class GameRun
    {
        static GameRun()
        {
            StorageDevice.RootDirectory = Path.Combine(Path.GetTempPath(), "BalloonBlocksTests" + Environment.ProcessId);
        }

        public static string SettingsPath
        {
            get { return Path.Combine(StorageDevice.RootDirectory, "Balloon Blocks", "Settings.xml"); }
        }

        /// <summary>Saves the default settings with what configure changes, for the next run to load.</summary>
        public static void SaveSettings(Action configure)
        {
            new GameSettings().Apply();
            configure();
            GameSettings.SetFileName("Settings.xml");
            new GameSettings().Save();
        }

        /// <summary>The same keys held for a number of frames.</summary>
        public static string Hold(string keys, int frames)
        {
            return string.Concat(Enumerable.Repeat(keys + "\n", frames));
        }

        /// <summary>Runs a new game to the end of the input, from the default settings unless
        /// those saved are kept.</summary>
        public static BalloonBlocksGame Run(string input, out string output, bool keepSettings = false)
        {
            if (!keepSettings && File.Exists(SettingsPath))
                File.Delete(SettingsPath);
            BalloonBlocksGame game = new BalloonBlocksGame();
            TextReader stdin = Console.In;
            Console.SetIn(new StringReader(input));
            try
            {
                output = Printed(game.Run);
            }
            finally
            {
                Console.SetIn(stdin);
            }
            return game;
        }

        public static string Printed(Action action)
        {
            TextWriter stdout = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return printed.ToString();
        }

        public static T Top<T>(BalloonBlocksGame game) where T : GameScreen
        {
            return Assert.IsType<T>(game.ScreenManager.GetScreens().Last());
        }

        public static int Frames(string output)
        {
            return output.Split('\n').Count(line => line.StartsWith("frame "));
        }
    }
}
