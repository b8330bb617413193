// Stand-in for the XNA Framework 3.1 input (namespace Microsoft.Xna.Framework.Input). The keyboard
// holds the keys that Game.Run read for the frame; no game pad is connected.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys { Enter, Escape, Space, Left, Up, Right, Down, A, D, S, W }

    public struct KeyboardState
    {
        readonly HashSet<Keys> held;

        public KeyboardState(params Keys[] keys) { held = new HashSet<Keys>(keys); }

        public bool IsKeyDown(Keys key) { return held != null && held.Contains(key); }
    }

    public static class Keyboard
    {
        static KeyboardState state;

        /// <summary>Takes a line of Keys names separated by spaces; other words are ignored.</summary>
        internal static void Hold(string line)
        {
            List<Keys> held = new List<Keys>();
            foreach (string name in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                Keys key;
                if (Enum.TryParse(name, true, out key))
                    held.Add(key);
            }
            state = new KeyboardState(held.ToArray());
        }

        public static KeyboardState GetState() { return state; }
    }

    public struct GamePadTriggers
    {
        public float Left { get { return 0; } }
        public float Right { get { return 0; } }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get { return Vector2.Zero; } }
        public Vector2 Right { get { return Vector2.Zero; } }
    }

    public struct GamePadState
    {
        public GamePadTriggers Triggers { get { return new GamePadTriggers(); } }
        public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(); } }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(); }
    }
}
