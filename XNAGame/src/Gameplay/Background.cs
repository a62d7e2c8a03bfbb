/*
 * Builds a 50 by 50 grid of grass sprites centred on the origin, each with its own AnimationPlayer
 * but all playing one shared "Grass" animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Gameplay
{
    using XNAGame.Animations;

    public class Background
    {
        public const int GridSize = 50;

        public Sprite[,] Sprites;
        public float SquareSize = 0.1f;

        public  Background()
        {
            Sprites = new Sprite[GridSize, GridSize];

            // The Grass data file must define a frame named "Grass", or GetFrame below throws.
            SpellCircle.Instance.assets.LoadSpriteSheet("Grass");
            Animation GrassAnim = SpellCircle.Instance.assets.GetAnimation("Grass");
            // The animation is shared by name, so only the first Background adds its frame.
            if (GrassAnim.GetNumberOfFrames() == 0)
                GrassAnim.AddFrame(SpellCircle.Instance.assets.GetFrame("Grass"), 500);

            // Set up Grid Squares
            for (int row = 0; row < GridSize; row++)
            {
                for (int col = 0; col < GridSize; col++)
                {
                    // Set up sprite
                    Sprites[col, row] = new Sprite();
                    Sprite tempSprite = Sprites[col, row];
                    tempSprite.Color = Color.White;
                    // The offset centres the grid: 0.1 * 50 / 2 = 2.5, so column 0 sits at -2.5
                    // and column 49 at 2.4.
                    tempSprite.Pos.X = col * SquareSize - SquareSize * GridSize / 2;
                    tempSprite.Pos.Y = row * SquareSize - SquareSize * GridSize / 2;
                    tempSprite.Scale = new Vector2(SquareSize, SquareSize);
                    tempSprite.Rotation = 0.0f;
                    
                    // A separate player per sprite keeps playback state apart while the frames
                    // themselves are shared.
                    tempSprite.SpriteAnimation = new AnimationPlayer();
                    tempSprite.SpriteAnimation.StartAnimation(true, GrassAnim);
                }
            }
        }
    }
}
