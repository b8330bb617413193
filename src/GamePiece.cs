/*
 * Groups a set of spring-body blocks into one piece that is either player-controlled or in the
 * background, and turns the blocks' point masses into triangle lists for drawing. Each frame,
 * GamePieceAccumulator pushes the external springs' forces between blocks. HandleInput stores
 * rotation and move requests on every block. Update tracks rotation speed, spreads collision flags
 * across all blocks, and rebuilds the draw and frozen vertex arrays. Both arrays hold six vertices
 * per block in block order, and each block's delete callback removes the block and its springs and
 * shrinks both arrays by six. BackgroundPiece rebuilds its draw vertices with plain block colors
 * only.
 */
#region Using
using Physics;

using System.Collections.Generic;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Utilities;
#endregion Using


namespace BalloonBlocks
{
    ///<summary> A list of blocks that are physically linked and push against other objects by way of springs </summary>
    public class GamePiece
    {
        /// <summary>
        /// Blocks in draw order; block i owns vertices 6*i to 6*i+5 in both vertex arrays. Blocks
        /// leave this list through RemoveBlockFromGamePiece.
        /// </summary>
        protected List<GameBlock> blocks;
        /// <summary>
        /// Springs between point masses of different bodies; GamePieceAccumulator applies each one,
        /// and RemoveSpringsAttachedTo drops those touching a deleted block.
        /// </summary>
        List<ExternalSpring> attatchSprings;

        // Set of drawing verts - unique to each piece
        protected VertexPositionColorTexture[] drawVerts;
        /// <summary>
        /// Second triangle list with the same positions and texture coordinates as drawVerts, but
        /// tinted light blue with an alpha that follows how long each block has been asleep; it is
        /// always reallocated to the length of drawVerts.
        /// </summary>
        protected VertexPositionColorTexture[] frozenVerts;

        #region Properties

 
        public List<GameBlock> Blocks { get { return blocks; } }
        public VertexPositionColorTexture[] DrawVerts { get { return drawVerts; } }
        public VertexPositionColorTexture[] FrozenVerts { get { return frozenVerts; } }              

        bool isControlledPiece = false;
        public bool IsControlledPiece { get { return isControlledPiece; } set { isControlledPiece = value; } }    

        bool showColorPulse = true;
        public bool ShowColorPulse { get { return showColorPulse; } set { showColorPulse = value; } }
        protected int pieceNumber;
        public int PieceNumber { get { return pieceNumber; } set { pieceNumber = value; } }          

        /// <summary>
        /// Latches true once any block reports HasEverCollided and is not cleared here; the first
        /// latch raises the BlockHit event.
        /// </summary>
        bool hasEverCollided = false;
        public bool HasEverCollided { get { return hasEverCollided; } }
                                       
        /// <summary>
        /// Recomputed at the start of each Update: true when any block reported a collision this
        /// frame.
        /// </summary>
        bool collidedThisFrame = false;      
        public bool CollidedThisFrame { get { return collidedThisFrame; } }                                                  // used to tell when the last block has stopped colliding in a frame for counting iterations
        
        bool inFailLocation = false;
        public bool InFailLocation { get { return inFailLocation; } set { inFailLocation = value; } }

        /// <summary>
        /// Read by UpdateDrawVerts: below 2.0, a controlled piece with ShowColorPulse pulses toward
        /// white, or toward red when InFailLocation is set.
        /// </summary>
        float remainingLifeTime;
        public float RemainingLifeTime { get { return remainingLifeTime; } set { remainingLifeTime = value; } }     // Used as a pivot value for life remaining and color pulsing
        #endregion Properties


        #region Control Properties

        // Set by the constructor
        float pushForceX;
        /// <summary>
        /// Together with pushForceX and torqueForce, filled by SetControlForces as multiples of the
        /// gravity scalar; HandleInput multiplies its input values by them.
        /// </summary>
        float pushForceY;
        float torqueForce;

        ControlMode controlMode = ControlMode.Unassisted;
        public ControlMode ControlMode { get { return controlMode; } set { controlMode = value; } }   

