using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;

namespace BalloonBlocks
{
    /// <summary>
    /// Collects vertices into a fixed array of 1000 and sends them with one DrawUserPrimitives call
    /// per flush. The call order is Begin, then any number of Draw calls, then End.
    /// </summary>
    public class DrawBatch
    {
        /// <summary>
        /// Number of vertices this DrawBatch stores before flushing the vertex data to the GPU.
        /// </summary>
        private const int DefaultBufferSize = 1000;
        /// <summary>
        /// array to store vertex data.
        /// </summary>
        private VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[DefaultBufferSize];
        /// <summary>
        /// stores current position in vertices array.
        /// </summary>
        private int positionInBuffer = 0;
        /// <summary>
        /// stores the topology type specified by Begin call.
        /// </summary>
        private PrimitiveType primitiveType;
        /// <summary>
        /// stores number of vertices each primitive of the current primitiveType has.
        /// </summary>
        private int numVertsPerPrimitive;

        // Begin must be called before Draw or End may be called. This stores whether Begin
        // has been called. This isn't perfect: it won't detect the case where End is called
        // before Begin, but Begin has been called before at some point in the past.
        private bool hasBegun = false;
        /// <summary>
        /// Typical Dispose implementation.
        /// </summary>
        private bool isDisposed = false;

        // These members are initialized by the constructor, and are not modified by
        // any member function.
        private GraphicsDevice device;
        private Effect effect;
        /// <summary>
        /// Vertex declaration used for drawing.
        /// </summary>
        private VertexDeclaration vertexDeclaration;


        /// <summary>
        /// Construct a new DrawBatch instance to draw simple primitives
        /// in a way that will work on all platforms. 
        /// </summary>
        /// <param name="graphicsDevice"></param>
        public DrawBatch(GraphicsDevice graphicsDevice)
        {
            Debug.Assert(graphicsDevice != null);
            if (graphicsDevice == null) { throw new ArgumentNullException("graphicsDevice"); }
            this.device = graphicsDevice;

            // Built once here. Begin puts it on the device for every batch, so each batch starts
            // with this vertex format in place.
            this.vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionColorTexture.VertexElements);
        }

        /// <summary>
        /// Call this to begin a batch of primitive drawing operations.
        /// </summary>
        /// <param name="primitiveType">type of primitive to be drawn.</param>
        /// <param name="drawEffect">effect to be used when drawing.</param>
        public void Begin(PrimitiveType primitiveType, Effect drawEffect)
        {
            if (hasBegun)
            {
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            }
            if (drawEffect == null)
            {
                throw new ArgumentNullException("drawEffect");
            }
            else if (primitiveType == PrimitiveType.LineStrip ||
                primitiveType == PrimitiveType.TriangleStrip ||
                primitiveType == PrimitiveType.TriangleFan)
            {
                // Only list types are accepted. Flush draws positionInBuffer /
                // numVertsPerPrimitive whole primitives, and that only holds when each primitive
                // has its own vertices.
                throw new NotSupportedException("The specified primitiveType is not supported by PrimitiveBatch.");
            }

            // Set members.
            this.effect = drawEffect;
            this.primitiveType = primitiveType;
            // Draw and Flush both read this. It must be set before anything is queued.
            this.numVertsPerPrimitive = NumVertsPerPrimitive(primitiveType);
            
            device.VertexDeclaration = vertexDeclaration;
            // The effect must begin before its pass, and End reverses this order. Only pass 0 is
            // used, so an effect with more passes draws just its first.
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            hasBegun = true;
        }

        /// <summary>
        /// End a batch of primitive drawing operations.  Must call Begin first.
        /// </summary>
        public void End()
        {
            if (!hasBegun)
            {
                throw new InvalidOperationException("Begin must be called before End can be called.");
            }

            // Draw whatever the user wanted us to draw
            Flush();
            // Flush runs before the pass and the effect end, because the queued vertices are drawn
            // with them still active.
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
            hasBegun = false;
        }

        /// <summary>
        /// Flushes the vertex buffer and set position to 0.  This avoids circular calls because
        /// Flush calls Draw which in turn has a check to make sure we don't have too many 
        /// vertices to draw.
        /// </summary>
        private void Flush()
        {
            if (!hasBegun)
            {
                throw new InvalidOperationException("Begin must be called before Flush can be called.");
            }
            else if (positionInBuffer == 0)
            {
                // nothing to do
                return;
            }
            else
            {
                // Draw only accepts whole multiples, so this division never drops a vertex. For
                // example, 999 TriangleList vertices give 333 triangles.
                int primitiveCount = positionInBuffer / numVertsPerPrimitive;
                device.DrawUserPrimitives(primitiveType, vertices, 0, primitiveCount);
                // We've gone through the whole buffer, so flush it by resetting the position to the 
                // beginning of the array and start writing data again.
                // Note that this means that, once Flush is called, the data that has been written to
                // this point is discarded.
                positionInBuffer = 0;
                return;
            }
        }

        /// <summary>
        /// Returns the number of vertices needed to draw (complete) one
        /// primitive of type primitive.
        /// </summary>
        /// <param name="primitive"></param>
        /// <returns></returns>
        private static int NumVertsPerPrimitive(PrimitiveType primitive)
        {
            int numVertices = 0;
            switch (primitive)
            {
                case PrimitiveType.LineList:
                    numVertices = 2;
                    break;
                case PrimitiveType.PointList:
                    numVertices = 1;
                    break;
                case PrimitiveType.TriangleList:
                    numVertices = 3;
                    break;
                default:
                    throw new InvalidOperationException("primitive is not valid");
            }
            return numVertices;
        }

        /// <summary>
        /// Dispose Graphics resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Per MSDN: http://msdn.microsoft.com/en-us/library/system.idisposable.aspx

            // Check to see if Dispose has already been called.
            if (disposing && !isDisposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (vertexDeclaration != null)
                {
                    // Only the first call with disposing true does anything. Later calls see
                    // isDisposed and return.
                    vertexDeclaration.Dispose();
                }
                if (effect != null)
                {
                    effect.Dispose();
                }
                // Note disposing has been done.
                isDisposed = true;
            }
        }
    
        /// <summary>
        /// Draw some vertices.
        /// </summary>
        /// <param name="newVertices">vertices to draw.</param>
        internal void Draw(VertexPositionColorTexture[] newVertices)
        {
            // A null array queues nothing and is not an error.
            if (newVertices == null)
            {
                return;
            }
            else if ((newVertices.Length % numVertsPerPrimitive) != 0)
            {
                // Each array must hold whole primitives, so every flush draws complete ones. An
                // empty array passes this check and adds nothing.
                throw new InvalidOperationException("vertexes array length not a multiple of numVertsPerPrimitive");
            }

            // If we've run out of space to store vertices, then flush
            if ((newVertices.Length + positionInBuffer) >= DrawBatch.DefaultBufferSize)
            {
                // Flushing happens before the copy, once the queued count plus the new count would
                // reach 1000. For example, with 990 queued, 12 new vertices flush the 990 first
                // and then start at index 0.
                Flush();
            }

            // The vertex type is a struct, so its values are copied in. The caller may reuse its
            // array after Draw returns.
            newVertices.CopyTo(this.vertices, positionInBuffer);
            positionInBuffer += newVertices.Length;
        }
    }
}
