/*
 * Runs one level of play. Load creates the player, spell menu, inventory and cursor once, then
 * LoadNewLevel reads a level file and rebuilds the background, terrain, doodads, collision grid
 * and actor list from each cell's object code. Snakes are assembled by AddSnake, which follows
 * SnakeBody cells out from the head through FindNextSegment and links them into a Parent/Child
 * chain. Each Update either pushes a pause state on Escape or updates every actor from a snapshot
 * of GameActors, then the overlays. Draw paints back to front: background, terrain, doodads,
 * actors, then the overlays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Level;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XNAGame.Architexture;
using XNAGame.PhysicsObjects;

namespace XNAGame.Gameplay
{
    /// <summary>
    /// The game itself: one level's terrain, doodads, collision grid and actors, with the wizard's
    /// spell menu and inventory drawn over them.
    /// </summary>
    public class MainGameState : GameState
    {
        /// <summary>
        /// Used only when no command-line argument is given; LoadNewLevel resolves it against
        /// AppContext.BaseDirectory.
        /// </summary>
        public const string FirstLevel = "Content/Levels/Level1.lvl";

        /// <summary>
        /// Actors change this list directly while they update, for example removing consumed spell
        /// particles or adding dropped minerals, and LoadNewLevel swaps in a new list.
        /// </summary>
        public List<Actor> GameActors = new List<Actor>();
        public CollisionGrid CollisionGrid;

        Background Background;
        Terrain Terrain;
        DooDads DooDads;
        Player Player;
        SpellMenu SpellMenu;
        Inventory Inventory;
        public Cursor menuCursor;

        public override void Load()
        {
            // Created once and kept across levels; LoadNewLevel only moves it to the new spawn.
            Player = new Player(this);
            // Built before any Mineral, since MenuMineral registers the frame Mineral draws with.
            SpellMenu = new SpellMenu(Player, this);
            Inventory = new Inventory(Player, this);
            menuCursor = new Cursor("Cursor");

            // A first program argument, when present, replaces FirstLevel as the starting level.
            string[] args = SpellCircle.Instance.args;
            LoadNewLevel(args != null && args.Length > 0 ? args[0] : FirstLevel);
        }

        public override void Initialize()
        {
            SpellCircle.Instance.IsMouseVisible = false;
        }

        /// <summary>
        /// Replaces the level and the actor list; the same Player goes on at the new spawn. Cell
        /// [x, y] stands at world position (x - 64, 63 - y), as in Terrain and CollisionGrid.
        /// </summary>
        public void LoadNewLevel(string path)
        {
            LevelData data = LevelData.LoadFromFile(Path.Combine(AppContext.BaseDirectory, path));
            Background = new Background();
            Terrain = new Terrain(data);
            DooDads = new DooDads(data);
            CollisionGrid = new CollisionGrid(data);
            GameActors = new List<Actor>();

            // Shared by every snake in the level so a SnakeBody cell joins at most one chain; it
            // is fresh on each load.
            bool[,] segmentTaken = new bool[LevelData.MapSize, LevelData.MapSize];
            for (int x = 0; x < LevelData.MapSize; x++)
            {
                for (int y = 0; y < LevelData.MapSize; y++)
                {
                    Vector2 position = CellPosition(x, y);
                    int level = data.ShadeLevels[x, y];

                    switch (data.Objects[x, y])
                    {
                        case Objects.PlayerSpawn:
                            // The AABB is moved along with Position so the collision box matches
                            // the spawn at once.
                            Player.Position = position;
                            ((AABB)Player.PhysicsShape).UpdatePosition(position);
                            SpellCircle.Instance.Camera.Position = position;
                            // If no cell is a PlayerSpawn, the player never enters GameActors and
                            // this state neither updates nor draws it.
                            GameActors.Add(Player);
                            break;
                        case Objects.Shade:
                            Shade shade = new Shade(this);
                            shade.Position = position;
                            shade.SetLevel(level);
                            GameActors.Add(shade);
                            break;
                        case Objects.SpiderShade:
                            SpiderShade spider = new SpiderShade(this);
                            spider.Position = position;
                            spider.SetLevel(level);
                            GameActors.Add(spider);
                            break;
                        case Objects.SnakeShade:
                            // SnakeBody cells have no case of their own; they become actors only
                            // when a head's chain reaches them.
                            AddSnake(data, x, y, segmentTaken);
                            break;
                        case Objects.Teleporter:
                            // The teleporter takes this cell's level path, which names the level
                            // to load when it is used.
                            Teleporter teleporter = new Teleporter(data.TeleportPaths[x, y], this);
                            teleporter.Position = position;
                            GameActors.Add(teleporter);
                            break;
                    }
                }
            }
        }

        private Vector2 CellPosition(int x, int y)
        {
            // Row 0 of the grid maps to the highest world Y, so grid rows grow downward while
            // world Y grows upward, as in Camera2D.
            return new Vector2(x - LevelData.MapSize / 2, LevelData.MapSize / 2 - 1 - y);
        }

        /// <summary>
        /// The head, then a segment for each SnakeBody cell of the 4-neighbour chain that starts
        /// beside it. The last segment is the weak point, or the head when there is no body.
        /// </summary>
        private void AddSnake(LevelData data, int headX, int headY, bool[,] segmentTaken)
        {
            SnakeShade head = new SnakeShade(this);
            head.Position = CellPosition(headX, headY);
            head.SetLevel(data.ShadeLevels[headX, headY]);
            GameActors.Add(head);

            SnakeShadeBody last = null;
            int x = headX;
            int y = headY;
            // Each successful call moves x and y one cell further along the body, so the loop ends
            // when no unclaimed SnakeBody neighbour remains.
            while (FindNextSegment(data, ref x, ref y, segmentTaken))
            {
                SnakeShadeBody segment = new SnakeShadeBody(this);
                segment.Position = CellPosition(x, y);
                segment.Head = head;
                // The first segment gets a null Parent, so it follows Head directly.
                segment.Parent = last;
                if (last == null)
                    head.Child = segment;
                else
                    last.Child = segment;
                GameActors.Add(segment);
                last = segment;
            }

            // The tail's mineral level comes from the head cell's shade level.
            if (last == null)
                head.SetWeakPoint();
            else
                last.SetWeakPoint(data.ShadeLevels[headX, headY]);
        }

        private bool FindNextSegment(LevelData data, ref int x, ref int y, bool[,] segmentTaken)
        {
            // Neighbours are tried as +x, -x, +y, -y; at a fork the first unclaimed SnakeBody cell
            // in that order continues the chain.
            int[] offsetX = { 1, -1, 0, 0 };
            int[] offsetY = { 0, 0, 1, -1 };
            for (int i = 0; i < 4; i++)
            {
                int nextX = x + offsetX[i];
                int nextY = y + offsetY[i];
                if (nextX < 0 || nextY < 0 || nextX >= LevelData.MapSize || nextY >= LevelData.MapSize)
                    continue;
                if (data.Objects[nextX, nextY] == Objects.SnakeBody && !segmentTaken[nextX, nextY])
                {
                    // Marking the cell before returning stops the next call from stepping back
                    // onto it, and the head cell is never SnakeBody, so the walk cannot loop.
                    segmentTaken[nextX, nextY] = true;
                    x = nextX;
                    y = nextY;
                    return true;
                }
            }
            return false;
        }

        public override void Update(GameTime gameTime)
        {
            if (SpellCircle.Instance.Input.IsKeyTriggered(Keys.Escape))
            {
                SpellCircle.Instance.GameStateManager.PushNewState(new PauseState());
                return;
            }

            // Actors receive the elapsed time in seconds.
            float frameTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Actors add and remove entries while they update, and a teleporter may replace the
            // whole list, so this walks a copy and skips actors that are gone.
            List<Actor> actors = GameActors;
            foreach (Actor actor in actors.ToArray())
            {
                // A teleporter that loaded a new level has replaced GameActors, so the rest of the
                // snapshot belongs to the old level and is dropped.
                if (GameActors != actors)
                    break;
                // Skips actors removed earlier in this pass, such as particles a segment has
                // consumed.
                if (actors.Contains(actor))
                    actor.Update(frameTime);
            }

            // The overlays update after every actor, so they see this frame's results.
            SpellMenu.Update(frameTime);
            Inventory.Update(frameTime);
            menuCursor.Update(frameTime);
        }

        public override void Draw()
        {
            SpellCircle game = SpellCircle.Instance;

            foreach (Sprite sprite in Background.Sprites)
                game.DrawSprite(sprite, sprite.Color);

            // Base tile first, then its corner overlays.
            foreach (Terrain.TerrainNode node in Terrain.Nodes)
                foreach (Sprite sprite in node.Sprites)
                    game.DrawSprite(sprite, sprite.Color);

            foreach (DooDads.DooDadNode node in DooDads.Nodes)
                if (node.Sprite != null)
                    game.DrawSprite(node.Sprite, node.Sprite.Color);

            // Actors draw in list order, so later entries appear over earlier ones.
            foreach (Actor actor in GameActors)
                actor.Draw();

            // Each shows itself only while Q is held.
            SpellMenu.Draw();
            Inventory.Draw();
            menuCursor.Draw();
        }

        /// <summary>
        /// Nothing is released here; the next LoadNewLevel or state simply replaces these objects.
        /// </summary>
        public override void Unload()
        {
        }
    }
}
