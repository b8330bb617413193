// Stand-in for the XNA Framework 3.1 graphics (namespace Microsoft.Xna.Framework.Graphics). It
// prints instead of drawing: "DrawString "text" x,y" for each SpriteBatch.DrawString and
// "DrawUserPrimitives TYPE COUNT x MIN..MAX y MIN..MAX" for each GraphicsDevice.DrawUserPrimitives,
// the extent of the positions drawn.
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType { PointList = 1, LineList, LineStrip, TriangleList, TriangleStrip, TriangleFan }
    public enum SpriteBlendMode { AlphaBlend }
    public enum SpriteSortMode { BackToFront }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None }

    public struct Viewport
    {
        public int Width;
        public int Height;

        /// <summary>The inner 90% of the viewport, as on a television.</summary>
        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(Width / 20, Height / 20, Width * 9 / 10, Height * 9 / 10); }
        }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice() { }

        public Viewport Viewport { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        internal void Resize(int width, int height) { Viewport = new Viewport { Width = width, Height = height }; }

        /// <summary>
        /// Does nothing here, whereas XNA fills the render target with the given colour.
        /// </summary>
        public void Clear(Color color) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
            int perPrimitive = primitiveType == PrimitiveType.PointList ? 1 : primitiveType == PrimitiveType.LineList ? 2 : 3;
            float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
            // Only VertexPositionColorTexture arrays get past this cast, and any other vertex
            // struct throws InvalidCastException. XNA draws any vertex struct that the vertex
            // declaration describes, and this stub never reads that declaration.
            VertexPositionColorTexture[] vertices = (VertexPositionColorTexture[])(object)vertexData;
            for (int i = vertexOffset; i < vertexOffset + primitiveCount * perPrimitive; i++)
            {
                minX = Math.Min(minX, vertices[i].Position.X);
                maxX = Math.Max(maxX, vertices[i].Position.X);
                minY = Math.Min(minY, vertices[i].Position.Y);
                maxY = Math.Max(maxY, vertices[i].Position.Y);
            }
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "DrawUserPrimitives {0} {1} x {2:0.##}..{3:0.##} y {4:0.##}..{5:0.##}",
                primitiveType, primitiveCount, minX, maxX, minY, maxY));
        }
    }

    public struct VertexElement { }

    public class VertexDeclaration : IDisposable
    {
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { }
        public void Dispose() { }
    }

    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public EffectPass[] Passes = { new EffectPass() };
    }

    public class Effect : IDisposable
    {
        public EffectTechnique CurrentTechnique = new EffectTechnique();

        public void Begin() { }
        public void End() { }
        public void Dispose() { }
    }

    public class EffectPool { }

    /// <summary>Holds the settings a real device would draw with; draws nothing.</summary>
    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool) { }

        public Matrix Projection { get; set; }
        public bool VertexColorEnabled { get; set; }
        public bool TextureEnabled { get; set; }
        public Texture2D Texture { get; set; }
    }

    public class Texture2D
    {
        internal Texture2D(int width, int height) { Width = width; Height = height; }

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>Reads the width and height from the PNG header.</summary>
        internal static Texture2D FromPng(string path)
        {
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(path))
                stream.ReadExactly(header, 0, header.Length);
            return new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
        }

        static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
    }

    /// <summary>A font from a .spritefont description: each character is 0.6 of the size wide
    /// plus the spacing, and a line is 4/3 of the size high.</summary>
    public class SpriteFont
    {
        readonly float size;
        readonly float spacing;

        internal SpriteFont(string path)
        {
            XElement description = XElement.Load(path).Element("Asset");
            size = float.Parse(description.Element("Size").Value, CultureInfo.InvariantCulture);
            spacing = float.Parse(description.Element("Spacing").Value, CultureInfo.InvariantCulture);
        }

        public int LineSpacing { get { return (int)Math.Round(size * 4 / 3); } }

        public Vector2 MeasureString(string text)
        {
            // A newline counts here as one more character, and the height is always one line.
            // XNA's MeasureString starts a new line at each newline.
            return new Vector2(text.Length * (size * 0.6f + spacing), LineSpacing);
        }
    }

    public class SpriteBatch : IDisposable
    {
        public SpriteBatch(GraphicsDevice device) { }
        public void Dispose() { }

        public void Begin() { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix) { }
        public void End() { }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            // Ignores colour, rotation, origin, scale, effects and depth. It prints even when
            // Begin was never called, where XNA's SpriteBatch throws InvalidOperationException.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "DrawString \"{0}\" {1:0.#},{2:0.#}", text, position.X, position.Y));
        }
    }
}
