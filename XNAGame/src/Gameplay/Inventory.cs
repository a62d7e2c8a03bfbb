/*
 * Shows the player's inventory as a grid of mineral icons that appears only while Q is held. Each
 * Update copies the player's inventory entries into the icons. A left click on a filled icon while
 * Q is down moves that mineral into the first empty slot of the player's Minerals array. When that
 * array has no empty slot, the mineral is dropped into the world as a new Mineral actor below the
 * player.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNAGame.Animations;

namespace XNAGame.Gameplay
{
    public class Inventory : ScreenObject
    {
        /// <summary>
        /// Rows times Columns must stay Player.MaxInvMinerals, one slot for each inventory entry.
        /// </summary>
        public const int Rows = 4;
        /// <summary>
        /// With 4 rows and 3 columns there are 12 icons. The constructor and both loops index
        /// Minerals up to Player.MaxInvMinerals, so the two values must match.
        /// </summary>
        public const int Columns = 3;
        public const float Width = 0.375f;
        public const float Height = 0.5f;

        Player player;
        MainGameState GameState;

        List<MenuMineral> Minerals;

        /// <summary>
        /// The panel is centred at (0.25, 0) and is 0.375 wide and 0.5 tall, so the grid starts at
        /// its top-left corner (0.0625, 0.25) and each cell is 0.125 square.
        /// </summary>
        public Inventory(Player player, MainGameState GameState) : base()
        {
            this.player = player;
            this.GameState = GameState;

            Scale = new Vector2(Width, Height);
            Position = new Vector2(0.25f, 0);
            ObjectSprite = new Sprite(new AnimationPlayer(), Position, Scale, 0);
            ObjectSprite.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("Inventory"));

            Minerals = new List<MenuMineral>();
            for (int i = 0; i < Player.MaxInvMinerals; ++i)
            {
                Minerals.Add(new MenuMineral());
            }

            float startX = Position.X - Width / 2;
            float startY = Position.Y + Height / 2;

            float minWidth = Width / Columns;
            float minHeight = Height / Rows;

            for(int i = 0; i < Columns; ++i)
            {
                for(int j = 0; j < Rows; ++j)
                {
                    // Icons are stored row by row, at index column + row * Columns. For example,
                    // slot 4 is column 1, row 1, and is centred at (0.0625 + 0.125 + 0.0625, 0.25
                    // - 0.125 - 0.0625) = (0.25, 0.0625).
                    Minerals[i + j * Columns].Position = new Vector2(startX + i * minWidth + minWidth / 2, startY - j * minHeight - minHeight / 2);
                }
            }
        }

        public override void Draw()
        {
            // The key state is read directly here, so both the panel and its icons are hidden
            // unless Q is held. Empty inventory entries draw nothing.
            if(Keyboard.GetState().IsKeyDown(Keys.Q))
            {
                base.Draw();
                for(int i = 0; i < Player.MaxInvMinerals; ++i)
                {
                    if(player.Inventory[i] != null)
                    {
                        Minerals[i].Draw();
                    }
                }
            }
            
        }

        /// <summary>
        /// Updates a backpack object
        /// </summary>
        /// <param name="frameTime">Time of current frame</param>
        public override void Update(float frameTime)
        {
            base.Update(frameTime);
            Vector2 mousePos = GetMouseCoordsScreenSpace();
            for (int i = 0; i < Player.MaxInvMinerals; ++i)
            {
                // The icon updates before its MineralProperties is refreshed, so during that
                // update it still holds the previous frame's entry.
                Minerals[i].Update(frameTime);
                // Copies the entry every frame, so the icons always mirror player.Inventory, which
                // must have at least MaxInvMinerals entries.
                Minerals[i].MineralProperties = player.Inventory[i];
                if (Minerals[i].MineralProperties != null)
                {
                    Minerals[i].Color = Minerals[i].MineralProperties.Color;
                    // Needs a left-click trigger while Q is down and the cursor inside this icon.
                    // The click position comes from screen-space mouse coordinates.
                    if(SpellCircle.Instance.Input.IsMouseButtonTriggered(MouseButton.Left) &&
                        SpellCircle.Instance.Input.IsKeyPressed(Keys.Q))
                    {
                        if(Minerals[i].IsWithinBounds(mousePos))
                        {
                            bool added = false;
                            // The loop does not stop at the first empty slot. Once the mineral is
                            // placed, its MineralProperties is null, so any later empty slots are
                            // only given null again.
                            for(int j = 0; j < player.Minerals.Length; ++j)
                            {
                                if(player.Minerals[j] == null)
                                {
                                    player.Minerals[j] = Minerals[i].MineralProperties;
                                    Minerals[i].MineralProperties = null;
                                    player.Inventory[i] = null;
                                    added = true;
                                }
                            }
                            // When no slot was free, the mineral is spawned as a world actor 2
                            // units below the player and removed from the inventory.
                            if(!added)
                            {
                                float x = player.Position.X;
                                float y = player.Position.Y - 2;
                                Actor newMineral = new Mineral(new Vector2(x, y), Minerals[i].MineralProperties);
                                Minerals[i].MineralProperties = null;
                                player.Inventory[i] = null;
                                GameState.GameActors.Add(newMineral);
                            }
                        }
                    }
                }
            }
        }
    }
}
