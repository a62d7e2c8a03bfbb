using Microsoft.Xna.Framework;
using XNAGame.Animations;

namespace XNAGame.Gameplay
{
    /// <summary>
    /// The wizard's health in screen space near the top-left corner: an outline, a bar whose width
    /// follows the life ratio from its left edge, and the "Life" label.
    /// </summary>
    public class LifeBar
    {
        const float BarLeft = -0.38f;
        const float BarWidth = 0.3f;

        Sprite Outline;
        Sprite Bar;
        Sprite Label;

        public LifeBar()
        {
            Label = CreateSprite("text_Life", new Vector2(-0.44f, 0.45f), new Vector2(0.1f, 0.04f));
            Outline = CreateSprite("LifeOutline", new Vector2(BarLeft + BarWidth / 2, 0.45f), new Vector2(BarWidth, 0.04f));
            Bar = CreateSprite("LifeBar", Outline.Pos, Outline.Scale);
        }

        private Sprite CreateSprite(string animationName, Vector2 position, Vector2 scale)
        {
            Sprite sprite = new Sprite(new AnimationPlayer(), position, scale);
            sprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation(animationName));
            return sprite;
        }

        public void SetLifeRatio(float ratio)
        {
            Bar.Scale.X = BarWidth * ratio;
            Bar.Pos.X = BarLeft + Bar.Scale.X / 2;
        }

        public void Draw()
        {
            SpellCircle.Instance.DrawSpriteScreenSpace(Outline, Color.White);
            SpellCircle.Instance.DrawSpriteScreenSpace(Bar, Color.White);
            SpellCircle.Instance.DrawSpriteScreenSpace(Label, Color.White);
        }
    }
}
