/*
 * Builds three fixed rectangular bodies, a floor and two walls, and a triangle list for drawing
 * them from their point masses. The bodies exist from construction but join a world only through
 * AddToWorld, which BlockGameScreen's constructor calls. Vertex positions are read once here, so
 * the drawing reflects where the bodies were at construction.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Physics;

namespace BalloonBlocks
{
    /// <summary>The kinematic floor and side walls of the play area: the floor's top is at
    /// y = -11, the walls' inner faces at x = -20 and 20.</summary>
    public class GameGround
    {
        List<Body> bodies = new List<Body>();
        VertexPositionColorTexture[] vertexes;

        public GameGround()
        {
            // The floor is centred at y = -12 and is 2 high, so its top is at -11. Its width of 44
            // spans x = -22 to 22, so it runs under both walls.
            AddWall(new Vector2(0, -12), 44, 2);
            AddWall(new Vector2(-21, 0), 2, 24);
            AddWall(new Vector2(21, 0), 2, 24);

            vertexes = new VertexPositionColorTexture[bodies.Count * 6];
            // Corners 0,1,2 and 2,3,0 form two triangles that cover each rectangle.
            int[] corners = { 0, 1, 2, 2, 3, 0 };
            for (int i = 0; i < vertexes.Length; i++)
            {
                // i / 6 picks the body and i % 6 the corner slot. For example, vertex 7 is corner
                // 1 of body 1.
                vertexes[i].Position = new Vector3(bodies[i / 6].getPointMass(corners[i % 6]).Position.X,
                                                   bodies[i / 6].getPointMass(corners[i % 6]).Position.Y, 0);
                vertexes[i].Color = Color.DarkGray;
            }
        }

        void AddWall(Vector2 center, float width, float height)
        {
            ClosedShape shape = new ClosedShape();
            shape.begin();
            // The corners are added as upper-left, upper-right, lower-right, lower-left, which is
            // the point-mass order the corner table above relies on.
            shape.addVertex(new Vector2(-width / 2, height / 2));
            shape.addVertex(new Vector2(width / 2, height / 2));
            shape.addVertex(new Vector2(width / 2, -height / 2));
            shape.addVertex(new Vector2(-width / 2, -height / 2));
            shape.finish();
            bodies.Add(new Body(shape, 1.0f, center, 0, Vector2.One, true));
        }

        /// <summary>Two triangles for each wall.</summary>
        public VertexPositionColorTexture[] Vertexes { get { return vertexes; } }

        public void AddToWorld(World world)
        {
            foreach (Body body in bodies)
                world.addBody(body);
        }
    }
}
