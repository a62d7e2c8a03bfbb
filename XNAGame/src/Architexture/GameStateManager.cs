using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XNAGame.Architexture
{
    /// <summary>
    /// The top of the stack is the active state; Peek throws InvalidOperationException when the
    /// stack is empty.
    /// </summary>
    public class GameStateManager
    {
        public Stack<GameState> GameStates = new Stack<GameState>();

        public void UpdateTop(GameTime gameTime)
        {
            GameStates.Peek().Update(gameTime);
        }

        public GameState GetTop()
        {
            return GameStates.Peek();
        }


        /// <summary>
        /// Changes the game State, unloads the last gamestate and loads the new one
        /// </summary>
        /// <param name="newGameState">The new gamestate to go to</param>
        public void ChangeCurrentState(GameState newGameState)
        {
            // Replaces the top state; the new state is loaded before it is initialized.
            this.GameStates.Pop().Unload();
            GameStates.Push(newGameState);
            newGameState.Load();
            newGameState.Initialize();
        }

        /// <summary>
        /// Adds a gamestate to the stack for easy "pause" functionality, doesn't do a pause
        /// </summary>
        /// <param name="newGameState"></param>
        public void PushNewState(GameState newGameState)
        {
            // States underneath stay on the stack and become the top again once this one is
            // popped.
            GameStates.Push(newGameState);
            newGameState.Load();
            newGameState.Initialize();
        }
    }
}
