// Replaces the soft-body physics library that the game was written against (namespace Physics):
// the world that steps its bodies and resolves their collisions.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Physics
{
    public class World
    {
        /// <summary>Share of the sliding speed along a contact that each step's contact takes
        /// away, per unit of the approach speed it stops.</summary>
        const float Friction = 0.5f;
        /// <summary>Added to the distance of an edge that faces the same way as the point, so
        /// that it is taken only when no edge faces against it.</summary>
        const float NotFacing = 1000.0f;

        List<Body> bodies = new List<Body>();

        /// <summary>Acceleration on every point mass of every body that is not kinematic.</summary>
        public Vector2 Gravity;

        public void addBody(Body body)
        {
            if (!bodies.Contains(body))
                bodies.Add(body);
        }

        /// <summary>Takes the body out of the world and calls its deletion callback.</summary>
        public void removeBody(Body body)
        {
            if (bodies.Remove(body) && body.DeleteCallback != null)
                body.DeleteCallback(body);
        }

        /// <summary>One step: forces (the bodies' own, the game's through
        /// accumulateExternalForces, gravity, and whatever was added to the point masses since the
        /// last step), integration, then collisions.</summary>
        public void update(float elapsed)
        {
            foreach (Body body in bodies)
            {
                body.accumulateInternalForces();
                body.accumulateExternalForces(elapsed);
                if (!body.IsKinematic)
                    for (int i = 0; i < body.PointMassCount; i++)
                        body.getPointMass(i).Force += Gravity * body.getPointMass(i).Mass;
            }
            foreach (Body body in bodies)
                body.integrate(elapsed);

            for (int i = 0; i < bodies.Count; i++)
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    Body a = bodies[i], b = bodies[j];
                    if ((a.IsKinematic && b.IsKinematic) || !a.canCollideWith(b) || !b.canCollideWith(a) ||
                        a.boundsMax.X < b.boundsMin.X || b.boundsMax.X < a.boundsMin.X ||
                        a.boundsMax.Y < b.boundsMin.Y || b.boundsMax.Y < a.boundsMin.Y)
                        continue;
                    bool touchedB = pushOut(a, b);
                    if (pushOut(b, a) | touchedB)
                    {
                        a.collidedWith(b);
                        b.collidedWith(a);
                    }
                }
        }

        /// <summary>Moves each point mass of a that lies inside b out to the nearest edge of b that
        /// faces against the point's own normal (else the nearest edge), sharing the move by
        /// inverse mass, and stops its approach and part of its sliding along that edge.</summary>
        static bool pushOut(Body a, Body b)
        {
            bool touched = false;
            int count = b.PointMassCount;
            for (int p = 0; p < a.PointMassCount; p++)
            {
                PointMass point = a.getPointMass(p);
                if (!b.contains(point.Position))
                    continue;

                Vector2 pointNormal = a.pointNormal(p);
                float nearest = float.MaxValue, best = float.MaxValue, t = 0;
                int edge = 0;
                Vector2 closest = Vector2.Zero;
                for (int e = 0; e < count; e++)
                {
                    Vector2 start = b.getPointMass(e).Position, along = b.getPointMass((e + 1) % count).Position - start;
                    float lengthSquared = Vector2.Dot(along, along);
                    float s = lengthSquared > 0 ? MathHelper.Clamp(Vector2.Dot(point.Position - start, along) / lengthSquared, 0, 1) : 0;
                    Vector2 q = start + along * s;
                    float distance = Vector2.Distance(point.Position, q);
                    bool facing = Vector2.Dot(b.outward(new Vector2(-along.Y, along.X), start), pointNormal) < 0;
                    float rank = facing ? distance : distance + NotFacing;
                    if (rank < best)
                    {
                        best = rank;
                        nearest = distance;
                        t = s;
                        edge = e;
                        closest = q;
                    }
                }
                if (nearest < 0.000001f)
                    continue;

                PointMass e1 = b.getPointMass(edge), e2 = b.getPointMass((edge + 1) % count);
                float wPoint = a.IsKinematic ? 0 : 1 / point.Mass;
                float w1 = b.IsKinematic ? 0 : (1 - t) / e1.Mass;
                float w2 = b.IsKinematic ? 0 : t / e2.Mass;
                float total = wPoint + w1 + w2;
                if (total == 0)
                    continue;
                touched = true;

                Vector2 normal = (closest - point.Position) / nearest;
                Vector2 move = normal * nearest / total;
                point.Position += move * wPoint;
                e1.Position -= move * w1;
                e2.Position -= move * w2;

                Vector2 relative = point.Velocity - (e1.Velocity * (1 - t) + e2.Velocity * t);
                float approach = Vector2.Dot(relative, normal);
                if (approach < 0)
                {
                    Vector2 sliding = relative - normal * approach;
                    float slidingSpeed = sliding.Length();
                    Vector2 change = -normal * approach;
                    if (slidingSpeed > 0)
                        change -= sliding * Math.Min(1, Friction * -approach / slidingSpeed);
                    change /= total;
                    point.Velocity += change * wPoint;
                    e1.Velocity -= change * w1;
                    e2.Velocity -= change * w2;
                }
            }
            return touched;
        }
    }
}
