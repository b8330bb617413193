#region Using Statements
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
    #region FontParticleSystem class
    public class FontParticleSystem
        : ParticleSystem
    {
        #region Fields
        private SpriteFont font;
        
        #endregion

        public FontParticleSystem(int howManyEffects)
            : base(howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            // Sets only the folder. The font asset is loaded from filePath + "/" + filename.
            filePath = @"Fonts";
        }

        public override void LoadContent(ContentManager content)
        {
            // Base creates the SpriteBatch that Draw uses.
            base.LoadContent(content);

            font = content.Load<SpriteFont>(filePath + @"/" + filename);
            
        }

        public override void Draw()
        {
            // All strings are drawn at layer depth 0, so BackToFront has no depth to sort by.
            spriteBatch.Begin(spriteBlendMode, SpriteSortMode.BackToFront, SaveStateMode.None, transformMatrix);
           
            // draw particles
            float t, amt;
            Color c;
            float tmpScale;
            foreach (Particle p in particles)
            {
                if (p.Active)
                {
                    // normalized lifetime
                    t = p.TimeSinceStart / p.Lifetime;

                    // parabolic function that starts at zero, increases
                    // to one when t = .5, then decreases back to zero.
                    // insures that particles fade in and out gently over
                    // their lifetime.
                    amt = 4.0f * t * (1 - t);

                    // create new color with different alpha
                    c = p.ParticleColor;
                    // Example: t = 0.25 gives amt = 0.75, so alpha is 191.
                    c.A = (byte)(amt * 255);

                    // The string grows from 75% to 100% of its scale over its life. With Scale 2
                    // and t = 0.5 this gives 1.75.
                    tmpScale = p.Scale*(0.75f + 0.25f*t);

                    // do the drawing
                    // origin of texture is the center
                    origin = font.MeasureString(p.ParticleString)/2.0f;
                    spriteBatch.DrawString(font, p.ParticleString, p.Position, c, p.Rotation, origin, 
                            tmpScale, SpriteEffects.None, 0.0f);
                }
            }

            spriteBatch.End();
        }
    }
    #endregion
    
}
