/*
 * Base scene object holding a sprite, tint, position, scale and optional physics shape, with empty
 * Draw and Update for subclasses to fill in. Actor adds a type tag and draws through
 * SpellCircle.DrawSprite. On each Update, Actor copies Position and Scale into its sprite before
 * advancing the animation, so subclasses move first and call base.Update last. The mouse helpers
 * turn window pixels into centred screen units, then into world units through the shared camera.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAGame.PhysicsObjects;



namespace XNAGame
{
    public class GameObject
    {
        public Sprite ObjectSprite;
        public Color Color;
        public Vector2 Position;
        public Vector2 Scale;
        public PhysicsShape PhysicsShape;

        public GameObject()
        {

        }

        ~GameObject()
        {

        }

        public virtual void Draw()
        {

        }

        public virtual void Update(float frameTime)
        {

        }

        /// <summary>
        /// Objects without a physics shape never collide; otherwise both shapes are passed to
        /// PhysicsShape.CheckCollision.
        /// </summary>
        public bool CheckCollision(GameObject gameObject)
        {
            if (this.PhysicsShape != null && gameObject.PhysicsShape != null)
            {
                return PhysicsShape.CheckCollision(this.PhysicsShape, gameObject.PhysicsShape);
            }
            return false;
        }

        /// <summary>
        /// Scales the centred screen coordinates by the camera's projection plane size, then
        /// offsets them by the camera position; e.g. (0.25, 0.25) with a 20 by 15 plane and the
        /// camera at (3, 1) gives (8, 4.75).
        /// </summary>
        protected Vector2 GetMouseCoordsWorldSpace()
        {
            Vector2 tempCoords = GetMouseCoordsScreenSpace();
            Camera2D cam = SpellCircle.Instance.Camera;

            tempCoords.X *= cam.ProjectionPlaneWidth;
            tempCoords.Y *= cam.ProjectionPlaneHeight;

            tempCoords.X += cam.Position.X;
            tempCoords.Y += cam.Position.Y;

            return tempCoords;
        }
        
        protected Vector2 GetMouseCoordsScreenSpace()
        {
            Vector2 tempCoords = SpellCircle.Instance.Input.GetMouseCoords();
            float width = SpellCircle.Instance.Window.ClientBounds.Width;
            float height = SpellCircle.Instance.Window.ClientBounds.Height;

            Vector2 temp;
            // Maps pixels to -0.5..0.5 with the window centre at 0 and Y flipped so up is
            // positive; in an 800 by 600 window, pixel (600, 150) becomes (0.25, 0.25).
            temp.X = (tempCoords.X / width) - 0.5f;
            temp.Y = -1.0f * ((tempCoords.Y / height) - 0.5f);

            return temp;
        }

    }

    public class Actor : GameObject
    {
        public enum ACTOR_TYPES
        {
            PLAYER,
            SHADE,
            SPELL_PARTICLE,
            MINERAL,
            TELEPORTER,
            NUM_OBJECT_TYPES
        }

        public ACTOR_TYPES ActorType;

        public Actor()
        {
            ObjectSprite = new Sprite();
            Color = Color.White;
            Position = new Vector2(0.0f, 0.0f);
            Scale = new Vector2(0.0f, 0.0f);
        }

        ~Actor()
        {

        }
        
        public override void Draw()
        {
            SpellCircle.Instance.DrawSprite(ObjectSprite, Color, 0.0f);
        }

        public override void Update(float frameTime)
        {
            base.Update(frameTime);

            ObjectSprite.Pos = Position;
            ObjectSprite.Scale = Scale;
            ObjectSprite.SpriteAnimation.Update();
        }
    }
}
