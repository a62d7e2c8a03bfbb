/*
 * Builds a square grid of nodes from level data, one per cell, giving each Log cell its own tree
 * sprite and leaving collision off everywhere. Before the grid is filled, the shared "Tree" and
 * "Tiles" animations get a frame if they have none. Nodes are indexed [col,row], and each row is
 * read from the flipped level row, so this layout lines up with Terrain.
 */
using System.Collections.Generic;
using XNAGame.Animations;

namespace XNAGame.Gameplay
{
    /// <summary>
    /// Only Log cells get a tree sprite; every other node holds null, so readers must check Sprite for
    /// null.
    /// </summary>
    public class DooDads
    {
        public Dictionary<Level.DooDads, DooDadTypeDetails> DooDadTypeLookup;
        public int GridSize = Level.LevelData.MapSize;

        public DooDadNode[,] Nodes;

        public DooDads(Level.LevelData data)
        {
            GridSize = Level.LevelData.MapSize;

            Nodes = new DooDadNode[GridSize, GridSize];

            // A frame is added only while the animation is empty, so building a second grid does
            // not stack duplicate frames on the shared animation.
            Animation treeAnimation = SpellCircle.Instance.assets.GetAnimation("Tree");
            if (treeAnimation.GetNumberOfFrames() == 0)
                treeAnimation.AddFrame(SpellCircle.Instance.assets.GetFrame("Tree"), 500);

            Animation tileAnimation = SpellCircle.Instance.assets.GetAnimation("Tiles");
            if (tileAnimation.GetNumberOfFrames() == 0)
                tileAnimation.AddFrame(SpellCircle.Instance.assets.GetFrame("Tiles"), 500);

            Animation blankTexture = SpellCircle.Instance.assets.GetAnimation("BlankTexture");

            for (int row = 0; row < GridSize; ++row)
            {
                for (int col = 0; col < GridSize; ++col)
                {
                    // Every node is created, even empty ones, so Nodes never holds a null entry.
                    Nodes[col, row] = new DooDadNode();

                    // The y flip and centring match Terrain, so each tree sits on its tile.
                    if (data.DooDads[col, GridSize - row - 1] == Level.DooDads.Log)
                    {
                        Nodes[col, row].Sprite = new Sprite();
                        Sprite mySprite = Nodes[col, row].Sprite;
                        mySprite.Color = Microsoft.Xna.Framework.Color.White;

                        // Same centring as Terrain: col 0 maps to -64.
                        mySprite.Pos.X = col * SpellCircle.GridSquareSize - SpellCircle.GridSquareSize * GridSize / 2;
                        // Row is already flipped, so level y 0 is read at row GridSize-1 and drawn
                        // at the largest Y.
                        mySprite.Pos.Y = row * SpellCircle.GridSquareSize - SpellCircle.GridSquareSize * GridSize / 2;
                        mySprite.Scale = new Microsoft.Xna.Framework.Vector2(1f, 1f);
                        mySprite.Rotation = 0;
                        // Each tree gets its own AnimationPlayer, so trees keep separate playback
                        // state.
                        mySprite.SpriteAnimation = new AnimationPlayer();
                        mySprite.SpriteAnimation.StartAnimation(true, treeAnimation);
                    }
                    else
                    {
                        Nodes[col, row].Sprite = null;
                    }

                    // Trees do not block here.
                    Nodes[col, row].Collision = false;
                }
            }

        }

        public class DooDadTypeDetails
        {
        }

        public class DooDadNode
        {
            public Sprite Sprite;
            public bool Collision;
        }
    }
}
