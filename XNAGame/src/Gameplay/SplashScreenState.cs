/*
 * A state that shows only a splash object, which it creates on Load, advances each frame and draws
 * in screen space with the object's own color.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNAGame.Architexture;

using XNAGame;

using XNAGame.Animations;

namespace XNAGame.Gameplay
{
    class SplashScreenState : GameState
    {
        DPSplash DPSplash;

        public override void Load()
        {
            DPSplash = new DPSplash();
        }

        public override void Initialize()
        {
        }

        public override void Update(GameTime gameTime)
        {
            float frameTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            DPSplash.Update(frameTime);
        }

        public override void Draw()
        {
            // Uses the screen-space draw call, so the splash does not follow the world view.
            SpellCircle.Instance.DrawSpriteScreenSpace(DPSplash.ObjectSprite, DPSplash.Color, 0);
        }

        public override void Unload()
        {

        }
    }
}
