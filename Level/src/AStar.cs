/*
 * Finds a lowest-cost 4-connected path across a weighted grid with A*, using Manhattan distance to
 * the goal as the estimate. PathFind rebuilds the node grid from the caller's weights and
 * repeatedly takes the cheapest open node. It hands that node to addSurroundingNodes, which uses
 * safeGetGridNode and addNode to open, reopen or improve its neighbours. NodeComparer keeps the
 * open list in descending total cost, so the cheapest node sits at the end. Each PathFind call
 * overwrites all per-search fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Level
{
    public class AStar
    {
        /// <summary>
        /// Per-cell search record. A weight of -1 marks a cell that addNode never enters.
        /// travelCost is the sum of the weights of the cells stepped onto from the start, not
        /// counting the start cell itself.
        /// </summary>
        public class Node
        {
            public bool closedList;
            public bool openList;
            public Point pos;
            public Node previous;
            public int weight = -1;
            public int travelCost;
            public int heuristicCost;

            /// <summary>
            /// Estimated full path cost through this node; NodeComparer and addNode compare on this
            /// value.
            /// </summary>
            public int TotalCost()
            {
                return travelCost + heuristicCost;
            }
        }

        Node[,] NodeGrid;
        List<Node> OpenList;
        IComparer<Node> OpenSorter;
        Point Start;
        Point Goal;
        int Width;
        int Height;

        /// <summary>
        /// grid is indexed [x, y] and must be at least gridWidth by gridHeight. Returns the path
        /// from goal back to start with both ends included, so start equal to end gives one point.
        /// If the goal is unreachable the list is empty and closestPoint receives the explored cell
        /// nearest the goal; otherwise closestPoint is left as passed.
        /// </summary>
        public List<Point> PathFind(Point start, Point end, int[,] grid, int gridWidth, int gridHeight, ref Point closestPoint)
        {
            OpenList = new List<Node>();
            OpenSorter = new NodeComparer();
            bool reachedGoal = false;


            Start = start;
            Goal = end;
            Width = gridWidth;
            Height = gridHeight;

            initializeGrid(grid, gridWidth, gridHeight);

            Node node = NodeGrid[start.X, start.Y];
            node.heuristicCost = Math.Abs(start.X - end.X) + Math.Abs(start.Y - end.Y);
            OpenList.Add(node);



            while (OpenList.Count != 0)
            {


                // The list is sorted by descending total cost, so the last element is the cheapest
                // open node.
                node = OpenList[OpenList.Count - 1];
                OpenList.Remove(node);

                node.closedList = true;

                node.openList = false;

                // The goal is tested when a node is removed, not when it is added, so it is
                // returned only once it is the cheapest open node.
                if (node == NodeGrid[Goal.X, Goal.Y])
                {
                    reachedGoal = true;
                    break;
                }

                addSurroundingNodes(node);

            }



            List<Point> retList = new List<Point>();

            if (reachedGoal)
            {
                // Following previous links yields points in goal-to-start order; the start node's
                // null previous ends the walk.
                while (node != null)
                {
                    retList.Add(node.pos);
                    node = node.previous;
                }
            }
            else
            {
                int closestCost = int.MaxValue;
                // foreach over a 2D array varies the last index fastest, and the strict comparison
                // keeps the first cell found on a tie.
                foreach (Node tempNode in NodeGrid)
                {
                    if (tempNode.closedList && tempNode.heuristicCost < closestCost)
                    {
                        closestCost = tempNode.heuristicCost;
                        closestPoint = tempNode.pos;
                    }
                }
            }

            return retList;
        }

        private void initializeGrid(int[,] grid, int width, int height)
        {
            NodeGrid = new Node[width, height];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    NodeGrid[x, y] = new Node();
                    Node node = NodeGrid[x, y];
                    node.closedList = false;
                    node.openList = false;
                    node.heuristicCost = 0;
                    node.travelCost = 0;
                    node.weight = grid[x, y];
                    node.previous = null;
                    node.pos = new Point(x, y);
                }
            }
        }

        private void addSurroundingNodes(Node node)
        {
            int x = node.pos.X;
            int y = node.pos.Y;

            addNode(safeGetGridNode(x - 1, y), node);
            addNode(safeGetGridNode(x, y - 1), node);
            addNode(safeGetGridNode(x + 1, y), node);
            addNode(safeGetGridNode(x, y + 1), node);
        }

        private Node safeGetGridNode(int x, int y)
        {
            if (x < 0 || x >= Width)
                return null;
            if (y < 0 || y >= Height)
                return null;

            return NodeGrid[x, y];
        }

        /// <summary>
        /// Example: a parent with travelCost 3 and a neighbour of weight 1 that is 4 steps from the
        /// goal give travelCost 4 and total 8. An unseen node is opened. An open or closed node is
        /// updated only when the new total is strictly lower, and a closed one is put back on the
        /// open list. The heuristic depends only on position, so these comparisons reduce to
        /// comparing travel costs.
        /// </summary>
        private void addNode(Node node, Node parent)
        {
            if (node == null)
                return;
            if(node.weight == -1)
                return;

            int manhattanDist = Math.Abs(node.pos.X - Goal.X) + Math.Abs(node.pos.Y - Goal.Y);
            int travelCost = parent.travelCost + node.weight;
            int totalCost = travelCost + manhattanDist;

            if (!node.openList && !node.closedList)
            {
                node.previous = parent;
                node.travelCost = travelCost;
                node.heuristicCost = manhattanDist;

                node.openList = true;
                OpenList.Add(node);

                OpenList.Sort(OpenSorter);
            }
            else if (node.closedList && totalCost < node.TotalCost())
            {
                node.previous = parent;
                node.travelCost = travelCost;
                node.heuristicCost = manhattanDist;

                node.openList = true;
                node.closedList = false;
                OpenList.Add(node);

                OpenList.Sort(OpenSorter);
            }
            else if (node.openList && totalCost < node.TotalCost())
            {
                node.previous = parent;
                node.travelCost = travelCost;
                node.heuristicCost = manhattanDist;

                OpenList.Sort(OpenSorter);
            }
        }

        /// <summary>
        /// Reverses the usual order so that a higher total sorts first. Example: totals 5 and 3
        /// compare as -1, which places 5 before 3, so 3 ends up last and is popped first.
        /// </summary>
        public class NodeComparer : IComparer<Node>
        {
            int IComparer<Node>.Compare(Node a, Node b)
            {
                if (a.TotalCost() < b.TotalCost())
                    return 1;
                else if (a.TotalCost() > b.TotalCost())
                    return -1;

                return 0;
            }
        }
    }
}
