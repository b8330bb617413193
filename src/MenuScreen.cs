using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BalloonBlocks
{
    /// <summary>A list of entries: Up and Down move the selection, Enter or Space selects, Left and
    /// Right decrement and increment, Escape cancels. The entries stand down the screen, one
    /// entry's height apart, from a quarter of the way down the safe area.</summary>
    abstract class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry;

        protected internal IList<MenuEntry> MenuEntries { get { return menuEntries; } }

        public override void HandleInput(InputState input)
        {
            if (input.IsNewKeyPress(Keys.Up))
                selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
            if (input.IsNewKeyPress(Keys.Down))
                selectedEntry = (selectedEntry + 1) % menuEntries.Count;
            if (input.IsNewKeyPress(Keys.Enter) || input.IsNewKeyPress(Keys.Space))
                menuEntries[selectedEntry].OnSelectEntry(PlayerIndex.One);
            if (input.IsNewKeyPress(Keys.Left))
                menuEntries[selectedEntry].OnDecrementEntry(PlayerIndex.One);
            if (input.IsNewKeyPress(Keys.Right))
                menuEntries[selectedEntry].OnIncrementEntry(PlayerIndex.One);
            if (input.IsNewKeyPress(Keys.Escape))
                OnCancel();
        }

        protected virtual void OnCancel() { ExitScreen(); }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            for (int i = 0; i < menuEntries.Count; i++)
                menuEntries[i].Update(this, i == selectedEntry, gameTime);
        }

        /// <summary>The screen height of the middle of an entry.</summary>
        protected float EntryY(int index)
        {
            float y = GraphicsConfig.SafeArea.Y + GraphicsConfig.SafeArea.Height / 4;
            for (int i = 0; i < index; i++)
                y += menuEntries[i].GetHeight(this);
            return y;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
                menuEntries[i].Draw(this, new Vector2(0, EntryY(i)), Vector2.Zero, i == selectedEntry, gameTime);
            spriteBatch.End();
        }
    }
}
