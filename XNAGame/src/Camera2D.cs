using Microsoft.Xna.Framework;

namespace XNAGame
{
    /// <summary>
    /// Camera centred on Position that shows ProjectionPlaneWidth by ProjectionPlaneHeight world
    /// units, Y growing upward.
    /// </summary>
    public class Camera2D
    {
        public Vector2 Position;
        public float ProjectionPlaneWidth = 20.0f;
        public float ProjectionPlaneHeight = 15.0f;

        public Matrix GetViewMatrix()
        {
            return Matrix.CreateTranslation(-Position.X, -Position.Y, 0.0f);
        }

        public Matrix GetProjectionMatrix()
        {
            return Matrix.CreateOrthographic(ProjectionPlaneWidth, ProjectionPlaneHeight, 0.0f, 1.0f);
        }
    }
}
