/*
 * Pause menu state pushed over the game. Load builds a backdrop, a column of five buttons and a
 * software cursor; Update and Draw handle them in the same backdrop, buttons, cursor order as the
 * options menu. Escape or Resume pops this state to return to the one beneath it. Main Menu and
 * Quit push a ConfirmationState carrying the action to run, while How To Play and Options are
 * pushed on top; the options screen's Back pops back here.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using XNAGame.Animations;
using XNAGame.Architexture;
using XNAGame.MenuItems;
using Microsoft.Xna.Framework.Audio;

namespace XNAGame.Gameplay
{
    class PauseState : GameState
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
            Backdrop.ObjectSprite.SpriteAnimation = new AnimationPlayer(); 
            Backdrop.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("PauseScreen"));
            Backdrop.Scale = new Vector2(1.0f, 1.0f);
            Backdrop.Position = new Vector2(0.0f, 0.0f);               
 
            Button button = new Button("Resume");
            button.OnClick = GoBack;
            // Buttons stack vertically from y 0.3 down to -0.3 in 0.15 steps, all with the same
            // click sound.
            button.Position = new Vector2(0.0f, 0.3f);
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            button = new Button("HowToPlay");
            button.OnClick = PushHowToPlayState;
            button.Position = new Vector2(0.0f, 0.15f);
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            button = new Button("Options");
            button.Position = new Vector2(0.0f, 0.0f);
            button.OnClick = PushOptionsState;
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            button = new Button("MainMenu");
            button.Position = new Vector2(0.0f, -0.15f);
            button.OnClick = TryMainMenu;
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            button = new Button("Quit");
            button.OnClick = TryToQuit;
            button.Position = new Vector2(0.0f, -0.3f);
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            menuCursor = new Cursor("Cursor");
        }
        
        public override void Initialize()
        {
            // Hides the OS pointer; menuCursor stands in for it.
            SpellCircle.Instance.IsMouseVisible = false;
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Escape pops the state at once; the rest of this Update still runs on this instance
            // for the current frame.
            if (SpellCircle.Instance.Input.IsKeyTriggered(Microsoft.Xna.Framework.Input.Keys.Escape))
            {
                GoBack();
            }
            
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
          
            // The cursor is drawn last so it appears over the buttons.
            menuCursor.Draw();
        }

        public override void Unload()
        {
        }       

        public void GoBack()
        {
            // Pops whatever state is on top, which is this one when called from Escape or Resume.
            SpellCircle.Instance.GameStateManager.GameStates.Pop();
        }

        public void PushHowToPlayState()
        {
            SpellCircle.Instance.GameStateManager.PushNewState(new HowToPlayState());
        }

        public void PushOptionsState()
        {
            SpellCircle.Instance.GameStateManager.PushNewState(new OptionsState());
        }

        public void TryToQuit()
        {
            ConfirmationState quittingState = new ConfirmationState(); 
            // ExitGame is handed over as the action to run, so nothing exits until the
            // confirmation state invokes it.
            quittingState.SetConfirmationAction(ExitGame);
            SpellCircle.Instance.GameStateManager.PushNewState(quittingState);
        }

        public void TryMainMenu()
        {
            ConfirmationState menuState = new ConfirmationState();
            menuState.SetConfirmationAction(GoToMainMenu);
            SpellCircle.Instance.GameStateManager.PushNewState(menuState);
        }

        public void GoToMainMenu()
        {
            // Pops the top state first, so ChangeCurrentState then acts on the state that was
            // beneath it, with a new MainMenuState.
            SpellCircle.Instance.GameStateManager.GameStates.Pop();
            SpellCircle.Instance.GameStateManager.ChangeCurrentState(new MainMenuState());
        }

        public void ExitGame()
        {
            SpellCircle.Instance.Exit();
        }
    }
}
