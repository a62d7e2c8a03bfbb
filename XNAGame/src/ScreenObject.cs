/*
 * ScreenObject draws through SpellCircle.DrawSpriteScreenSpace, and the menus place it in the same
 * centred -0.5..0.5 units that GetMouseCoordsScreenSpace returns. Its Update copies Position and
 * Scale into the sprite before advancing the animation. Cursor is a small animated ScreenObject
 * that follows the mouse in those units.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAGame.Animations;


namespace XNAGame
{
    public class ScreenObject : GameObject
    {
        public ScreenObject()
        {
            ObjectSprite = new Sprite();
            Color = Color.White;
            Position = new Vector2(0.0f, 0.0f);
            // Scale starts at zero; owners such as the menu backdrops set their own.
            Scale = new Vector2(0.0f, 0.0f);
        }

        ~ScreenObject()
        {
        }

        public override void Draw()
        {
            SpellCircle.Instance.DrawSpriteScreenSpace(ObjectSprite, Color, 0.0f);
        }

        public override void Update(float frameTime)
        {
            base.Update(frameTime);

            ObjectSprite.Pos = Position;
            ObjectSprite.Scale = Scale;
            ObjectSprite.SpriteAnimation.Update();
        }
    }

    public class Cursor : ScreenObject
    {
        public Cursor(string animationName)
        {
            ObjectSprite = new Sprite();
            Color = Color.White;
            Position = new Vector2(0.0f, 0.0f);
            Scale = new Vector2(0.025f, 0.025f);
            this.ObjectSprite.SpriteAnimation = new AnimationPlayer();
            this.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation(animationName));
        }

        public override void Update(float frameTime)
        {
            Vector2 temp = GetMouseCoordsScreenSpace();
            // The cursor only moves while the mouse is strictly inside the window; outside it, the
            // cursor stays at its last in-window position.
            if(temp.X > -0.5f && temp.X < 0.5f && temp.Y > -0.5f && temp.Y < 0.5f)
            {
                Position.X = temp.X;
                Position.Y = temp.Y;
            }
            base.Update(frameTime);
        }
    }
}