        /// <summary>
        /// In Unassisted mode this is the largest counter-rotation HandleInput applies when there
        /// is no rotation input; it caps the negated rotation speed.
        /// </summary>
        float autoDampRate;
        public float AutoDampRate { get { return autoDampRate; } set { autoDampRate = value; } }                               // Rate to stabilize unassisted pieces after trying for a few seconds

        /// <summary>
        /// Block count at construction; once any block has been removed, HandleInput stops steering
        /// the piece.
        /// </summary>
        int originalBlockCount;
        /// <summary>
        /// Square root of two, so a stick pushed fully along a diagonal (about 0.707 per axis)
        /// still reaches 1 after scaling and clamping.
        /// </summary>
        float inputScalar;

        /// <summary>
        /// Average block angle from the previous Update; 999 marks that no frame has been measured
        /// yet.
        /// </summary>
        float rotationLastFrame;
        /// <summary>
        /// Change in average angle per second, measured in Update and used by HandleInput to damp
        /// spin.
        /// </summary>
        float rotationSpeed = 0.0f;

        #endregion Control Properties

        #region Initialization

        ///<summary> Constructor </summary>
        public GamePiece(List<GameBlock> theBlocks, List<ExternalSpring> theSprings, VertexPositionColorTexture[] theVertexes, float gravityScalar)
        {
            // Precondition: theVertexes must hold six vertices per block, because the vertex
            // rebuild writes 6*i to 6*i+5 for each block i. The list reference is kept, so
            // removals also show up in the caller's list.
            blocks = theBlocks;
            originalBlockCount = blocks.Count;
            attatchSprings = theSprings;
            drawVerts = theVertexes;
            frozenVerts = new VertexPositionColorTexture[drawVerts.Length];        
            SetControlForces(gravityScalar);
            // Each block calls back here when deleted, so the piece can drop the block, its
            // springs and its six vertices.
            foreach (GameBlock block in blocks)
                block.DeleteCallback += RemoveBlockFromGamePiece;

            ControlMode = ControlMode.Unassisted;
            inputScalar = (float)Math.Sqrt(2.0);            
            // Sentinel, so the first Update measures a rotation speed of zero instead of a jump
            // from angle 0.
            rotationLastFrame = 999;
        }

        /// <summary>
        /// For a gravity scalar g, the X push is -1.25g, the Y push -0.75g and the torque -1.25g,
        /// each opposite in sign to g. Call this again if the gravity scalar changes.
        /// </summary>
        public void SetControlForces(float gravityScalar)
        {
            pushForceX = -gravityScalar * 1.25f;
            pushForceY = -gravityScalar * 0.75f;
            torqueForce = -gravityScalar * 1.25f;
        }

        #endregion Initialization

        #region Per-frame Functions

        /// <summary>
        /// Rotation speed is taken against the previous angle before rotationLastFrame is
        /// overwritten at the end; the collision flags are settled before the vertex arrays are
        /// rebuilt.
        /// </summary>
        public void Update(float elapsedTime)
        {
            float nextRotation = GamePieceRotation();

            if (rotationLastFrame == 999)
                rotationLastFrame = nextRotation;

            // Example: the average angle moving from 0.10 to 0.12 over 0.02 seconds gives a
            // rotationSpeed of 1.0 per second.
            rotationSpeed = (nextRotation - rotationLastFrame) / elapsedTime;
            collidedThisFrame = false;

            foreach (GameBlock block in blocks)
            {
                // One block touching anything marks the whole piece, and every block in it, as
                // having collided. BlockHit is raised only on the first such frame, because
                // hasEverCollided is checked before it is set.
                if (block.HasEverCollided)
                {
                    if (!hasEverCollided)
                        EventManager.Trigger(this, "BlockHit");

                    hasEverCollided = true;

                    foreach (GameBlock otherBlock in blocks)
                        otherBlock.HasEverCollided = true;
                }

                if (block.CollidedThisFrame)
                    collidedThisFrame = true;
            }


            // After first contact, if no block collided this frame, each block gets
            // CollisionlessFrame; otherwise each block's per-frame flag is cleared for the next
            // frame. Pieces that never collided skip both branches.
            if (hasEverCollided && !collidedThisFrame)
                foreach (GameBlock block in blocks)
                    block.CollisionlessFrame();

            else if (hasEverCollided)
                foreach (GameBlock block in blocks)
                    block.CollidedThisFrame = false;

            // Both arrays are rebuilt every frame from the current point-mass positions.
            UpdateDrawVerts();
            UpdateFrozenVerts();

            rotationLastFrame = nextRotation;
        }

