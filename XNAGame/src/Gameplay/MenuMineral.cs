/*
 * A menu icon for a mineral: a small sprite tinted with a new MineralProperties color and labelled
 * with that mineral's level. The first instance loads the Mineral sprite sheet and adds its frame
 * to the shared "Mineral" animation; a static flag makes later instances skip this. Update keeps
 * the label on the sprite and current with Level, Draw paints the label after the sprite, and
 * IsWithinBounds hit-tests a point against the sprite's box.
 */
using System;
using XNAGame.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Gameplay
{
    class MenuMineral : ScreenObject
    {
        public MineralProperties MineralProperties;
        
        private static bool HasBeenCalled = false;

        private Text Text;

        public MenuMineral()
        {
            if (!HasBeenCalled)
            {
                SpellCircle.Instance.assets.LoadSpriteSheet("Mineral");
                Animation mineralAnim = SpellCircle.Instance.assets.GetAnimation("Mineral");
                mineralAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("Mineral"), 4);
                HasBeenCalled = true;
            }

            MineralProperties = new MineralProperties();


            Position = new Vector2(0, 0);
            Scale = new Vector2(.05f, .05f);
            Color = MineralProperties.Color;

            ObjectSprite = new Sprite(new AnimationPlayer(), Position, Scale, 0);

            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("Mineral"));

            Text = new Text(MineralProperties.Level.ToString(), Position, Scale, 0);
            // Inverse of the tint, so (200, 50, 0) gives (55, 205, 255); Update replaces it with
            // black.
            Text.Color = new Color((255 - Color.R), (255 - Color.G), (255 - Color.B), 255); 
        }

        public override void Update(float frameTime)
        {
            Text.Pos = Position;
            Text.Color = Color.Black;
            if (MineralProperties != null)
            {
                Text.String = MineralProperties.Level.ToString();
            }
            base.Update(frameTime);
        }

        public bool IsWithinBounds(Vector2 pos)
        {
            bool withinBounds = false;
            // Box centred on Position with half-scale extents and strict edges: at (0, 0) with
            // 0.05 scale, x must lie strictly between -0.025 and 0.025.
            if (pos.X > Position.X - Scale.X/ 2 && pos.X < Position.X + (Scale.X / 2)
                && pos.Y > Position.Y -Scale.Y/ 2 && pos.Y < Position.Y + Scale.Y/ 2)
            {
                withinBounds = true;
            }
            
            return withinBounds;
        }

        public override void Draw()
        {
            base.Draw();
            SpellCircle.Instance.DrawTextScreenSpace(Text);
        }
    }
}
