using System;
using Microsoft.Xna.Framework;

namespace BalloonBlocks
{
    /// <summary>The settings one game is played with.</summary>
    public class GameConfig
    {
        public BlockSize blockSize;
        public GameSpeed gravity;
        public ShapeType shape;
        public BlockType blockType;
        public GameDifficulty gameDifficulty;
    }

    /// <summary>The player's choices for a custom game; GameSettings saves and loads them.</summary>
    public static class CustomGameConfig
    {
        public static GameType gameType;
        public static GameSpeed gameSpeed;
        public static BlockSize blockSize;
        public static ShapeType pieceShape;
        public static BlockType blockType;
    }

    /// <summary>Settings for every game; GameSettings saves and loads all but ShimmerDisplayOption.</summary>
    public static class GlobalConfig
    {
        public static ControlMode ControlMode;
        public static int AutoDampRate;
        public static bool ShimmerDisplayOption;
        public static DrawStyle DrawMethod;
        public static bool SoundEnabled;
        public static bool MusicEnabled;
        public static int SoundVolume;
        public static int MusicVolume;
        public static bool IncreasingSpeed;
        public static bool RumbleActive;

        /// <summary>AutoDampRate, from 0 to 100, as a share of full turning input.</summary>
        public static float AutoDampNormalized { get { return AutoDampRate / 100.0f; } }

        /// <summary>A block's size in world units.</summary>
        public static float EnumCoefficient(BlockSize size)
        {
            switch (size)
            {
                case BlockSize.Normal:
                    return 1.0f;
            }
            throw new ArgumentOutOfRangeException("size");
        }

        /// <summary>Gravity in world units per second squared, pointing down.</summary>
        public static float EnumCoefficient(GameSpeed speed)
        {
            switch (speed)
            {
                case GameSpeed.Normal:
                    return -4.0f;
            }
            throw new ArgumentOutOfRangeException("speed");
        }
    }

    public static class GameConstants
    {
        /// <summary>How many blocks of one piece may share a colour.</summary>
        public const int MaxColorPerPiece = 2;
        /// <summary>Seconds a piece stays under the player's control.</summary>
        public const float PieceLifeTime = 4.0f;
        /// <summary>Physics steps in each frame.</summary>
        public const int PhysicsIterations = 4;
        /// <summary>World height above which a piece is in the fail zone.</summary>
        public const float FailLine = -4.0f;
        public static readonly Vector2 SpawnLocation = new Vector2(-1.0f, 7.0f);
    }
}
