/*
 * Base for collision shapes, tagged by ShapeType; CheckCollision only tests AABB pairs and returns
 * false for any pair involving another shape.
 */
namespace XNAGame.PhysicsObjects
{
    public class PhysicsShape
    {
        protected enum SHAPETYPE
        {
            CIRCLE = 0,
            AABB,
            NUM_SHAPETYPES
        }

        protected SHAPETYPE ShapeType;

        public static bool CheckCollision(PhysicsShape shape1, PhysicsShape shape2)
        {
            if (shape1.ShapeType == SHAPETYPE.AABB && shape2.ShapeType == SHAPETYPE.AABB)
            {
                AABB AABB1 = (AABB)shape1;
                AABB AABB2 = (AABB)shape2;
                return CheckCollision(AABB1, AABB2);
            }

            return false;
        }

        /// <summary>
        /// Separating-axis test with Top above Bottom; only a strict gap on some axis returns
        /// false, so boxes that merely touch count as colliding.
        /// </summary>
        private static bool CheckCollision(AABB aabb1, AABB aabb2)
        {
            if (aabb1.Right < aabb2.Left) return false;
            if (aabb1.Left > aabb2.Right) return false;
            if (aabb1.Top < aabb2.Bottom) return false;
            if (aabb1.Bottom > aabb2.Top) return false;

            return true;
        }
    }
}
