using System;
using Microsoft.Xna.Framework;
using Physics;
using Utilities;

namespace BalloonBlocks
{
    /// <summary>Timings and thresholds of the block kinds; GamePieceFactory.GetBlockConfig fills
    /// them by difficulty. Times are seconds from the block's first collision.</summary>
    public class BlockConfig
    {
        public float dampingRate;
        public float dampingMax;
        public float timeTillDamping;
        public float timeTillDeflate;
        public float timeTillFreeze;
        public float freezeWaitTimerLength;
        public float deflateRate;
        public float freezeVelocityThreshhold;
        public float freezeDistortionThreshhold;
    }

    /// <summary>One square of a game piece. The player's push (moveForce) and turn (rotateAmount
    /// times rotateForce about rotateCenter) act on each of its point masses in the physics steps.</summary>
    public class GameBlock : SpringBody
    {
        protected BlockConfig config;
        protected float timeSinceFirstCollision;

        public Vector2 moveForce;
        public float rotateAmount;
        public float rotateForce;
        public Vector2 rotateCenter;

        public Tile DrawTile;
        public Color BlockColor;
        /// <summary>The colour the block was given, for drawing it without effects.</summary>
        public Color NormalColor { get { return BlockColor; } }

        public bool HasEverCollided;
        public bool CollidedThisFrame;
        /// <summary>Blocks of one piece share a group number and never collide with each other.</summary>
        public int GroupNumber;

        /// <summary>Popping: it is losing its air, and is drawn fading. Popped: its air is gone.</summary>
        public bool Popping { get; protected set; }
        public bool Popped { get; protected set; }
        public bool IsAsleep { get; protected set; }
        public float TimeFrozen { get; protected set; }

        public GameBlock(ClosedShape shape, float massPerPoint, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale, BlockConfig config)
            : base(shape, massPerPoint, shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp, position, angle, scale)
        {
            this.config = config;
        }

        /// <summary>Told when no block of its piece collided in a frame.</summary>
        public void CollisionlessFrame() { CollidedThisFrame = false; }

        public override void accumulateExternalForces(float elapsed)
        {
            if (HasEverCollided)
                timeSinceFirstCollision += elapsed;
            foreach (PointMass pm in pointMasses)
            {
                Vector2 arm = pm.Position - rotateCenter;
                float armLength = arm.Length();
                pm.Force += moveForce;
                if (armLength > 0)
                    pm.Force += new Vector2(-arm.Y, arm.X) * (rotateAmount * rotateForce / armLength);
            }
        }

        public override bool canCollideWith(Body other)
        {
            GameBlock block = other as GameBlock;
            return block == null || block.GroupNumber != GroupNumber;
        }

        public override void collidedWith(Body other)
        {
            HasEverCollided = true;
            CollidedThisFrame = true;
        }
    }

    /// <summary>Used by background pieces: a GameBlock that never freezes.</summary>
    public class BackgroundBlock : GameBlock
    {
        public BackgroundBlock(ClosedShape shape, float massPerPoint, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale, BlockConfig config)
            : base(shape, massPerPoint, shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp, position, angle, scale, config) { }
    }

    /// <summary>After timeTillDamping its velocities are damped, the damping (the share of
    /// velocity taken away each second) growing at dampingRate per second up to dampingMax.</summary>
    public class DampingGameBlock : GameBlock
    {
        float damping;

        public DampingGameBlock(ClosedShape shape, float massPerPoint, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale, BlockConfig config)
            : base(shape, massPerPoint, shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp, position, angle, scale, config) { }

        public float Damping { get { return damping; } }

        public override void accumulateExternalForces(float elapsed)
        {
            base.accumulateExternalForces(elapsed);
            if (timeSinceFirstCollision <= config.timeTillDamping)
                return;
            damping = Math.Min(config.dampingMax, damping + config.dampingRate * elapsed);
            float kept = (float)Math.Pow(1 - damping, elapsed);
            foreach (PointMass pm in pointMasses)
                pm.Velocity *= kept;
        }
    }

    /// <summary>After timeTillDeflate it pops: it shrinks at deflateRate of its size per second;
    /// when its air is gone, the screen removes it.</summary>
    public class DeflatingGameBlock : GameBlock
    {
        public DeflatingGameBlock(ClosedShape shape, float massPerPoint, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale, BlockConfig config)
            : base(shape, massPerPoint, shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp, position, angle, scale, config) { }

        public override void accumulateExternalForces(float elapsed)
        {
            base.accumulateExternalForces(elapsed);
            if (timeSinceFirstCollision <= config.timeTillDeflate)
                return;
            Popping = true;
            restScale = Math.Max(0, restScale - config.deflateRate * elapsed);
            Popped = restScale == 0;
        }
    }

    /// <summary>After timeTillFreeze, once its mean speed has stayed under
    /// freezeVelocityThreshhold and the summed distance of its corners from GlobalShape under
    /// freezeDistortionThreshhold for freezeWaitTimerLength, it freezes: it sleeps and no longer
    /// moves.</summary>
    public class FreezingGameBlock : GameBlock
    {
        float stillTime;

        public FreezingGameBlock(ClosedShape shape, float massPerPoint, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale, BlockConfig config)
            : base(shape, massPerPoint, shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp, position, angle, scale, config) { }

        public override void accumulateExternalForces(float elapsed)
        {
            base.accumulateExternalForces(elapsed);
            if (IsAsleep)
            {
                TimeFrozen += elapsed;
                return;
            }
            if (timeSinceFirstCollision <= config.timeTillFreeze)
                return;

            float speed = 0, distortion = 0;
            for (int i = 0; i < pointMasses.Length; i++)
            {
                speed += pointMasses[i].Velocity.Length() / pointMasses.Length;
                distortion += Vector2.Distance(pointMasses[i].Position, GlobalShape[i]);
            }
            if (speed < config.freezeVelocityThreshhold && distortion < config.freezeDistortionThreshhold)
                stillTime += elapsed;
            else
                stillTime = 0;

            if (stillTime >= config.freezeWaitTimerLength)
            {
                IsAsleep = true;
                IsKinematic = true;
                foreach (PointMass pm in pointMasses)
                    pm.Velocity = Vector2.Zero;
            }
        }
    }
}
