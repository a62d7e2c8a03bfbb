/*
 * Lists the mouse buttons, with Left at 0 and the rest numbered after it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XNAGame
{
    public enum MouseButton
    {
        Left = 0,
        Right,
        Middle,
        X1,
        X2
    }
}
