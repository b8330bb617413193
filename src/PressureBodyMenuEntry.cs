/*
 * Menu entry whose text is drawn on a soft pressure body that inflates while selected and deflates
 * otherwise. BuildBody must run after DrawTile is set. It sizes a strip mesh from the tile's
 * aspect ratio, builds a closed outline of two rows of point masses, places the body according to
 * alignment and adds vertical internal springs. Each Update while the screen is active eases the
 * gas pressure toward a target and rebuilds the textured triangle list from the body's point
 * masses, one quad per column.
 */
#region Using
using Physics;

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

using Utilities;
#endregion Using

namespace BalloonBlocks
{
    /// <summary>
    /// A class for menu entries that use an modified inflating pressure body for the menu entry's text
    /// </summary>
    class PressureBodyMenuEntry : MenuEntry
    {
        #region Fields

        /// <summary>
        /// Created by BuildBody; until then, Update leaves the entry unchanged because of its null
        /// check.
        /// </summary>
        MenuPressureBody physicsBody;
        Tile drawTile;
        /// <summary>
        /// Six vertices per mesh column, sized in BuildBody and refilled by UpdateVertexes.
        /// </summary>
        VertexPositionColorTexture[] drawVertexes;

        #endregion Fields

        #region Properties

        public MenuPressureBody PhysicsBody { get { return physicsBody; } }
        public Tile DrawTile { get { return drawTile; } set { drawTile = value; } }
        public VertexPositionColorTexture[] DrawVertexes { get { return drawVertexes; } }

        #endregion Properties

        #region Initialization

        public PressureBodyMenuEntry(string text, bool isTrialEntry)
            : this(text, MenuEntryAlignment.Left, isTrialEntry, MenuEntryType.Normal) { }

        public PressureBodyMenuEntry(string text)
            : this(text, MenuEntryAlignment.Left, false, MenuEntryType.Normal) { }

        public PressureBodyMenuEntry(string text, MenuEntryAlignment align, bool isTrialEntry)
            : this(text, align, isTrialEntry, MenuEntryType.Normal) { }

        public PressureBodyMenuEntry(string text, MenuEntryAlignment align)
            : this(text, align, false, MenuEntryType.Normal) { }

        public PressureBodyMenuEntry(string text, MenuEntryAlignment align, MenuEntryType type)
            : this(text, align, false, type) { }

        /// <summary>
        /// Every other constructor forwards here, defaulting to Left alignment, no trial flag or
        /// the Normal type.
        /// </summary>
        public PressureBodyMenuEntry(string text, MenuEntryAlignment align, bool isTrial, MenuEntryType type)
            : base(text, align, isTrial, type) { }

        #endregion Initialization

        #region Build

