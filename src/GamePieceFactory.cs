/*
 * Builds soft-body game pieces: picks grid cells for a piece shape, turns each cell into a square
 * physics block and ties neighbouring blocks together with springs. CreateGamePiece and
 * CreateClearPiece run the same pipeline: grid cells from BuildGridLocations, one ClosedShape per
 * cell from BuildShape, one block per shape from BuildBlock, then AttachBlocks to link each pair
 * of blocks. The blocks, the springs and a six-vertex textured quad per block go into a GamePiece
 * or BackgroundPiece. Colours come from BuildBlockColorList, and the block timing values come from
 * GetBlockConfig by difficulty. The class holds no mutable state, so calls share nothing except
 * the random sources and the ColorGenerator passed in.
 */
using System;
using System.Collections.Generic;
using Utilities;
using Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BalloonBlocks
{
    /// <summary>
    /// Static factory; every member is static, so no instance is ever needed.
    /// </summary>
    public class GamePieceFactory
    {
        private const int numberNormalGameTiles = 8;
        /// <summary>
        /// Index into the TiledTexture for the tile that CreateClearPiece puts on its block; the
        /// texture must hold more than eight tiles for this lookup to be in range.
        /// </summary>
        private const int clearPieceTextureNumber = 8;

        /// <summary>
        /// Convenience overload that always asks for random tiles, so each block of the piece gets
        /// its own randomly drawn texture tile.
        /// </summary>
        public static GamePiece CreateGamePiece(Vector2 spawnLocation, TiledTexture tiledTexture, GameConfig config, ColorGenerator colorGen)
        {
            return CreateGamePiece(spawnLocation, tiledTexture, config, colorGen, true);
        }
        /// <summary>
        /// Builds a multi-block piece in fixed stages, each of which relies on the one before. Grid
        /// cells and colours are chosen, the cells become shapes and spawn points, the shapes
        /// become blocks, adjacent blocks get springs, and then the vertex colours and texture
        /// coordinates are filled in. With randomTiles false, blocks take consecutive tiles
        /// starting at tile 0, in grid-list order.
        /// </summary>
        public static GamePiece CreateGamePiece(Vector2 spawnLocation, TiledTexture tiledTexture,GameConfig config, ColorGenerator colorGen, bool randomTiles)
        {
            GamePiece piece; //Piece to be created.
            // Grid cells are one unit apart, so they are multiplied by pieceSize to get world
            // offsets; with pieceSize 2, cell (1,2) sits at offset (2,4).
            float pieceSize = GlobalConfig.EnumCoefficient(config.blockSize);
            float gravity = GlobalConfig.EnumCoefficient(config.gravity);

            // The returned list sets how many blocks the piece has, and BuildBlockColorList below
            // must give a list of the same length, since both are indexed together by the loop
            // index.
            List<Vector2> shapeGridLocations = BuildGridLocations(config.shape);
            List<Vector2> shapeLocations = new List<Vector2>();

            // One colour per grid cell, in the same order as shapeGridLocations, so
            // blockColors[index] belongs to cell index.
            List<Color> blockColors = BuildBlockColorList(config.shape, colorGen);

            List<ClosedShape> shapes = new List<ClosedShape>();
            List<ExternalSpring> springs = new List<ExternalSpring>();
            List<GameBlock> blocks = new List<GameBlock>();

            for (int index = 0; index < shapeGridLocations.Count; index++)
            {
                // The shape is a unit square placed at the scaled cell offset. shapeLocations
                // keeps the world spawn point of the same cell, shifted by +0.5 in X and -0.5 in
                // Y. For example, spawn (10,20), cell (1,0) and size 2 give the point (12.5,19.5).
                shapes.Add(BuildShape(shapeGridLocations[index] * pieceSize, blockColors[index]));
                shapeLocations.Add(new Vector2(spawnLocation.X + shapeGridLocations[index].X * pieceSize + 0.5f, spawnLocation.Y + shapeGridLocations[index].Y * pieceSize - 0.5f));
            }
            // Normal pieces all spawn with the same quarter-turn rotation. Background pieces get
            // one random angle between 0 and Pi, drawn once and shared by every block, so the
            // blocks stay in line with each other and AttachBlocks can still find their touching
            // corners.
            float rotation = MathHelper.PiOver2;
            if (config.blockType == BlockType.Background)
            {
                rotation = RandomMath.RandomBetween(0, MathHelper.Pi);
            }
            for(int index = 0 ; index < shapes.Count ; index++)
            {
                // Vertex order from BuildShape is 0 (x,y), 1 (x+1,y), 2 (x+1,y-1), 3 (x,y-1). That
                // makes 0–2 and 1–3 the square's two diagonals, and the springs cross-brace each
                // block against shearing.
                GameBlock newBlock = BuildBlock(pieceSize, config.blockType, shapeLocations[index], shapes[index], config.gameDifficulty, rotation);
                newBlock.addInternalSpring(0, 2, 450f, 15f);
                newBlock.addInternalSpring(1, 3, 450f, 15f);
                newBlock.BlockColor = blockColors[index];
                blocks.Add(newBlock);
            }

            // indexB starts at indexA, and the inequality test skips the block paired with itself,
            // so each unordered pair is checked once. For 4 blocks that makes 6 calls to
            // AttachBlocks.
            for (int indexA = 0; indexA < blocks.Count; indexA++)
            {
                for (int indexB = indexA; indexB < blocks.Count; indexB++)
                {
                    if (blocks[indexA] != blocks[indexB])
                    {
                        AttachBlocks(blocks[indexA], blocks[indexB], ref springs, pieceSize);
                    }
                }
            }

            // Six vertices per block, forming two triangles per quad: block 2, for example, uses
            // entries 12 to 17. The vertex positions are not set here, only colour and texture
            // coordinate.
            VertexPositionColorTexture[] gameVertices = new VertexPositionColorTexture[blocks.Count * 6];
            int drawTileIndex = 0;
            if (randomTiles)
            {
                // Random.Next(n) returns 0 to n-1, so the draw here yields a tile index from 0 to
                // TileCount-2. The first tile is drawn before the loop, and each iteration draws
                // the next block's tile only after assigning the current one.
                drawTileIndex = RandomMath.Random.Next(tiledTexture.TileCount - 1);
            }
            for (int index = 0; index < blocks.Count; index++)
            {
                blocks[index].DrawTile = tiledTexture[drawTileIndex];
                if (randomTiles)
                {
                    drawTileIndex = RandomMath.Random.Next(tiledTexture.TileCount - 1);
                }
                else
                {
                    drawTileIndex++;
                }
                // Every vertex of a block's quad gets the same NormalColor, so the quad is tinted
                // one flat colour.
                gameVertices[index * 6].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 1].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 2].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 3].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 4].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 5].Color = blocks[index].NormalColor;

                // The first triangle runs lower-left, upper-left, upper-right, and the second runs
                // upper-right, lower-right, lower-left. Together they cover the tile's full
                // rectangle with a shared diagonal, and the same corner order is used in
                // CreateClearPiece.
                gameVertices[index * 6].TextureCoordinate = blocks[index].DrawTile.LowerLeft;
                gameVertices[index * 6 + 1].TextureCoordinate = blocks[index].DrawTile.UpperLeft;
                gameVertices[index * 6 + 2].TextureCoordinate = blocks[index].DrawTile.UpperRight;
                gameVertices[index * 6 + 3].TextureCoordinate = blocks[index].DrawTile.UpperRight;
                gameVertices[index * 6 + 4].TextureCoordinate = blocks[index].DrawTile.LowerRight;
                gameVertices[index * 6 + 5].TextureCoordinate = blocks[index].DrawTile.LowerLeft;
            }

            // A Background block type makes the whole piece a BackgroundPiece. Every other block
            // type gives a plain GamePiece.
            if (config.blockType != BlockType.Background)
            {
                piece = new GamePiece(blocks, springs, gameVertices, gravity);
            }
            else
            {
                piece = new BackgroundPiece(blocks, springs, gameVertices, gravity);

            }

            // Control mode and auto-damp rate are read from global settings at creation time; a
            // later change to those settings does not touch pieces already built.
            piece.ControlMode = GlobalConfig.ControlMode;
            piece.AutoDampRate = GlobalConfig.AutoDampNormalized;
            return piece;
        }
        /// <summary>
        /// Builds a single-block piece in one colour that always uses the texture tile at
        /// clearPieceTextureNumber and the fixed quarter-turn rotation. The result is always a
        /// plain GamePiece, even when config.blockType is Background. Unlike CreateGamePiece, this
        /// method does not assign ControlMode or AutoDampRate.
        /// </summary>
        public static GamePiece CreateClearPiece(Vector2 spawnLocation, TiledTexture tiledTexture, 
            GameConfig config, ColorGenerator colorGen)
        {
            GamePiece piece; //Piece to be created.
            float pieceSize = GlobalConfig.EnumCoefficient(config.blockSize);
            // A single colour is drawn once and used both for the shape and for BlockColor.
            Color pieceColor = colorGen.NextColor();

            // ShapeType.Single always gives the one cell (0,0), so the loops below run once. The
            // spring loop then finds no pair and leaves springs empty.
            List<Vector2> shapeGridLocations = BuildGridLocations(ShapeType.Single);
            List<Vector2> shapeLocations = new List<Vector2>();

            List<ClosedShape> shapes = new List<ClosedShape>();
            List<ExternalSpring> springs = new List<ExternalSpring>();
            List<GameBlock> blocks = new List<GameBlock>();

            for (int index = 0; index < shapeGridLocations.Count; index++)
            {
                shapes.Add(BuildShape(shapeGridLocations[index] * pieceSize, pieceColor));
                shapeLocations.Add(new Vector2(spawnLocation.X + shapeGridLocations[index].X * pieceSize + 0.5f, spawnLocation.Y + shapeGridLocations[index].Y * pieceSize - 0.5f));
            }

            for (int index = 0; index < shapes.Count; index++)
            {
                GameBlock newBlock = BuildBlock(pieceSize, config.blockType, shapeLocations[index], shapes[index], config.gameDifficulty, MathHelper.PiOver2);
                newBlock.addInternalSpring(0, 2, 450f, 15f);
                newBlock.addInternalSpring(1, 3, 450f, 15f);
                newBlock.BlockColor = pieceColor;
                blocks.Add(newBlock);
            }

            for (int indexA = 0; indexA < blocks.Count; indexA++)
            {
                for (int indexB = indexA; indexB < blocks.Count; indexB++)
                {
                    if (blocks[indexA] != blocks[indexB])
                    {
                        AttachBlocks(blocks[indexA], blocks[indexB], ref springs, pieceSize);
                    }
                }
            }

            VertexPositionColorTexture[] gameVertices = new VertexPositionColorTexture[blocks.Count * 6];
            for (int index = 0; index < blocks.Count; index++)
            {
                blocks[index].DrawTile = tiledTexture[clearPieceTextureNumber];
                gameVertices[index * 6].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 1].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 2].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 3].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 4].Color = blocks[index].NormalColor;
                gameVertices[index * 6 + 5].Color = blocks[index].NormalColor;

                gameVertices[index * 6].TextureCoordinate = blocks[index].DrawTile.LowerLeft;
                gameVertices[index * 6 + 1].TextureCoordinate = blocks[index].DrawTile.UpperLeft;
                gameVertices[index * 6 + 2].TextureCoordinate = blocks[index].DrawTile.UpperRight;
                gameVertices[index * 6 + 3].TextureCoordinate = blocks[index].DrawTile.UpperRight;
                gameVertices[index * 6 + 4].TextureCoordinate = blocks[index].DrawTile.LowerRight;
                gameVertices[index * 6 + 5].TextureCoordinate = blocks[index].DrawTile.LowerLeft;
            }

            piece = new GamePiece(blocks, springs, gameVertices, GlobalConfig.EnumCoefficient(config.gravity));

            return piece;
        }
        /// <summary>
        /// Maps the block type to the block class, passing every class the same physics constants,
        /// spawn point, rotation and a uniform scale of size on both axes. Each call builds a new
        /// BlockConfig through GetBlockConfig, so blocks never share a config object. A block type
        /// with no case here makes the method return null.
        /// </summary>
        private static GameBlock BuildBlock(float size, BlockType blockType, Vector2 shapeLocation, ClosedShape shape, 
            GameDifficulty difficulty, float rotation)
        {
            switch (blockType)
            {
                case BlockType.Background:
                    return new BackgroundBlock(
                  shape,
                  1.0f,
                  450f,
                  15f,
                  450f,
                  15f,
                  shapeLocation,
                  rotation,
                  Vector2.One * size, GetBlockConfig(difficulty));
                case BlockType.Normal:
                    return new GameBlock(
                  shape,
                  1.0f,
                  450f,
                  15f,
                  450f,
                  15f,
                  shapeLocation,
                  rotation,
                  Vector2.One * size, GetBlockConfig(difficulty));
                case BlockType.Damping:
                    return new DampingGameBlock(
                         shape,
                         1.0f,
                         450f,
                         15f,
                         450f,
                         15f,
                         shapeLocation,
                         rotation,
                         Vector2.One * size, GetBlockConfig(difficulty));
                case BlockType.Deflating:
                    return new DeflatingGameBlock(
                         shape,
                         1.0f,
                         450f,
                         15f,
                         450f,
                         15f,
                         shapeLocation,
                         rotation,
                         Vector2.One * size, GetBlockConfig(difficulty));
                case BlockType.Freeze:
                    return new FreezingGameBlock(
                         shape,
                         1.0f,
                         450f,
                         15f,
                         450f,
                         15f,
                         shapeLocation,
                         rotation,
                         Vector2.One * size, GetBlockConfig(difficulty));
            }

            return null;
        }
        /// <summary>
        /// Hard difficulty and every other difficulty differ only in timeTillDeflate (5 vs 10),
        /// freezeWaitTimerLength (0.5 vs 1), freezeVelocityThreshhold (0.1 vs 0.08) and
        /// freezeDistortionThreshhold (1.0 vs 0.8). The damping and deflate-rate values are
        /// identical in both branches.
        /// </summary>
        private static BlockConfig GetBlockConfig(GameDifficulty difficulty)
        {
            BlockConfig returnedConfig = new BlockConfig();

            if (difficulty == GameDifficulty.Hard)
            {
                returnedConfig.dampingRate = 0.15f;
                returnedConfig.dampingMax = 0.98f;
                returnedConfig.timeTillDamping = 0.5f;
                returnedConfig.timeTillDeflate = 5f;
                returnedConfig.timeTillFreeze = 2f;
                returnedConfig.freezeWaitTimerLength = 0.5f;
                returnedConfig.deflateRate = 0.25f;
                returnedConfig.freezeVelocityThreshhold = 0.1f;
                returnedConfig.freezeDistortionThreshhold = 1.0f;
            }
            else
            {
                returnedConfig.dampingRate = 0.15f;
                returnedConfig.dampingMax = 0.98f;
                returnedConfig.timeTillDamping = 0.5f;
                returnedConfig.timeTillDeflate = 10f;
                returnedConfig.timeTillFreeze = 2f;
                returnedConfig.freezeWaitTimerLength = 1f;
                returnedConfig.deflateRate = 0.25f;
                returnedConfig.freezeVelocityThreshhold = 0.08f;
                returnedConfig.freezeDistortionThreshhold = 0.8f;
            }
            return returnedConfig;
        }

        /// <summary>
        /// Links two blocks with a spring at every pair of point masses that lie on the same spot.
        /// These are the corners that touching squares share, and they are what hold a multi-block
        /// piece together. springs is passed by ref, but the method only appends to the list it is
        /// given.
        /// </summary>
        private static void AttachBlocks(GameBlock BlockA, GameBlock BlockB, ref List<ExternalSpring> springs, float size)
        {

            int pointsA = BlockA.PointMassCount;
            int pointsB = BlockB.PointMassCount;
            PointMass PointA;

            Vector2 blockAOrigin = BlockA.DerivedPosition;
            Vector2 blockBOrigin = BlockB.DerivedPosition;
            // Cells one grid step apart have spawn points exactly size apart, so side-by-side
            // blocks pass this test. Diagonal neighbours are size times 1.414 apart and are
            // skipped; with size 1, that is 1.414 against the limit of 1.01. The extra 0.01
            // absorbs float error in the positions.
            if (Vector2.Distance(blockAOrigin, blockBOrigin) > size + 0.01f)
            {
                return;
            }

            // Every point of A is compared with every point of B, which is 16 checks for two
            // squares. Corners closer than 0.001 count as shared, and two squares sharing an edge
            // give two such pairs.
            for (int indexA = 0; indexA < pointsA; indexA++)
            {
                PointA = BlockA.getPointMass(indexA);
                for (int indexB = 0; indexB < pointsB; indexB++)
                {
                    Vector2 DirVec = PointA.Position - BlockB.getPointMass(indexB).Position;
                    float DirVecLength = DirVec.Length();
                    if (DirVecLength < 0.001f)
                    {
                        // The spring gets the indices of the shared points on each block, along
                        // with the same 450/15 constants used for the blocks' own springs.
                        ExternalSpring newSpring = new ExternalSpring(BlockA, BlockB, indexA, indexB, 0, 450f, 15f);
                        springs.Add(newSpring);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a unit square whose top-left corner is relativePosition, with vertices going
        /// clockwise from there downward in Y. The color parameter is not used in building the
        /// shape. BuildBlock and the internal-spring indices in the create methods depend on this
        /// exact vertex order.
        /// </summary>
        private static ClosedShape BuildShape(Vector2 relativePosition, Color color)
        {
            ClosedShape returnedShape = new ClosedShape();

            returnedShape.begin();
            returnedShape.addVertex(new Vector2(relativePosition.X, relativePosition.Y));
            returnedShape.addVertex(new Vector2(relativePosition.X + 1.0f, relativePosition.Y));
            returnedShape.addVertex(new Vector2(relativePosition.X + 1.0f, relativePosition.Y - 1.0f));
            returnedShape.addVertex(new Vector2(relativePosition.X, relativePosition.Y - 1.0f));
            returnedShape.finish();
            return returnedShape;
        }
        /// <summary>
        /// Turns a shape category into a list of grid cells, choosing a random variant for the
        /// Double, Triomino, Tetromino and Pentomino categories. Square always maps to the
        /// tetromino O. Any other category returns null.
        /// </summary>
        private static List<Vector2> BuildGridLocations(ShapeType type)
        {
            if (type == ShapeType.Single)
            {
                return BuildGridLocation();
            }
            else if (type == ShapeType.Double)
            {
                return BuildGridLocation(RandomMath.RandomDouble());
            }
            else if (type == ShapeType.Triomino)
            {
                return BuildGridLocation(RandomMath.RandomTriomino());
            }
            else if (type == ShapeType.Tetromino)
            {
                return BuildGridLocation(RandomMath.RandomTetromino());
            }
            else if (type == ShapeType.Pentomino)
            {
                return BuildGridLocation(RandomMath.RandomPentomino());
            }
            else if (type == ShapeType.Square)
            {
                return BuildGridLocation(TetrominoShape.O);
            }
            return null;
        }

        private static List<Vector2> BuildGridLocation(PentominoShape shape)
        {
            List<Vector2> returnedShape = new List<Vector2>();
            switch (shape)
            {
                case PentominoShape.F:
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(2, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    break;
                case PentominoShape.ReverseF:
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(2, 1));
                    break;
                case PentominoShape.I:
                    returnedShape.Add(new Vector2(0, 4));
                    returnedShape.Add(new Vector2(0, 3));
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    break;
                case PentominoShape.L:
                    returnedShape.Add(new Vector2(0, 3));
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(1, 0));
                    break;
                case PentominoShape.ReverseL:
                    returnedShape.Add(new Vector2(1, 3));
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(0, 0));
                    break;
                case PentominoShape.N:
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(2, 0));
                    returnedShape.Add(new Vector2(3, 0));
                    break;
                case PentominoShape.ReverseN:
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(2, 1));
                    returnedShape.Add(new Vector2(3, 1));
                    break;
                case PentominoShape.P:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    break;
                case PentominoShape.ReverseP:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    break;
                case PentominoShape.T:
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(2, 2));
                    break;
                case PentominoShape.U:
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(2, 0));
                    returnedShape.Add(new Vector2(2, 1));
                    break;
                case PentominoShape.V:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(2, 0));
                    break;
                case PentominoShape.W:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(2, 0));
                    break;
                case PentominoShape.X:
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(2, 1));
                    break;
                case PentominoShape.Y:
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(2, 0));
                    returnedShape.Add(new Vector2(3, 0));
                    returnedShape.Add(new Vector2(2, 1));
                    break;
                case PentominoShape.ReverseY:
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(2, 1));
                    returnedShape.Add(new Vector2(3, 1));
                    returnedShape.Add(new Vector2(2, 0));
                    break;
                case PentominoShape.Z:
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(2, 0));
                    break;
                case PentominoShape.ReverseZ:
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(2, 2));
                    break;
            }
            return returnedShape;
        }
        /// <summary>
        /// Four-cell layouts. O and the N and T variants sit at rows 1 and 2 rather than starting
        /// at row 0, so their blocks spawn one cell higher relative to spawnLocation than shapes
        /// that start at row 0.
        /// </summary>
        private static List<Vector2> BuildGridLocation(TetrominoShape shape)
        {
            List<Vector2> returnedShape = new List<Vector2>();
            switch (shape)
            {
                case TetrominoShape.O:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 1));
                    break;
                case TetrominoShape.I:
                    returnedShape.Add(new Vector2(0, 3));
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    break;
                case TetrominoShape.L:
                    returnedShape.Add(new Vector2(0, 3));
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 1));
                    break;
                case TetrominoShape.ReverseL:
                    returnedShape.Add(new Vector2(1, 3));
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(0, 1));
                    break;
                case TetrominoShape.ReverseN:
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(2, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(1, 1));
                    break;
                case TetrominoShape.N:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    returnedShape.Add(new Vector2(2, 1));
                    break;
                case TetrominoShape.T:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(1, 2));
                    returnedShape.Add(new Vector2(2, 2));
                    returnedShape.Add(new Vector2(1, 1));
                    break;
            }
            return returnedShape;
        }
        private static List<Vector2> BuildGridLocation(TriominoShape shape)
        {
            List<Vector2> returnedShape = new List<Vector2>();
            switch (shape)
            {
                case TriominoShape.I:
                    returnedShape.Add(new Vector2(0, 2));
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    break;
                case TriominoShape.L:
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    returnedShape.Add(new Vector2(1, 0));
                    break;
            }
            return returnedShape;
        }
        /// <summary>
        /// Two-cell layouts. Horizontal lists the right cell first and Vertical lists the upper
        /// cell first.
        /// </summary>
        private static List<Vector2> BuildGridLocation(DoubleShape shape)
        {
            List<Vector2> returnedShape = new List<Vector2>();
            switch (shape)
            {
                case DoubleShape.Horizontal:
                    returnedShape.Add(new Vector2(1, 0));
                    returnedShape.Add(new Vector2(0, 0));
                    break;
                case DoubleShape.Vertical:
                    returnedShape.Add(new Vector2(0, 1));
                    returnedShape.Add(new Vector2(0, 0));
                    break;
            }
            return returnedShape;
        }
        /// <summary>
        /// The one-cell layout at the origin, used for Single pieces and for every clear piece.
        /// </summary>
        private static List<Vector2> BuildGridLocation()
        {
            List<Vector2> returnedShape = new List<Vector2>();
            returnedShape.Add(new Vector2(0, 0));
            return returnedShape;
        }
        /// <summary>
        /// Asks for as many colours as the matching grid layout has cells, since CreateGamePiece
        /// indexes both lists together. Single through Pentomino use 1 to 5 colours from colorGen.
        /// Square uses the overload without a generator, so its 4 colours come from
        /// RandomMath.RandomColor instead of colorGen.
        /// </summary>
        private static List<Color> BuildBlockColorList(ShapeType type, ColorGenerator colorGen)
        {
            if (type == ShapeType.Single)
            {
                return BuildColorList(1, colorGen);
            }
            else if (type == ShapeType.Double)
            {
                return BuildColorList(2, colorGen);
            }
            else if (type == ShapeType.Triomino)
            {
                return BuildColorList(3, colorGen);
            }
            else if (type == ShapeType.Tetromino)
            {
                return BuildColorList(4, colorGen);
            }
            else if (type == ShapeType.Pentomino)
            {
                return BuildColorList(5, colorGen);
            }
            else if (type == ShapeType.Square)
            {
                return BuildColorList(4);
            }
            return null;
        }
        /// <summary>
        /// Same count mapping as the overload above, but every category draws from
        /// RandomMath.RandomColor.
        /// </summary>
        private static List<Color> BuildBlockColorList(ShapeType type)
        {
            if (type == ShapeType.Single)
            {
                return BuildColorList(1);
            }
            else if (type == ShapeType.Double)
            {
                return BuildColorList(2);
            }
            else if (type == ShapeType.Triomino)
            {
                return BuildColorList(3);
            }
            else if (type == ShapeType.Tetromino)
            {
                return BuildColorList(4);
            }
            else if (type == ShapeType.Pentomino)
            {
                return BuildColorList(5);
            }
            else if (type == ShapeType.Square)
            {
                return BuildColorList(4);
            }
            return null;
        }
        /// <summary>
        /// Keeps drawing colours until numColors are collected, counting each colour so that none
        /// appears more than GameConstants.MaxColorPerPiece times. Draws over the limit are thrown
        /// away, but they still use up a value from the generator. For example, with a cap of 2,
        /// asking for 3 colours from red, red, red, blue keeps red, red, blue. The loop only ends
        /// once the generator has produced enough distinct colours to fill the list under the cap.
        /// </summary>
        private static List<Color> BuildColorList(int numColors, ColorGenerator colorGen)
        {
            List<Color> returnedColors = new List<Color>();
            // The dictionary maps each colour to how many times it has been accepted so far; only
            // its counts are used, and it is discarded on return.
            Dictionary<Color, int> tempDict = new Dictionary<Color, int>();
            while (returnedColors.Count < numColors)
            {
                Color testColor = colorGen.NextColor();
                if (!tempDict.ContainsKey(testColor))
                {
                    tempDict.Add(testColor, 1);
                    returnedColors.Add(testColor);
                }
                else
                {
                    if (tempDict[testColor] < GameConstants.MaxColorPerPiece)
                    {
                        tempDict[testColor]++;
                        returnedColors.Add(testColor);
                    }
                }
            }
            return returnedColors;
        }
        /// <summary>
        /// Same capped selection as the overload above, with colours drawn from
        /// RandomMath.RandomColor instead of a ColorGenerator.
        /// </summary>
        private static List<Color> BuildColorList(int numColors)
        {
            List<Color> returnedColors = new List<Color>();
            Dictionary<Color, int> tempDict = new Dictionary<Color, int>();
            while (returnedColors.Count < numColors)
            {
                Color testColor = RandomMath.RandomColor();
                if (!tempDict.ContainsKey(testColor))
                {
                    tempDict.Add(testColor, 1);
                    returnedColors.Add(testColor);
                }
                else
                {
                    if (tempDict[testColor] < GameConstants.MaxColorPerPiece)
                    {
                        tempDict[testColor]++;
                        returnedColors.Add(testColor);
                    }
                }
            }
            return returnedColors;
        }
    }
}
