using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Utilities;

namespace BalloonBlocks
{
    /// <summary>
    /// Helper draws an individual menu entry.
    /// </summary>
    class MenuEntry
    {
        #region Members
        /// <summary>
        /// SetColors copies these into normalColor and selectedColor. A change to them shows only
        /// after SetColors runs again, for example through the IsTrial setter.
        /// </summary>
        protected Color NonTrialNormalColor = Color.White;
        protected Color NonTrialSelectedColor = Color.Yellow;

        protected Color TrialNormalColor = Color.LightGray;
        protected Color TrialSelectedColor = Color.DarkGray;

        #region Fields

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        protected string text;

        /// <summary>
        /// The name of the sound cue to play when this entry is selected
        /// </summary>
        protected string selectCue;

        /// <summary>
        /// Where should the menu entry text be written to.
        /// </summary>
        protected MenuEntryAlignment alignment;

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        protected float selectionFade;

        /// <summary>
        /// The size of the entry with respect to its actual size. 
        /// </summary>
        protected float scale;

        /// <summary>
        /// the description is the text that appears in the detail panel when this entry is selected.
        /// </summary>
        private string normalDetailText;
        /// <summary>
        /// the trial description is the text that appears in the details panel when this entry is 
        /// selected if the user is in trial mode and the entry is in trial mode.  this text shows 
        /// if the entry is locked and provides a description about how to purchase the full version.
        /// </summary>
        private string trialDetailText;

        /// <summary>
        /// stores whether the user is in trial mode and thus whether this entry is locked.
        /// </summary>
        private bool isTrial = false;

        
        protected float repeatRate;
        protected bool holdToRepeat;

        // When this entry is selected, what color should the text be modulated to.
        protected Color normalColor;
        /// <summary>
        /// These are derived and written only by SetColors, which picks the trial or non-trial
        /// pair.
        /// </summary>
        protected Color selectedColor;

        // keeps track internally of whether this entry is selected. This works only because
        // Update is called before Draw each frame.
        protected bool currentlySelected;

        /// <summary>
        /// the player who selected this entry while it was locked.
        /// </summary>
        private PlayerIndex index;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets NormalDetailText
        /// 
        /// the normal detail text should indicate what the entry will do if selected.
        /// </summary>
        public string NormalDetailText
        {
            get { return normalDetailText; }
            set { normalDetailText = value; }
        }

        /// <summary>
        /// Gets or sets the trial detail Text of this menu entry.
        /// </summary>
        public string TrialDetailText
        {
            get { return trialDetailText; }
            set { trialDetailText = value; }
        }

        /// <summary>
        /// Gets DetailText.
        /// </summary>
        public string DetailText
        {
            // if the user is in trial mode and this entry is locked, we return the trial
            // detail text.  in all other cases we return the normal detail text.
            get
            {
                // If no trial text is set, a locked entry shows its normal description instead of
                // null.
                if (this.IsTrial && (this.trialDetailText != null))
                {
                    return this.trialDetailText;
                }

                return this.normalDetailText;
            }
        }

        /// <summary>
        /// Gets or sets whether the user is in trial mode and thus whether this entry
        /// is locked.
        /// </summary>
        public bool IsTrial
        {
            get { return isTrial; }
            set
            {
                this.isTrial = value;
                // Every assignment re-derives the colors, so unlocking an entry recolors it at
                // once. An override of SetColors runs here too.
                this.SetColors();
            }
        }

        /// <summary>
        /// Gets or sets the rate at which this entry repeats its selection event when the 
        /// players hold down the select button.
        /// </summary>
        public float RepeatRate
        {
            get { return repeatRate; }
            set { repeatRate = value; }
        }

        /// <summary>
        /// Gets or sets whether the select event repeats every frame.  If value is true 
        /// RepeatRate is ignored.
        /// </summary>
        public bool HoldToRepeat
        {
            get { return holdToRepeat; }
            set { holdToRepeat = value; }
        }

        /// <summary>
        /// Gets whether this menu entry is currently selected.
        /// </summary>
        public bool CurrentlySelected
        {
            get { return this.currentlySelected; }
        }

