using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using XNAGame;
using XNAGame.Architexture;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The one SpellCircle of the test process, running its own loop on its own thread. Test code
    /// runs on that thread between the input poll and the state update of a frame: a real window,
    /// so that xdotool's key presses and clicks reach the game as a player's do.
    /// </summary>
    public sealed class GameHost : GameComponent
    {
        public static readonly GameHost Instance = Start();

        public new readonly SpellCircle Game;
        readonly ConcurrentQueue<Action> Work = new ConcurrentQueue<Action>();
        int FrameCount;

        GameHost(SpellCircle game) : base(game)
        {
            Game = game;
        }

        static GameHost Start()
        {
            TaskCompletionSource<GameHost> started = new TaskCompletionSource<GameHost>();
            Thread thread = new Thread(() =>
            {
                try
                {
                    SpellCircle game = new SpellCircle();
                    GameHost host = new GameHost(game);
                    game.Components.Add(host);
                    host.Work.Enqueue(() => started.SetResult(host));
                    game.Run();
                }
                catch (Exception e)
                {
                    started.TrySetException(e);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return started.Task.GetAwaiter().GetResult();
        }

        public override void Update(GameTime gameTime)
        {
            // One piece of work a frame, so that each Run call starts a frame of its own.
            Interlocked.Increment(ref FrameCount);
            if (Work.TryDequeue(out Action action))
                action();
        }

        public T Run<T>(Func<T> function)
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>();
            Work.Enqueue(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (!done.Task.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("The game loop did not run the test's work");
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action action)
        {
            Run(() => { action(); return 0; });
        }

        public void Frames(int count)
        {
            int target = Run(() => FrameCount) + count;
            while (Volatile.Read(ref FrameCount) < target)
                Thread.Sleep(2);
        }

        /// <summary>
        /// Empties the state stack and pushes state, as the menus push theirs.
        /// </summary>
        public T Show<T>(T state) where T : GameState
        {
            Run(() =>
            {
                Game.GameStateManager.GameStates.Clear();
                Game.GameStateManager.PushNewState(state);
            });
            return state;
        }

        public GameState Top()
        {
            return Run(() => Game.GameStateManager.GetTop());
        }

        /// <summary>
        /// Holds a key down for a few frames as a real X event; MonoGame polls state, so a quick
        /// tap can fall between two frames.
        /// </summary>
        public void Hold(string key)
        {
            Xdotool("keydown " + key);
            Frames(4);
            Xdotool("keyup " + key);
            Frames(2);
        }

        /// <summary>
        /// Moves the pointer to a screen-space point ((0, 0) the window's centre, (0.5, 0.5) its
        /// top-right corner), then presses and releases the left button across a few frames.
        /// </summary>
        public void Click(Vector2 screenSpace)
        {
            MoveMouse(screenSpace);
            Xdotool("mousedown 1");
            Frames(4);
            Xdotool("mouseup 1");
            Frames(2);
        }

        public void MoveMouse(Vector2 screenSpace)
        {
            Rectangle bounds = Run(() => Game.Window.ClientBounds);
            int x = bounds.X + (int)((screenSpace.X + 0.5f) * bounds.Width);
            int y = bounds.Y + (int)((0.5f - screenSpace.Y) * bounds.Height);
            Xdotool("mousemove " + x + " " + y);
            Frames(3);
        }

        public static void Xdotool(string arguments)
        {
            Process.Start("xdotool", arguments).WaitForExit();
        }
    }
}
