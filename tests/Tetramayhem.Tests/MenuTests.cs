/*
 * Drives the main menu, the options screen, the instructions video and the window keys through
 * simulated keyboard, stick and d-pad input, and checks the menu's private state with reflection.
 * Most tests start at the main menu, move between screens, and wait with UntilState until each new
 * game state has finished its fade. Audio volumes are checked against the AudioCategory objects
 * themselves, and full screen is checked against the SDL window flags.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Tetramayhem.Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// This imports SDL2's SDL_GetWindowFlags, which returns the window's flag bitmask, so the
        /// test can check full screen at the window level as well as in GraphicsDeviceManager.
        /// </summary>
        [DllImport("libSDL2-2.0.so.0")]
        static extern uint SDL_GetWindowFlags(IntPtr window);

        /// <summary>
        /// These values are keyboard codes passed to Key: the arrow keys use SDL's 0x40000000-based
        /// keycodes, while Enter and Backspace use their ASCII values.
        /// </summary>
        const int Left = 0x40000050, Right = 0x4000004F, Enter = 13, Backspace = 8;

        /// <summary>
        /// Takes the reflected type from the object's runtime type.
        /// </summary>
        static object Field(object owner, string name) { return Field(owner.GetType(), owner, name); }

        static SelectedItem Selected() { return (SelectedItem)Field(Tetramayhem.mainMenu, "currentSelectedItem"); }

        /// <summary>
        /// Reads the private _volume field, which may be a float array, in which case its first
        /// element is read, or a single float.
        /// </summary>
        static float Volume(AudioCategory category)
        {
            object volume = Field(category, "_volume");
            return volume is float[] shared ? shared[0] : (float)volume;
        }

        /// <summary>
        /// Holds the key for three frames, then releases it and waits 20 frames, so the menu sees
        /// one press and settles.
        /// </summary>
        static void PressKey(int key) { Key(key, true); Frames(3); Key(key, false); Frames(20); }

        static void UntilState(GameState state)
        {
            // Also waits until the fade screen is disabled, then adds 20 frames before the test
            // sends more input.
            Until(() => Tetramayhem.currentGameState == state && !Tetramayhem.fadeScreen.Enabled, 600, state.ToString());
            Frames(20);
        }

        [Fact]
        public void MainMenuWalksWithKeysStickAndDPadAndSelects()
        {
            if (InParent()) return;
            ToMainMenu();
            Assert.Equal(SelectedItem.PLAY, Selected());
            Press("DPadRight");
            Assert.Equal(SelectedItem.INSTRUCTIONS, Selected()); // Hardcore and Survival are locked
            PressKey(Right);
            Assert.Equal(SelectedItem.OPTIONS, Selected());
            // A full right push on the left stick, then a return to centre, counts as one Right
            // step.
            Set(PlayerIndex.One, "LeftX", 1); Frames(3); Set(PlayerIndex.One, "LeftX", 0); Frames(20);
            Assert.Equal(SelectedItem.HIGHSCORES, Selected());
            Press("A");
            UntilState(GameState.HIGHSCORES);
            Assert.True(Tetramayhem.highScores.Visible);
        }

        [Fact]
        public void MainMenuWrapsSkipsLockedModesAndStartsHardcoreOnceUnlocked()
        {
            if (InParent()) return;
            ToMainMenu();
            // Left from Play, the first item, wraps to High Scores, the last.
            PressKey(Left);
            Assert.Equal(SelectedItem.HIGHSCORES, Selected());
            Press("DPadRight");
            Assert.Equal(SelectedItem.PLAY, Selected());
            Press("DPadLeft");
            // Three Lefts from Play pass High Scores and Options and reach Instructions.
            Press("DPadLeft");
            Press("DPadLeft");
            Assert.Equal(SelectedItem.INSTRUCTIONS, Selected());
            Press("DPadLeft");
            Assert.Equal(SelectedItem.PLAY, Selected()); // back over the locked modes

            // Setting the flag directly unlocks the two modes without playing a game first.
            HighScores.scoresToDraw.arcadeCompleted = true;
            Press("DPadRight");
            Assert.Equal(SelectedItem.HARDCORE, Selected());
            Press("DPadRight");
            Assert.Equal(SelectedItem.SURVIVAL, Selected());
            Press("DPadLeft");
            Assert.Equal(SelectedItem.HARDCORE, Selected());
            PressKey(Enter);
            UntilState(GameState.INGAME);
            Assert.Equal(GameMode.HARDCORE, GameplayComponent.mode);
            // Starting a mode also selects that mode's high score sheet.
            Assert.Equal(CurrentSheet.HARDCORE, HighScores.currentSheet);
        }

        [Fact]
        public void OptionsMovesTheMusicSliderAndReturns()
        {
            if (InParent()) return;
            ToMainMenu();
            Press("DPadRight");
            // The second Right reaches Options, because Right skips the locked modes.
            Press("DPadRight");
            Press("A");
            UntilState(GameState.OPTIONS);
            Press("DPadDown");
            // Holding Left for ten frames lowers the music slider from 1 to a value between 0.5
            // and 0.9.
            Set(PlayerIndex.One, "DPadLeft", 1); Frames(10); Set(PlayerIndex.One, "DPadLeft", 0); Frames(2);
            Assert.InRange(OptionsMenu.musicVolume, 0.5f, 0.9f);
            Assert.Equal(1f, OptionsMenu.soundVolume);
            Assert.Equal(OptionsMenu.musicVolume, Volume(Tetramayhem.musicCategory));
            // The new volume reaches both the stored music category and the engine's "Music"
            // category.
            Assert.Equal(OptionsMenu.musicVolume, Volume(Tetramayhem.audioEngine.GetCategory("Music")));
            Press("B");
            UntilState(GameState.MAINMENU);
            Assert.True(Tetramayhem.mainMenu.Enabled);
        }

        [Fact]
        public void OptionsWrapsClampsAndReturnsToThePauseMenu()
        {
            if (InParent()) return;
            ToMainMenu();
            Press("A");
            UntilState(GameState.INGAME);
            Press("Start");
            Assert.Equal(GameState.PAUSEMENU, Tetramayhem.currentGameState);
            // Down moves from Resume to Options on the pause menu.
            Press("DPadDown");
            Press("A");
            UntilState(GameState.OPTIONS);

            Press("DPadUp");
            Assert.Equal(Option.MUSIC, (Option)Field(Tetramayhem.optionsMenu, "currentOption"));
            Press("DPadDown");
            Assert.Equal(Option.SFX, (Option)Field(Tetramayhem.optionsMenu, "currentOption"));
            Set(PlayerIndex.One, "LeftX", 1); Frames(10); Set(PlayerIndex.One, "LeftX", 0); Frames(2);
            Assert.Equal(1f, OptionsMenu.soundVolume); // already at the top
            // Holding Left for 60 frames drives the SFX slider to notch 0, a volume of about 0.
            Set(PlayerIndex.One, "LeftX", -1); Frames(60); Set(PlayerIndex.One, "LeftX", 0); Frames(2);
            Assert.Equal(0, (int)Field(Tetramayhem.optionsMenu, "sfxNotch"));
            Assert.InRange(OptionsMenu.soundVolume, 0f, 0.02f);
            Assert.Equal(OptionsMenu.soundVolume, Volume(Tetramayhem.sfxCategory));
            Assert.Equal(1f, OptionsMenu.musicVolume);

            // Because Options was opened from the pause menu, Backspace returns there rather than
            // to the main menu.
            PressKey(Backspace);
            UntilState(GameState.PAUSEMENU);
            Assert.True(Tetramayhem.pauseMenu.Enabled);
        }

        [Fact]
        public void InstructionsPlayTheVideoUntilBackOrItsEnd()
        {
            if (InParent()) return;
            ToMainMenu();
            // With the modes locked, one Right from Play lands on Instructions.
            Press("DPadRight");
            Press("A");
            Assert.True(MenuOptions.tutorialVideoPlaying);
            Assert.Equal(MediaState.Playing, MenuOptions.tutorialVideoPlayer.State);
            Press("B");
            Assert.False(MenuOptions.tutorialVideoPlaying);
            Assert.Equal(1, MainMenu.bgmFlag); // menu music again
            Press("DPadRight");
            Assert.Equal(SelectedItem.OPTIONS, Selected()); // the menu takes input again

            Press("DPadLeft");
            // The stopwatch measures wall time, so the assertion below requires the video to run
            // between 4.5 and 15 seconds.
            Stopwatch clock = Stopwatch.StartNew();
            Press("A");
            Assert.True(MenuOptions.tutorialVideoPlaying);
            Until(() => !MenuOptions.tutorialVideoPlaying, 900, "the end of the video");
            Assert.InRange(clock.Elapsed.TotalSeconds, 4.5, 15);
            Assert.Equal(GameState.MAINMENU, Tetramayhem.currentGameState);
        }

        [Fact]
        public void FTogglesFullScreenAndEscapeQuits()
        {
            if (InParent()) return;
            ToMainMenu();
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)GameRun.current.Game.Services.GetService(typeof(IGraphicsDeviceManager));
            // Holding f for ten frames must toggle full screen only once.
            Key('f', true); Frames(10);
            Assert.True(graphics.IsFullScreen); // once while held
            Assert.Equal(1u, SDL_GetWindowFlags(GameRun.current.Game.Window.Handle) & 1); // SDL_WINDOW_FULLSCREEN
            Key('f', false); Frames(5);
            // A second press toggles full screen off again.
            PressKey('f');
            Assert.False(graphics.IsFullScreen);
            Assert.Equal(0u, SDL_GetWindowFlags(GameRun.current.Game.Window.Handle) & 1);

            // The game is expected to close within the frames after Escape, so Assert.Fail runs
            // only if it is still going. exitExpected is set on the shared run before Escape is
            // pressed.
            GameRun.current.exitExpected = true;
            Key(27, true);
            Frames(120);
            Assert.Fail("the game still runs after Escape");
        }
    }
}