        /// <summary>
        /// Gets the color of the entries's text depending on whether the
        /// entry is selected or not.
        /// </summary>
        public Color TextColor
        {
            get
            {
                // This reads the selection stored by Update. Draw uses its own isSelected argument
                // instead.
                if (currentlySelected)
                {
                    return this.selectedColor;
                }

                return normalColor;
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Sets the colors of the menu entry and its description.
        /// </summary>
        protected virtual void SetColors()
        {
            if (!this.isTrial)
            {
                this.normalColor = this.NonTrialNormalColor;
                this.selectedColor = this.NonTrialSelectedColor;
            }
            else
            {
                this.normalColor = this.TrialNormalColor;
                this.selectedColor = this.TrialSelectedColor;
            }
        }
        #endregion
        #endregion

        #region Events
        // This event gets raised when the player presses the select key with
        // this entry currently selected.
        public event EventHandler<PlayerIndexEventArgs> Selected;
        public event EventHandler<PlayerIndexEventArgs> IncrementEntry;
        public event EventHandler<PlayerIndexEventArgs> DecrementEntry;
        #endregion

        #region Event Action
        // Queue up a select entry event.
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // if the entry is locked queue up the select locked entry event.
            if (this.IsTrial)
            {
                // sound event.
                EventManager.Trigger(this, this.selectCue);

                // A locked entry never raises Selected. Its cue always plays, even with no
                // handlers attached, which differs from the unlocked path below.
                this.UpSellSelected(this, new PlayerIndexEventArgs(playerIndex));

            }

            else
            {
                // The entry is not locked
                // user requested option select

                // check for a non null selected event handler.
                if (this.Selected != null)
                {
                    // sound event.
                    EventManager.Trigger(this, this.selectCue);

                    // pass the select event to subscribers to this entry.
                    this.Selected(this, new PlayerIndexEventArgs(playerIndex));
                }
            }
        }

        /// <summary>
        /// The player index is kept in a field because SellStuff takes no arguments, which it needs
        /// in order to serve as a SignInCallback. If the player can buy but the Guide is already
        /// showing, neither branch runs and the press does nothing.
        /// </summary>
        private void UpSellSelected(object sender, PlayerIndexEventArgs e)
        {
            // store the playerIndex.
            this.index = e.PlayerIndex;

            // if we already know the player can buy content we simply
            // show the marketplace.
            if (PlayerManager.PlayerCanBuyContent(index) && !Guide.IsVisible)
            {
                this.SellStuff();
            }
            // otherwise we need to prompt the player to sign in
            // before we can sell them content.
            else if (!PlayerManager.PlayerCanBuyContent(index))
            {
                // SellStuff runs again after sign-in and checks both conditions again. If sign-in
                // does not leave the player able to buy, nothing is shown.
                PlayerManager.ShowSignIn(new SignInCallback(this.SellStuff));
            }
        }

        protected void SellStuff()
        {
            // if the player is signed in and we are not
            // already showing something
            if (PlayerManager.PlayerCanBuyContent(index) && !Guide.IsVisible)
            {
                // The marketplace opens only when the Guide is not already visible, so it never
                // stacks on an open Guide screen.
                Guide.ShowMarketplace(index);
            }            
        }

        // Queue up a entry increment event.
        protected internal virtual void OnIncrementEntry(PlayerIndex playerIndex)
        {
            // check for a non null selected event handler.
            if (this.IncrementEntry != null)
            {
                // sound event.
                EventManager.Trigger(this, this.selectCue);

                // Increment and decrement reuse the select cue. For Option entries this is
                // "SliderMove".
                this.IncrementEntry(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        // Queue up a entry decrement event.
        protected internal virtual void OnDecrementEntry(PlayerIndex playerIndex)
        {
            // check for a non null selected event handler.
            if (this.DecrementEntry != null)
            {
                // sound event.
                EventManager.Trigger(this, this.selectCue);

                this.DecrementEntry(this, new PlayerIndexEventArgs(playerIndex));
            }
        }
        #endregion
        #region Initialization

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        /// <param name="text">the text of the menu entry.</param>
        public MenuEntry(string text, bool isTrialEntry)
            : this(text, MenuEntryAlignment.Left, isTrialEntry, MenuEntryType.Normal)
        {            
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        /// <param name="text">the text of the menu entry.</param>
        public MenuEntry(string text)
            : this(text, MenuEntryAlignment.Left, false, MenuEntryType.Normal)
        {

        }

        /// <summary>
        /// Constructs a new menu entry with the specified text and alignment.
        /// </summary>
        /// <param name="text">the text of the menu entry.</param>
        /// <param name="align">the alignment of the text in the menu entry.</param>
        /// <param name="type">the type of event this menu entry represents</param>
        public MenuEntry(string text, MenuEntryAlignment align, MenuEntryType type)
            : this(text, align, false, type)
        {

        }

        /// <summary>
        /// Constructs a new menu entry with the specified text and alignment.
        /// </summary>
        /// <param name="text">the text of the menu entry.</param>
        /// <param name="align">the alignment of the text in the menu entry.</param>
        public MenuEntry(string text, MenuEntryAlignment align)
            : this(text, align, false, MenuEntryType.Normal)
        {

        }

        /// <summary>
        /// Constructs a new menu entry with the specified text and alignment.
        /// </summary>
        /// <param name="text">the text of the menu entry.</param>
        /// <param name="align">the alignment of the text in the menu entry.</param>
        public MenuEntry(string text, MenuEntryAlignment align, bool isTrialEntry)
            : this(text, align, isTrialEntry, MenuEntryType.Normal)
        {       
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text and alignment.
        /// </summary>
        /// <param name="text">the text of the menu entry.</param>
        /// <param name="align">the alignment of the text in the menu entry.</param>
        /// <param name="isTrialEntry">whether this menu entry is locked down for the trial</param>
        /// <param name="type">the type of event this menu entry represents</param>
        public MenuEntry(string text, MenuEntryAlignment align, bool isTrialEntry, MenuEntryType type)
        {
            this.text = text;
            this.alignment = align;
            // Entries start at 0.9 and Update grows them to 1.0 at 0.5 per second, so a new entry
            // reaches full size in 0.2 seconds.
            this.scale = .9f;
            // The field is set directly, so SetColors is called explicitly next. Because it is
            // virtual, a subclass override runs before that subclass's constructor body.
            this.isTrial = isTrialEntry;
            this.SetColors();

            // Attach a sound to this menu entry
            switch (type)
            {
                // A type not listed below leaves selectCue null.
                case MenuEntryType.Normal:
                    {
                        this.selectCue = "MenuAdvance";
                        break;
                    }
                case MenuEntryType.Back:
                    {
                        this.selectCue = "MenuBack";
                        break;
                    }
                case MenuEntryType.Option:
                    {
                        this.selectCue = "SliderMove";
                        break;
                    }
            }

            
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            // The scale is capped at 1.0. Selection adds at most 0.1 on top of this in Draw.
            this.scale = Math.Min(1.0f, this.scale +
                (elapsed * .5f));

            currentlySelected = isSelected;

            // Fading in runs at 4 per second (0.25 seconds to full) and fading out at 3 per second
            // (about 0.33 seconds). The fade is clamped to the range 0 to 1.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + elapsed * 4, 1);
            else
                selectionFade = Math.Max(selectionFade - elapsed * 3, 0);

            // re-evaluate whether or not the user is still in trial mode.
            if (this.IsTrial)
            {
                // This is checked only while the entry is locked. Once the Guide reports the full
                // version, IsTrial becomes false and Update never sets it back.
                this.IsTrial = Guide.IsTrialMode;
            }
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, 
                                                                Vector2 offset, 
                                                                bool isSelected,
                                                                GameTime gameTime)
        {
            // Draw the selected entry in yellow, otherwise white.
            Color color;
            Color shadowColor = Color.Black;
            // The isSelected argument is used here, not currentlySelected, so the colour follows
            // what the caller passes.
            if (isSelected)
            {
                color = selectedColor;
            }
            else
            {
                color = normalColor;
            }

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // The full measured size is used only to centre horizontally. The drawing origin is
            // the half-line offset below.
            Vector2 origin = font.MeasureString(text);
            // This ranges from 0.9 up to 1.1 when the entry is fully grown and fully selected.
            float selectedScale = this.scale + (0.1f * this.selectionFade);

            switch (alignment)
            {
                case MenuEntryAlignment.Center:
                    // Center the text.
                    Vector2 pos = new Vector2();
                    // Viewport centre minus half the scaled text width. For example, a width of
                    // 1280, text 200 wide and a scale of 1.1 give 640 - 110 = 530.
                    pos.X = GraphicsConfig.GraphicsDevice.Viewport.Width / 2;
                    pos.X -= (origin.X / 2 * selectedScale);
                    // This adds the difference, so it replaces the caller's X with the centred X.
                    // Only the offset added afterwards still moves it.
                    position.X += (pos.X - position.X);
                    break;

                case MenuEntryAlignment.Left:
                    // Left entries keep the caller's X and indent by 1.25 times the safe area's X.
                    // For example, a safe-area X of 64 adds 80.
                    position.X += GraphicsConfig.SafeArea.X * 1.25f;
                    break;
            }

            // Offset is added after alignment, so it shifts centred and left entries alike.
            position = position + offset;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // Modify the alpha of the shadow by the fade value squared
            // This means the shadow fades out faster than the text which
            // looks better.
            shadowColor.A = (byte)(Math.Pow(screen.TransitionAlpha / 255.0, 2) * 255.0);


            // Draw text shadow
            Vector2 line = new Vector2(0, font.LineSpacing / 2);
            // The shadow sits one pixel up and left and is drawn first, so the text covers it. The
            // origin of half a line centres both strings vertically on position.Y.
            spriteBatch.DrawString(font, text, new Vector2(position.X - 1, position.Y - 1), shadowColor, 0,
                                   line, selectedScale, SpriteEffects.None, 0);

            // Draw text, centered on the middle of each line.
            spriteBatch.DrawString(font, text, position, color, 0,
                                   line, selectedScale, SpriteEffects.None, 0);
        }


        /// <summary>
        /// Gets the height of this menu entry.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // This is one line at scale 1.0. The growth and selection scaling applied in Draw are
            // not included.
            return screen.ScreenManager.Font.LineSpacing;
        }
        #endregion
    }
}
