// Stand-in for the XNA Framework 3.1 content pipeline (namespace Microsoft.Xna.Framework.Content).
// Load<T> reads the asset under the root folder beside the program: a Texture2D from a .png, a
// SpriteFont from a .spritefont description. A missing asset throws ContentLoadException.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            bool texture = typeof(T) == typeof(Texture2D);
            string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName) + (texture ? ".png" : ".spritefont");
            if (!File.Exists(path))
                throw new ContentLoadException("Asset not found: " + assetName);
            return (T)(texture ? (object)Texture2D.FromPng(path) : new SpriteFont(path));
        }
    }
}
