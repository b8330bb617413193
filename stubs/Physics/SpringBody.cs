// Replaces the soft-body physics library that the game was written against (namespace Physics):
// spring and pressure bodies, springs between bodies, and the spring law.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Physics
{
    public static class VectorTools
    {
        /// <summary>Hooke's law with damping along the spring: the force on A (B takes its
        /// opposite) pulling the distance from A to B toward springD.</summary>
        public static void calculateSpringForce(ref Vector2 posA, ref Vector2 velA, ref Vector2 posB, ref Vector2 velB,
            float springD, float springK, float damp, ref Vector2 forceOut)
        {
            Vector2 bToA = posA - posB;
            float distance = bToA.Length();
            if (distance < 0.00001f)
            {
                forceOut = Vector2.Zero;
                return;
            }
            Vector2 direction = bToA / distance;
            float relativeSpeed = Vector2.Dot(velA - velB, direction);
            forceOut = direction * (-(distance - springD) * springK - relativeSpeed * damp);
        }

        public static Vector3 vec3FromVec2(ref Vector2 v) { return new Vector3(v.X, v.Y, 0); }
    }

    /// <summary>A spring between point masses of two bodies.</summary>
    public class ExternalSpring
    {
        public Body bodyA;
        public Body bodyB;
        public int pointMassA;
        public int pointMassB;
        public float springD;
        public float springK;
        public float damping;

        public ExternalSpring(Body bodyA, Body bodyB, int pointMassA, int pointMassB, float springD, float springK, float damping)
        {
            this.bodyA = bodyA;
            this.bodyB = bodyB;
            this.pointMassA = pointMassA;
            this.pointMassB = pointMassB;
            this.springD = springD;
            this.springK = springK;
            this.damping = damping;
        }
    }

    /// <summary>Keeps its outline with springs along its edges, springs pulling each point mass
    /// to its GlobalShape corner, and internal springs.</summary>
    public class SpringBody : Body
    {
        struct InternalSpring
        {
            public int a, b;
            public float rest, k, damp;
        }

        float shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp;
        float[] edgeRest;
        List<InternalSpring> springs = new List<InternalSpring>();

        /// <summary>Scales every rest length and the shape the points are pulled to, about the
        /// derived position; 1 is the body's own size.</summary>
        protected float restScale = 1;

        public SpringBody(ClosedShape shape, float massPerPoint, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale)
            : base(shape, massPerPoint, position, angle, scale, false)
        {
            this.shapeSpringK = shapeSpringK;
            this.shapeSpringDamp = shapeSpringDamp;
            this.edgeSpringK = edgeSpringK;
            this.edgeSpringDamp = edgeSpringDamp;
            edgeRest = new float[pointMasses.Length];
            for (int i = 0; i < pointMasses.Length; i++)
                edgeRest[i] = Vector2.Distance(pointMasses[i].Position, pointMasses[(i + 1) % pointMasses.Length].Position);
        }

        /// <summary>Adds a spring whose rest length is the points' distance now.</summary>
        public void addInternalSpring(int pointA, int pointB, float springK, float damping)
        {
            InternalSpring spring = new InternalSpring();
            spring.a = pointA;
            spring.b = pointB;
            spring.rest = Vector2.Distance(pointMasses[pointA].Position, pointMasses[pointB].Position);
            spring.k = springK;
            spring.damp = damping;
            springs.Add(spring);
        }

        public override void accumulateInternalForces()
        {
            for (int i = 0; i < pointMasses.Length; i++)
                applySpring(pointMasses[i], pointMasses[(i + 1) % pointMasses.Length], edgeRest[i], edgeSpringK, edgeSpringDamp);
            foreach (InternalSpring spring in springs)
                applySpring(pointMasses[spring.a], pointMasses[spring.b], spring.rest, spring.k, spring.damp);

            Vector2 meanVelocity = Vector2.Zero;
            foreach (PointMass pm in pointMasses)
                meanVelocity += pm.Velocity;
            meanVelocity /= pointMasses.Length;
            Vector2 force = Vector2.Zero;
            for (int i = 0; i < pointMasses.Length; i++)
            {
                Vector2 target = DerivedPosition + (GlobalShape[i] - DerivedPosition) * restScale;
                VectorTools.calculateSpringForce(ref pointMasses[i].Position, ref pointMasses[i].Velocity, ref target, ref meanVelocity,
                    0, shapeSpringK, shapeSpringDamp, ref force);
                pointMasses[i].Force += force;
            }
        }

        void applySpring(PointMass a, PointMass b, float rest, float k, float damp)
        {
            Vector2 force = Vector2.Zero;
            VectorTools.calculateSpringForce(ref a.Position, ref a.Velocity, ref b.Position, ref b.Velocity, rest * restScale, k, damp, ref force);
            a.Force += force;
            b.Force -= force;
        }
    }

    /// <summary>A spring body filled with gas: GasPressure pushes each edge outward, in
    /// proportion to the pressure over the body's area.</summary>
    public class PressureBody : SpringBody
    {
        public float GasPressure;

        public PressureBody(ClosedShape shape, float massPerPoint, float gasPressure, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale, bool kinematic)
            : base(shape, massPerPoint, shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp, position, angle, scale)
        {
            GasPressure = gasPressure;
            IsKinematic = kinematic;
        }

        public override void accumulateInternalForces()
        {
            base.accumulateInternalForces();

            float signedArea = 0;
            for (int i = 0; i < pointMasses.Length; i++)
            {
                Vector2 a = pointMasses[i].Position, b = pointMasses[(i + 1) % pointMasses.Length].Position;
                signedArea += (a.X * b.Y - b.X * a.Y) / 2;
            }
            float perLength = GasPressure / Math.Abs(signedArea) / 2;
            for (int i = 0; i < pointMasses.Length; i++)
            {
                PointMass a = pointMasses[i], b = pointMasses[(i + 1) % pointMasses.Length];
                Vector2 edge = b.Position - a.Position;
                // The outward normal, as long as the edge, lies to the right of a
                // counter-clockwise outline and to the left of a clockwise one.
                Vector2 outward = signedArea > 0 ? new Vector2(edge.Y, -edge.X) : new Vector2(-edge.Y, edge.X);
                a.Force += outward * perLength;
                b.Force += outward * perLength;
            }
        }
    }
}
