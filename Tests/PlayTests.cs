/*
 * Drives the running game through a shared host to check whole play scenarios: starting level one,
 * casting, kills and mineral drops, picking minerals up, the spell menu, the snake's weak point,
 * teleporting and game over. Each test starts a game from the main menu and moves actors or feeds
 * mouse and key input. It then advances frames and reads the game's actors back to compare them
 * against the level file. Every read or write of game objects goes through Host.Run, which also
 * hands back the delegate's result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Level;
using Microsoft.Xna.Framework;
using XNAGame;
using XNAGame.Gameplay;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        /// <summary>
        /// One host instance serves every test, so settings a test changes on it carry over unless
        /// the test sets them back.
        /// </summary>
        readonly GameHost Host = GameHost.Instance;
        /// <summary>
        /// Loaded once from the same path the game uses for its first level, so expectations come
        /// from the very file the game reads.
        /// </summary>
        static readonly LevelData Level1 = Load(MainGameState.FirstLevel);

        static LevelData Load(string path)
        {
            return LevelData.LoadFromFile(Path.Combine(AppContext.BaseDirectory, path));
        }

        MainGameState StartGame()
        {
            MainMenuState menu = Host.Show(new MainMenuState());
            Host.Run(menu.StartMainState);
            // The cast throws if starting did not leave a MainGameState on top.
            return (MainGameState)Host.Top();
        }

        static Player Wizard(MainGameState game)
        {
            // Single throws unless exactly one Player is among the actors.
            return game.GameActors.OfType<Player>().Single();
        }

        static List<Vector2> Cells(LevelData level, Objects kind)
        {
            List<Vector2> cells = new List<Vector2>();
            for (int x = 0; x < LevelData.MapSize; x++)
                for (int y = 0; y < LevelData.MapSize; y++)
                    if (level.Objects[x, y] == kind)
                        cells.Add(new Vector2(x - 64, 63 - y));
            return cells;
        }

        /// <summary>
        /// As the wizard's spell does: a particle set up, stepped once to place its box, then added.
        /// </summary>
        static void Hit(MainGameState game, Vector2 position)
        {
            SpellParticle particle = new SpellParticle(game);
            particle.LifeSpan = 1.0f;
            particle.Position = position;
            particle.Damage = 100.0f;
            particle.Update(0.0f);
            game.GameActors.Add(particle);
        }

        static List<SnakeShadeBody> Chain(SnakeShade head)
        {
            List<SnakeShadeBody> chain = new List<SnakeShadeBody>();
            // Segments come out in order from the head outward; the list is empty when the head
            // has no Child.
            for (SnakeShadeBody segment = head.Child; segment != null; segment = segment.Child)
                chain.Add(segment);
            return chain;
        }

        [Fact]
        public void StartGameLoadsLevelOneWithTheWizardEnemiesAndTeleporter()
        {
            MainMenuState menu = Host.Show(new MainMenuState());
            Host.Run(() =>
            {
                menu.StartMainState();
                // The checks run in the same Run call as the start, so they see the level exactly
                // as loaded.
                MainGameState game = (MainGameState)Host.Game.GameStateManager.GetTop();

                Assert.Equal(Cells(Level1, Objects.PlayerSpawn).Single(), Wizard(game).Position);
                Assert.Equal(Cells(Level1, Objects.Shade).Count, game.GameActors.OfType<Shade>().Count());
                Assert.Equal(Cells(Level1, Objects.SpiderShade).Count, game.GameActors.OfType<SpiderShade>().Count());
                // Equal compares the sequences in order, so teleporter actors must appear in the
                // scan order of Cells, columns outer and rows inner.
                Assert.Equal(Cells(Level1, Objects.Teleporter), game.GameActors.OfType<Teleporter>().Select(t => t.Position));

                SnakeShade head = game.GameActors.OfType<SnakeShade>().Single();
                Assert.Equal(Cells(Level1, Objects.SnakeShade).Single(), head.Position);
                List<SnakeShadeBody> chain = Chain(head);
                Assert.Equal(Cells(Level1, Objects.SnakeBody).Count, chain.Count);
                // Matching this count with the chain's length means no body segment sits outside
                // the chain.
                Assert.Equal(chain.Count, game.GameActors.OfType<SnakeShadeBody>().Count());
                for (int i = 0; i < chain.Count; i++)
                {
                    Assert.Same(head, chain[i].Head);
                    // The first segment's Parent is null, not the head; each later one points to
                    // the segment before it.
                    Assert.Same(i == 0 ? null : chain[i - 1], chain[i].Parent);
                    // Only the last segment is a weak point.
                    Assert.Equal(i == chain.Count - 1, chain[i].WeakPoint);
                }
                Assert.False(head.WeakPoint);
            });
        }

        [Fact]
        public void CastingSpawnsParticlesAndTheirDescendants()
        {
            MainGameState game = StartGame();
            Player wizard = Host.Run(() => Wizard(game));
            Host.Run(() =>
            {
                // The wizard is moved clear of logs and enemies with room to the right, and equip
                // slot 0 gets a mineral whose RecursionDepth is 2.
                wizard.Position = OpenRunToTheRight(12);
                wizard.Minerals[0] = new MineralProperties { RecursionDepth = 2, Life = 0.2f };
            });
            // The pointer goes to the right of centre, along the open run found above.
            Host.MoveMouse(new Vector2(0.45f, 0.0f));
            Host.Frames(20);

            HashSet<int> depths = new HashSet<int>();
            GameHost.Xdotool("keydown space");
            for (int frame = 0; frame < 40; frame++)
                depths.UnionWith(Host.Run(() => game.GameActors.OfType<SpellParticle>().Select(p => p.RecursionDepth).ToList()));
            GameHost.Xdotool("keyup space");

            Assert.Contains(1, depths);
            Assert.Contains(0, depths);

            // Keyboard aiming with no walking key held still sends the spell somewhere.
            Host.Frames(40);
            List<Vector2> positions = new List<Vector2>();
            Host.Run(() => Host.Game.CurrentAimingStyle = SpellCircle.AimingStyle.Keyboard);
            GameHost.Xdotool("keydown space");
            for (int frame = 0; frame < 20; frame++)
                positions.AddRange(Host.Run(() => game.GameActors.OfType<SpellParticle>().Select(p => p.Position).ToList()));
            GameHost.Xdotool("keyup space");
            // The host is shared, so the aiming style is set back to Mouse for the tests that
            // follow.
            Host.Run(() => Host.Game.CurrentAimingStyle = SpellCircle.AimingStyle.Mouse);

            Assert.NotEmpty(positions);
            // Every particle position seen must be a real number in both coordinates.
            Assert.All(positions, position => Assert.False(float.IsNaN(position.X) || float.IsNaN(position.Y)));
        }

        /// <summary>
        /// The world position of a cell of level 1 with that many open cells to its right, in its
        /// row and the rows beside it, and no enemy near.
        /// </summary>
        static Vector2 OpenRunToTheRight(int length)
        {
            // Only shades, spiders and snake heads count as enemies here; snake body cells are not
            // checked.
            List<Vector2> enemies = Cells(Level1, Objects.Shade).Concat(Cells(Level1, Objects.SpiderShade)).Concat(Cells(Level1, Objects.SnakeShade)).ToList();
            for (int y = 2; y < LevelData.MapSize - 2; y++)
            {
                // The x bound keeps x + length at most MapSize - 3, and the y bound keeps rows y -
                // 1 and y + 1 inside the map.
                for (int x = 2; x < LevelData.MapSize - length - 2; x++)
                {
                    Vector2 position = new Vector2(x - 64, 63 - y);
                    // For length 12, every enemy must be more than 24 units away.
                    bool open = enemies.All(e => Vector2.Distance(e, position) > 2 * length);
                    // Checks length + 1 columns, x through x + length, in three rows, for 39 cells
                    // when length is 12; the loop stops as soon as one has a doodad.
                    for (int i = 0; i <= length && open; i++)
                        for (int row = y - 1; row <= y + 1; row++)
                            open &= Level1.DooDads[x + i, row] == Level.DooDads.None;
                    if (open)
                        return position;
                }
            }
            // Throws when no row, scanned top to bottom, has such a run.
            throw new InvalidOperationException("level 1 has no open run of " + length);
        }

        [Fact]
        public void SpellKillsAnEnemyWhichLeavesAMineral()
        {
            MainGameState game = StartGame();
            List<Enemy> enemies = Host.Run(() =>
            {
                // Hit puts a particle right on each target, so the kill does not depend on aiming.
                List<Enemy> targets = new List<Enemy> { game.GameActors.OfType<Shade>().First(), game.GameActors.OfType<SpiderShade>().First() };
                foreach (Enemy enemy in targets)
                    Hit(game, enemy.Position);
                return targets;
            });
            // Two frames pass so the hits, the removals and the drops can take effect before
            // anything is read.
            Host.Frames(2);

            Host.Run(() =>
            {
                List<MineralProperties> dropped = game.GameActors.OfType<Mineral>().Select(m => m.MineralProperties).ToList();
                Assert.DoesNotContain(enemies[0], game.GameActors);
                Assert.DoesNotContain(enemies[1], game.GameActors);
                // Contains uses equality, so each enemy's MineralProperties must equal one carried
                // by a dropped Mineral.
                Assert.Contains(((Shade)enemies[0]).MineralProperties, dropped);
                Assert.Contains(((SpiderShade)enemies[1]).MineralProperties, dropped);
            });
        }

        [Fact]
        public void MineralWalkedOverGoesToTheFirstFreeEquipSlotThenTheInventory()
        {
            MainGameState game = StartGame();
            Player wizard = Host.Run(() => Wizard(game));
            MineralProperties first = new MineralProperties();
            MineralProperties second = new MineralProperties();
            Host.Run(() =>
            {
                wizard.Minerals[0] = new MineralProperties();
                // Slots 0 and 2 are filled, leaving slot 1 as the first free equip slot.
                wizard.Minerals[2] = new MineralProperties();
                game.GameActors.Add(new Mineral(wizard.Position, first));
            });
            // Frames pass before the second mineral is added, so the first is picked up on its
            // own.
            Host.Frames(2);
            Host.Run(() => game.GameActors.Add(new Mineral(wizard.Position, second)));
            Host.Frames(2);

            Host.Run(() =>
            {
                Assert.Same(first, wizard.Minerals[1]);
                // With slot 1 now taken, the second mineral must go to Inventory[0] and not to an
                // equip slot.
                Assert.Same(second, wizard.Inventory[0]);
                // Both minerals left the actor list once picked up.
                Assert.Empty(game.GameActors.OfType<Mineral>());
            });
        }

        [Fact]
        public void SpellMenuAndInventoryMoveMineralsBetweenThem()
        {
            MainGameState game = StartGame();
            Player wizard = Host.Run(() => Wizard(game));
            MineralProperties mineral = new MineralProperties();
            Host.Run(() => wizard.Minerals[0] = mineral);

            // q stays held through both clicks; the click points are the coordinates Host.Click
            // takes.
            GameHost.Xdotool("keydown q");
            Host.Click(new Vector2(-0.25f, 0.14f));
            // The slots are read between the two clicks, so the array keeps the middle state.
            MineralProperties[] afterSpellMenu = Host.Run(() => new[] { wizard.Minerals[0], wizard.Inventory[0] });
            Host.Click(new Vector2(0.125f, 0.1875f));
            GameHost.Xdotool("keyup q");

            // The first click emptied equip slot 0 and put the mineral in Inventory[0].
            Assert.Equal(new[] { null, mineral }, afterSpellMenu);
            Host.Run(() =>
            {
                Assert.Same(mineral, wizard.Minerals[0]);
                // The second click moved it back, leaving the inventory slot empty.
                Assert.Null(wizard.Inventory[0]);
            });
        }

        [Fact]
        public void KillingTheSnakesWeakPointMovesItTowardTheHead()
        {
            MainGameState game = StartGame();
            SnakeShade head = Host.Run(() => game.GameActors.OfType<SnakeShade>().Single());
            // The chain is read before the hit, so it still lists the segment about to die.
            List<SnakeShadeBody> chain = Host.Run(() => Chain(head));
            SnakeShadeBody weak = chain[chain.Count - 1];
            Host.Run(() => Hit(game, weak.Position));
            Host.Frames(2);

            Host.Run(() =>
            {
                Assert.DoesNotContain(weak, game.GameActors);
                // The weak point must now sit on the head or on a segment nearer it.
                Assert.True(head.WeakPoint || chain.Take(chain.Count - 1).Any(segment => segment.WeakPoint));
                Assert.Contains(weak.MineralProperties, game.GameActors.OfType<Mineral>().Select(m => m.MineralProperties));
            });
        }

        [Fact]
        public void TeleporterLoadsTheNextLevelWithTheSameWizard()
        {
            MainGameState game = StartGame();
            Player wizard = Host.Run(() => Wizard(game));
            MineralProperties mineral = new MineralProperties();
            List<Actor> levelOneActors = Host.Run(() =>
            {
                wizard.Minerals[1] = mineral;
                wizard.Position = game.GameActors.OfType<Teleporter>().Single().Position;
                // The list object itself is returned so it can be compared by reference once the
                // level has changed.
                return game.GameActors;
            });
            Host.Frames(3);

            // Level two is read from its file so the wizard's new position and the teleporters can
            // be checked against it.
            LevelData level2 = Load("Content/Levels/Level2.lvl");
            Host.Run(() =>
            {
                // A different actor list shows the level was replaced.
                Assert.NotSame(levelOneActors, game.GameActors);
                // The same Player object carries over, and with it the mineral set in slot 1.
                Assert.Same(wizard, Wizard(game));
                Assert.Equal(Cells(level2, Objects.PlayerSpawn).Single(), wizard.Position);
                Assert.Same(mineral, wizard.Minerals[1]);
                Assert.Equal(Cells(level2, Objects.Teleporter), game.GameActors.OfType<Teleporter>().Select(t => t.Position));
            });
        }

        [Fact]
        public void WizardAtNoHealthBringsGameOverWhoseRestartStartsANewGame()
        {
            MainGameState game = StartGame();
            Player wizard = Host.Run(() => Wizard(game));
            Shade shade = Host.Run(() => game.GameActors.OfType<Shade>().First());

            // Up to 300 Run calls, each putting the shade on the wizard, ending early once game
            // over is on top.
            for (int frame = 0; frame < 300 && !(Host.Top() is GameOverState); frame++)
                Host.Run(() => shade.Position = wizard.Position);

            // Fails here if 300 calls pass without a game over.
            GameOverState gameOver = Assert.IsType<GameOverState>(Host.Top());
            Host.Run(gameOver.StartNewGame);
            MainGameState newGame = Assert.IsType<MainGameState>(Host.Top());
            // Restarting builds a new Player, not the one that died.
            Assert.NotSame(wizard, Host.Run(() => Wizard(newGame)));
        }
    }
}
