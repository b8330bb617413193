/*
 * Declares the option sets that configuration, pieces, drawing and menus choose among. GameSpeed,
 * BlockSize, DrawStyle and GraphicsAspectRatio each have one member here.
 */
namespace BalloonBlocks
{
    public enum GameType { LastBalloonStanding }
    /// <summary>How fast pieces fall: GlobalConfig.EnumCoefficient turns it into gravity.</summary>
    public enum GameSpeed { Normal }
    public enum BlockSize { Normal }
    /// <summary>
    /// Square is listed alongside the sizes from one to five blocks.
    /// </summary>
    public enum ShapeType { Single, Double, Triomino, Tetromino, Pentomino, Square }
    public enum BlockType { Normal, Background, Damping, Deflating, Freeze }
    public enum DrawStyle { Textured }
    public enum GraphicsAspectRatio { Ratio16x9 }
    public enum ControlMode { Unassisted, TwoPlayer }
    public enum GameDifficulty { Normal, Hard }
    /// <summary>
    /// RandomMath picks uniformly among the members, so each mirrored variant counts as its own
    /// shape: each of these 18 has a 1-in-18 chance.
    /// </summary>
    public enum PentominoShape { F, ReverseF, I, L, ReverseL, N, ReverseN, P, ReverseP, T, U, V, W, X, Y, ReverseY, Z, ReverseZ }
    public enum TetrominoShape { O, I, L, ReverseL, N, ReverseN, T }
    public enum TriominoShape { I, L }
    public enum DoubleShape { Horizontal, Vertical }
    public enum MenuEntryAlignment { Left, Center }
    public enum MenuEntryType { Normal, Back, Option }
}