        /// <summary>
        /// For each external spring, the force computed between its two point masses is added to A
        /// and subtracted from B, so the pair gets equal and opposite pushes.
        /// </summary>
        public void GamePieceAccumulator(float elapsedTime)
        {
            Vector2 force = Vector2.Zero;

            //Calculate spring forces
            for (int i = 0; i < attatchSprings.Count; i++)
            {
                VectorTools.calculateSpringForce(
                    ref attatchSprings[i].bodyA.getPointMass(attatchSprings[i].pointMassA).Position,
                    ref attatchSprings[i].bodyA.getPointMass(attatchSprings[i].pointMassA).Velocity,
                    ref attatchSprings[i].bodyB.getPointMass(attatchSprings[i].pointMassB).Position,
                    ref attatchSprings[i].bodyB.getPointMass(attatchSprings[i].pointMassB).Velocity,
                    attatchSprings[i].springD, attatchSprings[i].springK, attatchSprings[i].damping, ref force
                );

                attatchSprings[i].bodyA.getPointMass(attatchSprings[i].pointMassA).Force += force;
                attatchSprings[i].bodyB.getPointMass(attatchSprings[i].pointMassB).Force -= force;
            }
        }

        /// <summary>
        /// Adds the same force to every block, applied at each block's derived position.
        /// </summary>
        public void ApplyForce(Vector2 force)
        {
            Vector2 derivedPosition;
            foreach (SpringBody block in blocks)
            {

                derivedPosition = block.DerivedPosition;
                block.addGlobalForce(ref derivedPosition, ref force);
            }
        }

