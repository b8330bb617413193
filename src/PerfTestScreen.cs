#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using Physics;
using Utilities;
#endregion

namespace BalloonBlocks
{
    #region PerfTestScreen class
    /// <summary>
    /// This class is used to hold lots of stuff for random performance
    /// evaluation.
    /// </summary>
    public class PerfTestScreen : BlockGameScreen
    {

        float runTime = 0;
        int numPieces = 52;
        /// <summary>
        /// Infinity means the run never ends on its own. Set a finite number of seconds to make
        /// Update exit the game once that much game time has passed.
        /// </summary>
        float runTimeMax = float.PositiveInfinity;

        public PerfTestScreen(GameConfig config, GameGround groundBodies, bool drawGround):
            base(config, groundBodies, drawGround)
        {
        }

        protected override bool CheckForPieceSpawn(float elapsedTime)
        {
            bool ret = false;

            // Spawns only when the screen has no pieces. SpawnPiece then lays out the whole grid
            // in one call, so this fires once at start and again only if every piece is gone.
            if (gamePieces.Count == 0)
            {
                ret = true;
            }
            return ret;
        }

        protected override void SpawnPiece()
        {
            GamePiece gamePiece;
            // Grid start. X steps by 3 and wraps when it reaches 19.5, so a row holds 13 pieces
            // (-19.5, -16.5 … 16.5). 52 pieces fill 4 rows, at y -10, -7, -4 and -1.
            Vector2 pos = new Vector2(-19.5f, -10.0f);
            // One generator is shared by every piece in the grid.
            ColorGenerator colorGen = new RandomColorGenerator();

            for (int iter = 0; iter < numPieces; iter++)
            {
                gamePiece = GamePieceFactory.CreateGamePiece(pos, tiledGamepieceTexture, gameConfig, colorGen);
                gamePieces.Add(gamePiece);
                foreach (GameBlock block in gamePiece.Blocks)
                {
                    // All blocks of one piece carry the same group number. The counter goes up
                    // once per piece, so no two pieces share a number.
                    block.GroupNumber = groupCounter;
                    gameWorld.addBody(block);
                }
                pos.X = pos.X + 3;
                groupCounter++;
                if (pos.X >= 19.5f)
                {
                    pos.X = -19.5f;
                    pos.Y = pos.Y + 3;
                }
            }
        }

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Time adds up on every Update call, and base.Update runs first.
            runTime = runTime + (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (runTime >= runTimeMax)
            {
                ScreenManager.Game.Exit();  
            }
        }

        /// <summary>
        /// This method checks to see if the player has failed the game by
        /// stacking too many pieces too high.
        /// </summary>
        protected override bool CheckForFail()
        {
            // Always false, so the perf run can never end by failing.
            bool ret = false;

            // no game fail in this game mode
            return ret;
        }
    }
    #endregion
}
