using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BalloonBlocks
{
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex) { PlayerIndex = playerIndex; }

        public PlayerIndex PlayerIndex { get; private set; }
    }

    /// <summary>This and last frame's keyboard, and player one's pad.</summary>
    public class InputState
    {
        public KeyboardState CurrentKeyboardState;
        public KeyboardState LastKeyboardState;
        public GamePadState CurrentGamePadState;

        public void Update()
        {
            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();
            CurrentGamePadState = GamePad.GetState(PlayerIndex.One);
        }

        public bool IsNewKeyPress(Keys key)
        {
            return CurrentKeyboardState.IsKeyDown(key) && !LastKeyboardState.IsKeyDown(key);
        }
    }

    /// <summary>One layer of the game's display; the ScreenManager holds them in a stack.</summary>
    public abstract class GameScreen
    {
        bool otherScreenHasFocus;

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>True while the screen is on top and takes the input.</summary>
        public bool IsActive { get { return !otherScreenHasFocus; } }

        /// <summary>Screens don't fade in or out, so they are always drawn opaque.</summary>
        public byte TransitionAlpha { get { return 255; } }

        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;
        }

        public virtual void HandleInput(InputState input) { }
        public virtual void Draw(GameTime gameTime) { }

        public void ExitScreen() { ScreenManager.RemoveScreen(this); }
    }

    /// <summary>Holds the screens. Each frame the top screen handles the input, then every screen
    /// updates, those below the top told that another screen has the focus and covers them. Only
    /// the top screen is drawn.</summary>
    public class ScreenManager : DrawableGameComponent
    {
        List<GameScreen> screens = new List<GameScreen>();
        InputState input = new InputState();
        bool isInitialized;

        public ScreenManager(Game game) : base(game) { }

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Fonts/MenuFont");
            isInitialized = true;
            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();
            bool otherScreenHasFocus = false;
            GameScreen[] toUpdate = screens.ToArray();
            for (int i = toUpdate.Length - 1; i >= 0; i--)
            {
                if (!otherScreenHasFocus)
                    toUpdate[i].HandleInput(input);
                // A screen that the input removed is not updated, and the input goes no further.
                if (screens.Contains(toUpdate[i]))
                    toUpdate[i].Update(gameTime, otherScreenHasFocus, otherScreenHasFocus);
                otherScreenHasFocus = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (screens.Count > 0)
                screens[screens.Count - 1].Draw(gameTime);
        }

        public void AddScreen(GameScreen screen)
        {
            screen.ScreenManager = this;
            if (isInitialized)
                screen.LoadContent();
            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();
            screens.Remove(screen);
        }

        public GameScreen[] GetScreens() { return screens.ToArray(); }
    }
}
