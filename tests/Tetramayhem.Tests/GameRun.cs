using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tetramayhem.Tests
{
    /// <summary>
    /// Runs each test's body beside the real game in a process of its own: the game keeps its
    /// state in statics and its GL context on the thread that made it. The body runs on a second
    /// thread that takes turns with the game's Update, so it reads and drives the game between frames.
    /// </summary>
    public abstract class GameTest
    {
        /// <summary>
        /// In the test runner: runs the calling test in a new game process and returns true.
        /// In that process: returns false, and the test's body goes on beside the game.
        /// </summary>
        protected bool InParent(string pads = "One", [CallerMemberName] string test = null)
        {
            // current is set only in the game process's Main.
            if (GameRun.current != null)
                return false;
            // GetType() gives the concrete test class, whose method the child invokes by name.
            GameRun.RunChild(GetType().FullName, test, pads, GetType().Name + "." + test);
            return true;
        }

        protected static void Frames(int count) { GameRun.current.Frames(count); }

        protected static void Until(Func<bool> condition, int maxFrames = 1200, string what = "condition")
        {
            // Checked before each frame, so a condition already true costs no frame.
            for (int i = 0; !condition(); i++)
            {
                if (i >= maxFrames) throw new TimeoutException("Timed out after " + maxFrames + " frames waiting for " + what + " (state " + Tetramayhem.currentGameState + ")");
                Frames(1);
            }
        }

        /// <summary>Holds a control for a few frames, then lets it go.</summary>
        protected static void Tap(PlayerIndex player, string control, int frames = 3)
        {
            VirtualGamePads.Set(player, control, 1);
            Frames(frames);
            VirtualGamePads.Set(player, control, 0);
            // The two frames after release let the game see the release, so the next tap counts as
            // a new press.
            Frames(2);
        }

        protected static void Set(PlayerIndex player, string control, float value) { VirtualGamePads.Set(player, control, value); }

        protected static void ToMainMenu()
        {
            Until(() => Tetramayhem.currentGameState == GameState.MAINMENU && Tetramayhem.mainMenu.Enabled, 1800, "the main menu");
            Frames(20);
        }

        /// <summary>Taps a control of player One and waits out the menus' repeat timer.</summary>
        protected static void Press(string control) { Tap(PlayerIndex.One, control); Frames(20); }

        /// <summary>From the main menu, walks right `rights` times and starts that mode.</summary>
        protected static void StartFromMenu(int rights = 0)
        {
            ToMainMenu();
            for (int i = 0; i < rights; i++) Press("DPadRight");
            Tap(PlayerIndex.One, "A");
            // Play starts only when the fade is over. Input given during the fade is not checked.
            Until(() => Tetramayhem.currentGameState == GameState.INGAME && Tetramayhem.gameplayComponent.Enabled && !Tetramayhem.fadeScreen.Enabled, 600, "play");
        }

        /// <summary>Kills every player and waits for the end-level screen, then A saves the score.</summary>
        protected static void LoseAndSave()
        {
            foreach (Player p in PlayerManager.playersPlayingList.Values) p.health = 0;
            Until(() => Tetramayhem.currentGameState == GameState.GAMEOVER && Tetramayhem.gameOverScreen.Enabled, 900, "the end-level screen");
            Assert.False(GameOverScreen.isWin);
            Press("A");
            Until(() => Tetramayhem.currentGameState == GameState.HIGHSCORES && !Tetramayhem.fadeScreen.Enabled, 600, "the high scores");
        }

        /// <summary>A private field of a type or an object.</summary>
        protected static object Field(Type type, object obj, string name)
        {
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(obj);
        }

        /// <summary>Presses or lets go a key through SDL's event queue, as the window would get it,
        /// and waits for the game to see it.</summary>
        protected static void Key(int sdlKeycode, bool down)
        {
            // 56 bytes, the size of an SDL_Event.
            byte[] ev = new byte[56];
            BitConverter.GetBytes(down ? 0x300u : 0x301u).CopyTo(ev, 0); // SDL_KEYDOWN / SDL_KEYUP
            ev[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(sdlKeycode).CopyTo(ev, 20);
            GameRun.SDL_PushEvent(ev);
            // Lower-case letter keycodes are ASCII, and XNA Keys use the upper-case codes ('a' 97
            // → Keys.A 65). The arrow keycodes are mapped one by one.
            Keys key = sdlKeycode >= 'a' && sdlKeycode <= 'z' ? (Keys)(sdlKeycode - 32)
                : sdlKeycode == 0x40000050 ? Keys.Left : sdlKeycode == 0x4000004F ? Keys.Right
                : sdlKeycode == 0x40000052 ? Keys.Up : sdlKeycode == 0x40000051 ? Keys.Down : (Keys)sdlKeycode;
            // SDL delivers the event on a later frame, so this waits until the keyboard state
            // shows it.
            Until(() => Keyboard.GetState().IsKeyDown(key) == down, 60, "the key " + key);
        }
    }

    public class GameRun : GameComponent
    {
        internal static GameRun current;

        [DllImport("libSDL2-2.0.so.0")]
        internal static extern int SDL_PushEvent(byte[] ev);

        /// <summary>
        /// The two semaphores hand control back and forth, so the game and the body never run at
        /// once.
        /// </summary>
        private readonly SemaphoreSlim gameTurn = new SemaphoreSlim(0), bodyTurn = new SemaphoreSlim(0);
        /// <summary>
        /// Starts at 1, so the very first Update hands control to the body.
        /// </summary>
        private int waitFrames = 1;
        private bool done;
        internal bool exitExpected;
        private Exception failure;

        /// <summary>
        /// Runs after every other component, so the body sees a finished frame.
        /// </summary>
        public GameRun(Game game) : base(game) { UpdateOrder = int.MaxValue; }

        internal void Frames(int count)
        {
            // Set before the release, so the game counts down the new number.
            waitFrames = count;
            gameTurn.Release();
            bodyTurn.Wait();
        }

        public override void Update(GameTime gameTime)
        {
            // Once the body has finished, Update stops handing over and exits the game.
            if (!done && --waitFrames <= 0)
            {
                bodyTurn.Release();
                gameTurn.Wait();
            }
            if (done)
                Game.Exit();
        }

        private void Body(string typeName, string method)
        {
            // Waits for the first Update, so the game is set up before the body touches its
            // statics.
            bodyTurn.Wait();
            try
            {
                Type type = Type.GetType(typeName);
                // A fresh instance of the test class. Here InParent returns false, so the body
                // runs.
                type.GetMethod(method).Invoke(Activator.CreateInstance(type), null);
            }
            catch (TargetInvocationException e) { failure = e.InnerException; }
            catch (Exception e) { failure = e; }
            // done is set before the release, so the woken Update sees it and exits.
            done = true;
            gameTurn.Release();
        }

        /// <summary>The game process: the game made and run as Program does, with the test's body beside it.</summary>
        public static int Main(string[] args)
        {
            using (Tetramayhem game = new Tetramayhem())
            {
                VirtualGamePads.Attach(game);
                current = new GameRun(game);
                game.Components.Add(current);
                Thread body = new Thread(() => current.Body(args[0], args[1]));
                // Background, so a body left waiting cannot keep the process alive after the game
                // ends.
                body.IsBackground = true;
                body.Start();
                game.Run();
            }
            // exitExpected lets a test that quits the game itself pass without the body finishing.
            if (current.failure != null || !(current.done || current.exitExpected))
            {
                Console.WriteLine("FAILED: " + (current.failure?.ToString() ?? "the game ended before the test did"));
                return 1;
            }
            Console.WriteLine("PASSED");
            return 0;
        }

        internal static void RunChild(string typeName, string method, string pads, string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "tetramayhem-tests", name);
            // A fresh folder per test, so an earlier run's scores and pads script do not carry
            // over.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            string script = Path.Combine(dir, "pads.txt");
            // One script line per listed pad, e.g. "One Two" gives two lines.
            File.WriteAllText(script, string.Join("\n", Array.ConvertAll(pads.Split(' '), p => "0 " + p + " A 0")) + "\n");

            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add("exec");
            info.ArgumentList.Add(typeof(GameRun).Assembly.Location);
            info.ArgumentList.Add(typeName);
            info.ArgumentList.Add(method);
            info.Environment["TETRAMAYHEM_PADS"] = script;
            // On Linux, LocalApplicationData follows XDG_DATA_HOME, so each test's score file
            // lives in its own folder.
            info.Environment["XDG_DATA_HOME"] = Path.Combine(dir, "data");
            if (Environment.GetEnvironmentVariable("ALSOFT_DRIVERS") == null)
                info.Environment["ALSOFT_DRIVERS"] = "null";
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                // Both streams are read while waiting, so a full pipe cannot stall the child.
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                // 300000 ms is five minutes.
                if (!process.WaitForExit(300000))
                {
                    process.Kill(true);
                    Assert.Fail(name + ": the game did not finish in time\n" + output.Result + error.Result);
                }
                string all = output.Result + error.Result;
                // Needs both exit code 0 and the PASSED line.
                Assert.True(process.ExitCode == 0 && all.Contains("PASSED"), name + " failed in the game process (exit " + process.ExitCode + "):\n" + all);
            }
        }
    }
}
