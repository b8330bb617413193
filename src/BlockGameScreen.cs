/*
 * Runs one round of play. The constructor sets gravity from the config and adds the ground to the
 * world, and LoadContent builds the texture, effect and particles that Draw uses. In each active
 * frame the screen may spawn a piece, then splits the frame into GameConstants.PhysicsIterations
 * sub-steps, in each of which every piece first adds its forces and then the world steps. After
 * that it clears popped blocks, resets the player's push, updates each piece, ages the controlled
 * piece and checks for a loss. The spawn and fail checks are virtual, so a derived screen can
 * replace them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Physics;
using Utilities;

namespace BalloonBlocks
{
    /// <summary>Plays the game. A piece spawns at the top centre under the player's control for
    /// GameConstants.PieceLifeTime seconds, then is released and the next one spawns. The game is
    /// over, and the menu returns, once a released piece rests above the fail line.</summary>
    public class BlockGameScreen : GameScreen
    {
        protected internal GameConfig gameConfig;
        protected internal List<GamePiece> gamePieces = new List<GamePiece>();
        protected TiledTexture tiledGamepieceTexture;
        /// <summary>
        /// Group number given to every block of the next spawned piece; it rises by one per spawn,
        /// so no two pieces share a number.
        /// </summary>
        protected int groupCounter;
        protected World gameWorld = new World();

        GameGround ground;
        bool drawGround;
        /// <summary>
        /// Null from the moment a piece is released until the next active Update, where
        /// CheckForPieceSpawn sees the null and spawns a new piece.
        /// </summary>
        GamePiece controlledPiece;
        ColorGenerator colorGenerator = new RandomColorGenerator();
        PopParticleSystem popParticles = new PopParticleSystem();
        DrawBatch drawBatch;
        BasicEffect effect;

        public BlockGameScreen(GameConfig config, GameGround ground, bool drawGround)
        {
            gameConfig = config;
            this.ground = ground;
            this.drawGround = drawGround;
            // Gravity acts along Y only, with a strength taken from the configured speed.
            gameWorld.Gravity = new Vector2(0, GlobalConfig.EnumCoefficient(config.gravity));
            ground.AddToWorld(gameWorld);
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            tiledGamepieceTexture = new TiledTexture(content.Load<Texture2D>("Textures/GamePieces"), 64, 64);
            drawBatch = new DrawBatch(GraphicsConfig.GraphicsDevice);
            effect = new BasicEffect(GraphicsConfig.GraphicsDevice, null);
            effect.Projection = GraphicsConfig.WorldProjection;
            effect.VertexColorEnabled = true;
            effect.TextureEnabled = GlobalConfig.DrawMethod == DrawStyle.Textured;
            effect.Texture = tiledGamepieceTexture.Texture;
            popParticles.Initialize();
            popParticles.LoadContent(content);
        }

        public override void UnloadContent() { popParticles.Dispose(); }

        public override void HandleInput(InputState input)
        {
            // Escape takes priority: in a frame where it is pressed, the controlled piece gets no
            // input.
            if (input.IsNewKeyPress(Keys.Escape))
                ExitScreen();
            else if (controlledPiece != null)
                controlledPiece.HandleInput(input.CurrentGamePadState, input.CurrentKeyboardState);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Particles are updated before the IsActive return, so pops keep drifting and fading
            // while another screen covers this one.
            popParticles.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (!IsActive)
                return;

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A new piece is stepped and updated before it is first drawn.
            if (CheckForPieceSpawn(elapsed))
                SpawnPiece();
            // For example, a 1/60 s frame with 10 iterations gives ten world steps of 1/600 s
            // each.
            float step = elapsed / GameConstants.PhysicsIterations;
            for (int i = 0; i < GameConstants.PhysicsIterations; i++)
            {
                // The pieces add their forces before every sub-step, so those forces act across
                // the whole frame rather than in one step.
                foreach (GamePiece piece in gamePieces)
                    piece.GamePieceAccumulator(step);
                gameWorld.update(step);
            }
            // This runs after the physics and before the piece updates, so those updates never see
            // a popped block.
            RemovePoppedBlocks();
            foreach (GamePiece piece in gamePieces)
            {
                // The player's push acts only in the frame HandleInput gave it.
                foreach (GameBlock block in piece.Blocks)
                {
                    block.moveForce = Vector2.Zero;
                    block.rotateAmount = 0;
                }
                piece.Update(elapsed);
            }

            if (controlledPiece != null)
            {
                // Only the controlled piece ages. For example, with a PieceLifeTime of 5 s and
                // 1/60 s frames, it is released after 300 frames.
                controlledPiece.RemainingLifeTime -= elapsed;
                controlledPiece.InFailLocation = controlledPiece.GamePieceCenter().Y > GameConstants.FailLine;
                // Once released, the piece can count toward a loss in CheckForFail, and the next
                // active frame spawns its successor.
                if (controlledPiece.RemainingLifeTime <= 0)
                {
                    controlledPiece.IsControlledPiece = false;
                    controlledPiece = null;
                }
            }
            // The check runs every active frame, after the controlled piece may have been
            // released.
            if (CheckForFail())
                ExitScreen();
        }

        /// <summary>Takes popped blocks out of the world, and so out of their pieces, with a
        /// "Pop!" where each was; a piece left with no blocks is gone.</summary>
        void RemovePoppedBlocks()
        {
            // The loop walks a copy of each block list, because removing a body from the world
            // also takes it out of piece.Blocks, and changing the live list would break the
            // enumeration.
            foreach (GamePiece piece in gamePieces)
                foreach (GameBlock block in piece.Blocks.ToArray())
                    if (block.Popped)
                    {
                        // The particles live in screen pixels, so the block's world position is
                        // converted first.
                        popParticles.AddParticles(GraphicsConfig.WorldToScreenCoordinates(block.DerivedPosition), block.BlockColor);
                        gameWorld.removeBody(block);
                    }
            // Empty pieces are dropped only after the loop, since gamePieces cannot change while
            // it is being enumerated.
            gamePieces.RemoveAll(piece => piece.Blocks.Count == 0);
        }

        /// <summary>True when no piece is under control.</summary>
        protected virtual bool CheckForPieceSpawn(float elapsedTime)
        {
            return controlledPiece == null;
        }

        protected virtual void SpawnPiece()
        {
            // Every piece appears at the same SpawnLocation, with a shape and size taken from
            // gameConfig.
            GamePiece piece = GamePieceFactory.CreateGamePiece(GameConstants.SpawnLocation, tiledGamepieceTexture, gameConfig, colorGenerator);
            foreach (GameBlock block in piece.Blocks)
            {
                block.GroupNumber = groupCounter;
                gameWorld.addBody(block);
            }
            groupCounter++;
            piece.IsControlledPiece = true;
            piece.RemainingLifeTime = GameConstants.PieceLifeTime;
            gamePieces.Add(piece);
            controlledPiece = piece;
        }

        /// <summary>True once a released piece rests, touching something, above the fail line.</summary>
        protected virtual bool CheckForFail()
        {
            // A piece still under control never counts, and CollidedThisFrame must hold, so a
            // piece merely falling through the space above the line does not end the game.
            foreach (GamePiece piece in gamePieces)
                if (!piece.IsControlledPiece && piece.CollidedThisFrame && piece.GamePieceCenter().Y > GameConstants.FailLine)
                    return true;
            return false;
        }

        public override void Draw(GameTime gameTime)
        {
            // The ground uses its own batch, drawn before the pieces so that they cover it.
            if (drawGround)
            {
                drawBatch.Begin(PrimitiveType.TriangleList, effect);
                drawBatch.Draw(ground.Vertexes);
                drawBatch.End();
            }
            drawBatch.Begin(PrimitiveType.TriangleList, effect);
            foreach (GamePiece piece in gamePieces)
            {
                drawBatch.Draw(piece.DrawVerts);
                drawBatch.Draw(piece.FrozenVerts);
            }
            drawBatch.End();
            // The pops are drawn last, on top of everything else.
            popParticles.Draw();
        }
    }
}
