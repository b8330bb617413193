/*
 * Supplies the game's random choices: uniform floats within a range, a colour from a fixed
 * six-colour palette, and a uniformly chosen member of each shape enum. Every choice draws from
 * the single public Random, so replacing that field with a seeded Random makes the whole sequence
 * repeat.
 */
using System;
using Microsoft.Xna.Framework;

namespace BalloonBlocks
{
    /// <summary>Random values for the game, all from one shared Random.</summary>
    public static class RandomMath
    {
        public static Random Random = new Random();

        static readonly Color[] Palette = { Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.LightBlue, Color.Purple };

        public static float RandomBetween(float min, float max)
        {
            // For example, min 2, max 6 and NextDouble 0.25 give 3. Because NextDouble is below 1,
            // the result stays below max.
            return min + (float)Random.NextDouble() * (max - min);
        }

        public static Color RandomColor() { return Palette[Random.Next(Palette.Length)]; }

        public static DoubleShape RandomDouble() { return RandomMember<DoubleShape>(); }
        public static TriominoShape RandomTriomino() { return RandomMember<TriominoShape>(); }
        public static TetrominoShape RandomTetromino() { return RandomMember<TetrominoShape>(); }
        public static PentominoShape RandomPentomino() { return RandomMember<PentominoShape>(); }

        static T RandomMember<T>()
        {
            Array members = Enum.GetValues(typeof(T));
            // Next(n) returns 0 to n - 1, so every member is equally likely. GetValues lists the
            // members in order of their values.
            return (T)members.GetValue(Random.Next(members.Length));
        }
    }
}
