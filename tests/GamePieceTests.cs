/*
 * These tests check what GamePieceFactory builds: block counts per shape, springs only between
 * blocks one unit apart, a cap on blocks of one colour, and tiles taken from the shared Sandbox
 * texture. They also check three block types over simulated frames. Damping grows after the first
 * collision, deflating blocks pop out of their piece, and freezing blocks sleep once still. The
 * simulation tests step a Sandbox frame by frame. They call HandleInput directly where they must
 * inspect moveForce, because Sandbox.Run clears it at the end of every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Physics;
using Xunit;

namespace BalloonBlocks.Tests
{
    public class GamePieceTests
    {
        [Fact]
        public void FactoryBuildsEveryShapeTheBackgroundPieceAndTheClearPiece()
        {
            Dictionary<ShapeType, int> blockCounts = new Dictionary<ShapeType, int> {
                { ShapeType.Single, 1 }, { ShapeType.Double, 2 }, { ShapeType.Triomino, 3 },
                { ShapeType.Tetromino, 4 }, { ShapeType.Pentomino, 5 }, { ShapeType.Square, 4 } };
            // Reads GamePiece's private spring list by reflection, using the name exactly as
            // spelled there. If that field is renamed, GetField returns null and GetValue below
            // throws.
            FieldInfo springsField = typeof(GamePiece).GetField("attatchSprings", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (ShapeType shape in blockCounts.Keys)
                for (int trial = 0; trial < 20; trial++)
                {
                    GameConfig config = new GameConfig();
                    config.shape = shape;
                    GamePiece piece = GamePieceFactory.CreateGamePiece(Vector2.Zero, Sandbox.Texture, config, new RandomColorGenerator());

                    Assert.Equal(blockCounts[shape], piece.Blocks.Count);
                    List<ExternalSpring> springs = (List<ExternalSpring>)springsField.GetValue(piece);
                    // SelectMany forms every ordered pair of blocks, including each block with
                    // itself at distance 0. Only distances near 1 count, which means grid
                    // neighbours, and each neighbour pair appears twice, hence the division by 2.
                    // For example, a Square has four sides at distance 1 and two diagonals at
                    // about 1.41. That gives 8 ordered pairs, so touching is 4 and 8 springs are
                    // expected.
                    int touching = piece.Blocks.SelectMany(a => piece.Blocks, (a, b) => Vector2.Distance(a.DerivedPosition, b.DerivedPosition))
                        .Count(distance => Math.Abs(distance - 1) < 0.01f) / 2;
                    Assert.Equal(2 * touching, springs.Count);
                    Assert.All(springs, spring => Assert.InRange(Vector2.Distance(spring.bodyA.DerivedPosition, spring.bodyB.DerivedPosition), 0.99f, 1.01f));
                    Assert.All(piece.Blocks.GroupBy(block => block.BlockColor), sameColor => Assert.True(sameColor.Count() <= GameConstants.MaxColorPerPiece));
                    // Tiles 0 to 7 are the ones allowed for ordinary blocks, compared by reference
                    // with the Sandbox texture. Tile 8 is checked below as the clear piece's tile.
                    Assert.All(piece.Blocks, block => Assert.Contains(block.DrawTile, Enumerable.Range(0, 8).Select(i => Sandbox.Texture[i])));
                }

            GameConfig background = new GameConfig();
            background.blockType = BlockType.Background;
            GamePiece backgroundPiece = GamePieceFactory.CreateGamePiece(Vector2.Zero, Sandbox.Texture, background, new RandomColorGenerator());
            Assert.IsType<BackgroundPiece>(backgroundPiece);
            Assert.All(backgroundPiece.Blocks, block => Assert.IsType<BackgroundBlock>(block));

            GamePiece clear = GamePieceFactory.CreateClearPiece(Vector2.Zero, Sandbox.Texture, new GameConfig(), new RandomColorGenerator());
            Assert.Same(Sandbox.Texture[8], Assert.Single(clear.Blocks).DrawTile);
        }

        [Fact]
        public void DampingGrowsFromTheFirstCollisionAndStopsAtItsMaximum()
        {
            Sandbox sandbox = new Sandbox();
            GamePiece piece = sandbox.Drop(ShapeType.Square, BlockType.Damping, new Vector2(0, -8));
            DampingGameBlock block = (DampingGameBlock)piece.Blocks[0];
            // Steps one frame at a time so the check lands on the first frame with a collision.
            // This would loop forever if the piece never hit anything.
            while (!piece.HasEverCollided)
                sandbox.Run(1);
            Assert.Equal(0, block.Damping);

            // After 60 more frames the damping has started to grow. After 600 further frames it
            // must sit exactly at its cap of 0.98.
            sandbox.Run(60);
            Assert.InRange(block.Damping, 0.05f, 0.1f);
            sandbox.Run(600);
            Assert.Equal(0.98f, block.Damping);
        }

        [Fact]
        public void DeflatingBlockPopsAndLeavesItsPieceWhichThenIgnoresInput()
        {
            Sandbox sandbox = new Sandbox();
            GamePiece piece = sandbox.Drop(ShapeType.Square, BlockType.Deflating, new Vector2(0, -8));
            sandbox.Run(600);
            // Checked straight after HandleInput, because Sandbox.Run sets moveForce back to zero
            // at the end of each frame.
            piece.HandleInput(new GamePadState(), new KeyboardState(Keys.D));
            Assert.All(piece.Blocks, block => Assert.NotEqual(Vector2.Zero, block.moveForce));

            List<GameBlock> popped = new List<GameBlock>();
            while (popped.Count == 0)
            {
                sandbox.Run(1);
                popped = piece.Blocks.Where(block => block.Popped).ToList();
            }
            // The piece's block list is expected to be already short by the popped blocks. Each
            // remaining block must have six draw vertices, which is two triangles.
            popped.ForEach(sandbox.World.removeBody);
            Assert.Equal(4 - popped.Count, piece.Blocks.Count);
            Assert.Equal(piece.Blocks.Count * 6, piece.DrawVerts.Length);
            piece.HandleInput(new GamePadState(), new KeyboardState(Keys.D));
            Assert.All(piece.Blocks, block => Assert.Equal(Vector2.Zero, block.moveForce));
        }

        [Fact]
        public void FreezingBlockFreezesOnceStillAndNotBefore()
        {
            Sandbox sandbox = new Sandbox();
            GamePiece piece = sandbox.Drop(ShapeType.Square, BlockType.Freeze, new Vector2(0, -8));
            // Holding A for 240 frames keeps the piece moving, so no block may fall asleep even
            // though it has landed.
            sandbox.Run(240, piece, new KeyboardState(Keys.A));
            Assert.DoesNotContain(piece.Blocks, block => block.IsAsleep);

            sandbox.Run(360);
            Assert.All(piece.Blocks, block => Assert.True(block.IsAsleep));
            Vector2 frozenAt = piece.GamePieceCenter();
            sandbox.Run(60, piece, new KeyboardState(Keys.A));
            // Exact equality: once frozen, input must not move the piece at all.
            Assert.Equal(frozenAt, piece.GamePieceCenter());
            Assert.All(piece.Blocks, block => Assert.InRange(block.TimeFrozen, 1.0f, 6.0f));
            Assert.All(piece.FrozenVerts, vertex => Assert.True(vertex.Color.A >= 64));
        }
    }
}
