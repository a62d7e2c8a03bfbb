/*
 * Works out which cells must be cleared so that every open cell of a blocking grid (true means
 * blocked) ends up in one 4-connected region. GetSquares flood-fills from the first open cell on a
 * scratch copy; any open cell left over belongs to a separate region. AStar then finds the
 * explored cell nearest that region, a second AStar run over a uniform-cost grid bridges to it,
 * and a one-cell-radius band is carved along the bridge. The working copy is updated after each
 * carve, so the next pass sees the regions already joined, and the loop stops once the flood fill
 * leaves no open cell.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Level
{
    public class FindLinkingSquares
    {
        /// <summary>
        /// Flood-fill record; openList marks a cell as already queued so it is never queued twice.
        /// </summary>
        public class FillNode
        {
            public Point pos;
            public bool openList;
        };

        /// <summary>
        /// The input grid is never written. The result has the same size and is true on every
        /// carved cell, so it stays all false when there is no open cell or all open cells already
        /// connect.
        /// </summary>
        public bool[,] GetSquares(bool[,] grid)
        {
            int gridWidth = grid.GetLength(0);
            int gridHeight = grid.GetLength(1);

            bool[,] copyGrid = getCopyOfGrid(grid);
            bool[,] retGrid = new bool[gridWidth, gridHeight];
            fillGrid(retGrid,false);

            Point start = Point.Empty;

            if (!findUnblockedArea(copyGrid, ref start))
                return retGrid;

            
            // Each pass joins one more region to the start region, because the carved path ends on
            // a cell of the unreached region.
            while (true)
            {
                bool[,] tempGrid = getCopyOfGrid(copyGrid);
                Point end = Point.Empty;

                
                // After this call every cell reachable from start is true in tempGrid, so only
                // cells of other regions remain false.
                fillGridFromPoint(tempGrid, start);

                if (!findUnblockedArea(tempGrid, ref end))
                    break;


                AStar pathfinder = new AStar();
                // Walls become -1, which AStar never enters, and open cells cost 1.
                int[,] tempNodeGrid = new int[gridWidth, gridHeight];
                int x, y;

                for (y = 0; y < gridHeight; y++)
                {
                    for (x = 0; x < gridWidth; x++)
                    {
                        if (copyGrid[x, y])
                        {
                            tempNodeGrid[x, y] = -1;
                        }
                        else
                        {
                            tempNodeGrid[x, y] = 1;
                        }
                    }
                }

                Point closestPoint = Point.Empty;
                // end cannot be reached through open cells, so this search returns an empty path.
                // Its only use is to set closestPoint to the start-region cell with the smallest
                // Manhattan distance to end.
                pathfinder.PathFind(start, end, tempNodeGrid, gridWidth, gridHeight, ref closestPoint);


                // With every cell costing 1, the second search may cross walls, so its path is a
                // shortest bridge from closestPoint to end.
                for (y = 0; y < gridHeight; y++)
                {
                    for (x = 0; x < gridWidth; x++)
                    {
                        tempNodeGrid[x, y] = 1;
                    }
                }


                List<Point> finalPath = pathfinder.PathFind(closestPoint, end, tempNodeGrid, gridWidth, gridHeight, ref closestPoint);

                foreach (Point p in finalPath)
                {
                    // Carving clears these cells in copyGrid so later flood fills pass through
                    // them, and records them in retGrid.
                    fillArea(copyGrid, p, 1, false);
                    fillArea(retGrid, p, 1, true);
                }
            }

            return retGrid;
        }

        /// <summary>
        /// Scans column by column (x outer, y inner) and reports the first false cell. When there
        /// is none it returns false and leaves point unchanged.
        /// </summary>
        private bool findUnblockedArea(bool[,] grid, ref Point point)
        {
            int columns = grid.GetLength(0);
            int rows = grid.GetLength(1);
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    if (!grid[x, y])
                    {
                        point = new Point(x, y);
                        return true;
                    }
                }
            }

            return false;
        }

        private void fillGrid(bool[,] grid, bool value)
        {
            int columns = grid.GetLength(0);
            int rows = grid.GetLength(1);
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    grid[x, y] = value;
                }
            }
        }

        private bool[,] getCopyOfGrid(bool[,] grid)
        {
            int columns = grid.GetLength(0);
            int rows = grid.GetLength(1);
            bool[,] retGrid = new bool[columns, rows];
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    retGrid[x,y] = grid[x,y];
                } 
            }

            return retGrid;
        }

        /// <summary>
        /// Sets every in-bounds cell within Manhattan distance radius of point, which forms a
        /// diamond. Each ring rad sets its four axis cells, and the inner loop fills the cells
        /// between them where |dx|+|dy| = rad. Example: radius 1 sets the centre and its four
        /// neighbours; radius 2 adds eight more, for thirteen cells.
        /// </summary>
        private void fillArea(bool[,] grid, Point point, int radius, bool value)
        {
            int x = point.X;
            int y = point.Y;

            for (int rad = 0; rad <= radius; rad++)
            {
                safeSetGridValue(grid, new Point(x + rad, y),     value);
                safeSetGridValue(grid, new Point(x - rad, y),     value);
                safeSetGridValue(grid, new Point(x,     y + rad), value);
                safeSetGridValue(grid, new Point(x,     y - rad), value);

                for (int i = 1; i < rad; i++)
                {
                    int i2 = rad - i;

                    safeSetGridValue(grid, new Point(x + i, y + i2), value);
                    safeSetGridValue(grid, new Point(x + i, y - i2), value);
                    safeSetGridValue(grid, new Point(x - i, y + i2), value);
                    safeSetGridValue(grid, new Point(x - i, y - i2), value);
                }
            }
        }

        private void safeSetGridValue(bool[,] grid, Point point, bool value)
        {
            if (point.X < 0 || point.X >= grid.GetLength(0))
                return;

            if (point.Y < 0 || point.Y >= grid.GetLength(1))
                return;

            grid[point.X, point.Y] = value;
        }

        /// <summary>
        /// Breadth-first fill that writes true into grid on every cell reachable from start through
        /// false cells, including start even if it was already true.
        /// </summary>
        private void fillGridFromPoint(bool[,] grid, Point start)
        {
            int gridWidth = grid.GetLength(0);
            int gridHeight = grid.GetLength(1);

            Queue<FillNode> queue = new Queue<FillNode>();

            FillNode[,] nodeGrid = new FillNode[gridWidth, gridHeight];
            int x, y;

            for (x = 0; x < gridWidth; x++)
            {
                for (y = 0; y < gridHeight; y++)
                {
                    nodeGrid[x, y] = new FillNode();
                    nodeGrid[x, y].pos = new Point(x, y);
                    nodeGrid[x, y].openList = false;
                }
            }

            FillNode startNode = nodeGrid[start.X, start.Y];

            startNode.pos = start;
            startNode.openList = true;

            queue.Enqueue(startNode);


            while (queue.Count > 0)
            {
                FillNode node = queue.Dequeue();


                // Neighbours are checked before the current cell is marked; the openList flag, not
                // grid, is what stops a cell from being queued again.
                addNeighbors(queue, node, nodeGrid, grid);

                grid[node.pos.X, node.pos.Y] = true;
            }

        }

        private void addNeighbors(Queue<FillNode> queue, FillNode node, FillNode[,] grid, bool[,] collGrid)
        {
            int x = node.pos.X;
            int y = node.pos.Y;

            safeAddToQueue(new Point(x - 1, y), queue, grid, collGrid);
            safeAddToQueue(new Point(x + 1, y), queue, grid, collGrid);
            safeAddToQueue(new Point(x, y + 1), queue, grid, collGrid);
            safeAddToQueue(new Point(x, y - 1), queue, grid, collGrid);
        }

        /// <summary>
        /// Skips cells that are out of bounds, already queued, or blocked in collGrid.
        /// </summary>
        private void safeAddToQueue(Point point, Queue<FillNode> queue, FillNode[,] grid, bool[,] collGrid)
        {
            int gridWidth = grid.GetLength(0);
            int gridHeight = grid.GetLength(1);

            if (point.X < 0 || point.X >= gridWidth)
                return;

            if (point.Y < 0 || point.Y >= gridHeight)
                return;

            if (grid[point.X, point.Y].openList)
                return;

            if (collGrid[point.X, point.Y])
                return;

            grid[point.X, point.Y].openList = true;

            queue.Enqueue(grid[point.X, point.Y]);
        }
    }
}
