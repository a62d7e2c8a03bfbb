/*
 * Common base for both snake enemy classes; adds nothing to Actor.
 */
using Microsoft.Xna.Framework;

namespace XNAGame.Gameplay
{
    public class Enemy : Actor
    {
        public Enemy()
            : base()
        {

        }
    }
}
