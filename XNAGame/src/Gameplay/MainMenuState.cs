/*
 * Main menu game state: Load builds an animated title backdrop, five vertically stacked buttons
 * and a cursor. Update advances each of them by the frame's elapsed seconds, and Draw renders
 * them. Each button's click handler does one of three things: it swaps the current state for
 * gameplay, pushes an overlay state (how to play, options, credits), or pushes a confirmation
 * state that can exit the game. Load has to run before Update or Draw, because Backdrop and
 * menuCursor are only assigned there.
 */
using System.Collections.Generic;
using XNAGame.Architexture;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using XNAGame.Animations;
using XNAGame.MenuItems;

namespace XNAGame.Gameplay
{
    public class MainMenuState : GameState
    {
        public List<ScreenObject> ScreenSpaceObjects;
        private ScreenObject Backdrop;
        private readonly List<Button> Buttons = new List<Button>();
        public Cursor menuCursor;
        bool HasBeenCalled;

        public override void Load()
        {
            if (!HasBeenCalled)
            {
                HasBeenCalled = true;
            }
            Backdrop = new ScreenObject();
            Backdrop.ObjectSprite.SpriteAnimation = new AnimationPlayer();
            Backdrop.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("TitleScreen"));
            Backdrop.Scale = new Vector2(1.0f, 1.0f);
            Backdrop.Position = new Vector2(0, 0);

            // Buttons are spaced 0.1 apart vertically, from StartGame at 0.15 down through 0.05,
            // -0.05 and -0.15 to Quit at -0.25. The list order matches this top-to-bottom layout.
            var button = new Button("StartGame")
            {
                OnClick = StartMainState,
                Position = new Vector2(0f, 0.15f),
                OnClickSound = "Switch_LightOn"
            };
            Buttons.Add(button);

            button = new Button("HowToPlay")
            {
                OnClick = PushHowToPlayState,
                Position = new Vector2(0.0f, 0.05f),
                OnClickSound = "Switch_LightOn"
            };
            Buttons.Add(button);

            button = new Button("Options")
            {
                Position = new Vector2(0f, -0.05f),
                OnClick = PushOptionsState,
                OnClickSound = "Switch_LightOn"
            };
            Buttons.Add(button);

            button = new Button("Credits")
            {
                Position = new Vector2(0f, -0.15f),
                OnClick = PushCreditsState,
                OnClickSound = "Switch_LightOn"
            };
            Buttons.Add(button);

            button = new Button("Quit")
            {
                OnClick = TryToQuit,
                Position = new Vector2(0f, -0.25f),
                OnClickSound = "Switch_LightOn"
            };
            Buttons.Add(button);

            menuCursor = new Cursor("Cursor");
        }

        public override void Initialize()
        {
            SpellCircle.Instance.IsMouseVisible = false;
        }

        public override void Update(GameTime gameTime)
        {
            // Elapsed time is passed on as float seconds; at 60 frames per second this is about
            // 0.0167.
            var dtime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Backdrop.Update(dtime);
            menuCursor.Update(dtime);
            for (int x = 0; x < Buttons.Count; x++)
            {
                Buttons[x].Update(dtime);
            }
        }

        public override void Draw()
        {
            // Draw order sets layering: the backdrop goes first, then the buttons, and the cursor
            // last so it stays on top.
            Backdrop.Draw();

            for (int i = 0; i < Buttons.Count; i++)
            {
                Buttons[i].Draw();
            }
            
            menuCursor.Draw();
        }

        public override void Unload()
        {
        }

        #region Button Events

        public void StartMainState()
        {
            // Uses ChangeCurrentState, unlike the other handlers, which call PushNewState and so
            // stack their state over this menu.
            SpellCircle.Instance.GameStateManager.ChangeCurrentState(new MainGameState());
        }

        public void PushHowToPlayState()
        {
            SpellCircle.Instance.GameStateManager.PushNewState(new HowToPlayState());
        }

        public void PushOptionsState()
        {
            SpellCircle.Instance.GameStateManager.PushNewState(new OptionsState());
        }

        public void PushCreditsState()
        {
            SpellCircle.Instance.GameStateManager.PushNewState(new CreditsState());
        }

        public void TryToQuit()
        {
            // Quitting takes two steps: ExitGame is handed to the confirmation state as its
            // action, so the game exits only if that state invokes it.
            ConfirmationState ConfirmQuit = new ConfirmationState();
            ConfirmQuit.SetConfirmationAction(ExitGame);
            SpellCircle.Instance.GameStateManager.PushNewState(ConfirmQuit);
        }

        public void ExitGame()
        {
            SpellCircle.Instance.Exit();
        }


        #endregion
    }
}
