/*
 * Holds what is needed to draw one animated sprite, built from explicit values, from defaults, or
 * as a copy of another sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAGame.Animations;

namespace XNAGame
{
    public class Sprite
    {
        public AnimationPlayer SpriteAnimation;
        public Vector2 Pos;
        public Vector2 Scale;
        public float Rotation;
        public Color Color;
        public float Depth;

        public Sprite(AnimationPlayer animation, Vector2 position, Vector2 scale, float rotation = 0)
        {
            SpriteAnimation = animation;
            Pos = position;
            Scale = scale;
            Rotation = rotation;
            Color = Color.White;
        }

        /// <summary>
        /// Scale starts at (0, 0), so callers set a size before drawing; Depth stays 0.
        /// </summary>
        public Sprite()
        {
            SpriteAnimation = new AnimationPlayer();
            Pos = new Vector2();
            Scale = new Vector2();
            Rotation = 0;
            Color = Color.White;
        }

        /// <summary>
        /// Field-by-field copy; the animation player is carried over rather than replaced, which is
        /// why Terrain assigns a new one to its copies.
        /// </summary>
        public Sprite(Sprite sprite)
        {
            SpriteAnimation = sprite.SpriteAnimation;
            Pos = sprite.Pos;
            Scale = sprite.Scale;
            Rotation = sprite.Rotation;
            Color = sprite.Color;
            Depth = sprite.Depth;
        }
    }
}
