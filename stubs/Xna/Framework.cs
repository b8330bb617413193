// Stand-in for the XNA Framework 3.1 (namespace Microsoft.Xna.Framework): the math types the game
// calls, doing real math, and the frame clock.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }
        public static Vector2 One { get { return new Vector2(1, 1); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length(); }
        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float amount) { return a + (b - a) * amount; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return a * s; }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float amount)
        {
            return new Vector3(a.X + (b.X - a.X) * amount, a.Y + (b.Y - a.Y) * amount, a.Z + (b.Z - a.Z) * amount);
        }
    }

    public struct Color : IEquatable<Color>
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(byte r, byte g, byte b, byte a) : this() { R = r; G = g; B = b; A = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        /// <summary>Components from 0 to 1, clamped; alpha is opaque.</summary>
        public Color(Vector3 v) : this(ToByte(v.X), ToByte(v.Y), ToByte(v.Z), 255) { }

        static byte ToByte(float f) { return (byte)Math.Round(MathHelper.Clamp(f, 0, 1) * 255); }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }

        public bool Equals(Color other) { return R == other.R && G == other.G && B == other.B && A == other.A; }
        public override bool Equals(object obj) { return obj is Color && Equals((Color)obj); }
        public override int GetHashCode() { return (R << 24) | (G << 16) | (B << 8) | A; }
        public static bool operator ==(Color a, Color b) { return a.Equals(b); }
        public static bool operator !=(Color a, Color b) { return !a.Equals(b); }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Purple { get { return new Color(128, 0, 128); } }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Identity
        {
            get { return new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 }; }
        }

        /// <summary>Maps the box left..right, bottom..top, near..far onto -1..1, -1..1, 0..1.</summary>
        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            Matrix m = Identity;
            m.M11 = 2 / (right - left);
            m.M22 = 2 / (top - bottom);
            m.M33 = 1 / (zNear - zFar);
            m.M41 = (left + right) / (left - right);
            m.M42 = (top + bottom) / (bottom - top);
            m.M43 = zNear / (zNear - zFar);
            return m;
        }
    }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float TwoPi = (float)(Math.PI * 2);

        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
        public static float Lerp(float a, float b, float amount) { return a + (b - a) * amount; }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public enum PlayerIndex { One, Two, Three, Four }

    /// <summary>
    /// Only the frame's elapsed time is kept here. XNA's GameTime also carries the total game time,
    /// the real times and IsRunningSlowly.
    /// </summary>
    public class GameTime
    {
        public GameTime(TimeSpan elapsedGameTime) { ElapsedGameTime = elapsedGameTime; }

        public TimeSpan ElapsedGameTime { get; private set; }
    }
}
