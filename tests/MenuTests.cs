/*
 * These tests drive the whole game through GameRun with a script of frames, one line per frame
 * listing the keys held. An empty line releases all keys, so the next press counts as a new one.
 * They then inspect the printed draw calls, the static configs and the settings file. The
 * marketplace test changes Guide and SignedInGamer state shared by all tests, and restores it in
 * finally.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace BalloonBlocks.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Three presses of Down, each followed by a release frame, move the selection three
        /// entries down, onto the volume entry.
        /// </summary>
        const string SelectVolume = "Down\n\nDown\n\nDown\n\n";

        [Fact]
        public void LeftAndRightChangeTheVolumeBy10Within0To100AndSaveIt()
        {
            string output;
            // The volume starts at the default of 75. The Rights give 85, then 95, then 100
            // (clamped from 105), and the Left gives 90.
            GameRun.Run(SelectVolume + "Right\n\nRight\n\nRight\n\nLeft\n", out output);
            Assert.Contains("DrawString \"Sound Volume: 85\"", output);
            Assert.Contains("DrawString \"Sound Volume: 100\"", output);
            // Looks only at the text after the last frame marker, so it checks the final frame's
            // value.
            Assert.Contains("DrawString \"Sound Volume: 90\"", output.Substring(output.LastIndexOf("frame ")));
            Assert.Equal(90, GlobalConfig.SoundVolume);
            Assert.Contains("<SoundVolume>90</SoundVolume>", File.ReadAllText(GameRun.SettingsPath));
        }

        [Fact]
        public void SelectedEntryInflatesTowards750WhileTheOthersSettleAt250()
        {
            string output;
            // The first 120 frames let every entry settle. The next 120 frames are held with Down,
            // which moves the selection to entry 1.
            MainMenuScreen menu = GameRun.Top<MainMenuScreen>(GameRun.Run(GameRun.Hold("", 120) + GameRun.Hold("Down", 120), out output));
            float[] pressures = menu.MenuEntries.Select(entry => ((PressureBodyMenuEntry)entry).PhysicsBody.GasPressure).ToArray();
            Assert.InRange(pressures[1], 700, 750);
            Assert.All(pressures.Where((pressure, index) => index != 1), pressure => Assert.InRange(pressure, 240, 260));
            Assert.Contains("DrawUserPrimitives TriangleList 80", output);
        }

        [Fact]
        public void PlayHardStaysLockedInTrialModeAndOpensTheMarketplaceOnlyForASignedInBuyer()
        {
            const string selectPlayHard = "Down\n\nEnter\n\n";
            string output;
            try
            {
                GameRun.Top<MainMenuScreen>(GameRun.Run(selectPlayHard, out output));
                Assert.Contains("ShowSignIn", output);
                Assert.DoesNotContain("ShowMarketplace", output);
                // Simulating the sign-in of a buyer opens the marketplace at once for that player,
                // as the only printed line.
                Assert.Equal("ShowMarketplace PlayerOne", GameRun.Printed(() => SignedInGamer.SimulateSignIn(PlayerIndex.One, true)).Trim());

                GameRun.Top<MainMenuScreen>(GameRun.Run(selectPlayHard, out output));
                Assert.Contains("ShowMarketplace PlayerOne", output);
                Assert.DoesNotContain("ShowSignIn", output);

                // With trial mode off, the same key presses start a game at Hard difficulty.
                Guide.SimulateTrialMode = false;
                BlockGameScreen game = GameRun.Top<BlockGameScreen>(GameRun.Run(selectPlayHard, out output));
                Assert.Equal(GameDifficulty.Hard, game.gameConfig.gameDifficulty);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                SignedInGamer.SimulateSignOut(PlayerIndex.One);
            }
        }

        [Fact]
        public void ExitAndEscapeEndTheGame()
        {
            string output;
            // Up from the first entry selects Exit, and Enter on the third frame ends the run.
            // None of the 10 idle frames after it run, so exactly 3 frames appear. Escape alone
            // ends the run on its first frame.
            GameRun.Run("Up\n\nEnter\n" + GameRun.Hold("", 10), out output);
            Assert.Equal(3, GameRun.Frames(output));
            GameRun.Run("Escape\n" + GameRun.Hold("", 10), out output);
            Assert.Equal(1, GameRun.Frames(output));
        }
    }
}
