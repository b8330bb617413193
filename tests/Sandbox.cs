/*
 * Sandbox reproduces the game's physics without the screens. It sets up a World with default
 * settings and normal-speed gravity, and adds a GameGround unless told not to. Drop adds
 * factory-built pieces, and Run advances whole frames. Each frame applies optional keyboard input
 * to one piece, then runs GameConstants.PhysicsIterations substeps of 1/240 s. Each substep feeds
 * every piece's accumulator before the World step. After the substeps, each block's input forces
 * are cleared and every piece gets its per-frame Update of 1/60 s.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Physics;
using Utilities;

namespace BalloonBlocks.Tests
{
    /// <summary>Pieces from GamePieceFactory in a World on a GameGround, stepped frame by frame
    /// as BlockGameScreen steps them, with the default settings.</summary>
    class Sandbox
    {
        /// <summary>
        /// Loaded once and shared by all sandboxes and tests. It is cut into 64 by 64 tiles, and
        /// the tests compare blocks' tiles with these by reference.
        /// </summary>
        public static readonly TiledTexture Texture =
            new TiledTexture(new ContentManager(null, "Content").Load<Texture2D>("Textures/GamePieces"), 64, 64);

        public readonly World World = new World();
        public readonly List<GamePiece> Pieces = new List<GamePiece>();

        public Sandbox(bool ground = true)
        {
            // Puts the static configs back to their defaults, which other tests change, before
            // gravity is read from them.
            new GameSettings().Apply();
            World.Gravity = new Vector2(0, GlobalConfig.EnumCoefficient(GameSpeed.Normal));
            if (ground)
                new GameGround().AddToWorld(World);
        }

        public GamePiece Drop(ShapeType shape, BlockType blockType, Vector2 at)
        {
            GameConfig config = new GameConfig();
            config.shape = shape;
            config.blockType = blockType;
            GamePiece piece = GamePieceFactory.CreateGamePiece(at, Texture, config, new RandomColorGenerator());
            foreach (GameBlock block in piece.Blocks)
            {
                // Every block of a piece shares the piece's index as its group. The first piece
                // gets group 0, because the index is taken before the piece is added.
                block.GroupNumber = Pieces.Count;
                World.addBody(block);
            }
            Pieces.Add(piece);
            return piece;
        }

        /// <summary>Frames of 1/60 s; the piece given, if any, handles the keys in each.</summary>
        public void Run(int frames, GamePiece controlled = null, KeyboardState keys = new KeyboardState())
        {
            for (int frame = 0; frame < frames; frame++)
            {
                if (controlled != null)
                    controlled.HandleInput(new GamePadState(), keys);
                for (int i = 0; i < GameConstants.PhysicsIterations; i++)
                {
                    foreach (GamePiece piece in Pieces)
                        piece.GamePieceAccumulator(1 / 240f);
                    World.update(1 / 240f);
                }
                foreach (GamePiece piece in Pieces)
                {
                    foreach (GameBlock block in piece.Blocks)
                    {
                        // Clearing here makes input last a single frame. A caller that wants to
                        // see moveForce must look before calling Run.
                        block.moveForce = Vector2.Zero;
                        block.rotateAmount = 0;
                    }
                    piece.Update(1 / 60f);
                }
            }
        }
    }
}
