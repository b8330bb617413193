// Replaces the soft-body physics library that the game was written against (namespace Physics):
// point masses, outlines and bodies.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Physics
{
    public class PointMass
    {
        public float Mass;
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Force;

        public PointMass(float mass, Vector2 position)
        {
            Mass = mass;
            Position = position;
        }
    }

    /// <summary>A body's outline in local space.</summary>
    public class ClosedShape
    {
        List<Vector2> vertices = new List<Vector2>();

        public void begin() { vertices.Clear(); }

        public void addVertex(Vector2 vertex) { vertices.Add(vertex); }

        /// <summary>Centres the vertices on their mean, so that a body placed at a position has
        /// its derived position there.</summary>
        public void finish()
        {
            Vector2 mean = Vector2.Zero;
            foreach (Vector2 v in vertices)
                mean += v;
            mean /= vertices.Count;
            for (int i = 0; i < vertices.Count; i++)
                vertices[i] -= mean;
        }

        /// <summary>The vertices scaled, turned by angle and moved to position.</summary>
        public Vector2[] transformVertices(Vector2 position, float angle, Vector2 scale)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            Vector2[] placed = new Vector2[vertices.Count];
            for (int i = 0; i < placed.Length; i++)
            {
                Vector2 v = new Vector2(vertices[i].X * scale.X, vertices[i].Y * scale.Y);
                placed[i] = position + new Vector2(v.X * cos - v.Y * sin, v.X * sin + v.Y * cos);
            }
            return placed;
        }
    }

    public delegate void BodyDeleteCallback(Body body);

    public class Body
    {
        protected ClosedShape baseShape;
        protected PointMass[] pointMasses;
        protected Vector2 scale;
        Vector2 derivedPosition;
        float derivedAngle;
        Vector2[] globalShape;
        internal Vector2 boundsMin, boundsMax;

        /// <summary>A kinematic body is never moved by forces or collisions.</summary>
        public bool IsKinematic;

        /// <summary>Called with the body when it is removed from its world.</summary>
        public BodyDeleteCallback DeleteCallback;

        public Body(ClosedShape shape, float massPerPoint, Vector2 position, float angle, Vector2 scale, bool kinematic)
        {
            baseShape = shape;
            this.scale = scale;
            IsKinematic = kinematic;
            Vector2[] placed = shape.transformVertices(position, angle, scale);
            pointMasses = new PointMass[placed.Length];
            for (int i = 0; i < placed.Length; i++)
                pointMasses[i] = new PointMass(massPerPoint, placed[i]);
            updateDerived();
        }

        public PointMass getPointMass(int index) { return pointMasses[index]; }
        public int PointMassCount { get { return pointMasses.Length; } }
        public Vector2 DerivedPosition { get { return derivedPosition; } }
        public float DerivedAngle { get { return derivedAngle; } }

        /// <summary>The outline at the derived position and angle: each point mass's rest position.</summary>
        public Vector2[] GlobalShape { get { return globalShape; } }

        /// <summary>Spreads a force applied at a point over the point masses: its straight part
        /// evenly, its turning part across each point's arm about the derived position.</summary>
        public void addGlobalForce(ref Vector2 point, ref Vector2 force)
        {
            Vector2 arm = point - derivedPosition;
            float torque = arm.X * force.Y - arm.Y * force.X;
            float armsSquared = 0;
            foreach (PointMass pm in pointMasses)
                armsSquared += Vector2.Dot(pm.Position - derivedPosition, pm.Position - derivedPosition);
            foreach (PointMass pm in pointMasses)
            {
                Vector2 r = pm.Position - derivedPosition;
                pm.Force += force / pointMasses.Length + new Vector2(-r.Y, r.X) * (torque / armsSquared);
            }
        }

        /// <summary>Forces the body makes itself: springs, pressure.</summary>
        public virtual void accumulateInternalForces() { }

        /// <summary>Forces from outside the physics, added in each step before integration.</summary>
        public virtual void accumulateExternalForces(float elapsed) { }

        public virtual bool canCollideWith(Body other) { return true; }

        /// <summary>Told after a step in which the two bodies touched.</summary>
        public virtual void collidedWith(Body other) { }

        internal void integrate(float elapsed)
        {
            foreach (PointMass pm in pointMasses)
            {
                if (!IsKinematic)
                {
                    pm.Velocity += pm.Force * (elapsed / pm.Mass);
                    pm.Position += pm.Velocity * elapsed;
                }
                pm.Force = Vector2.Zero;
            }
            updateDerived();
        }

        /// <summary>Derives position (the mean of the point masses), angle (the mean turn of each
        /// point from its place in the outline), the global shape and the bounds.</summary>
        protected void updateDerived()
        {
            Vector2[] local = baseShape.transformVertices(Vector2.Zero, 0, scale);
            derivedPosition = Vector2.Zero;
            foreach (PointMass pm in pointMasses)
                derivedPosition += pm.Position;
            derivedPosition /= pointMasses.Length;

            float first = 0, sum = 0;
            boundsMin = boundsMax = pointMasses[0].Position;
            for (int i = 0; i < pointMasses.Length; i++)
            {
                Vector2 now = pointMasses[i].Position - derivedPosition;
                float angle = (float)Math.Atan2(local[i].X * now.Y - local[i].Y * now.X, Vector2.Dot(local[i], now));
                if (i == 0)
                    first = angle;
                else if (angle - first > MathHelper.Pi)
                    angle -= MathHelper.TwoPi;
                else if (first - angle > MathHelper.Pi)
                    angle += MathHelper.TwoPi;
                sum += angle;
                boundsMin = new Vector2(Math.Min(boundsMin.X, pointMasses[i].Position.X), Math.Min(boundsMin.Y, pointMasses[i].Position.Y));
                boundsMax = new Vector2(Math.Max(boundsMax.X, pointMasses[i].Position.X), Math.Max(boundsMax.Y, pointMasses[i].Position.Y));
            }
            derivedAngle = sum / pointMasses.Length;
            globalShape = baseShape.transformVertices(derivedPosition, derivedAngle, scale);
        }

        /// <summary>The outward direction at a point mass, across its two neighbours (not unit length).</summary>
        internal Vector2 pointNormal(int index)
        {
            Vector2 across = pointMasses[(index + 1) % pointMasses.Length].Position - pointMasses[(index + pointMasses.Length - 1) % pointMasses.Length].Position;
            return outward(new Vector2(-across.Y, across.X), pointMasses[index].Position);
        }

        /// <summary>The direction, or its opposite, that points away from the body's centre at a place.</summary>
        internal Vector2 outward(Vector2 direction, Vector2 at)
        {
            return Vector2.Dot(direction, at - derivedPosition) < 0 ? -direction : direction;
        }

        internal bool contains(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = pointMasses.Length - 1; i < pointMasses.Length; j = i++)
            {
                Vector2 a = pointMasses[i].Position, b = pointMasses[j].Position;
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
