/*
 * Checks the level tools through their public calls: a level's five layers survive a save and load
 * through a temporary file, loading a file that holds another serialized type throws, Perlin grids
 * repeat for equal arguments, linking squares open a path through a wall, and A* paths run from
 * goal back to start or report the nearest reached cell. Grid and Reachable build and search the
 * plain grids these tests feed in. Cast turns a two-dimensional array into a sequence the xUnit
 * collection asserts can take.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Level;
using Xunit;

namespace Tests
{
    public class LevelTests
    {
        [Fact]
        public void SavedLevelLoadsBackWithEveryLayer()
        {
            // Each layer gets one non-default cell at its own spot, so a layer that was not saved,
            // or came back with its axes swapped, would differ from the original.
            LevelData level = new LevelData();
            level.Terrain[1, 2] = Terrain.Dirt;
            level.DooDads[3, 4] = DooDads.Log;
            level.Objects[5, 6] = Objects.Teleporter;
            level.TeleportPaths[5, 6] = "Content/Levels/Level2.lvl";
            level.ShadeLevels[7, 8] = 3;
            string path = Path.GetTempFileName();

            level.SaveToFile(path);
            LevelData loaded = LevelData.LoadFromFile(path);

            Assert.Equal(level.Terrain, loaded.Terrain);
            Assert.Equal(level.DooDads, loaded.DooDads);
            Assert.Equal(level.Objects, loaded.Objects);
            Assert.Equal(level.TeleportPaths, loaded.TeleportPaths);
            Assert.Equal(level.ShadeLevels, loaded.ShadeLevels);
        }

        [Fact]
        public void FileHoldingAnotherTypeIsRefused()
        {
            string path = Path.GetTempFileName();
            // A valid BinaryFormatter stream whose root is a List<int> rather than a LevelData, so
            // the expected SerializationException cannot come from a malformed stream.
            using (Stream stream = File.Create(path))
                new BinaryFormatter().Serialize(stream, new List<int> { 1, 2 });

            Assert.Throws<SerializationException>(() => LevelData.LoadFromFile(path));
        }

        [Fact]
        public void PerlinNoiseFollowsSeedAndOctaves()
        {
            PerlinGrid perlin = new PerlinGrid();

            // Equal arguments must give equal grids, while changing only the last argument from 7
            // to 8 must change the grid.
            Assert.Equal(perlin.GeneratePerlinNoiseGrid(32, 32, 5, 7), perlin.GeneratePerlinNoiseGrid(32, 32, 5, 7));
            Assert.NotEqual(perlin.GeneratePerlinNoiseGrid(32, 32, 5, 7), perlin.GeneratePerlinNoiseGrid(32, 32, 5, 8));
            // A third argument of 0 gives a grid of zeros, and 10 and 20 give the same 16 by 16
            // grid, so raising it past some count no longer changes a grid of this size.
            Assert.All(perlin.GeneratePerlinNoiseGrid(16, 16, 0, 7).Cast(), value => Assert.Equal(0f, value));
            Assert.Equal(perlin.GeneratePerlinNoiseGrid(16, 16, 10, 7), perlin.GeneratePerlinNoiseGrid(16, 16, 20, 7));
        }

        [Fact]
        public void LinkingSquaresJoinWalledOffRegions()
        {
            // Blocking column 5 from top to bottom splits the grid into a left and a right region;
            // clearing every square GetSquares marks must then let the flood get from (0, 0) to
            // (9, 9).
            bool[,] grid = new bool[10, 10];
            for (int y = 0; y < 10; y++)
                grid[5, y] = true;

            bool[,] squares = new FindLinkingSquares().GetSquares(grid);

            for (int x = 0; x < 10; x++)
                for (int y = 0; y < 10; y++)
                    if (squares[x, y])
                        grid[x, y] = false;
            Assert.True(Reachable(grid, new Point(0, 0), new Point(9, 9)));
        }

        [Fact]
        public void AllBlockedGridHasNoLinkingSquares()
        {
            bool[,] grid = new bool[6, 6];
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 6; y++)
                    grid[x, y] = true;

            // With no open cell there is no region to join, so no square may be marked.
            Assert.DoesNotContain(true, new FindLinkingSquares().GetSquares(grid).Cast());
        }

        [Fact]
        public void AStarFindsThePathRoundAWallFromEndBackToStart()
        {
            // A wall at x = 2 with its only gap at y = 4.
            int[,] grid = Grid(5, 5);
            // Cells cost 1 from Grid, and -1 marks a wall.
            for (int y = 0; y < 4; y++)
                grid[2, y] = -1;
            Point closest = new Point(-1, -1);

            List<Point> path = new AStar().PathFind(new Point(0, 0), new Point(4, 0), grid, 5, 5, ref closest);

            Assert.Equal(new Point(4, 0), path[0]);
            Assert.Equal(new Point(0, 0), path[path.Count - 1]);
            // The path goes down to the gap and back up: 2 + 4 steps from (0, 0) to (2, 4), then 2
            // + 4 to (4, 0), so 12 steps and 13 points counting both ends.
            Assert.Equal(13, path.Count);
            Assert.Contains(new Point(2, 4), path);
            // Each pair of neighbours in the path differs by one cell along one axis, so only
            // straight moves are taken, never diagonals.
            for (int i = 1; i < path.Count; i++)
                Assert.Equal(1, System.Math.Abs(path[i].X - path[i - 1].X) + System.Math.Abs(path[i].Y - path[i - 1].Y));
            // Reaching the goal leaves closest as it was passed in.
            Assert.Equal(new Point(-1, -1), closest);
        }

        [Fact]
        public void AStarGivesTheClosestReachedCellForAnUnreachableGoal()
        {
            int[,] grid = Grid(5, 5);
            for (int y = 0; y < 5; y++)
                grid[2, y] = -1;
            Point closest = Point.Empty;

            // The wall now fills column 2, so only columns 0 and 1 can be reached; of those, (1,
            // 0) lies nearest the goal at (4, 0), three cells away, and PathFind returns it
            // through closest while the path stays empty.
            List<Point> path = new AStar().PathFind(new Point(0, 4), new Point(4, 0), grid, 5, 5, ref closest);

            Assert.Empty(path);
            Assert.Equal(new Point(1, 0), closest);
        }

        /// <summary>
        /// Builds a width by height cost grid with every cell set to 1, the open value that the A*
        /// tests overwrite with -1 for walls.
        /// </summary>
        static int[,] Grid(int width, int height)
        {
            int[,] grid = new int[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    grid[x, y] = 1;
            return grid;
        }

        /// <summary>
        /// Breadth-first flood over the four straight neighbours. Bounds, walls and visited cells
        /// are checked when a point is dequeued rather than when it is queued, so off-grid points
        /// get queued but are dropped; if from itself is blocked the result is false.
        /// </summary>
        static bool Reachable(bool[,] blocked, Point from, Point to)
        {
            bool[,] seen = new bool[blocked.GetLength(0), blocked.GetLength(1)];
            Queue<Point> queue = new Queue<Point>();
            queue.Enqueue(from);
            while (queue.Count > 0)
            {
                Point p = queue.Dequeue();
                if (p.X < 0 || p.Y < 0 || p.X >= blocked.GetLength(0) || p.Y >= blocked.GetLength(1) || blocked[p.X, p.Y] || seen[p.X, p.Y])
                    continue;
                if (p == to)
                    return true;
                seen[p.X, p.Y] = true;
                queue.Enqueue(new Point(p.X + 1, p.Y));
                queue.Enqueue(new Point(p.X - 1, p.Y));
                queue.Enqueue(new Point(p.X, p.Y + 1));
                queue.Enqueue(new Point(p.X, p.Y - 1));
            }
            return false;
        }
    }

    static class GridExtensions
    {
        /// <summary>
        /// A T[,] only enumerates as a non-generic IEnumerable, so this yields its values as an
        /// IEnumerable&lt;T&gt; for Assert.All and Assert.DoesNotContain, with the last index
        /// varying fastest.
        /// </summary>
        public static IEnumerable<T> Cast<T>(this T[,] grid)
        {
            foreach (T value in grid)
                yield return value;
        }
    }
}
