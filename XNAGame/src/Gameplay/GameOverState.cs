/*
 * The game-over screen offers Restart, Main Menu and Quit buttons over a backdrop, and is driven
 * by the state manager's Load, Initialize, Update and Draw calls. Restart replaces this state
 * right away. Main Menu and Quit first push a ConfirmationState carrying this object's
 * GoToMainMenu or ExitGame as the action. Because the prompt pops itself before running the
 * action, ChangeCurrentState in GoToMainMenu replaces this game-over state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNAGame.Architexture;

using XNAGame;
using XNAGame.MenuItems;

using XNAGame.Animations;

namespace XNAGame.Gameplay
{
    class GameOverState : GameState
    {
        List<Button> Buttons = new List<Button>();

        bool HasBeenCalled;

        public Cursor menuCursor;

        ScreenObject Backdrop;

        /// <summary>
        /// As with the confirmation prompt, each Load call appends another set of three buttons to
        /// the existing list.
        /// </summary>
        public override void Load()
        {
            if(!HasBeenCalled)
            {
                HasBeenCalled = true;
            }

            Backdrop = new ScreenObject();
            Backdrop.ObjectSprite.SpriteAnimation = new AnimationPlayer();
            Backdrop.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("GameOver"));
            Backdrop.Scale = new Vector2(1, 1);
            Backdrop.Position = new Vector2(0, 0);

            // The buttons are stacked vertically at y 0.15, 0.05 and -0.05, in the order Restart,
            // Main Menu, Quit.
            Button button;
            button = new Button("Restart");
            button.OnClick = StartNewGame;
            button.Position = new Vector2(0, 0.15f);
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            button = new Button("MainMenu");
            button.Position = new Vector2(0, 0.05f);
            button.OnClick = TryMainMenu;
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            button = new Button("Quit");
            button.OnClick = TryToQuit;
            button.Position = new Vector2(0, -0.05f);
            button.OnClickSound = "Switch_LightOn";
            Buttons.Add(button);

            menuCursor = new Cursor("Cursor");
        }

        public override void Initialize()
        {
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

        public void StartNewGame()
        {
            // The new game replaces this game-over state.
            SpellCircle.Instance.GameStateManager.ChangeCurrentState(new MainGameState());
        }

        /// <summary>
        /// Leaves this state on the stack and pushes a prompt above it; the game exits only if Yes
        /// is chosen.
        /// </summary>
        public void TryToQuit()
        {
            ConfirmationState confirmationState = new ConfirmationState();
            confirmationState.SetConfirmationAction(ExitGame);
            SpellCircle.Instance.GameStateManager.PushNewState(confirmationState);
        }

        /// <summary>
        /// Works like TryToQuit, but the confirmed action swaps this state for the main menu.
        /// </summary>
        public void TryMainMenu()
        {
            ConfirmationState confirmationState = new ConfirmationState();
            confirmationState.SetConfirmationAction(GoToMainMenu);
            SpellCircle.Instance.GameStateManager.PushNewState(confirmationState);
        }

        /// <summary>
        /// Runs from the prompt after it has popped itself, so ChangeCurrentState unloads this
        /// state and pushes a new MainMenuState.
        /// </summary>
        public void GoToMainMenu()
        {
            SpellCircle.Instance.GameStateManager.ChangeCurrentState(new MainMenuState());
        }

        public void ExitGame()
        {
            SpellCircle.Instance.Exit();
        }
    }
}
