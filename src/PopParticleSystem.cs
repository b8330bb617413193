/*
 * Tunes the FontParticleSystem base for block pops. InitializeConstants overrides the base
 * defaults after setting them, and InitializeParticle adds the text after the base has set each
 * particle's motion and colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BalloonBlocks
{
    /// <summary>Shows "Pop!" where a block popped, in the block's colour, drifting and fading.
    /// Positions are in screen pixels.</summary>
    class PopParticleSystem : FontParticleSystem
    {
        public PopParticleSystem() : base(4) { }

        protected override void InitializeConstants()
        {
            // The base call comes first, so the values below replace its defaults rather than
            // being overwritten by them.
            base.InitializeConstants();
            filename = "PopFont";
            minNumParticles = 1;
            maxNumParticles = 2;
            // These speeds are in pixels per second, since pop positions are in screen pixels.
            minInitialSpeed = 20;
            maxInitialSpeed = 40;
            // With zero acceleration, each "Pop!" drifts in a straight line at its initial speed.
            minAcceleration = 0;
            maxAcceleration = 0;
            minRotationSpeed = -0.5f;
            maxRotationSpeed = 0.5f;
            minLifetime = 1.0f;
            maxLifetime = 1.5f;
            minScale = 1.0f;
            maxScale = 1.5f;
            spriteBlendMode = SpriteBlendMode.AlphaBlend;
        }

        protected override void InitializeParticle(Particle p, Vector2 where, Color particleColor)
        {
            // The base call comes first, so the text is added to a particle whose motion and
            // colour are already set.
            base.InitializeParticle(p, where, particleColor);
            p.ParticleString = "Pop!";
        }
    }
}
