/*
 * Supplies block colors through a single NextColor call, so callers such as the game piece factory
 * can take any color source; the random variant draws each color from RandomMath.
 */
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
    #region ColorGenerator class
    public abstract class ColorGenerator
    {
        public abstract Color NextColor();
    }
    #endregion

    #region RandomColorGenerator class
    class RandomColorGenerator
        : ColorGenerator
    {
        public override Color NextColor()
        {
            // Keeps no state between calls, so one instance can color many pieces.
            return RandomMath.RandomColor();
        }
    }
    #endregion

        
}
