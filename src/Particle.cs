/*
 * Holds one particle's state and steps it. Initialize resets the motion, timing, scale and colour
 * fields, and each Update changes velocity by acceleration before moving the position by the new
 * velocity. Active becomes false once the accumulated time reaches Lifetime.
 */
using Microsoft.Xna.Framework;

namespace BalloonBlocks
{
    /// <summary>One particle of a ParticleSystem: it moves, turns and ages until its lifetime is up.</summary>
    public class Particle
    {
        Vector2 velocity;
        Vector2 acceleration;
        float rotationSpeed;

        public Vector2 Position;
        public float Rotation;
        public float Lifetime;
        public float TimeSinceStart;
        public float Scale;
        public Color ParticleColor;
        public string ParticleString;

        public bool Active { get { return TimeSinceStart < Lifetime; } }

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration,
            float lifetime, float scale, float rotationSpeed, Color color)
        {
            Position = position;
            this.velocity = velocity;
            this.acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            this.rotationSpeed = rotationSpeed;
            ParticleColor = color;
            // Rotation and age are reset, so a particle object used before starts again from zero.
            Rotation = 0;
            TimeSinceStart = 0;
        }

        public void Update(float dt)
        {
            // For example, starting from rest with an acceleration of (0, -10) and dt = 0.5,
            // velocity becomes (0, -5) and the position moves by (0, -2.5).
            velocity += acceleration * dt;
            Position += velocity * dt;
            Rotation += rotationSpeed * dt;
            TimeSinceStart += dt;
        }
    }
}
