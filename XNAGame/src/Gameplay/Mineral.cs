/*
 * A mineral pickup actor that takes its colour from its MineralProperties, plays the shared
 * "Mineral" animation, and draws its level as text in the inverse of its own colour. Snake parts
 * drop one where they die, and the spell menu drops one beside the player when the inventory is
 * full.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Gameplay
{
    public class Mineral : Actor
    {
        public MINERAL_TYPES MineralType;
        public MineralProperties MineralProperties;
        private Text Text;

        /// <summary>
        /// NONE is -1 so BLUE starts at 0, which makes NUM_MINERAL_TYPES equal 5, the count of real
        /// types.
        /// </summary>
        public enum MINERAL_TYPES
        {
            NONE = -1,
            BLUE,
            RED,
            YELLOW,
            GREEN,
            BLACK,
            NUM_MINERAL_TYPES
        }

        /// <summary>
        /// Maps every type except the count sentinel to a draw colour; looking up NUM_MINERAL_TYPES
        /// throws.
        /// </summary>
        public class MineralColorMap
        {
            public Dictionary<MINERAL_TYPES, Color> ColorMap = new Dictionary<MINERAL_TYPES, Color>();

            public MineralColorMap()
            {
                ColorMap[MINERAL_TYPES.NONE] = Color.White;
                ColorMap[MINERAL_TYPES.BLUE] = Color.Blue;
                ColorMap[MINERAL_TYPES.RED] = Color.Red;
                ColorMap[MINERAL_TYPES.YELLOW] = Color.Yellow;
                ColorMap[MINERAL_TYPES.GREEN] = Color.Lime;
                ColorMap[MINERAL_TYPES.BLACK] = Color.Black;
            }
        }

        /// <summary>
        /// One map shared by all minerals, built when the class is first used.
        /// </summary>
        public static MineralColorMap ColorMap = new MineralColorMap();
        static bool HasBeenCalled = false;

        public Mineral(Vector2 position, MineralProperties mineralProperties)
            : base()
        {
            ActorType = ACTOR_TYPES.MINERAL;

            if (!HasBeenCalled)
            {
                HasBeenCalled = true;
            }

            this.MineralProperties = mineralProperties;
            Position = position;
            // Half a unit square; the collision box below uses the same size.
            Scale = new Vector2(0.5f, 0.5f);
            Color = mineralProperties.Color;
            ObjectSprite = new Sprite(new Animations.AnimationPlayer(),
                Position, Scale);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("Mineral"));
            PhysicsShape = new PhysicsObjects.AABB(Position, Scale);
            Text = new Text(mineralProperties.Level.ToString(), Position, Scale, 0.0f);
            // Inverting each channel keeps the text readable: blue (0, 0, 255) gives yellow (255,
            // 255, 0).
            Text.Color = new Color(255 - Color.R, 255 - Color.G, 255 - Color.B, 255);
        }

        public override void Draw()
        {
            // The sprite is drawn first so the level text lands on top of it.
            base.Draw();
            SpellCircle.Instance.DrawText(Text);
        }
    }
}