        /// <summary>
        /// This method is called after a menu entry has the text that it will use
        /// assigned to it.  This is where the menu entry text's physics body is
        /// constructed.
        /// </summary>
        internal void BuildBody(Vector2 position, Vector2 scale)
        {
            // Get Desired Proportions
            float aspectRatio = (float)drawTile.SourceRect.Width / (float)drawTile.SourceRect.Height;
            // The body is one world unit tall and as wide as the tile's aspect ratio: a 300x100
            // source rectangle gives a width of 3.
            float heightWorld = 1.0f;
            float widthWorld = heightWorld * aspectRatio;

            // Desired mesh density
            int columns = Math.Max(2, (int)Math.Ceiling(aspectRatio));
            // Example: an aspect of 3 gives 3 columns, 8 point masses (4 per row) and 18 vertices;
            // narrow text still gets at least 2 columns.
            int numPointMasses = 2 + 2 * columns;
            int numVertexesToDraw = columns * 6;

            // Remove old vertexes
            drawVertexes = null;
            drawVertexes = new VertexPositionColorTexture[numVertexesToDraw];

            // Build Physics Body
            physicsBody = null;
            ClosedShape shape = new ClosedShape();

            float columnWidth = widthWorld / columns;
            // Outline order: the first row runs left to right along position.Y, and the second
            // returns right to left one unit lower, so index k on the first row lines up with
            // index numPointMasses - k - 1 on the second.
            shape.begin();
            for (int pointMass = 0; pointMass < numPointMasses / 2; pointMass++)
                shape.addVertex(new Vector2(position.X + pointMass * columnWidth, position.Y));
            for (int pointMass = 0; pointMass < numPointMasses / 2; pointMass++)
                shape.addVertex(new Vector2(position.X + widthWorld - pointMass * columnWidth, position.Y - heightWorld));
            shape.finish();

            // Left alignment converts 1.25 times the safe-area X from screen to world coordinates
            // and adds half the scaled width; Center leaves position as given.
            float menuAlignX = GraphicsConfig.SafeArea.X * 1.25f; // Left align
            switch (alignment)
            {
                case MenuEntryAlignment.Left:
                    Vector2 screenAlign = new Vector2(menuAlignX, 0.0f);
                    Vector2 worldAlign = GraphicsConfig.ScreenToWorldCoordinates(screenAlign);
                    position.X = worldAlign.X + (widthWorld / 2) * scale.X;
                    break;
                case MenuEntryAlignment.Center:
                    break;
            }

            // The body is created at the aligned position. The internal springs then tie each
            // inner top point k to bottom point numPointMasses - k - 1, e.g. 1 to 6 and 2 to 5 for
            // 8 masses.
            physicsBody = new MenuPressureBody(shape, 1, 0.0f,
                450.0f, 15.0f, 450.0f,
                15.0f, position, 0f, scale, false);

            // Add internal springs
            for (int nextGroup = 1; nextGroup < columns; nextGroup++) // Start at 1 avoid adding duplicate of zero length
                physicsBody.addInternalSpring(nextGroup, numPointMasses - nextGroup - 1,
                    450.0f, 15.0f);

            physicsBody.MenuPosition = position;
        }
        #endregion Build

        #region Update and Draw

        public override void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            base.Update(screen, isSelected, gameTime);

            // Pressure is eased only while the screen is active and after BuildBody has run.
            if (this.physicsBody != null && screen.IsActive) // Only update if screen is active
            {
                float targetPressure = 0.0f;
                float targetPressureLerpRate = 0.0f;

                if (this.CurrentlySelected)
                {
                    targetPressure = 750.0f;
                    targetPressureLerpRate = 2.5f;// A Steady Obvious Inflate
                }
                else
                {
                    targetPressure = 250.0f;
                    targetPressureLerpRate = 5.0f; // Deflate Quickly
                }

                // Closes a share of the gap to the target that grows with frame time and rate:
                // selected at 250 with dt 1/60 and rate 2.5, the step is (750 - 250) / 60 * 2.5 ≈
                // 20.8.
                float lerpDelta = (targetPressure - this.physicsBody.GasPressure) * (float)gameTime.ElapsedGameTime.TotalSeconds * targetPressureLerpRate;
                this.physicsBody.GasPressure += lerpDelta;
                this.UpdateVertexes();
            }
        }

        /// <summary>
        /// Normal and selected colors get the same value, so only the trial flag picks the color.
        /// </summary>
        protected override void SetColors()
        {
            if (!IsTrial)
            {
                normalColor = NonTrialNormalColor;
                selectedColor = NonTrialNormalColor;
            }
            else
            {
                normalColor = TrialSelectedColor;
                selectedColor = TrialSelectedColor;
            }
        }

