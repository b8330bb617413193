/*
 * Cuts a texture once, at construction, into a grid of equal tiles. For each tile it keeps the
 * pixel rectangle and the four corners as texture coordinates from 0 to 1, so that callers can
 * look up a tile by its number and map it onto vertices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Utilities
{
    /// <summary>One tile of a TiledTexture: its rectangle in pixels and its corners as texture
    /// coordinates.</summary>
    public class Tile
    {
        public Rectangle SourceRect;
        public Vector2 UpperLeft;
        public Vector2 UpperRight;
        public Vector2 LowerLeft;
        public Vector2 LowerRight;
    }

    /// <summary>A texture cut into equal tiles, numbered left to right, then top to bottom.</summary>
    public class TiledTexture
    {
        Tile[] tiles;

        public TiledTexture(Texture2D texture, int tileWidth, int tileHeight)
        {
            Texture = texture;
            // Integer division drops partial tiles. For example, a 1000-pixel-wide texture cut
            // into 512-pixel tiles gives one column, and the remaining 488 pixels are never used.
            int columns = texture.Width / tileWidth;
            tiles = new Tile[columns * (texture.Height / tileHeight)];
            for (int i = 0; i < tiles.Length; i++)
            {
                Tile tile = new Tile();
                // For example, with 2 columns and 512-by-64 tiles, tile 3 sits in column 1 and row
                // 1, at pixel (512, 64).
                tile.SourceRect = new Rectangle(i % columns * tileWidth, i / columns * tileHeight, tileWidth, tileHeight);
                // Continuing the example with a texture 1024 wide, the left edge is 512 / 1024 =
                // 0.5 and the right edge is 1024 / 1024 = 1.0.
                float left = (float)tile.SourceRect.X / texture.Width, right = (float)(tile.SourceRect.X + tileWidth) / texture.Width;
                float top = (float)tile.SourceRect.Y / texture.Height, bottom = (float)(tile.SourceRect.Y + tileHeight) / texture.Height;
                tile.UpperLeft = new Vector2(left, top);
                tile.UpperRight = new Vector2(right, top);
                tile.LowerLeft = new Vector2(left, bottom);
                tile.LowerRight = new Vector2(right, bottom);
                tiles[i] = tile;
            }
        }

        public Texture2D Texture { get; private set; }
        public int TileCount { get { return tiles.Length; } }
        /// <summary>
        /// An index outside 0 to TileCount - 1 throws from the array.
        /// </summary>
        public Tile this[int index] { get { return tiles[index]; } }
    }
}
