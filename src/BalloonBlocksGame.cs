/*
 * Hosts the game: it creates the graphics manager and the screen manager component, applies the
 * saved settings to the back buffer before base initialization runs, and pushes the main menu once
 * the components are initialized. Each frame the sound is updated ahead of the components, and the
 * screen is cleared to black before they draw. On exit the current settings are saved and the
 * sound is released.
 */
using System;
using Microsoft.Xna.Framework;
using Utilities;

namespace BalloonBlocks
{
    /// <summary>The game: loads the settings at start and saves them at exit, runs the sound, and
    /// opens on the main menu.</summary>
    public class BalloonBlocksGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        SoundPlugin sound = new SoundPlugin();

        public BalloonBlocksGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
        }

        internal ScreenManager ScreenManager { get { return screenManager; } }

        protected override void Initialize()
        {
            // Settings must be loaded and applied first, because the full-screen flag and
            // back-buffer size below are read from GraphicsConfig.
            GameSettings.Load(StorageDeviceManager.GetStorageDevice(), "Settings.xml").Apply();
            graphics.IsFullScreen = GraphicsConfig.IsFullscreen;
            graphics.PreferredBackBufferWidth = GraphicsConfig.ResolutionWidth;
            graphics.PreferredBackBufferHeight = GraphicsConfig.ResolutionHeight;
            graphics.ApplyChanges();
            // Screens read the device from GraphicsConfig when they build their draw batches and
            // effects in LoadContent, so it must be set before any screen loads.
            GraphicsConfig.GraphicsDevice = GraphicsDevice;

            sound.Initialize();
            base.Initialize();
            screenManager.AddScreen(new MainMenuScreen());
        }

        protected override void LoadContent() { sound.LoadContent(Content); }

        protected override void Update(GameTime gameTime)
        {
            sound.Update(gameTime, false, false);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }

        protected override void OnExiting(object sender, EventArgs args)
        {
            new GameSettings().Save();
            sound.Dispose();
            base.OnExiting(sender, args);
        }
    }

    static class Program
    {
        static void Main()
        {
            using (BalloonBlocksGame game = new BalloonBlocksGame())
                game.Run();
        }
    }
}
