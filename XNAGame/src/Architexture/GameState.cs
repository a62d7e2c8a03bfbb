/*
 * Abstract contract for one screen of the game: load, initialize, per-frame update, draw and
 * unload hooks.
 */
using Microsoft.Xna.Framework;

namespace XNAGame.Architexture
{
    public abstract class GameState
    {
        public abstract void Load();
        public abstract void Initialize();
        public abstract void Update(GameTime gameTime);
        public abstract void Draw();
        public abstract void Unload();
    }
}
