/*
 * These tests check that settings written by GameRun.SaveSettings are read back into the static
 * configs at start, and that a malformed or missing file gives the defaults. The defaults include
 * volume 75, Triomino pieces and a 1280-wide viewport. They also check that cues play at the
 * configured volume and not at all with sound off. Between saving and running, new
 * GameSettings().Apply() resets the configs in memory, so any saved value seen afterwards must
 * have come from the file.
 */
using System.IO;
using Utilities;
using Xunit;

namespace BalloonBlocks.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsComeBackIntoTheConfigsAtStart()
        {
            string output;
            GameRun.SaveSettings(() =>
            {
                CustomGameConfig.pieceShape = ShapeType.Pentomino;
                CustomGameConfig.blockType = BlockType.Freeze;
                GlobalConfig.ControlMode = ControlMode.Unassisted;
                GlobalConfig.AutoDampRate = 20;
                GlobalConfig.SoundEnabled = false;
                GraphicsConfig.ResolutionIndex = 1;
                GraphicsConfig.IsFullscreen = false;
            });
            Assert.Equal(ShapeType.Pentomino, GameSettings.Load(StorageDeviceManager.GetStorageDevice()).PieceType);
            new GameSettings().Apply();

            BalloonBlocksGame game = GameRun.Run("", out output, true);
            Assert.Equal(ShapeType.Pentomino, CustomGameConfig.pieceShape);
            Assert.Equal(BlockType.Freeze, CustomGameConfig.blockType);
            Assert.Equal(ControlMode.Unassisted, GlobalConfig.ControlMode);
            // An AutoDampRate of 20 reads back as 0.2, the rate divided by 100.
            Assert.Equal(0.2f, GlobalConfig.AutoDampNormalized);
            Assert.False(GlobalConfig.SoundEnabled);
            Assert.False(GraphicsConfig.IsFullscreen);
            // Resolution index 1 gives a 1920 by 1080 viewport.
            Assert.Equal(1920, game.GraphicsDevice.Viewport.Width);
            Assert.Equal(1080, game.GraphicsDevice.Viewport.Height);
        }

        [Fact]
        public void MalformedOrMissingSettingsGiveTheDefaults()
        {
            string output;
            GameRun.SaveSettings(() => { });
            // A truncated XML document whose volume is not a number. All defaults must apply, the
            // shape included, not just the volume.
            File.WriteAllText(GameRun.SettingsPath, "<GameSettings><SoundVolume>loud");
            // Set away from 75 so that reading 75 later proves the defaults were applied again.
            GlobalConfig.SoundVolume = 5;
            GameRun.Run("", out output, true);
            Assert.Equal(75, GlobalConfig.SoundVolume);
            Assert.Equal(ShapeType.Triomino, CustomGameConfig.pieceShape);

            File.Delete(GameRun.SettingsPath);
            GlobalConfig.SoundVolume = 5;
            BalloonBlocksGame game = GameRun.Run("", out output, true);
            Assert.Equal(75, GlobalConfig.SoundVolume);
            Assert.Equal(1280, game.GraphicsDevice.Viewport.Width);
        }

        [Fact]
        public void CuesPlayAtTheConfiguredVolumeAndNotAtAllWithSoundOff()
        {
            string output;
            GameRun.Run("Enter\n" + GameRun.Hold("", 200), out output);
            // Cues play at volume 0.75, the default volume of 75 divided by 100.
            Assert.Contains("PlayCue MenuAdvance 0.75", output);
            Assert.Contains("PlayCue BlockHit 0.75", output);

            GameRun.SaveSettings(() => GlobalConfig.SoundEnabled = false);
            // With sound off, the same script must print no PlayCue at all.
            GameRun.Run("Enter\n" + GameRun.Hold("", 200), out output, true);
            Assert.DoesNotContain("PlayCue", output);
        }
    }
}
