/*
 * Turns level data into a square grid of blocking cells and pushes game objects out of blocked
 * cells. The constructor marks only Log doodads as blocking. SnapToGrid samples eight points
 * around an object's box, records which sides touch a blocked cell, and nudges the object back a
 * fixed step per touching side. PointToGridCollision maps a world point to a cell and treats
 * anything off the grid as blocked, so objects are also kept inside the map.
 */
using Level;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using XNAGame.PhysicsObjects;

namespace XNAGame.Gameplay
{
    public class CollisionGrid
    {
        /// <summary>
        /// Bit flags, so one value can hold several touching sides at once.
        /// </summary>
        [Flags]
        enum CollisionBits
        {
            Left = (1 << 0),
            Right = (1 << 1),
            Top = (1 << 2),
            Bottom = (1 << 3)
        }

        bool[,] IsCollision;
        public int GridSize;

        /// <summary>
        /// The grid side length comes from LevelData.MapSize, and the passed data must be at least
        /// that size in both dimensions.
        /// </summary>
        public CollisionGrid(LevelData data)
        {
            GridSize = LevelData.MapSize;
            IsCollision = new bool[GridSize,GridSize];
            for(int i = 0; i < GridSize; ++i)
            {
                for(int j = 0; j < GridSize; ++j)
                {
                    // The second index is read in reverse, so with size N, grid row 0 takes data
                    // row N-1; this flips the level's vertical order into the grid's y-up order.
                    if(data.DooDads[j, GridSize - i - 1] == Level.DooDads.Log)
                    {
                        IsCollision[j, i] = true;
                    }
                    else
                    {
                        IsCollision[j, i] = false;
                    }
                }
            }
        }

        /// <summary>
        /// The cast requires the object's PhysicsShape to be an AABB; any other shape throws
        /// InvalidCastException. Returns true if any side touched, and writes Position back in
        /// every case.
        /// </summary>
        public bool SnapToGrid(GameObject gameObject)
        {
            AABB boundingBox = (AABB)gameObject.PhysicsShape;
            Vector2 pos = gameObject.Position;
            CollisionBits collision = 0;
            Vector2 measure = new Vector2(0, 0);
            bool changed = false;


            // These are half-extents because of the division by 2. Top minus Bottom is positive
            // because AABB puts Top at the larger y.
            float width = (boundingBox.Right - boundingBox.Left) / 2;
            float height = (boundingBox.Top - boundingBox.Bottom) / 2;

            //Check right bits
            measure.X = pos.X + width;
            // Each side gets two probes, placed a quarter of the box's size either side of its
            // centre line, so a thin wall between them goes undetected.
            measure.Y = pos.Y + height / 2;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Right;
            }
            measure.X = pos.X + width;
            measure.Y = pos.Y - height / 2;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Right;
            }
            measure.X = pos.X - width;
            measure.Y = pos.Y + height / 2;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Left;
            }
            measure.X = pos.X - width;
            measure.Y = pos.Y - height / 2;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Left;
            }
            measure.X = pos.X + width / 2;
            measure.Y = pos.Y + height;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Top;
            }
            measure.X = pos.X - width / 2;
            measure.Y = pos.Y + height;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Top;
            }
            measure.X = pos.X + width / 2;
            measure.Y = pos.Y - height;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Bottom;
            }
            measure.X = pos.X - width / 2;
            measure.Y = pos.Y - height;
            if (PointToGridCollision(measure))
            {
                collision |= CollisionBits.Bottom;
            }

            // Each flagged side moves the object 0.0834 away from it. If opposite sides are both
            // flagged, the two moves cancel out on that axis, and the return value is still true.
            if((collision & CollisionBits.Bottom) != 0)
            {
                pos.Y = pos.Y + 0.0834f;
                changed = true;
            }
            if ((collision & CollisionBits.Top) != 0)
            {
                pos.Y = pos.Y - 0.0834f;
                changed = true;
            }
            if ((collision & CollisionBits.Left) != 0)
            {
                pos.X = pos.X + 0.0834f;
                changed = true;
            }
            if ((collision & CollisionBits.Right) != 0)
            {
                pos.X = pos.X - 0.0834f;
                changed = true;
            }

            gameObject.Position = pos;

            return changed;
        }

        /// <summary>
        /// Returns true both for blocked cells and for points that map outside the grid, so leaving
        /// the map counts as a collision.
        /// </summary>
        bool PointToGridCollision(Vector2 point)
        {
            //Used to find what array space this point corresponds to
            //These magic numbers exist because we are talking about
            //a 128 x 128 grid
            float cellSize = SpellCircle.GridSquareSize;
            // The index is truncated with an int cast, which rounds toward zero, so a small
            // negative result becomes 0 rather than -1.
            int indexX = (int)(point.X / cellSize + cellSize / 2 + cellSize * GridSize / 2);
            int indexY = (int)(point.Y / cellSize + cellSize / 2 + cellSize * GridSize / 2);

            if(indexX >= GridSize || indexY >= GridSize
                || indexX < 0 || indexY < 0)
            {
                return true;
            }

            return IsCollision[indexX, indexY];
        }

    }
}
