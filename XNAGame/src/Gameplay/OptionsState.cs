/*
 * Options menu state. Load builds a backdrop, five buttons and a software cursor; Update advances
 * them all each frame. Draw paints the backdrop, then the buttons, then the cursor, so the cursor
 * stays on top. The buttons' OnClick delegates switch between fullscreen and windowed, set the
 * shared aiming style, or pop this state to return to whichever state pushed it. Load must run
 * before Update or Draw, since Backdrop and menuCursor are only created there.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using XNAGame.Animations;
using XNAGame.Architexture;
using XNAGame.MenuItems;

namespace XNAGame.Gameplay
{
    class OptionsState : GameState
    {
        List<Button> Buttons = new List<Button>();
        public Cursor menuCursor;
        ScreenObject Backdrop;

        bool HasBeenCalled = false;

        public override void Load()
        {
            if (!HasBeenCalled)
            {
                HasBeenCalled = true;
            }
            Backdrop = new ScreenObject();
            // The backdrop gets its own AnimationPlayer, started looping on the OptionsScreen
            // animation; ScreenObject.Update advances it each frame.
            Backdrop.ObjectSprite.SpriteAnimation = new AnimationPlayer(); 
            Backdrop.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("OptionsScreen"));
            Backdrop.Scale = new Vector2(1.0f, 1.0f);
            Backdrop.Position = new Vector2(0.0f, 0.0f);               

            // Yes (fullscreen) and No (windowed) sit side by side at y 0.05 in centred -0.5..0.5
            // screen units. The control choices sit on a lower row, and Back sits at the bottom
            // right.
            Button button = new Button("Yes");
            button.Position = new Vector2(0.2f, 0.05f);
            button.OnClick = MakeFullscreen;
            Buttons.Add(button);

            button = new Button("No");
            button.OnClick = MakeWindowed;
            button.Position = new Vector2(-0.2f, 0.05f);
            Buttons.Add(button);

            button = new Button("Mouse");
            button.OnClick = UseMouseControls;
            button.Position = new Vector2(-0.2f, -0.30f);
            Buttons.Add(button);

            button = new Button("Keyboard");
            button.OnClick = UseKeyboardControls;
            button.Position = new Vector2(0.2f, -0.30f);
            Buttons.Add(button);

            button = new Button("Back");
            button.OnClick = GoBack;
            button.Position = new Vector2(0.35f, -0.47f);
            button.OnClickSound = "Switch_LightOff";
            Buttons.Add(button);

            menuCursor = new Cursor("Cursor");
        }
        
        public override void Initialize()
        {
            // The OS pointer is hidden because menuCursor draws its own.
            SpellCircle.Instance.IsMouseVisible = false;
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Backdrop.Update(dt);
            
            menuCursor.Update(dt);
            for (int i = 0; i < Buttons.Count; ++i)
            {
                Buttons[i].Update(dt);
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

        public void StartMainState()
        {
            SpellCircle.Instance.GameStateManager.ChangeCurrentState(new MainGameState());
        }

        public void PushHowToPlayState()
        {
            SpellCircle.Instance.GameStateManager.PushNewState(new HowToPlayState());
        }

        public void PushCreditsState()
        {
            SpellCircle.Instance.GameStateManager.PushNewState(new CreditsState());
        }

        public void TryToQuit()
        {
            ConfirmationState quittingState = new ConfirmationState(); 
            quittingState.SetConfirmationAction(ExitGame);
            SpellCircle.Instance.GameStateManager.PushNewState(quittingState);
        }

        public void ExitGame()
        {
            SpellCircle.Instance.Exit();
        }

        public void MakeFullscreen()
        {
            // ToggleFullScreen flips the mode, so this check keeps Yes from switching back to
            // windowed when already fullscreen; MakeWindowed mirrors it.
            if (!SpellCircle.Instance.Graphics.IsFullScreen)
            {
                SpellCircle.Instance.Graphics.ToggleFullScreen();
            }
        }

        public void MakeWindowed()
        {
            if (SpellCircle.Instance.Graphics.IsFullScreen)
            {
                SpellCircle.Instance.Graphics.ToggleFullScreen();
            }
        }

        public void UseMouseControls()
        {
            // Player.GetAttackDirection reads this style whenever a spell is fired.
            SpellCircle.Instance.CurrentAimingStyle = SpellCircle.AimingStyle.Mouse;
        }

        public void UseKeyboardControls()
        {
            SpellCircle.Instance.CurrentAimingStyle = SpellCircle.AimingStyle.Keyboard;
        }

        public void GoBack()
        {
            // Pops this state straight off the stack, returning to the state beneath it, such as
            // the pause menu that pushed it.
            SpellCircle.Instance.GameStateManager.GameStates.Pop();
        }
    }
}
