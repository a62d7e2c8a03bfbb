/*
 * Shows the how-to-play screen: a full-screen instructions backdrop, a Back button and a custom
 * cursor. Load creates them, Update ticks each one by the frame's elapsed seconds, and Draw paints
 * backdrop, then button, then cursor, so each sits above the last. Back pops the top game state
 * off the manager's stack.
 */
using System.Collections.Generic;
using XNAGame.Architexture;
using Microsoft.Xna.Framework;
using XNAGame.Animations;
using XNAGame.MenuItems;

namespace XNAGame.Gameplay
{
    public class HowToPlayState : GameState
    {
        public List<ScreenObject> ScreenSpaceObjects;
        public Cursor menuCursor;

        private List<Button> Buttons = new List<Button>();
        private ScreenObject Backdrop;
        private bool HasBeenCalled = false;

        public override void Load()
        {
            if (!HasBeenCalled)
            {
                HasBeenCalled = true;
            }

            Backdrop = new ScreenObject();
            Backdrop.ObjectSprite.SpriteAnimation = new AnimationPlayer();
            Backdrop.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("HowToPlayScreen"));
            Backdrop.Scale = new Vector2(1, 1);
            Backdrop.Position = new Vector2(0, 0);

            
            Button testButton = new Button("Back");

            // OnClick must be set for the button to react; while it is null, Button ignores
            // clicks.
            testButton.OnClick = GoBack;
            testButton.Position = new Vector2(.35f, -.47f);
            // Played from the sound bank after GoBack has run.
            testButton.OnClickSound = "Switch_LightOff";
            Buttons.Add(testButton);

            menuCursor = new Cursor("Cursor");
        }

        public override void Initialize()
        {
            // The system pointer is hidden so only the drawn Cursor is visible.
            SpellCircle.Instance.IsMouseVisible = false;
        }

        public override void Update(GameTime gameTime)
        {
            float frameTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Backdrop.Update(frameTime);

            menuCursor.Update(frameTime);

            for (int i = 0; i < Buttons.Count; ++i)
            {
                Buttons[i].Update(frameTime);
            }
        }

        public override void Draw()
        {
            Backdrop.Draw();
            for (int i = 0; i < Buttons.Count; ++i)
            {
                Buttons[i].Draw();
            }

            menuCursor.Draw();
        }

        public override void Unload()
        {
        }

        public void GoBack()
        {
            // Pop drops the top state, and whatever state lay under it resumes.
            SpellCircle.Instance.GameStateManager.GameStates.Pop();
        }
    }
}
