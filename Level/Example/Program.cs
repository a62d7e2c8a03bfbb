/*
 * Builds one level from seeded noise, saves it, loads it back and prints a count of what the file
 * holds. Two noise grids decide the ground and where logs stand. A linking pass then opens cells
 * so the open areas join, and the spawn, teleporter, enemies and snake are placed in turn on open
 * cells. FindOpenCell and IsOpenRun read the level as it is filled in, so each placement sees the
 * objects already written.
 */
using System;
using System.Drawing;
using Level;

namespace LevelExample
{
    /// <summary>
    /// Makes one level with the library's calls, saves it, loads it back and prints what it holds.
    /// Arguments: output path, seed, next level's path.
    /// </summary>
    static class Program
    {
        const int Size = LevelData.MapSize;

        static int Main(string[] args)
        {
            // Any other number of arguments prints the usage line and exits with code 1 before
            // anything is built.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: LevelExample <output path> <seed> <next level's path>");
                return 1;
            }
            string path = args[0];
            // int.Parse throws on a seed that is not a whole number; the same seed gives Random
            // the same draws, so placement repeats run to run.
            int seed = int.Parse(args[1]);
            Random rand = new Random(seed);
            LevelData level = new LevelData();

            PerlinGrid perlin = new PerlinGrid();
            float[,] ground = perlin.GeneratePerlinNoiseGrid(Size, Size, 7, seed);
            // The obstacle grid gets its own seed, and it needs more than 0.2 to block a cell
            // where the ground needs only above 0.0 to become grass.
            float[,] obstacles = perlin.GeneratePerlinNoiseGrid(Size, Size, 5, seed + 7919);
            bool[,] blocked = new bool[Size, Size];
            for (int x = 0; x < Size; x++)
            {
                for (int y = 0; y < Size; y++)
                {
                    level.Terrain[x, y] = ground[x, y] > 0.0f ? Terrain.Grass : Terrain.Dirt;
                    // Every border cell starts blocked whatever the noise says.
                    blocked[x, y] = IsBorder(x, y) || obstacles[x, y] > 0.2f;
                }
            }

            // Open the cells that join every open area to the others; the border stays.
            bool[,] linking = new FindLinkingSquares().GetSquares(blocked);
            for (int x = 0; x < Size; x++)
            {
                for (int y = 0; y < Size; y++)
                {
                    if (linking[x, y] && !IsBorder(x, y))
                        blocked[x, y] = false;
                    // Logs are written only after the linking pass, so DooDads matches the final
                    // blocked grid.
                    level.DooDads[x, y] = blocked[x, y] ? DooDads.Log : DooDads.None;
                }
            }

            // The spawn may land anywhere up to 20 cells from the map centre, the centre itself
            // included since the minimum is 0.
            Point spawn = FindOpenCell(level, rand, new Point(Size / 2, Size / 2), 0, 20, 1);
            level.Objects[spawn.X, spawn.Y] = Objects.PlayerSpawn;

            // Placing the spawn first matters: its Objects entry is already set, so this search
            // and every later one skip its cell and never stack two objects.
            Point teleporter = FindOpenCell(level, rand, spawn, 6, 12, 1);
            level.Objects[teleporter.X, teleporter.Y] = Objects.Teleporter;
            // The teleporter's cell carries the path of the level it leads to, taken from the
            // third argument.
            level.TeleportPaths[teleporter.X, teleporter.Y] = args[2];

            for (int i = 0; i < 6; i++)
                PlaceEnemy(level, rand, spawn, Objects.Shade);
            for (int i = 0; i < 4; i++)
                PlaceEnemy(level, rand, spawn, Objects.SpiderShade);

            // The snake: a head with a straight run of body cells to its right.
            Point head = FindOpenCell(level, rand, spawn, 10, 30, 7);
            level.Objects[head.X, head.Y] = Objects.SnakeShade;
            // Next(1, 4) yields 1, 2 or 3.
            level.ShadeLevels[head.X, head.Y] = rand.Next(1, 4);
            // The run of 7 checked by FindOpenCell covers the head and these six cells, so all of
            // them are open and inside the border.
            for (int i = 1; i <= 6; i++)
                level.Objects[head.X + i, head.Y] = Objects.SnakeBody;

            level.SaveToFile(path);
            // The counts come from the reloaded copy, so they show what the file holds, not what
            // was built in memory.
            Print(LevelData.LoadFromFile(path), path);
            return 0;
        }

        static bool IsBorder(int x, int y)
        {
            return x == 0 || y == 0 || x == Size - 1 || y == Size - 1;
        }

        static void PlaceEnemy(LevelData level, Random rand, Point spawn, Objects kind)
        {
            Point cell = FindOpenCell(level, rand, spawn, 8, 40, 1);
            level.Objects[cell.X, cell.Y] = kind;
            level.ShadeLevels[cell.X, cell.Y] = rand.Next(1, 4);
        }

        /// <summary>
        /// A random cell between minDistance and maxDistance of from whose run of length cells to
        /// the right holds no log and no object.
        /// </summary>
        static Point FindOpenCell(LevelData level, Random rand, Point from, int minDistance, int maxDistance, int length)
        {
            for (int tries = 0; tries < 100000; tries++)
            {
                // Offsets are drawn in a square and the distance test cuts that to a ring: with
                // minDistance 6 and maxDistance 12, offset (3, 4) lies 5 away and is rejected,
                // while (6, 8) lies 10 away and passes if its run is open.
                Point cell = new Point(from.X + rand.Next(-maxDistance, maxDistance + 1), from.Y + rand.Next(-maxDistance, maxDistance + 1));
                double distance = Math.Sqrt(Math.Pow(cell.X - from.X, 2) + Math.Pow(cell.Y - from.Y, 2));
                if (distance >= minDistance && distance <= maxDistance && IsOpenRun(level, cell, length))
                    return cell;
            }
            // After 100000 misses the search throws instead of looping forever.
            throw new InvalidOperationException("No open cell near " + from);
        }

        static bool IsOpenRun(LevelData level, Point cell, int length)
        {
            for (int i = 0; i < length; i++)
            {
                int x = cell.X + i;
                // Bounds are tested before the arrays are read, and the outer ring counts as
                // closed, so every cell of an accepted run lies between 1 and Size - 2.
                if (x < 1 || cell.Y < 1 || x >= Size - 1 || cell.Y >= Size - 1)
                    return false;
                if (level.DooDads[x, cell.Y] != DooDads.None || level.Objects[x, cell.Y] != Objects.None)
                    return false;
            }
            return true;
        }

        static void Print(LevelData level, string path)
        {
            // One counter per enum value, indexed by the value's integer.
            int[] counts = new int[Enum.GetValues(typeof(Objects)).Length];
            int open = 0;
            for (int x = 0; x < Size; x++)
            {
                for (int y = 0; y < Size; y++)
                {
                    counts[(int)level.Objects[x, y]]++;
                    // A cell counts as open when it has no doodad, even if it holds an object.
                    if (level.DooDads[x, y] == DooDads.None)
                        open++;
                }
            }
            Console.WriteLine(path + ": " + open + " open cells");
            foreach (Objects kind in Enum.GetValues(typeof(Objects)))
            {
                // None is counted but not printed.
                if (kind != Objects.None)
                    Console.WriteLine("  " + kind + ": " + counts[(int)kind]);
            }
        }
    }
}
