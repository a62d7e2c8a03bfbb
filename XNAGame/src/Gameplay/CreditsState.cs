/*
 * Shows the credits screen: a full-screen backdrop animation, one Back button and a drawn cursor.
 * Load builds all three, Update advances each by the frame's elapsed seconds, and Draw paints them
 * back to front, so the cursor ends up on top. Clicking Back calls GoBack, which pops the top
 * entry off the game state stack.
 */
using System.Collections.Generic;
using XNAGame.Architexture;
using Microsoft.Xna.Framework;
using XNAGame.Animations;
using XNAGame.MenuItems;

namespace XNAGame.Gameplay
{
    public class CreditsState : GameState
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
            Backdrop.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("CreditsScreen"));
            Backdrop.Scale = new Vector2(1, 1);
            Backdrop.Position = new Vector2(0, 0);

            Button testButton = new Button("Back");
            // Setting OnClick is what enables the click check; Button skips click handling while
            // it is null.
            testButton.OnClick = GoBack;
            testButton.Position = new Vector2(.35f, -.47f);
            // Cue name looked up in the sound bank and played right after GoBack has run.
            testButton.OnClickSound = "Switch_LightOff";
            Buttons.Add(testButton);

            menuCursor = new Cursor("Cursor");
        }

        public override void Initialize()
        {
            // Hides the system pointer; the Cursor drawn last in Draw takes its place.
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
            // Removes the top state from the manager's stack, so the state beneath it resumes.
            SpellCircle.Instance.GameStateManager.GameStates.Pop();
        }
    }
}
