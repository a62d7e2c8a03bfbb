/*
 * Builds the drawable ground grid from level data, with one node per map cell. Each node holds a
 * base tile sprite plus up to four corner overlay sprites. The base tile's animation is chosen by
 * comparing the cell with its four neighbours. AddCornerPatches then adds inner-corner pieces
 * where a grass corner meets a dirt diagonal. Rows are flipped between the node array and the
 * level data, and every node is created without collision.
 */
using System.Collections.Generic;
using XNAGame.Animations;
using Level;

namespace XNAGame.Gameplay
{
    public class Terrain
    {
        public Dictionary<Level.Terrain, TerrainTypeDetails> TerrainTypeLookup;
        public int GridSize = LevelData.MapSize;

        /// <summary>
        /// Indexed [col, row], with node rows running opposite to the rows of LevelData.Terrain.
        /// </summary>
        public TerrainNode[,] Nodes;

        public Terrain(LevelData data)
        {
            GridSize = LevelData.MapSize;

            Nodes = new TerrainNode[GridSize, GridSize];

            for (int row = 0; row < GridSize; ++row)
            {
                for (int col = 0; col < GridSize; ++col)
                {
                    Nodes[col, row] = new TerrainNode();

                    Nodes[col, row].Sprites.Add(new Sprite());
                    Sprite mySprite = Nodes[col, row].Sprites[0];
                    mySprite.Color = Microsoft.Xna.Framework.Color.White;

                    // Centred on the origin: col 0 sits at -64 and col 127 at 63.
                    mySprite.Pos.X = col * SpellCircle.GridSquareSize - SpellCircle.GridSquareSize * GridSize / 2;
                    mySprite.Pos.Y = row * SpellCircle.GridSquareSize - SpellCircle.GridSquareSize * GridSize / 2;
                    mySprite.Scale = new Microsoft.Xna.Framework.Vector2(1.1f, 1.1f);
                    mySprite.Rotation = 0;
                    mySprite.Depth = 0;
                    mySprite.SpriteAnimation = new AnimationPlayer();
                    // The data row is GridSize - row - 1: on a 128-cell map, node row 0 reads data
                    // row 127 and node row 127 reads data row 0.
                    mySprite.SpriteAnimation.StartAnimation(true, GetCorrectTerrainAnimation(data, col, GridSize - row - 1));


                    // Runs after the base sprite exists, because each corner overlay is copied
                    // from Sprites[0].
                    AddCornerPatches(Nodes[col, row].Sprites, data, col, GridSize - row - 1);


                    Nodes[col, row].Collision = false;
                }
            }

        }

        /// <summary>
        /// The name is "Grass" plus one letter per neighbour, in the order left, bottom, right,
        /// top: G for grass and D for anything else, off-map included. A grass cell with grass to
        /// the left and below, dirt to the right and nothing above gives "GrassGGDD". Any non-grass
        /// cell uses "DirtDDDD" whatever its neighbours.
        /// </summary>
        private Animation GetCorrectTerrainAnimation(LevelData data, int x, int y)
        {
            AssetManager assets = SpellCircle.Instance.assets;
            // Neighbours are read in data coordinates, where top means y - 1.
            Level.Terrain Top = SafeGetTerrain(data, x,     y-1);
            Level.Terrain Right = SafeGetTerrain(data, x+1, y);
            Level.Terrain Bottom = SafeGetTerrain(data, x,   y+1);
            Level.Terrain Left = SafeGetTerrain(data, x-1,  y);

            string animationName = string.Empty;

            if (IsGrass(SafeGetTerrain(data, x, y)))
            {
                animationName += "Grass";

                if (IsGrass(Left))
                    animationName += "G";
                else
                    animationName += "D";

                if (IsGrass(Bottom))
                    animationName += "G";
                else
                    animationName += "D";

                if (IsGrass(Right))
                    animationName += "G";
                else
                    animationName += "D";

                if (IsGrass(Top))
                    animationName += "G";
                else
                    animationName += "D";
            }
            else
            {
                animationName += "DirtDDDD";
            }

            return assets.GetAnimation(animationName);
        }

        /// <summary>
        /// Coordinates outside the grid read as None, which counts as neither grass nor dirt.
        /// </summary>
        private Level.Terrain SafeGetTerrain(LevelData data, int x, int y)
        {
            if (x < 0 || x >= GridSize)
                return Level.Terrain.None;
            if (y < 0 || y >= GridSize)
                return Level.Terrain.None;

            return data.Terrain[x, y];
        }

        private bool IsGrass(Level.Terrain square)
        {
            return square == Level.Terrain.Grass;
        }

        private bool IsDirt(Level.Terrain square)
        {
            return square == Level.Terrain.Dirt;
        }

        /// <summary>
        /// Adds an inner-corner overlay when this cell and both orthogonal neighbours are grass but
        /// the diagonal between them is dirt. Off-map diagonals read as None and never add one.
        /// Several corners can apply to one cell.
        /// </summary>
        private void AddCornerPatches(List<Sprite> sprites, LevelData data, int x, int y)
        {
            Level.Terrain top = SafeGetTerrain(data, x, y - 1);
            Level.Terrain right = SafeGetTerrain(data, x + 1, y);
            Level.Terrain bottom = SafeGetTerrain(data, x, y + 1);
            Level.Terrain left = SafeGetTerrain(data, x - 1, y);

            Level.Terrain topLeft = SafeGetTerrain(data, x - 1, y - 1);
            Level.Terrain topRight = SafeGetTerrain(data, x + 1, y - 1);
            Level.Terrain bottomLeft = SafeGetTerrain(data, x - 1, y + 1);
            Level.Terrain bottomRight = SafeGetTerrain(data, x + 1, y + 1);

            Level.Terrain self = SafeGetTerrain(data, x, y);



            if (IsGrass(self) && IsGrass(top) && IsGrass(right) && IsDirt(topRight))
            {
                // The copy keeps the base tile's position, scale, color and depth. It also carries
                // over the base tile's animation player, so a new one is set before the overlay
                // animation starts.
                Sprite d = new Sprite(sprites[0]);

                d.SpriteAnimation = new AnimationPlayer();
                d.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("GrassDUR"));
                
                sprites.Add(d);
            }

            if (IsGrass(self) && IsGrass(top) && IsGrass(left) && IsDirt(topLeft))
            {
                Sprite d = new Sprite(sprites[0]);

                d.SpriteAnimation = new AnimationPlayer();
                d.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("GrassDUL"));
                
                sprites.Add(d);
            }

            if (IsGrass(self) && IsGrass(bottom) && IsGrass(left) && IsDirt(bottomLeft))
            {
                Sprite d = new Sprite(sprites[0]);

                d.SpriteAnimation = new AnimationPlayer();
                d.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("GrassDLL"));

                sprites.Add(d);
            }

            if (IsGrass(self) && IsGrass(bottom) && IsGrass(right) && IsDirt(bottomRight))
            {
                Sprite d = new Sprite(sprites[0]);

                d.SpriteAnimation = new AnimationPlayer();
                d.SpriteAnimation.StartAnimation(true, SpellCircle.Instance.assets.GetAnimation("GrassDLR"));

                sprites.Add(d);
            }
        }

        public class TerrainTypeDetails
        {
        }

        /// <summary>
        /// Sprites[0] is the base tile and any corner overlays follow it; Terrain sets Collision
        /// false for every node.
        /// </summary>
        public class TerrainNode
        {
            public bool Collision;
            public List<Sprite> Sprites = new List<Sprite>();
        }
    }
}
