/*
 * Shows a yes/no prompt as a state pushed on top of another state, with a backdrop, two buttons
 * and a cursor. The owner passes in the action to run with SetConfirmationAction before pushing
 * the state. Choosing No just pops the prompt. Choosing Yes pops it first and then runs the
 * action, so the action acts on the state that was underneath.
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
    public class ConfirmationState : GameState
    {
        public List<ScreenObject> ScreenSpaceObjects;
        List<Button> Buttons = new List<Button>();

        public Cursor menuCursor;

        bool HasBeenCalled;

        ScreenObject Backdrop;

        /// <summary>
        /// The callback run when Yes is chosen. It must be set before Yes is clicked, or invoking
        /// the null delegate throws.
        /// </summary>
        public delegate void OnConfirm();

        OnConfirm OnConfirmation;

        public void SetConfirmationAction(OnConfirm confirmationAction)
        {
            OnConfirmation = confirmationAction;
        }

        /// <summary>
        /// Load appends to the Buttons list created with the object, so every call to Load adds
        /// another Yes/No pair.
        /// </summary>
        public override void Load()
        {
            if (!HasBeenCalled)
            {
                HasBeenCalled = true;
            }

            Backdrop = new ScreenObject();
            Backdrop.ObjectSprite.SpriteAnimation = new AnimationPlayer();
            Backdrop.ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("Confirmation"));
            Backdrop.Scale = new Vector2(1, 1);
            Backdrop.Position = new Vector2(0, 0);

            Button button;
            button = new Button("Yes");
            button.Position = new Vector2(0, 0);
            button.OnClick = CallOnConfirm;
            button.OnClickSound = "Switch_LightOn";
            // Yes sits at the origin, and No sits 0.1 below it.
            Buttons.Add(button);

            button = new Button("No");
            button.OnClick = GoBack;
            button.Position = new Vector2(0, -0.1f);
            button.OnClickSound = "Switch_LightOff";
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

        /// <summary>
        /// Pops this state directly without calling Unload. The state below resumes, since only the
        /// top state is updated.
        /// </summary>
        public void GoBack()
        {
            SpellCircle.Instance.GameStateManager.GameStates.Pop();
        }

        /// <summary>
        /// The pop has to come first. An action that calls ChangeCurrentState then pops and unloads
        /// the state beneath the prompt, not the prompt itself.
        /// </summary>
        public void CallOnConfirm()
        {
            GoBack();
            OnConfirmation();
        }
    }
}
