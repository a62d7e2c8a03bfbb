/*
 * Draws the spell circle and the player's carried minerals while Q is held, and lets a left click
 * on a shown mineral move it out of the player's mineral slots. The menu slots mirror
 * player.Minerals every update. A clicked mineral goes into the inventory, or, when the inventory
 * has no empty slot, is dropped into the world below the player as a Mineral actor.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGame.Gameplay
{
    using XNAGame.Animations;
    using Microsoft.Xna.Framework.Input;

    public class SpellMenu : ScreenObject
    {
        private Player player;
        private MainGameState GameState;
        private List<MenuMineral> ScreenMinerals;

        public SpellMenu(Player player, MainGameState GameState)
            : base()
        {
            this.player = player;
            this.GameState = GameState;
            Scale = new Vector2(0.5f, 0.5f);
            Position = new Vector2(-0.25f, 0.0f);
            ObjectSprite = new Sprite(new AnimationPlayer(), Position, Scale);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("SpellCircle"));

            ScreenMinerals = new List<MenuMineral>();
            // One slot is made per mineral but only the first three get positions, so
            // MaxNumMinerals must be at least 3; they sit one above and two below the circle's
            // centre.
            for (int i = 0; i < Player.MaxNumMinerals; i++)
            {
                ScreenMinerals.Add(new MenuMineral());
            }

            ScreenMinerals[0].Position = new Vector2(-0.25f, 0.14f);
            ScreenMinerals[1].Position = new Vector2(-0.365f, -0.06f);
            ScreenMinerals[2].Position = new Vector2(-0.14f, -0.06f);
        }

        public override void Draw()
        {
            // Reads the keyboard directly, so the menu is drawn for as long as Q is down.
            if (Keyboard.GetState().IsKeyDown(Keys.Q))
            {
                base.Draw();

                for (int i = 0; i < Player.MaxNumMinerals; i++)
                {
                    // Empty mineral slots are not drawn.
                    if (player.Minerals[i] != null)
                    {
                        ScreenMinerals[i].Draw();
                    }
                }
            }
        }

        public override void Update(float frameTime)
        {
            base.Update(frameTime);

            Vector2 mousePos = GetMouseCoordsScreenSpace();

            for (int i = 0; i < Player.MaxNumMinerals; i++)
            {
                ScreenMinerals[i].Update(frameTime);
                // Copied every frame so each slot stays in step with player.Minerals, including
                // slots emptied elsewhere.
                ScreenMinerals[i].MineralProperties = player.Minerals[i];
                if (ScreenMinerals[i].MineralProperties != null)
                {
                    ScreenMinerals[i].Color = ScreenMinerals[i].MineralProperties.Color;
                    if (SpellCircle.Instance.Input.IsMouseButtonTriggered(MouseButton.Left) && SpellCircle.Instance.Input.IsKeyPressed(Keys.Q) &&
                        ScreenMinerals[i].IsWithinBounds(mousePos))
                    {
                        bool bEmptySlot = false;
                        // The first empty slot receives the mineral and clears the source; later
                        // empty slots are then assigned the now-null value and stay empty.
                        for (int j = 0; j < player.Inventory.Length; j++)
                        {
                            if (player.Inventory[j] == null)
                            {
                                player.Inventory[j] = ScreenMinerals[i].MineralProperties;
                                ScreenMinerals[i].MineralProperties = null;
                                player.Minerals[i] = null;
                                bEmptySlot = true;
                            }
                        }

                        if (!bEmptySlot)
                        {
                            float xPos = player.Position.X;
                            // 2 units down Y from the player.
                            float yPos = player.Position.Y - 2.0f;
                            // Built before MineralProperties is cleared, since the Mineral takes
                            // its colour and level text from it.
                            Actor mineral = new Mineral(new Vector2(xPos, yPos), ScreenMinerals[i].MineralProperties);
                            ScreenMinerals[i].MineralProperties = null;
                            player.Minerals[i] = null;
                            GameState.GameActors.Add(mineral);
                        }
                    }
                }
            }
        }
    }
}
