using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BalloonBlocks
{
    /// <summary>The display settings, and the mapping between screen pixels and world units:
    /// the screen shows WorldWidth units across, centred on WorldCenter, with y pointing up.</summary>
    public static class GraphicsConfig
    {
        const float WorldWidth = 44.0f;
        static readonly Vector2 WorldCenter = new Vector2(0.0f, -1.0f);
        /// <summary>The 16:9 widths that ResolutionIndex picks from.</summary>
        static readonly int[] ResolutionWidths = { 1280, 1920 };

        public static GraphicsDevice GraphicsDevice;
        public static GraphicsAspectRatio AspectRatioEnum;
        public static bool IsFullscreen;
        public static int ResolutionIndex;

        public static int ResolutionWidth { get { return ResolutionWidths[ResolutionIndex]; } }
        public static int ResolutionHeight { get { return ResolutionWidth * 9 / 16; } }

        /// <summary>The title-safe part of the viewport, in pixels.</summary>
        public static Rectangle SafeArea { get { return GraphicsDevice.Viewport.TitleSafeArea; } }

        static float PixelsPerUnit { get { return GraphicsDevice.Viewport.Width / WorldWidth; } }

        public static Vector2 ScreenToWorldCoordinates(Vector2 screen)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            return new Vector2((screen.X - viewport.Width / 2.0f) / PixelsPerUnit + WorldCenter.X,
                               (viewport.Height / 2.0f - screen.Y) / PixelsPerUnit + WorldCenter.Y);
        }

        public static Vector2 WorldToScreenCoordinates(Vector2 world)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            return new Vector2((world.X - WorldCenter.X) * PixelsPerUnit + viewport.Width / 2.0f,
                               viewport.Height / 2.0f - (world.Y - WorldCenter.Y) * PixelsPerUnit);
        }

        /// <summary>The projection that draws world positions where ScreenToWorldCoordinates says.</summary>
        public static Matrix WorldProjection
        {
            get
            {
                Vector2 topLeft = ScreenToWorldCoordinates(Vector2.Zero);
                Vector2 bottomRight = ScreenToWorldCoordinates(new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height));
                return Matrix.CreateOrthographicOffCenter(topLeft.X, bottomRight.X, bottomRight.Y, topLeft.Y, 0, 1);
            }
        }
    }
}
