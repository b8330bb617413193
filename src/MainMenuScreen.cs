/*
 * Builds the main menu from five entries, each backed by a pressure body. LoadContent places each
 * body at its entry's height and adds it to a world of its own, which Update steps in sub-steps
 * while the menu is active. Draw sends all the bodies through one textured batch before the base
 * menu draws on top. The play entries push a game screen configured from CustomGameConfig, the
 * volume entry changes and saves the volume, and leaving the menu exits the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Physics;
using Utilities;

namespace BalloonBlocks
{
    /// <summary>The game's first screen: entries whose inflating bodies stand behind their text,
    /// stepped in the menu's own world.</summary>
    class MainMenuScreen : MenuScreen
    {
        World menuWorld = new World();
        /// <summary>
        /// Kept as a field so that its text can be rewritten whenever the volume changes.
        /// </summary>
        PressureBodyMenuEntry volumeEntry;
        TiledTexture menuTexture;
        DrawBatch drawBatch;
        BasicEffect effect;

        public MainMenuScreen()
        {
            PressureBodyMenuEntry play = new PressureBodyMenuEntry("Play");
            PressureBodyMenuEntry playHard = new PressureBodyMenuEntry("Play Hard", true);
            PressureBodyMenuEntry perfTest = new PressureBodyMenuEntry("Perf Test");
            // An Option entry answers left and right through IncrementEntry and DecrementEntry
            // rather than Selected.
            volumeEntry = new PressureBodyMenuEntry(VolumeText(), MenuEntryAlignment.Left, MenuEntryType.Option);
            PressureBodyMenuEntry exit = new PressureBodyMenuEntry("Exit", MenuEntryAlignment.Left, MenuEntryType.Back);

            play.Selected += PlaySelected;
            playHard.Selected += PlayHardSelected;
            perfTest.Selected += PerfTestSelected;
            volumeEntry.IncrementEntry += VolumeIncremented;
            volumeEntry.DecrementEntry += VolumeDecremented;
            exit.Selected += ExitSelected;

            // The list order matters: LoadContent gives entry i tile i of the menu texture and the
            // height EntryY(i).
            MenuEntries.Add(play);
            MenuEntries.Add(playHard);
            MenuEntries.Add(perfTest);
            MenuEntries.Add(volumeEntry);
            MenuEntries.Add(exit);
        }

        public override void LoadContent()
        {
            // Tiles are 512 by 64 pixels, numbered left to right then top to bottom, and their
            // order must match the entry list.
            menuTexture = new TiledTexture(ScreenManager.Game.Content.Load<Texture2D>("Textures/MenuEntries"), 512, 64);
            drawBatch = new DrawBatch(GraphicsConfig.GraphicsDevice);
            effect = new BasicEffect(GraphicsConfig.GraphicsDevice, null);
            effect.Projection = GraphicsConfig.WorldProjection;
            effect.VertexColorEnabled = true;
            effect.TextureEnabled = true;
            effect.Texture = menuTexture.Texture;

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                PressureBodyMenuEntry entry = (PressureBodyMenuEntry)MenuEntries[i];
                entry.DrawTile = menuTexture[i];
                // EntryY gives a screen height. It is converted to world coordinates together with
                // a screen x of 0.
                entry.BuildBody(GraphicsConfig.ScreenToWorldCoordinates(new Vector2(0, EntryY(i))), Vector2.One);
                menuWorld.addBody(entry.PhysicsBody);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (!IsActive)
                return;
            // The world is sub-stepped the same way as in the game screen, so the bodies behave
            // alike in both.
            float step = (float)gameTime.ElapsedGameTime.TotalSeconds / GameConstants.PhysicsIterations;
            for (int i = 0; i < GameConstants.PhysicsIterations; i++)
                menuWorld.update(step);
        }

        public override void Draw(GameTime gameTime)
        {
            drawBatch.Begin(PrimitiveType.TriangleList, effect);
            foreach (PressureBodyMenuEntry entry in MenuEntries)
                drawBatch.Draw(entry.DrawVertexes);
            drawBatch.End();
            // The base menu draws after the bodies, so it lands on top of them.
            base.Draw(gameTime);
        }

        /// <summary>A game with the player's custom settings at the difficulty.</summary>
        static GameConfig CustomConfig(GameDifficulty difficulty)
        {
            // The custom game speed is stored as the config's gravity, which BlockGameScreen turns
            // into the world's gravity.
            GameConfig config = new GameConfig();
            config.blockSize = CustomGameConfig.blockSize;
            config.gravity = CustomGameConfig.gameSpeed;
            config.shape = CustomGameConfig.pieceShape;
            config.blockType = CustomGameConfig.blockType;
            config.gameDifficulty = difficulty;
            return config;
        }

        void PlaySelected(object sender, PlayerIndexEventArgs e)
        {
            // Each game gets a fresh GameGround, because the ground's bodies are added to that
            // game's own world.
            ScreenManager.AddScreen(new BlockGameScreen(CustomConfig(GameDifficulty.Normal), new GameGround(), true));
        }

        void PlayHardSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new BlockGameScreen(CustomConfig(GameDifficulty.Hard), new GameGround(), true));
        }

        void PerfTestSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PerfTestScreen(CustomConfig(GameDifficulty.Normal), new GameGround(), true));
        }

        static string VolumeText() { return "Sound Volume: " + GlobalConfig.SoundVolume; }

        void VolumeIncremented(object sender, PlayerIndexEventArgs e) { ChangeVolume(10); }

        void VolumeDecremented(object sender, PlayerIndexEventArgs e) { ChangeVolume(-10); }

        void ChangeVolume(int change)
        {
            // The value moves in steps of ten and is held between 0 and 100. For example, 95 + 10
            // clamps to 100, and 0 - 10 stays 0.
            GlobalConfig.SoundVolume = (int)MathHelper.Clamp(GlobalConfig.SoundVolume + change, 0, 100);
            volumeEntry.Text = VolumeText();
            // The change is saved at once, not only when the game exits.
            new GameSettings().Save();
        }

        /// <summary>
        /// The Exit entry takes the same path as cancelling, so both end the game.
        /// </summary>
        void ExitSelected(object sender, PlayerIndexEventArgs e) { OnCancel(); }

        /// <summary>Leaving the main menu ends the game.</summary>
        protected override void OnCancel() { ScreenManager.Game.Exit(); }
    }
}
