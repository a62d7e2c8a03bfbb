/*
 * Checks single rules apart from full play: pushing boxes out of logs and off the grid, box
 * overlap, animation timing, terrain tile naming and state replacement. Most tests build the
 * objects themselves, while the terrain test runs inside the host so it can reach the game's asset
 * manager. Box makes physics objects for the collision tests, Step runs animation updates, and
 * Tile reads a terrain node's sprite frame.
 */
using Level;
using Microsoft.Xna.Framework;
using XNAGame;
using XNAGame.Animations;
using XNAGame.Architexture;
using XNAGame.Gameplay;
using XNAGame.PhysicsObjects;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        static GameObject Box(Vector2 position, float size)
        {
            // The AABB is centred on the position with full width and height equal to size: size 2
            // at the origin spans -1 to 1 on each axis.
            return new GameObject { Position = position, PhysicsShape = new AABB(position, new Vector2(size, size)) };
        }

        [Fact]
        public void SnapToGridPushesOffSolidCellsAndOffTheGrid()
        {
            LevelData level = new LevelData();
            // Cell [65, 63] stands at world (1, 0).
            level.DooDads[65, 63] = Level.DooDads.Log;
            // The grid is built after the log is set, so it sees the log.
            CollisionGrid grid = new CollisionGrid(level);

            GameObject besideLog = Box(new Vector2(0.35f, 0.0f), 0.4f);
            Assert.True(grid.SnapToGrid(besideLog));
            // SnapToGrid returns true and moves the box in x only, away from the log on its right.
            Assert.Equal(new Vector2(0.35f - 0.0834f, 0.0f), besideLog.Position);

            GameObject atRightEdge = Box(new Vector2(63.3f, 10.0f), 0.4f);
            Assert.True(grid.SnapToGrid(atRightEdge));
            // No log is set here, yet the box moves by the same step, so the area past the grid's
            // edge counts as solid.
            Assert.Equal(new Vector2(63.3f - 0.0834f, 10.0f), atRightEdge.Position);

            GameObject inTheOpen = Box(new Vector2(-10.0f, -10.0f), 0.4f);
            // In the open it returns false and leaves the position unchanged.
            Assert.False(grid.SnapToGrid(inTheOpen));
            Assert.Equal(new Vector2(-10.0f, -10.0f), inTheOpen.Position);
        }

        [Fact]
        public void BoxesCollideWhenTheyOverlapOrTouch()
        {
            GameObject box = Box(Vector2.Zero, 2.0f);

            Assert.True(box.CheckCollision(Box(new Vector2(1.5f, 0.5f), 2.0f)));
            // At 2.0 the edges meet exactly at x = 1, and touching counts as a collision.
            Assert.True(box.CheckCollision(Box(new Vector2(2.0f, 0.0f), 2.0f)));
            Assert.True(box.CheckCollision(Box(new Vector2(0.0f, -2.0f), 2.0f)));
            // At 2.1 the other box starts at 1.1, leaving a gap of 0.1.
            Assert.False(box.CheckCollision(Box(new Vector2(2.1f, 0.0f), 2.0f)));
            Assert.False(box.CheckCollision(Box(new Vector2(0.0f, 2.1f), 2.0f)));
            // A GameObject with no shape collides with nothing.
            Assert.False(box.CheckCollision(new GameObject()));
            // GetCenter returns the position given first, whatever the size.
            Assert.Equal(new Vector2(2.0f, 3.0f), new AABB(new Vector2(2.0f, 3.0f), new Vector2(4.0f, 2.0f)).GetCenter());
        }

        static Frame Step(AnimationPlayer player, int updates)
        {
            for (int i = 0; i < updates; i++)
                player.Update();
            // Returns the frame showing after the given number of updates.
            return player.GetCurrentFrame();
        }

        [Fact]
        public void AnimationHoldsEachFrameThenLoopsOrEnds()
        {
            Frame first = new Frame();
            Frame second = new Frame();
            Animation animation = new Animation();
            animation.AddFrame(first, 1);
            animation.AddFrame(second, 1);

            AnimationPlayer looped = new AnimationPlayer();
            looped.StartAnimation(true, animation);
            // Counted from the start, the first frame shows after 2 updates, the second after 3
            // and 5, and the first again after 6.
            Assert.Same(first, Step(looped, 2));
            Assert.Same(second, Step(looped, 1));
            Assert.Same(second, Step(looped, 2));
            Assert.Same(first, Step(looped, 1));
            Assert.False(looped.IsFinished());

            AnimationPlayer once = new AnimationPlayer();
            once.StartAnimation(false, animation);
            Step(once, 5);
            // Without looping, the animation is still running after 5 updates, finishes on the
            // sixth and then stays on the last frame.
            Assert.False(once.IsFinished());
            Assert.Same(second, Step(once, 1));
            Assert.True(once.IsFinished());
            Assert.Same(second, Step(once, 3));

            // Random order on a single frame keeps showing that frame.
            Animation single = new Animation();
            single.AddFrame(first, 1);
            AnimationPlayer random = new AnimationPlayer();
            random.PlayRandomFrames(true);
            random.StartAnimation(true, single);
            // With only one frame, random order can show nothing else.
            Assert.Same(first, Step(random, 5));
        }

        [Fact]
        public void TerrainNamesEachTileAfterItsFourNeighbours()
        {
            LevelData level = new LevelData();
            level.Terrain[11, 10] = Level.Terrain.Dirt;
            level.Terrain[21, 19] = Level.Terrain.Dirt;

            GameHost.Instance.Run(() =>
            {
                XNAGame.Gameplay.Terrain terrain = new XNAGame.Gameplay.Terrain(level);
                AssetManager assets = SpellCircle.Instance.assets;

                // Letters: left, bottom (y + 1), right, top (y - 1); off the map reads as dirt.
                Assert.Same(assets.GetFrame("GrassGGDG"), Tile(terrain, 10, 10, 0));
                // A dirt tile reads DDDD even with grass all round it.
                Assert.Same(assets.GetFrame("DirtDDDD"), Tile(terrain, 11, 10, 0));
                // At (0, 0) the left and top neighbours are off the map and read as dirt, giving
                // DGGD.
                Assert.Same(assets.GetFrame("GrassDGGD"), Tile(terrain, 0, 0, 0));
                // Grass all round but dirt on the top-right diagonal adds that corner's overlay.
                Assert.Same(assets.GetFrame("GrassGGGG"), Tile(terrain, 20, 20, 0));
                Assert.Same(assets.GetFrame("GrassDUR"), Tile(terrain, 20, 20, 1));
                // Tile (10, 10) has only the one sprite, since all four of its diagonals are
                // grass.
                Assert.Single(terrain.Nodes[10, 127 - 10].Sprites);
            });
        }

        class CountingState : GameState
        {
            /// <summary>
            /// Counts Unload calls; the other overrides do nothing so that nothing else is tested.
            /// </summary>
            public int Unloads;
            public override void Load() { }
            public override void Initialize() { }
            public override void Update(GameTime gameTime) { }
            public override void Draw() { }
            public override void Unload() { Unloads++; }
        }

        [Fact]
        public void ChangingStateUnloadsTheStateItReplaces()
        {
            GameStateManager manager = new GameStateManager();
            CountingState replaced = new CountingState();
            CountingState next = new CountingState();
            manager.PushNewState(replaced);

            // Replacing the top state must unload the old one exactly once and put the new one on
            // top.
            manager.ChangeCurrentState(next);

            Assert.Equal(1, replaced.Unloads);
            Assert.Same(next, manager.GetTop());
        }

        static Frame Tile(XNAGame.Gameplay.Terrain terrain, int x, int y, int sprite)
        {
            // Nodes are indexed with the row flipped: level y 10 reads node row 117.
            return terrain.Nodes[x, 127 - y].Sprites[sprite].SpriteAnimation.GetCurrentFrame();
        }
    }
}
