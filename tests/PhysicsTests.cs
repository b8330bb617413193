/*
 * These tests check the physics through a Sandbox and a bare World. A piece dropped on the ground
 * must come to rest on the floor in one piece. A piece's own blocks must not collide with each
 * other, while another piece's blocks do. A pressure body at higher gas pressure must span more
 * area. Balloon builds a 4 by 1 six-point ring as a MenuPressureBody, and Area measures it with
 * the shoelace formula.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Physics;
using Xunit;

namespace BalloonBlocks.Tests
{
    public class PhysicsTests
    {
        [Fact]
        public void PieceDroppedOnTheGroundComesToRestOnTheFloorInOnePiece()
        {
            Sandbox sandbox = new Sandbox();
            GamePiece piece = sandbox.Drop(ShapeType.Square, BlockType.Normal, new Vector2(0, 0));
            // 600 frames of 1/60 s are ten seconds of simulation. By then every point mass must
            // lie between the floor band's limits and move at less than 0.1.
            sandbox.Run(600);

            foreach (GameBlock block in piece.Blocks)
            {
                Assert.True(block.HasEverCollided);
                // A neighbour within 1.1 units shows that the blocks stayed together rather than
                // scattering.
                Assert.True(piece.Blocks.Where(other => other != block).Min(other => Vector2.Distance(other.DerivedPosition, block.DerivedPosition)) < 1.1f);
                for (int i = 0; i < block.PointMassCount; i++)
                {
                    Assert.InRange(block.getPointMass(i).Position.Y, -11.05f, -6.0f);
                    Assert.True(block.getPointMass(i).Velocity.Length() < 0.1f);
                }
            }
        }

        [Fact]
        public void BlocksOfOnePieceNeverCollideWithEachOtherButDoWithAnotherPiece()
        {
            // There is no ground here, so the only thing this piece's blocks could hit while
            // falling is each other.
            Sandbox sandbox = new Sandbox(false);
            GamePiece piece = sandbox.Drop(ShapeType.Square, BlockType.Normal, new Vector2(0, 0));
            sandbox.Run(30, piece, new KeyboardState(Keys.Left, Keys.D));
            // Holding Left for 30 frames must turn the piece more than 0.2 radians past a quarter
            // turn. That only happens freely if its blocks ignore one another.
            Assert.True(piece.GamePieceRotation() > MathHelper.PiOver2 + 0.2f, "rotation " + piece.GamePieceRotation());
            Assert.DoesNotContain(piece.Blocks, block => block.HasEverCollided);

            // Dropped half a block from one of the piece's blocks, so the two pieces overlap and
            // must collide within one frame.
            GamePiece other = sandbox.Drop(ShapeType.Single, BlockType.Normal, piece.Blocks[0].DerivedPosition + new Vector2(0.5f, 0));
            sandbox.Run(1);
            Assert.True(other.Blocks[0].HasEverCollided);
            Assert.True(piece.HasEverCollided);
        }

        [Fact]
        public void HigherGasPressureSpansALargerArea()
        {
            World world = new World();
            MenuPressureBody low = Balloon(world, 250), high = Balloon(world, 750);
            // 240 steps of 1/240 s give one simulated second.
            for (int i = 0; i < 240; i++)
                world.update(1 / 240f);

            Assert.True(Area(low) > 4.0f);
            Assert.True(Area(high) > Area(low) + 0.2f);
            Assert.True(Vector2.Distance(high.DerivedPosition, high.MenuPosition) < 0.01f);
        }

        static MenuPressureBody Balloon(World world, float gasPressure)
        {
            ClosedShape shape = new ClosedShape();
            shape.begin();
            foreach (Vector2 corner in new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(4, 0), new Vector2(4, -1), new Vector2(2, -1), new Vector2(0, -1) })
                shape.addVertex(corner);
            shape.finish();
            // The position y is pressure / 100, so the two balloons sit at 2.5 and 7.5, far enough
            // apart that the 1-unit-high shapes never touch.
            MenuPressureBody body = new MenuPressureBody(shape, 1, gasPressure, 450, 15, 450, 15, new Vector2(0, gasPressure / 100), 0, Vector2.One, false);
            world.addBody(body);
            return body;
        }

        static float Area(Body body)
        {
            float area = 0;
            for (int i = 0; i < body.PointMassCount; i++)
            {
                Vector2 a = body.getPointMass(i).Position, b = body.getPointMass((i + 1) % body.PointMassCount).Position;
                // Shoelace term for the edge from a to b. Either winding direction gives the same
                // magnitude, hence the Abs. For the 4 by 1 rectangle at rest, the total is 4.
                area += (a.X * b.Y - b.X * a.Y) / 2;
            }
            return System.Math.Abs(area);
        }
    }
}
