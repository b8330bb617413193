/*
 * Keeps a fixed pool of Particle objects for short visual bursts and recycles them through a queue
 * of free ones. Initialize asks the subclass for its ranges through InitializeConstants, sizes the
 * pool from them, and then runs the base plugin setup; LoadContent creates the sprite batch that
 * subclass Draw methods use. AddParticles takes particles from the free queue and seeds each with
 * random values from the configured ranges. Update advances the active particles and returns each
 * one that has just expired to the queue, while subclasses supply the constants, the content and
 * the drawing.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace BalloonBlocks
{
    #region ParticleSystem class
    public abstract class ParticleSystem
        : DrawableGamePlugin
    {
        #region Fields
        public const int AlphaBlendDrawOrder = 100;
        public const int AdditiveDrawOrder = 200;


        protected SpriteBatch spriteBatch;

        protected Microsoft.Xna.Framework.Game game;

        protected Vector2 origin;
      

        /// <summary>
        /// Number of bursts the pool should be able to show at once; multiplied by maxNumParticles
        /// to size the pool.
        /// </summary>
        private int howManyEffects;

       
        /// <summary>
        /// Holds every particle, active or not, so Update can walk the whole pool; entries are
        /// created once and reused.
        /// </summary>
        protected Particle[] particles;

        /// <summary>
        /// Only inactive particles sit here; one leaves on AddParticles and comes back when Update
        /// sees it expire.
        /// </summary>
        protected Queue<Particle> freeParticles;

        protected int minNumParticles;
        protected int maxNumParticles;

        protected string filename;
        protected string filePath;

        protected float minInitialSpeed;
        protected float maxInitialSpeed;

        protected float minAcceleration;
        protected float maxAcceleration;

        protected float minRotationSpeed;
        protected float maxRotationSpeed;

        protected float minLifetime;
        protected float maxLifetime;

        protected float minScale;
        protected float maxScale;

        protected SpriteBlendMode spriteBlendMode;

        public int FreeParticleCount
        {
            get { return freeParticles.Count; }
        }

        /// <summary>
        /// Identity by default, so drawing uses particle positions unchanged unless a subclass sets
        /// another matrix.
        /// </summary>
        protected Matrix transformMatrix = Matrix.Identity;
        #endregion

        /// <summary>
        /// Must set maxNumParticles before the pool is sized, along with the other ranges and the
        /// file path used later.
        /// </summary>
        protected abstract void InitializeConstants();

        protected ParticleSystem(int howManyEffects)
        {
            this.howManyEffects = howManyEffects;
        }

        public override void Initialize()
        {
            InitializeConstants();

            // Example: 3 effects with maxNumParticles of 20 give a pool of 60 particles, all
            // queued as free.
            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>(howManyEffects * maxNumParticles);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }

            // RegisterEvents runs only after the pool has been built.
            base.Initialize();
        }



        public override void LoadContent(ContentManager content)
        {
         
            // Dispose calls spriteBatch.Dispose, so LoadContent has to run before Dispose.
            spriteBatch = new SpriteBatch(GraphicsConfig.GraphicsDevice);
            

            base.LoadContent(content);
        }

      

        /// <summary>
        /// When the free queue runs dry the loop stops early, so a burst can get fewer particles
        /// than the count chosen, or none at all.
        /// </summary>
        public void AddParticles(Vector2 where, Color particleColor)
        {
            // the number of particles we want for this effect
            int numParticles =
                RandomMath.Random.Next(minNumParticles, maxNumParticles);

            // create the particles
            for (int i = 0; i < numParticles && freeParticles.Count > 0; ++i)
            {
                // grab a particle from the freeParticles queue, and Initialize it.
                Particle p = freeParticles.Dequeue();
                InitializeParticle(p, where, particleColor);
            }
        }

        protected virtual void InitializeParticle(Particle p, Vector2 where, Color particleColor)
        {
            // Velocity and acceleration share one direction, so a negative acceleration slows a
            // particle along its path rather than turning it.
            Vector2 direction = PickRandomDirection();

            float velocity = RandomMath.RandomBetween(minInitialSpeed, maxInitialSpeed);
            float acceleration = RandomMath.RandomBetween(minAcceleration, maxAcceleration);
            float lifetime = RandomMath.RandomBetween(minLifetime, maxLifetime);
            float scale = RandomMath.RandomBetween(minScale, maxScale);
            float rotationSpeed = RandomMath.RandomBetween(minRotationSpeed, maxRotationSpeed);

            p.Initialize(where, velocity * direction, acceleration * direction,
                lifetime, scale, rotationSpeed, particleColor);
        }

        protected virtual Vector2 PickRandomDirection()
        {
            float angle = RandomMath.RandomBetween(0, MathHelper.TwoPi);
            // Cosine and sine of one angle give a unit vector, so a particle's speed comes only
            // from the chosen velocity.
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // calculate dt, the change in the since the last frame. the particle
            // update functions should use this for their calculations.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // update the particles
            if (!otherScreenHasFocus && !coveredByOtherScreen)
            {
                // While another screen has focus or covers this one, no particle advances and none
                // is returned to the queue.
                foreach (Particle p in particles)
                {
                    if (p.Active)
                    {
                        p.Update(dt);
                        // Checking Active again after the update catches the frame in which a
                        // particle expires, so it is queued only once per lifetime.
                        if (!p.Active)
                        {
                            freeParticles.Enqueue(p);
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Disposes the batch before the base Dispose unregisters events.
            spriteBatch.Dispose();
            base.Dispose();
        }


    }
    #endregion
}