        /// <summary>
        /// Writes rotation and move requests onto every block rather than applying forces here; the
        /// blocks hold them in rotateAmount, rotateForce, rotateCenter and moveForce.
        /// </summary>
        public void HandleInput(GamePadState gamePadState, KeyboardState keyboardState)
        {
            // A piece that has lost any block no longer takes input.
            if (originalBlockCount != blocks.Count)
                return;

            Vector2 rotateCenter = GamePieceCenter();

            #region Rotation
            // Left trigger and right stick pushed left give positive rotation; right trigger and
            // stick pushed right give negative. The Left and Right arrow keys add plus or minus
            // one.
            float rotateForce = gamePadState.Triggers.Left - gamePadState.Triggers.Right - gamePadState.ThumbSticks.Right.X;

            if (keyboardState.IsKeyDown(Keys.Left))
                rotateForce += 1;
            if (keyboardState.IsKeyDown(Keys.Right))
                rotateForce -= 1;

            // Example: left trigger 0.5 alone gives 0.5 * 1.414 = 0.707; trigger 1 plus the Left
            // key gives 2.83, which is clamped to 1.
            rotateForce = MathHelper.Clamp(rotateForce * inputScalar, -1.0f, 1.0f);

            // With no input in Unassisted mode, spin is damped: a rotation speed of 3 with
            // autoDampRate 0.5 gives a rotateForce of -0.5.
            if(rotateForce == 0 && ControlMode == BalloonBlocks.ControlMode.Unassisted)
                rotateForce = -MathHelper.Clamp(rotationSpeed, -autoDampRate, autoDampRate);

            // When rotateForce stays zero, the blocks keep the rotate values from earlier calls.
            if (rotateForce != 0)
            {
                foreach (GameBlock block in blocks)
                {
                    block.rotateAmount = rotateForce;
                    block.rotateForce = torqueForce;
                    block.rotateCenter = rotateCenter;
                }
            }

            #endregion Rotation

            #region Translation
            Vector2 moveForces = Vector2.Zero;

            float keysY = 0.0f;

            // Unassisted mode: the resting Y input is 0.5. Stick up adds half the scaled value and
            // stick down adds 1.5 times it, so a full stick gives 1.0 up or -1.0 down.
            if (controlMode == BalloonBlocks.ControlMode.Unassisted)//Use lower scalar for down forces for more jenga-like gameplay
            {
                keysY = 0.5f;

                float joystickY = gamePadState.ThumbSticks.Left.Y;
                if (joystickY > 0)
                    keysY += MathHelper.Clamp(joystickY * inputScalar, -1.0f, 1.0f) / 2;
                else
                    keysY += MathHelper.Clamp(joystickY * inputScalar, -1.0f, 1.0f) * 1.5f;
            }
            else
            {
                // Other modes use only the scaled and clamped stick, so the resting Y input is 0.
                keysY = MathHelper.Clamp(gamePadState.ThumbSticks.Left.Y * inputScalar, -1.0f, 1.0f);
            }

            // Keys are added after the clamp, so stick plus key can reach a size of 2; holding W
            // at rest in Unassisted mode gives a keysY of 1.5.
            float keysX = MathHelper.Clamp(gamePadState.ThumbSticks.Left.X * inputScalar, -1.0f, 1.0f);  
            if (keyboardState.IsKeyDown(Keys.D))
                keysX += 1;
            if (keyboardState.IsKeyDown(Keys.A))
                keysX -= 1;
            if (keyboardState.IsKeyDown(Keys.W))
                keysY += 1;
            if (keyboardState.IsKeyDown(Keys.S))
                keysY -= 1;

            //Negate gravity
            moveForces.X = keysX * pushForceX;
            // Example: with gravity scalar g and the resting Unassisted input of 0.5, moveForces.Y
            // = 0.5 * -0.75g = -0.375g.
            moveForces.Y = keysY * pushForceY;

            // Every block receives the same move force, overwritten on each call even when it is
            // zero.
            foreach (GameBlock block in blocks)
                block.moveForce = moveForces;
            #endregion Translation

        }

        /// <summary>
        /// Plain average of the blocks' derived positions, not weighted by mass; HandleInput uses
        /// it as the rotation pivot.
        /// </summary>
        public Vector2 GamePieceCenter()
        {
            Vector2 center = Vector2.Zero;

            foreach (SpringBody block in blocks)
                center += block.DerivedPosition;

            center /= blocks.Count;

            return center;
        }

        /// <summary>
        /// Average of the blocks' derived angles; Update turns its change between frames into
        /// rotationSpeed.
        /// </summary>
        public float GamePieceRotation()
        {
            float rotation = 0;

            foreach (SpringBody block in blocks)
                rotation += block.DerivedAngle;

            rotation /= blocks.Count;

            return rotation;
        }

        #endregion Per-frame Functions

        #region Rendering

