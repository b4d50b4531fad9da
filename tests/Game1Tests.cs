/*
 * These tests run real Game1 windows and drive them from outside. One test runs a single frame and
 * reads the window, back buffer and private sprite fields. The other two run the game loop on the
 * test thread while a script thread moves the real mouse with xdotool or presses Back on a virtual
 * gamepad. Each script polls Game1's private fields, which Update changes, and compares them with
 * expected values. Run returns when the script thread calls Exit, and any failure raised on that
 * thread is rethrown on the test thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Each test creates a Game, and MonoGame keeps one window and one SDL state per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsGame1.Tests
{
    public class Game1Tests : IDisposable
    {
        // A disposed game leaves its GL context for the next game's run loop to delete, after
        // SDL_Quit closed its display, which crashes Mesa: drop it unused after each test.
        public void Dispose()
        {
            FieldInfo queue = typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static);
            ((List<IntPtr>)queue.GetValue(null)).Clear();
        }

        /// <summary>
        /// For an array field this returns the array Game1 itself holds, so later reads see
        /// Update's writes; a struct such as MouseState comes back as a copy taken at the time of
        /// the call.
        /// </summary>
        static T Field<T>(Game1 game, string name)
        {
            return (T)typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        }

        static void WaitUntil(Func<bool> condition, string what)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                // The condition is polled every 10 ms, and the test fails once 10 seconds have
                // passed without it holding.
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out waiting for " + what);
                Thread.Sleep(10);
            }
        }

        static void Xdotool(string arguments)
        {
            using (Process xdotool = Process.Start("xdotool", arguments))
            {
                // Waiting for exit means the input event has been sent before the caller starts
                // polling for its effect.
                xdotool.WaitForExit();
            }
        }

        // Only Run() pumps SDL's events, which refresh the mouse and gamepad state; the script runs
        // beside it on another thread and ends it.
        static void RunWith(Game1 game, Action<ManualResetEventSlim> script)
        {
            Exception failure = null;
            ManualResetEventSlim runEnded = new ManualResetEventSlim();
            Thread thread = new Thread(() =>
            {
                // Exit sits in finally so that Run returns even when the script throws.
                try { script(runEnded); }
                catch (Exception e) { failure = e; }
                finally { game.Exit(); }
            });
            thread.Start();
            game.Run();
            // This is set only after Run has returned, so a script can tell an early end from a
            // normal one.
            runEnded.Set();
            thread.Join();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        [Fact]
        public void StartOpensTheWindowAndLaysSevenPicturesInARow()
        {
            using (Game1 game = new Game1())
            {
                game.RunOneFrame();

                Assert.Equal("連續的滑鼠按鍵輸入", game.Window.Title);
                Assert.Equal(640, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(480, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Texture2D[] textures = Field<Texture2D[]>(game, "mySpriteTexture");
                Assert.Equal(new[] { "D1", "D2", "D3", "D4", "D5", "D6", "D7" }, textures.Select(t => t.Name));
                // For i from 0 to 6 this gives x = 40, 120, ..., 520, all at y = 100.
                Assert.Equal(Enumerable.Range(0, 7).Select(i => new Point(40 + 80 * i, 100)),
                             Field<Point[]>(game, "mySpritePos"));
            }
        }

        // Each step waits until Update has stored the mouse state it acted on as oldMouseState.
        static void Step(Game1 game, string xdotool, Func<MouseState, bool> seen)
        {
            Xdotool(xdotool);
            WaitUntil(() => seen(Field<MouseState>(game, "oldMouseState")), xdotool);
        }

        static void Drag(Game1 game, Point from, Point by)
        {
            // xdotool's mousemove takes screen coordinates, so each game-relative point is offset
            // by the window's client position.
            Rectangle window = game.Window.ClientBounds;
            Xdotool("mousemove " + (window.X + from.X) + " " + (window.Y + from.Y));
            Step(game, "mousedown 1", m => m.LeftButton == ButtonState.Pressed && m.Position == from);
            Step(game, "mousemove_relative -- " + by.X + " " + by.Y, m => m.Position == from + by);
            Step(game, "mouseup 1", m => m.LeftButton == ButtonState.Released);
        }

        [Fact]
        public void LeftButtonDragsThePictureUnderThePressAndKeepsTheGrabOffset()
        {
            using (Game1 game = new Game1())
            {
                RunWith(game, _ =>
                {
                    Point[] positions = Field<Point[]>(game, "mySpritePos");
                    // LoadContent runs inside Run, so the script waits until the last sprite, D7,
                    // sits at its starting place.
                    WaitUntil(() => positions[6] == new Point(520, 100), "LoadContent");
                    Point[] expected = (Point[])positions.Clone();

                    // The press at (210,110) is on D3 at (200,100), a grab offset of (10,10).
                    // Moving the mouse by (30,40) leaves the cursor at (240,150), which puts D3 at
                    // (230,140).
                    Drag(game, new Point(210, 110), new Point(30, 40));
                    expected[2] = new Point(230, 140);
                    Assert.Equal(expected, positions);

                    // This press is expected to hit no picture, so no position changes.
                    Drag(game, new Point(600, 400), new Point(-50, -20));
                    Assert.Equal(expected, positions);

                    // D5 moved to (320,100) overlaps D4 at (280,100) from x=288 to 312.
                    Drag(game, new Point(360, 100), new Point(-40, 0));
                    expected[4] = new Point(320, 100);
                    // Only D4 (index 3) is expected to follow this drag, moving by (0,60), while
                    // D5 stays where the previous drag left it.
                    Drag(game, new Point(300, 100), new Point(0, 60));
                    expected[3] = new Point(280, 160);
                    Assert.Equal(expected, positions);
                });
            }
        }

        [Fact]
        public void BackOnGamepadOneEndsRun()
        {
            using (Game1 game = new Game1())
            {
                IntPtr pad = VirtualGamePad.Attach();
                RunWith(game, runEnded =>
                {
                    // Also checking runEnded stops a wait of up to 10 seconds if Run has already
                    // ended.
                    WaitUntil(() => GamePad.GetState(PlayerIndex.One).IsConnected || runEnded.IsSet, "gamepad one");
                    // After a short pause Run must still be going. This shows that pressing Back
                    // ends Run, not connecting the pad.
                    Thread.Sleep(200);
                    Assert.False(runEnded.IsSet, "Run() ended before Back was pressed");
                    VirtualGamePad.PressBack(pad);
                    Assert.True(runEnded.Wait(TimeSpan.FromSeconds(10)), "Back on gamepad one did not end Run()");
                });
            }
        }
    }
}
