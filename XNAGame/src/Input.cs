/*
 * Turns XNA keyboard and mouse polling into per-frame snapshots, so callers can ask whether a key
 * or button is held, was just pressed, or was just released. Update must run once per frame before
 * any queries. It shifts the current snapshot into the old one and polls fresh state, and the
 * triggered and released checks compare the two snapshots.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame
{
    public class Input
    {
        KeyboardState KeyState;
        KeyboardState OldKeyState;

        MouseState MouseState;
        MouseState OldMouseState;

        /// <summary>
        /// Only the keyboard is polled here, so the first Update compares against this snapshot;
        /// the mouse states start at their defaults with every button released.
        /// </summary>
        public Input()
        {
            KeyState = Keyboard.GetState();

            OldKeyState = KeyState;
        }

        public void Update()
        {
            // Shifting before polling makes the old state hold the previous frame's state; a
            // second Update in one frame would leave both equal and hide every edge.
            OldKeyState = KeyState;
            OldMouseState = MouseState;

            MouseState = Mouse.GetState();
            KeyState = Keyboard.GetState();
        }

        public bool IsKeyPressed(Keys key)
        {
            return KeyState.IsKeyDown(key);
        }

        public bool IsKeyTriggered(Keys key)
        {
            if (OldKeyState.IsKeyUp(key) && KeyState.IsKeyDown(key))
                return true;

            return false;
        }

        public bool IsKeyReleased(Keys key)
        {
            if (OldKeyState.IsKeyDown(key) && KeyState.IsKeyUp(key))
                return true;

            return false;
        }

        /// <summary>
        /// Pixel position as of the last Update, not a fresh poll.
        /// </summary>
        public Vector2 GetMouseCoords()
        {
            return new Vector2() 
            { 
                X = MouseState.X,
                Y = MouseState.Y
            };
        }

        public bool IsMouseButtonPressed(MouseButton button)
        {
            return IsMouseStateDown(MouseState, button); 
        }

        public bool IsMouseButtonTriggered(MouseButton button)
        {
            if (IsMouseStateDown(MouseState, button) && !IsMouseStateDown(OldMouseState, button))
                return true;

            return false;
        }

        public bool IsMouseButtonReleased(MouseButton button)
        {
            if (!IsMouseStateDown(MouseState, button) && IsMouseStateDown(OldMouseState, button))
                return true;

            return false;
        }

        /// <summary>
        /// Any button value not listed reads as not pressed.
        /// </summary>
        private bool IsMouseStateDown(MouseState state, MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left:
                    return state.LeftButton == ButtonState.Pressed;
                case MouseButton.Middle:
                    return state.MiddleButton == ButtonState.Pressed;
                case MouseButton.Right:
                    return state.RightButton == ButtonState.Pressed;
                case MouseButton.X1:
                    return state.XButton1 == ButtonState.Pressed;
                case MouseButton.X2:
                    return state.XButton2 == ButtonState.Pressed;
            }

            return false;
        }
    }
}