        protected void UpdateVertexes()
        {
            // Skipped until both the tile and the vertex array exist. The column count is
            // recovered from the body: 8 point masses give 3 columns.
            if (drawTile != null && drawVertexes != null)
            {
                // Textured Mesh
                int columns = (this.PhysicsBody.PointMassCount - 2) / 2;
                int numVertexesPerColumn = 6;

                for (int nextColumn = 0; nextColumn < columns; nextColumn++)
                {
                    // Define points in physics body
                    int topLeftIndex = nextColumn; // Must iterate clockwise
                    // Column c uses top points c and c+1 and bottom points count-c-2 and
                    // count-c-1; with 8 masses, column 0 uses 0, 1, 6 and 7, matching the outline
                    // order from BuildBody.
                    int topRightIndex = nextColumn + 1;
                    int bottomRightIndex = this.PhysicsBody.PointMassCount - (nextColumn + 1) - 1;
                    int bottomLeftIndex = this.PhysicsBody.PointMassCount - (nextColumn + 1);

                    // Create vertex partition in physics body space
                    drawVertexes[nextColumn * numVertexesPerColumn + 0].Position = VectorTools.vec3FromVec2(ref PhysicsBody.getPointMass(topLeftIndex).Position);
                    drawVertexes[nextColumn * numVertexesPerColumn + 1].Position = VectorTools.vec3FromVec2(ref PhysicsBody.getPointMass(topRightIndex).Position);
                    drawVertexes[nextColumn * numVertexesPerColumn + 2].Position = VectorTools.vec3FromVec2(ref PhysicsBody.getPointMass(bottomRightIndex).Position);
                    drawVertexes[nextColumn * numVertexesPerColumn + 3].Position = VectorTools.vec3FromVec2(ref PhysicsBody.getPointMass(bottomRightIndex).Position);
                    drawVertexes[nextColumn * numVertexesPerColumn + 4].Position = VectorTools.vec3FromVec2(ref PhysicsBody.getPointMass(bottomLeftIndex).Position);
                    drawVertexes[nextColumn * numVertexesPerColumn + 5].Position = VectorTools.vec3FromVec2(ref PhysicsBody.getPointMass(topLeftIndex).Position);

                    // Interpolate to get texture coordinates from text rectangle
                    Vector2 topLeftTexCoord = Vector2.Lerp(drawTile.UpperLeft, drawTile.UpperRight, (float)(nextColumn) / columns);
                    // Texture coordinates split the tile evenly by column fraction: column 1 of 3
                    // spans one third to two thirds of the tile width.
                    Vector2 topRightTexCoord = Vector2.Lerp(drawTile.UpperLeft, drawTile.UpperRight, (float)(nextColumn + 1) / columns);
                    Vector2 bottomRightTexCoord = Vector2.Lerp(drawTile.LowerLeft, drawTile.LowerRight, (float)(nextColumn + 1) / columns);
                    Vector2 bottomLeftTexCoord = Vector2.Lerp(drawTile.LowerLeft, drawTile.LowerRight, (float)(nextColumn) / columns);

                    drawVertexes[nextColumn * numVertexesPerColumn + 0].TextureCoordinate = topLeftTexCoord;
                    drawVertexes[nextColumn * numVertexesPerColumn + 1].TextureCoordinate = topRightTexCoord;
                    drawVertexes[nextColumn * numVertexesPerColumn + 2].TextureCoordinate = bottomRightTexCoord;
                    drawVertexes[nextColumn * numVertexesPerColumn + 3].TextureCoordinate = bottomRightTexCoord;
                    drawVertexes[nextColumn * numVertexesPerColumn + 4].TextureCoordinate = bottomLeftTexCoord;
                    drawVertexes[nextColumn * numVertexesPerColumn + 5].TextureCoordinate = topLeftTexCoord;

                    // Colors
                    Color color = Color.White;

                    // Selected columns are opaque white; the others keep white RGB with an alpha
                    // of 128.
                    if (CurrentlySelected)
                        color = Color.White;
                    else
                        color.A = 128; // r,g,b,{a}

                    drawVertexes[nextColumn * numVertexesPerColumn + 0].Color = color;
                    drawVertexes[nextColumn * numVertexesPerColumn + 1].Color = color;
                    drawVertexes[nextColumn * numVertexesPerColumn + 2].Color = color;
                    drawVertexes[nextColumn * numVertexesPerColumn + 3].Color = color;
                    drawVertexes[nextColumn * numVertexesPerColumn + 4].Color = color;
                    drawVertexes[nextColumn * numVertexesPerColumn + 5].Color = color;
                }
            }
        }
        #endregion Update and Draw
    }
}
