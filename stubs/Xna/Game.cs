// Stand-in for the XNA Framework 3.1 game host. Run runs the loop at a fixed step of 1/60 s and
// reads one line of standard input per frame: the keys held during that frame, Keys names
// separated by spaces, an empty line for none. It prints "frame N" once a frame instead of
// presenting one. The loop ends at the end of input or on Exit().
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        internal GraphicsDeviceManager graphicsDeviceManager;
        bool exitRequested;
        int frame;

        public Game()
        {
            Components = new List<GameComponent>();
            Content = new ContentManager(null);
        }

        public List<GameComponent> Components { get; private set; }
        public ContentManager Content { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        public void Run()
        {
            if (graphicsDeviceManager != null)
                graphicsDeviceManager.CreateDevice();
            Initialize();
            string line;
            while (!exitRequested && (line = Console.In.ReadLine()) != null)
            {
                Keyboard.Hold(line);
                frame++;
                Console.WriteLine("frame " + frame);
                GameTime gameTime = new GameTime(Step);
                Update(gameTime);
                Draw(gameTime);
            }
            OnExiting(this, EventArgs.Empty);
        }

        public void Exit() { exitRequested = true; }

        protected virtual void Initialize()
        {
            foreach (GameComponent component in Components)
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Every component is updated in the order it was added. XNA instead skips disabled
            // components and sorts the rest by UpdateOrder.
            foreach (GameComponent component in Components.ToArray())
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (GameComponent component in Components)
            {
                DrawableGameComponent drawable = component as DrawableGameComponent;
                if (drawable != null)
                    drawable.Draw(gameTime);
            }
        }

        protected virtual void OnExiting(object sender, EventArgs args) { }

        /// <summary>
        /// Does nothing in this stub, whereas XNA's Game releases its components, content and
        /// graphics device.
        /// </summary>
        public void Dispose() { }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { Game = game; }

        public Game Game { get; private set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    /// <summary>Creates the game's device with the preferred back-buffer size.</summary>
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }

        internal void CreateDevice() { GraphicsDevice = new GraphicsDevice(); ApplyChanges(); }

        /// <summary>
        /// Only the size is applied here. IsFullScreen is stored but ignored, whereas XNA switches
        /// the window to full screen.
        /// </summary>
        public void ApplyChanges()
        {
            if (GraphicsDevice != null)
                GraphicsDevice.Resize(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
