/*
 * Splash object whose colour fades from black to white over one second, holds white for two, then
 * fades back over one. After that it replaces the top game state with the main menu. Space,
 * Escape, Enter, or a left or right click skips straight to the switch. The sprite sheet and
 * animation frame are set up once per process through a static flag, while each instance gets its
 * own looping animation player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XNAGame;
using XNAGame.Animations;
using XNAGame.Architexture;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Gameplay
{
    public class DPSplash : GameObject
    {
        /// <summary>
        /// Static, so later splashes don't add the same frame to the shared DPSplash animation
        /// again.
        /// </summary>
        static bool HasBeenCalled = false;
        float LifeTimer = 0.0f;
        const float FadeInTime = 1.0f;
        const float FadeOutTime = 1.0f;
        const float PresentTime = 2.0f;

        public DPSplash()
        {
            if (!HasBeenCalled)
            {
                SpellCircle.Instance.assets.LoadSpriteSheet("DPSplash");
                Animation animation = SpellCircle.Instance.assets.GetAnimation("DPSplash");
                animation.AddFrame(SpellCircle.Instance.assets.GetFrame("DPSplash"), 100);
                HasBeenCalled = true;
            }
            Position = new Vector2(0.0f, 0.0f);
            Scale = new Vector2(1.0f, 1.0f);
            Color = Color.Black;
            ObjectSprite = new Sprite(new AnimationPlayer(), Position, Scale, 0.0f);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("DPSplash"));   
        }

        public override void Update(float frameTime)
        {
            base.Update(frameTime);

            LifeTimer += frameTime;

            // Total life is 1 + 2 + 1 = 4 seconds.
            if (LifeTimer > (FadeInTime + PresentTime + FadeOutTime) || SpellCircle.Instance.Input.IsKeyTriggered(Keys.Space) || SpellCircle.Instance.Input.IsKeyTriggered(Keys.Escape) || SpellCircle.Instance.Input.IsKeyTriggered(Keys.Enter) || SpellCircle.Instance.Input.IsMouseButtonTriggered(MouseButton.Left) || SpellCircle.Instance.Input.IsMouseButtonTriggered(MouseButton.Right))
            {
               // Pops the splash's state and pushes a MainMenuState, then loads and initializes it
               // by hand; the return skips the colour update for this frame.
               SpellCircle.Instance.GameStateManager.GameStates.Pop();
               SpellCircle.Instance.GameStateManager.GameStates.Push(new MainMenuState());
               SpellCircle.Instance.GameStateManager.GetTop().Load();
               SpellCircle.Instance.GameStateManager.GetTop().Initialize();
               return;
            }
            
            if (LifeTimer < FadeInTime)
            {
                float lerpValue = LifeTimer / FadeInTime;
                Color = Color.Lerp(Color.Black, Color.White, lerpValue);
            }
            else if (LifeTimer < (FadeInTime + PresentTime))
            {
                Color = Color.White;
            }
            else
            {
                // E.g. at LifeTimer 3.5 the fade-out fraction is (3.5 - 1 - 2) / 1 = 0.5, halfway
                // back to black.
                float lerpValue = (LifeTimer - FadeInTime - PresentTime) / FadeOutTime;
                Color = Color.Lerp(Color.White, Color.Black, lerpValue);
            }
        }
    }
}
