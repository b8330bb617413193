/*
 * Persists the player's options as XML in a storage container and moves them to and from the
 * static config classes. Save first copies the current values out of CustomGameConfig,
 * GlobalConfig and GraphicsConfig into the public fields, then serializes the whole object. Load
 * only builds an instance, from the file or from defaults, and does not touch the configs, so
 * Apply must follow it for the values to take effect. The file name lives in one static field
 * shared by every instance, set through SetFileName or by any Save or Load call that passes a
 * name. Load falls back to defaults when the device is unusable, the file is absent or the XML
 * cannot be read, while a failed Save only writes a trace line.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using System.IO;
using System.Xml.Serialization;
using Utilities;
#endregion

namespace BalloonBlocks
{
    /// <summary>
    /// Class that holds saved settings
    /// </summary>
    public class GameSettings
    {
        /// <summary>
        /// These initializers are the defaults a fresh instance carries; Load returns them when no
        /// saved file can be read, and XmlSerializer leaves any element missing from the file at
        /// these values.
        /// </summary>
        public GameType GameMode = GameType.LastBalloonStanding;
        public GameSpeed Speed = GameSpeed.Normal;
        public BlockSize BlockScale = BlockSize.Normal;
        public ShapeType PieceType = ShapeType.Triomino;
        public BlockType BlockType = BlockType.Normal;
        public DrawStyle DrawStyle = DrawStyle.Textured;
        public bool SoundEnabled = true;
        public bool MusicEnabled = true;
        public Int32 SoundVolume = 75;
        public Int32 MusicVolume = 30;
        public bool FullScreen = true;
        public Int32 AutoDampRate = 50;
        public bool RumbleActive = true;
        public bool IncreasingSpeed = true;
        public GraphicsAspectRatio AspectRatioEnum = GraphicsAspectRatio.Ratio16x9;
        public Int32 ResolutionIndex = 0;
        public ControlMode ControlMode = ControlMode.TwoPlayer;
        public bool AutoDampRotation = true;

		/// <summary>
		/// Static, so it is shared by all instances and is not written into the XML, which holds
		/// only public instance fields and properties.
		/// </summary>
		private static String settingsFile;

		internal static void SetFileName(String fileName)
		{
			settingsFile = fileName;
		}

        /// <summary>
        /// Saves the game settings to the file on the available device.
        /// </summary>
        public void Save()
        {
            // Uses whatever device StorageDeviceManager reports; when that is null or disconnected
            // the private overload returns without writing anything.
            Save(StorageDeviceManager.GetStorageDevice(), settingsFile);
        }

        /// <summary>
        /// Saves the game settings to the file on the device.
        /// </summary>
        public void Save(StorageDevice device)
        {
            Save(device, settingsFile);
        }

        /// <summary>
        /// Saves the game settings to the file on the device.
        /// </summary>
        private void Save(StorageDevice device, String filename)
        {
            // Open a storage container.
            if (device == null || !device.IsConnected) 
                return;

            // Passing null keeps the stored name, and a name is recorded only after the device
            // check above has passed.
            if (filename != null) settingsFile = filename;

            // The fields are refreshed from the live configs before serializing, so the file holds
            // the current settings rather than whatever this instance held before.
            GameMode = CustomGameConfig.gameType;
            Speed = CustomGameConfig.gameSpeed;
            BlockScale = CustomGameConfig.blockSize;
            PieceType = CustomGameConfig.pieceShape;
            this.BlockType = CustomGameConfig.blockType;
            DrawStyle = GlobalConfig.DrawMethod;
            SoundEnabled = GlobalConfig.SoundEnabled;
            MusicEnabled = GlobalConfig.MusicEnabled;
            SoundVolume = GlobalConfig.SoundVolume;
            MusicVolume = GlobalConfig.MusicVolume;
            this.ControlMode = GlobalConfig.ControlMode;
            AutoDampRate = GlobalConfig.AutoDampRate;
            IncreasingSpeed = GlobalConfig.IncreasingSpeed;
            RumbleActive = GlobalConfig.RumbleActive;

            AspectRatioEnum = GraphicsConfig.AspectRatioEnum;
            FullScreen = GraphicsConfig.IsFullscreen;
            ResolutionIndex = GraphicsConfig.ResolutionIndex;
            

            // The container title must match the one Load opens, or the file is written where Load
            // will not look.
            StorageContainer container = device.OpenContainer("Balloon Blocks");

            // Get the path of the save game.
            string filePath = Path.Combine(container.Path, settingsFile);

            // Open the file, creating it if necessary.
            Stream stream = null;
            try
            {
                // File.Create replaces any earlier file, so each save writes the full set from
                // scratch.
                stream = File.Create(filePath);

                // Convert the object to XML data and put it in the stream.
                XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));
                serializer.Serialize(stream, this);
            }
            catch
            {
                // The error is only traced and not rethrown, so callers get no signal that the
                // save failed.
                System.Diagnostics.Trace.WriteLine("Game settings save failed");
            }
            finally
            {
                // Close the file.
                if (stream != null)
                {
                    stream.Close();
                }
                // Disposing in finally releases the container on both the success and failure
                // paths.
                container.Dispose();
            }

        }

        /// <summary>
        /// Hands the fields back to the configs: the reverse of what Save takes from them.
        /// </summary>
        internal void Apply()
        {
            // Writes the fields straight into the static configs with no range checks, so values
            // such as volumes arrive exactly as stored in the file.
            CustomGameConfig.gameType = GameMode;
            CustomGameConfig.gameSpeed = Speed;
            CustomGameConfig.blockSize = BlockScale;
            CustomGameConfig.pieceShape = PieceType;
            CustomGameConfig.blockType = this.BlockType;
            GlobalConfig.DrawMethod = DrawStyle;
            GlobalConfig.SoundEnabled = SoundEnabled;
            GlobalConfig.MusicEnabled = MusicEnabled;
            GlobalConfig.SoundVolume = SoundVolume;
            GlobalConfig.MusicVolume = MusicVolume;
            GlobalConfig.ControlMode = this.ControlMode;
            GlobalConfig.AutoDampRate = AutoDampRate;
            GlobalConfig.IncreasingSpeed = IncreasingSpeed;
            GlobalConfig.RumbleActive = RumbleActive;

            GraphicsConfig.AspectRatioEnum = AspectRatioEnum;
            GraphicsConfig.IsFullscreen = FullScreen;
            GraphicsConfig.ResolutionIndex = ResolutionIndex;
        }

        /// <summary>
        /// Loads the game settings from the file on the device.
        /// </summary>
        internal static GameSettings Load()
        {
            // This overload never reads storage; it returns an instance holding only the field
            // defaults.
            GameSettings gameSettings = new GameSettings();
            return gameSettings;
        }

        public static GameSettings Load(StorageDevice device)
        {
            // Forwards the shared file name, so SetFileName or an earlier call that named a file
            // must have set it first.
            return Load(device, settingsFile);
        }
        /// <summary>
        /// Loads the game settings from the file on the device.
        /// </summary>
		internal static GameSettings Load(StorageDevice device, String filename)
        {
            GameSettings gameSettings = new GameSettings();

            // Unlike Save, the name is recorded even when the device then turns out to be
            // unusable.
            if (filename != null) settingsFile = filename;

            // Only if the device is valid
            if (device != null && device.IsConnected)        
            {
                StorageContainer container = device.OpenContainer("Balloon Blocks");
                        
                // Get the path of the settings file.
                string filePath = Path.Combine(container.Path, settingsFile);

                // Open the file.
                try
                {
                    // A missing file yields a default instance.
                    if (File.Exists(filePath))
                    {
                        Stream stream = null;
                        try
                        {
                            stream = File.OpenRead(filePath);
                            // Convert the XML data to an object.
                            XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));
                            // The deserialized object replaces the defaults entirely; elements
                            // absent from the XML keep their initializer values.
                            gameSettings = (GameSettings)serializer.Deserialize(stream);
                        }
                        catch
                        {
                            // Malformed or mismatched XML lands here and yields defaults without a
                            // trace message.
                            gameSettings = new GameSettings();
                        }
                        finally
                        {
                            // Close the file.
                            if (stream != null)
                            {
                                stream.Close();
                            }
                        }
                    }
                    else
                    {
                        gameSettings = new GameSettings();
                    }
                }
                catch
                {
                    // Errors outside the inner block, such as from File.Exists, are traced;
                    // gameSettings keeps what it already holds, the defaults unless
                    // deserialization had succeeded.
                    System.Diagnostics.Trace.WriteLine("Game settings load failed");
                }
                finally
                {
                    container.Dispose();
                }
            }

            // When the device was null or disconnected this is the default instance created at the
            // top.
            return gameSettings;
        }
        
    }
    
}
