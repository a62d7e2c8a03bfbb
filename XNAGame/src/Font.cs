/*
 * Bundles a SpriteFont with the position, scale, rotation and tint that a caller needs to draw
 * text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAGame.Animations;
namespace XNAGame
{
    public class Font
    {

        public SpriteFont SpriteFont; // the font to render

        public Vector2 Pos, Scale; // the object’s position and scale

        public float Rotation; // rotation

        public Color Color;


        public Font(SpriteFont fontStyle, Vector2 position,
                        Vector2 scale, float rotation)
        {
            SpriteFont = fontStyle;
            Pos = position;
            Scale = scale;
            Rotation = rotation;
            // Color is not a constructor argument and always starts as white; callers change the
            // field afterwards.
            Color = Color.White;
        }
    }
}
