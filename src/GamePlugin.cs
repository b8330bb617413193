#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace BalloonBlocks
{
    #region Message class
    /// <summary>
    /// Plain data holder for a piece of text, its position and its colour.
    /// </summary>
    public class Message
    {
        public string text;
        public Vector2 location;
        public Color color;
    }
    #endregion

    #region GamePlugin class
    /// <summary>
    /// Lifecycle base. Initialize hooks events through RegisterEvents, and Dispose unhooks them
    /// through UnRegisterEvents. Overrides of Initialize must call base, or events are never
    /// registered.
    /// </summary>
    public abstract class GamePlugin
        : IDisposable
    {
        /// <summary>
        /// Update method. Takes same parameters as GameScreen.Update
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public abstract void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen);


        public GamePlugin() { }

        public virtual void Initialize()
        {
            // Perform initialization, then hook into the event handlers.
            RegisterEvents();
        }
        /// <summary>
        /// Hook into the event handling.
        /// This is basically where you register your class to receive any
        /// event notifications it's interested in.
        /// </summary>
        protected virtual void RegisterEvents()
        {
        }
        /// <summary>
        /// This is basically where you break the connection between your class
        /// and any events it's interested in.
        /// </summary>
        protected virtual void UnRegisterEvents()
        {
        }
        public virtual void LoadContent(ContentManager content)
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void Dispose()
        {

            // Dispose only unhooks events. Content release is separate, through UnloadContent.
            UnRegisterEvents();

        }
    }
    #endregion

    #region DrawableGamePlugin class
    public abstract class DrawableGamePlugin
        : GamePlugin
    {
        private int drawOrder;
        public int DrawOrder
        {
            get { return drawOrder; }
            set
            {
                drawOrder = value;
                // Raised on every set, even when the value is unchanged. The null check covers the
                // case with no subscribers.
                if (DrawOrderChanged != null)
                {
                    DrawOrderChanged(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler DrawOrderChanged;

        protected DrawableGamePlugin() { }
        /// <summary>
        /// Draw method. 
        /// </summary>
        public abstract void Draw();

    }
    #endregion
}
