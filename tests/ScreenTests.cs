/*
 * These tests run the game screens through GameRun scripts, one line of held keys per frame, and
 * read the screen objects and printed draw calls afterwards. They cover the perf test layout and
 * settling, control and release of the spawned piece, game over above the fail line, and the pop
 * of a deflating block. DrawBatch is tested directly against the stub device's printed
 * DrawUserPrimitives lines. The PopParticleSystem pool count is tested without a game.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Physics;
using Xunit;

namespace BalloonBlocks.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Two Downs, each released, then Enter, selects the third main menu entry.
        /// </summary>
        const string OpenPerfTest = "Down\n\nDown\n\nEnter\n";

        [Fact]
        public void PerfTestLaysOut52PiecesInFourRowsOf13ThatSettleAndNeverFail()
        {
            string output;
            PerfTestScreen screen = GameRun.Top<PerfTestScreen>(GameRun.Run(OpenPerfTest + "\n", out output));
            Assert.Equal(52, screen.gamePieces.Count);
            // Pieces are grouped into rows by the rounded height of their lowest block.
            Assert.All(screen.gamePieces.GroupBy(piece => Math.Round(piece.Blocks.Min(block => block.DerivedPosition.Y))),
                row => Assert.Equal(13, row.Count()));
            Assert.Equal(4, screen.gamePieces.Select(piece => Math.Round(piece.Blocks.Min(block => block.DerivedPosition.Y))).Distinct().Count());

            // 600 idle frames later, no piece has been lost. No point mass may be below the floor
            // limit, and the mean speed must be small.
            screen = GameRun.Top<PerfTestScreen>(GameRun.Run(OpenPerfTest + GameRun.Hold("", 600), out output));
            Assert.Equal(52, screen.gamePieces.Count);
            PointMass[] pointMasses = screen.gamePieces.SelectMany(piece => piece.Blocks)
                .SelectMany(block => Enumerable.Range(0, block.PointMassCount).Select(block.getPointMass)).ToArray();
            Assert.True(pointMasses.Min(pm => pm.Position.Y) > -11.05f);
            Assert.True(pointMasses.Average(pm => pm.Velocity.Length()) < 0.3f);
        }

        [Fact]
        public void PieceSpawnsUnderControlMovesRightTurnsAndIsReleasedWhenItsLifeRunsOut()
        {
            string output;
            // After 30 frames of D and Left, the piece is right of centre and turned past a
            // quarter turn. The Right key instead turns it below a quarter turn.
            BlockGameScreen screen = GameRun.Top<BlockGameScreen>(GameRun.Run("Enter\n" + GameRun.Hold("D Left", 30), out output));
            GamePiece piece = Assert.Single(screen.gamePieces);
            Assert.True(piece.IsControlledPiece);
            Assert.True(piece.GamePieceCenter().X > 0);
            Assert.True(piece.GamePieceRotation() > MathHelper.PiOver2 + 0.1f);

            screen = GameRun.Top<BlockGameScreen>(GameRun.Run("Enter\n" + GameRun.Hold("Right", 30), out output));
            Assert.True(Assert.Single(screen.gamePieces).GamePieceRotation() < MathHelper.PiOver2 - 0.1f);

            // After 250 idle frames, the first piece's life has run out. It is released, and a
            // second piece is under control with most of its life left.
            screen = GameRun.Top<BlockGameScreen>(GameRun.Run("Enter\n" + GameRun.Hold("", 250), out output));
            Assert.Equal(2, screen.gamePieces.Count);
            Assert.False(screen.gamePieces[0].IsControlledPiece);
            Assert.True(screen.gamePieces[1].IsControlledPiece);
            Assert.InRange(screen.gamePieces[1].RemainingLifeTime, 3.5f, GameConstants.PieceLifeTime);

            // Enter, release, Escape, release: the game ends and the main menu returns on the
            // fourth frame.
            GameRun.Top<MainMenuScreen>(GameRun.Run("Enter\n\nEscape\n\n", out output));
            Assert.Equal(4, GameRun.Frames(output));
        }

        [Fact]
        public void StackAboveTheFailLineEndsTheGame()
        {
            string output;
            GameRun.SaveSettings(() => CustomGameConfig.pieceShape = ShapeType.Square);
            BalloonBlocksGame game = GameRun.Run("Enter\n" + GameRun.Hold("", 1500), out output, true);
            GameRun.Top<MainMenuScreen>(game);
            // Cuts the output at the first "Play" drawn after frame 2 begins, which is the main
            // menu coming back after game over. The frames up to that point must number between
            // 600 and 1200.
            string untilMenuReturned = output.Substring(0, output.IndexOf("DrawString \"Play\"", output.IndexOf("frame 2\n")));
            Assert.InRange(GameRun.Frames(untilMenuReturned), 600, 1200);
        }

        [Fact]
        public void PoppedBlockLeavesTheWorldWithAPopWhereItWas()
        {
            string output;
            GameRun.SaveSettings(() =>
            {
                CustomGameConfig.pieceShape = ShapeType.Single;
                CustomGameConfig.blockType = BlockType.Deflating;
            });
            BlockGameScreen screen = GameRun.Top<BlockGameScreen>(GameRun.Run("Enter\n" + GameRun.Hold("", 1100), out output, true));
            string pop = output.Split('\n').First(line => line.StartsWith("DrawString \"Pop!\""));
            // The last comma-separated field of a DrawString line is its y position.
            Assert.InRange(float.Parse(pop.Split(',').Last(), System.Globalization.CultureInfo.InvariantCulture), 600, 720);
            // Five pieces have spawned, and the first one, a single block, has popped.
            Assert.Equal(4, screen.gamePieces.Count);
            // The second is popping, its air not yet gone, and is drawn fading below its colour's alpha.
            GameBlock popping = Assert.Single(screen.gamePieces[0].Blocks);
            Assert.True(popping.Popping && !popping.Popped);
            // The popping block is drawn with at least one vertex more transparent than its
            // colour.
            Assert.True(screen.gamePieces[0].DrawVerts.Min(vertex => vertex.Color.A) < popping.BlockColor.A);
        }

        [Fact]
        public void DrawBatchTakesListTypesOnlyAndFlushesWholePrimitivesBefore1000Vertices()
        {
            string output;
            GameRun.Run("", out output);
            DrawBatch batch = new DrawBatch(GraphicsConfig.GraphicsDevice);
            BasicEffect effect = new BasicEffect(GraphicsConfig.GraphicsDevice, null);
            // Strip primitive types are refused at Begin.
            Assert.Throws<NotSupportedException>(() => batch.Begin(PrimitiveType.LineStrip, effect));

            output = GameRun.Printed(() =>
            {
                batch.Begin(PrimitiveType.TriangleList, effect);
                // 990 vertices are 330 whole triangles. The next 4 are not a multiple of 3 and are
                // refused without being kept. The 12 after that would make 1002, so the 990 are
                // flushed first and the 12 stay queued until End flushes them as 4 triangles. All
                // vertices are at the origin, hence x 0..0 y 0..0.
                batch.Draw(new VertexPositionColorTexture[990]);
                Assert.Throws<InvalidOperationException>(() => batch.Draw(new VertexPositionColorTexture[4]));
                batch.Draw(new VertexPositionColorTexture[12]);
                batch.End();
            });
            Assert.Equal("DrawUserPrimitives TriangleList 330 x 0..0 y 0..0\nDrawUserPrimitives TriangleList 4 x 0..0 y 0..0\n",
                output.Replace("\r", ""));
        }

        [Fact]
        public void ParticlesStandStillWhileCoveredAndReturnToThePoolWhenDead()
        {
            PopParticleSystem particles = new PopParticleSystem();
            particles.Initialize();
            // Adding a particle takes one from the free pool.
            int free = particles.FreeParticleCount;
            particles.AddParticles(new Vector2(100, 100), Color.Red);
            Assert.Equal(free - 1, particles.FreeParticleCount);

            GameTime frame = new GameTime(TimeSpan.FromSeconds(1 / 60.0));
            // Both flags true: after two seconds the particle has not returned to the pool. With
            // both flags false it does within two seconds.
            for (int i = 0; i < 120; i++)
                particles.Update(frame, true, true);
            Assert.Equal(free - 1, particles.FreeParticleCount);
            for (int i = 0; i < 120; i++)
                particles.Update(frame, false, false);
            Assert.Equal(free, particles.FreeParticleCount);
        }
    }
}