        // Virtual methods are called at the piece level due to the varying alpha
        // of background objects vs. controlled objects
        virtual internal void UpdateDrawVerts()
        {
            // Each block is a quad drawn as triangles (0,1,2) and (2,3,0) of its point masses,
            // using six vertices; texture corners follow the same order, starting at the tile's
            // lower left.
            int vertexIndex = 0;
            for (int i = 0; i < blocks.Count; i++)
            {
                drawVerts[vertexIndex + 0].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(0).Position);
                drawVerts[vertexIndex + 1].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(1).Position);
                drawVerts[vertexIndex + 2].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(2).Position);
                drawVerts[vertexIndex + 3].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(2).Position);
                drawVerts[vertexIndex + 4].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(3).Position);
                drawVerts[vertexIndex + 5].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(0).Position);

                drawVerts[vertexIndex + 0].TextureCoordinate = blocks[i].DrawTile.LowerLeft;
                drawVerts[vertexIndex + 1].TextureCoordinate = blocks[i].DrawTile.UpperLeft;
                drawVerts[vertexIndex + 2].TextureCoordinate = blocks[i].DrawTile.UpperRight;
                drawVerts[vertexIndex + 3].TextureCoordinate = blocks[i].DrawTile.UpperRight;
                drawVerts[vertexIndex + 4].TextureCoordinate = blocks[i].DrawTile.LowerRight;
                drawVerts[vertexIndex + 5].TextureCoordinate = blocks[i].DrawTile.LowerLeft;

                drawVerts[vertexIndex + 0].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 1].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 2].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 3].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 4].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 5].Color = blocks[i].BlockColor;

                // Within this block alter an XNA game piece's synchronous color to indicate to
                // the player that the piece's life is running low                    
                if (IsControlledPiece &&                                       // Only need to tint pieces that were assigned an expiration
                    ShowColorPulse &&                                          // indicator - Difficult levels control fall in the level editor (You have to guess if you messed up)
                    remainingLifeTime < 2.0f)                                  // and have little time remaining or they are in a failed fall position
                {
                    // Pulse: lerpScalar = 0.25 + 0.5 * cos(2t) swings between -0.25 and 0.75. At t
                    // = 0 it is 0.75, mostly the warning color; at t = 2 it is about -0.08, near
                    // the block color.
                    Vector3 blockVec3 = blocks[i].BlockColor.ToVector3();   // Normal, healthy piece color
                    Vector3 warningColor;

                    if (InFailLocation)                                     // Warning sign 1 = Fall in fail zone                                                               
                        warningColor = Color.Red.ToVector3();
                    else
                        warningColor = Color.White.ToVector3();

                    float lerpScalar = (float)Math.Cos(2.0f * remainingLifeTime);
                    lerpScalar = 0.25f + 0.5f * lerpScalar;

                    Color xnaPieceColor = new Color(Vector3.Lerp(blockVec3, warningColor, lerpScalar));
                    drawVerts[vertexIndex + 0].Color = xnaPieceColor;
                    drawVerts[vertexIndex + 1].Color = xnaPieceColor;
                    drawVerts[vertexIndex + 2].Color = xnaPieceColor;
                    drawVerts[vertexIndex + 3].Color = xnaPieceColor;
                    drawVerts[vertexIndex + 4].Color = xnaPieceColor;
                    drawVerts[vertexIndex + 5].Color = xnaPieceColor;
                }

                // OPTIONAL! - This fades alpha according to displacement!
                if (GlobalConfig.ShimmerDisplayOption || blocks[i].Popping)
                {
                    // Displacement is twice the distance between a point mass and its rest
                    // position in GlobalShape, clamped to [0,1]: a corner 0.25 away gives 0.5, and
                    // 0.5 or more gives 1.
                    Vector2[] shape = blocks[i].GlobalShape;

                    float displacement0 = ((blocks[i].getPointMass(0).Position - shape[0]).Length()) * 2;
                    float displacement1 = ((blocks[i].getPointMass(1).Position - shape[1]).Length()) * 2;
                    float displacement2 = ((blocks[i].getPointMass(2).Position - shape[2]).Length()) * 2;
                    float displacement3 = ((blocks[i].getPointMass(3).Position - shape[3]).Length()) * 2;

                    displacement0 = MathHelper.Clamp(displacement0, 0, 1.0f);
                    displacement1 = MathHelper.Clamp(displacement1, 0, 1.0f);
                    displacement2 = MathHelper.Clamp(displacement2, 0, 1.0f);
                    displacement3 = MathHelper.Clamp(displacement3, 0, 1.0f);

                    // Shimmer applies only to pieces that are not controlled, blending each corner
                    // from the block color toward white by its displacement; vertex 3 reuses
                    // corner 2 and vertex 5 reuses corner 0, as in the position layout.
                    if (GlobalConfig.ShimmerDisplayOption && !isControlledPiece)
                    {
                        Vector3 lowColor = blocks[i].BlockColor.ToVector3();
                        Vector3 highColor = Color.White.ToVector3();

                        drawVerts[vertexIndex + 0].Color = new Color(Vector3.Lerp(lowColor, highColor, displacement0));
                        drawVerts[vertexIndex + 1].Color = new Color(Vector3.Lerp(lowColor, highColor, displacement1));
                        drawVerts[vertexIndex + 2].Color = new Color(Vector3.Lerp(lowColor, highColor, displacement2));
                        drawVerts[vertexIndex + 3].Color = new Color(Vector3.Lerp(lowColor, highColor, displacement2));
                        drawVerts[vertexIndex + 4].Color = new Color(Vector3.Lerp(lowColor, highColor, displacement3));
                        drawVerts[vertexIndex + 5].Color = new Color(Vector3.Lerp(lowColor, highColor, displacement0));
                    }

                    // Popping fades each corner's alpha from the block's alpha to zero by
                    // displacement, e.g. alpha 255 at displacement 0.5 becomes 127. It runs after
                    // the color steps, so it overrides their alpha.
                    if (blocks[i].Popping)
                    {
                        drawVerts[vertexIndex + 0].Color.A = (byte)MathHelper.Lerp(blocks[i].BlockColor.A, 0, displacement0);
                        drawVerts[vertexIndex + 1].Color.A = (byte)MathHelper.Lerp(blocks[i].BlockColor.A, 0, displacement1);
                        drawVerts[vertexIndex + 2].Color.A = (byte)MathHelper.Lerp(blocks[i].BlockColor.A, 0, displacement2);
                        drawVerts[vertexIndex + 3].Color.A = (byte)MathHelper.Lerp(blocks[i].BlockColor.A, 0, displacement2);
                        drawVerts[vertexIndex + 4].Color.A = (byte)MathHelper.Lerp(blocks[i].BlockColor.A, 0, displacement3);
                        drawVerts[vertexIndex + 5].Color.A = (byte)MathHelper.Lerp(blocks[i].BlockColor.A, 0, displacement0);
                    }
                }

                vertexIndex += 6;
            }
        }

        /// <summary>
        /// Same geometry and texture layout as the draw vertices, but colored light blue with an
        /// alpha taken from each block's sleep state.
        /// </summary>
        internal void UpdateFrozenVerts()
        {
            int vertexIndex = 0;
            for (int i = 0; i < blocks.Count; i++)
            {
                frozenVerts[vertexIndex + 0].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(0).Position);
                frozenVerts[vertexIndex + 1].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(1).Position);
                frozenVerts[vertexIndex + 2].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(2).Position);
                frozenVerts[vertexIndex + 3].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(2).Position);
                frozenVerts[vertexIndex + 4].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(3).Position);
                frozenVerts[vertexIndex + 5].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(0).Position);

                frozenVerts[vertexIndex + 0].TextureCoordinate = blocks[i].DrawTile.LowerLeft;
                frozenVerts[vertexIndex + 1].TextureCoordinate = blocks[i].DrawTile.UpperLeft;
                frozenVerts[vertexIndex + 2].TextureCoordinate = blocks[i].DrawTile.UpperRight;
                frozenVerts[vertexIndex + 3].TextureCoordinate = blocks[i].DrawTile.UpperRight;
                frozenVerts[vertexIndex + 4].TextureCoordinate = blocks[i].DrawTile.LowerRight;
                frozenVerts[vertexIndex + 5].TextureCoordinate = blocks[i].DrawTile.LowerLeft;
                Color frozenColor = Color.LightBlue; // A=255
                // Awake blocks are fully transparent. Asleep blocks fade in quadratically over
                // four seconds frozen, with a floor of 64: TimeFrozen 2 gives 0.5 squared = 0.25,
                // and 63.75 truncates to 63, raised to 64; 4 or more gives 255.
                if (blocks[i].IsAsleep == false)
                    frozenColor.A = 0;
                else
                {
                    // Quadratic falloff
                    float alphaScale = Math.Min(1.0f, blocks[i].TimeFrozen * 0.25f);
                    alphaScale *= alphaScale;
                    frozenColor.A = Math.Max((byte)64, (byte)(255.0f * alphaScale));
                }

                frozenVerts[vertexIndex + 0].Color = frozenColor;
                frozenVerts[vertexIndex + 1].Color = frozenColor;
                frozenVerts[vertexIndex + 2].Color = frozenColor;
                frozenVerts[vertexIndex + 3].Color = frozenColor;
                frozenVerts[vertexIndex + 4].Color = frozenColor;
                frozenVerts[vertexIndex + 5].Color = frozenColor;

                vertexIndex += 6;
            }
        }     

        #endregion Rendering

        #region Removal

        /// <summary>
        /// Callback registered with each block. When a block is deleted,
        /// we need to remove any external springs attatched
        /// to that body
        /// </summary>
        internal void RemoveBlockFromGamePiece(Body body)
        {
            // Runs from a block's DeleteCallback. Springs are removed only for a block this piece
            // holds. Both vertex arrays are then reallocated six shorter, and their contents stay
            // default until the next Update refills them.
            GameBlock block = body as GameBlock;

            if (block != null && blocks.Contains(block))
                this.RemoveSpringsAttachedTo(block);

            drawVerts = new VertexPositionColorTexture[drawVerts.Length - 6];
            frozenVerts = new VertexPositionColorTexture[drawVerts.Length];
            blocks.Remove(block);
        }

        /// <summary>
        /// Every time a block is externally deleted, we need to go
        /// through and remove every spring attatched to that block.
        /// Otherwise we risk interating a deleted Body in the external
        /// spring update
        /// </summary>
        /// <param name="block">Block that was deleted</param>
        private void RemoveSpringsAttachedTo(GameBlock block)
        {
            // The index steps back after RemoveAt, so the element that slides into slot i is also
            // checked; without this, adjacent matching springs would be skipped.
            for (int i = 0; i < attatchSprings.Count; i++)
            {
                if (attatchSprings[i].bodyA == block ||
                    attatchSprings[i].bodyB == block)
                {
                    attatchSprings.RemoveAt(i);
                    i--;
                }
            }
        }

        #endregion Removal
    }

    /// <summary>
    /// Background variant: same construction, but its draw vertices carry plain block colors with
    /// no life pulse, shimmer or popping fade.
    /// </summary>
    public class BackgroundPiece : GamePiece
    {
        public BackgroundPiece(List<GameBlock> theBlocks, List<ExternalSpring> theSprings, VertexPositionColorTexture[] theVertexes, float gravityScalar)
            : base(theBlocks, theSprings, theVertexes, gravityScalar)
        { }

        //Background blocks don't freeze, so they don't need the opacity stuff
        internal override void UpdateDrawVerts()
        {
            // Keeps the base layout of six vertices per block, so the draw and frozen arrays stay
            // index-aligned.
            int vertexIndex = 0;
            for (int i = 0; i < blocks.Count; i++)
            {
                drawVerts[vertexIndex + 0].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(0).Position);
                drawVerts[vertexIndex + 1].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(1).Position);
                drawVerts[vertexIndex + 2].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(2).Position);
                drawVerts[vertexIndex + 3].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(2).Position);
                drawVerts[vertexIndex + 4].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(3).Position);
                drawVerts[vertexIndex + 5].Position = VectorTools.vec3FromVec2(ref blocks[i].getPointMass(0).Position);

                drawVerts[vertexIndex + 0].TextureCoordinate = blocks[i].DrawTile.LowerLeft;
                drawVerts[vertexIndex + 1].TextureCoordinate = blocks[i].DrawTile.UpperLeft;
                drawVerts[vertexIndex + 2].TextureCoordinate = blocks[i].DrawTile.UpperRight;
                drawVerts[vertexIndex + 3].TextureCoordinate = blocks[i].DrawTile.UpperRight;
                drawVerts[vertexIndex + 4].TextureCoordinate = blocks[i].DrawTile.LowerRight;
                drawVerts[vertexIndex + 5].TextureCoordinate = blocks[i].DrawTile.LowerLeft;

                drawVerts[vertexIndex + 0].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 1].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 2].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 3].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 4].Color = blocks[i].BlockColor;
                drawVerts[vertexIndex + 5].Color = blocks[i].BlockColor;

                vertexIndex += 6;
            }
        }

    }
}
