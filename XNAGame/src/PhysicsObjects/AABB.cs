/*
 * An axis-aligned box stored as four edges, with y increasing upward, so Top is greater than
 * Bottom. It can be built from a centre and size, from explicit edges or from a Rectangle, and it
 * can be recentred later without changing its size.
 */
using Microsoft.Xna.Framework;

namespace XNAGame.PhysicsObjects
{
    class AABB : PhysicsShape
    {
        public float Left;
        public float Right;
        public float Top;
        public float Bottom;

        public AABB()
        {
            ShapeType = SHAPETYPE.AABB;
        }

        public AABB(Vector2 pos, Vector2 scale)
        {
            ShapeType = SHAPETYPE.AABB;
            SetAABB(pos, scale);
        }

        public AABB(float left, float right, float top, float bottom)
        {
            ShapeType = SHAPETYPE.AABB;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
        /// <summary>
        /// Top is rect.Y and Bottom is Y minus Height, so the rectangle's Y is read as its upper
        /// edge in y-up space.
        /// </summary>
        public AABB(Rectangle rect)
        {
            ShapeType = SHAPETYPE.AABB;
            Left = rect.X;
            Right = rect.X + rect.Width;
            Top = rect.Y;
            Bottom = rect.Y - rect.Height;
        }
        /// <summary>
        /// Centre plus full size: position (2, 3) with scale (1, 0.5) gives Left 1.5, Right 2.5,
        /// Top 3.25 and Bottom 2.75.
        /// </summary>
        public void SetAABB(Vector2 pos, Vector2 scale)
        {
            Left = (pos.X - scale.X / 2);
            Right = (pos.X + scale.X / 2);
            Top = (pos.Y + scale.Y / 2);
            Bottom = (pos.Y - scale.Y / 2);
        }

        /// <summary>
        /// Takes the current width and height from the edges and re-centres the box on pos, so its
        /// size stays the same.
        /// </summary>
        public void UpdatePosition(Vector2 pos)
        {
            Vector2 dimensions = new Vector2(Right - Left, Top - Bottom);
            SetAABB(pos, dimensions);
        }

        public Vector2 GetCenter()
        {
            return new Vector2((Left + Right) / 2, (Top + Bottom) / 2);
        }
    }
}
