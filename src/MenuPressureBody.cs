/*
 * Each step adds the same spring-and-damper force toward MenuPosition to every point mass, so the
 * pull moves the body as a whole without turning it.
 */
using Microsoft.Xna.Framework;
using Physics;

namespace BalloonBlocks
{
    /// <summary>A pressure body held at its MenuPosition by a damped spring on its centre, so that
    /// a menu entry inflates where it stands.</summary>
    class MenuPressureBody : PressureBody
    {
        const float HoldSpringK = 450.0f;
        const float HoldSpringDamp = 15.0f;

        public Vector2 MenuPosition;

        public MenuPressureBody(ClosedShape shape, float massPerPoint, float gasPressure, float shapeSpringK, float shapeSpringDamp,
            float edgeSpringK, float edgeSpringDamp, Vector2 position, float angle, Vector2 scale, bool kinematic)
            : base(shape, massPerPoint, gasPressure, shapeSpringK, shapeSpringDamp, edgeSpringK, edgeSpringDamp, position, angle, scale, kinematic)
        {
            MenuPosition = position;
        }

        public override void accumulateExternalForces(float elapsed)
        {
            Vector2 meanVelocity = Vector2.Zero;
            foreach (PointMass pm in pointMasses)
                meanVelocity += pm.Velocity / pointMasses.Length;
            // Example: a centre 0.1 units right of MenuPosition, at rest, gives each point mass a
            // pull of 45 leftward; mean velocity is resisted at 15 per unit of speed.
            Vector2 pull = (MenuPosition - DerivedPosition) * HoldSpringK - meanVelocity * HoldSpringDamp;
            foreach (PointMass pm in pointMasses)
                pm.Force += pull;
        }
    }
}
