/*
 * Tests the pause menu in play: Start pauses and freezes the level clock, and the menu, whose
 * options depend on which player paused, leads to resume, drop out, options and exit. A local
 * Press overload taps one player's control, waits up to 120 for the expected game state, and then
 * lets 20 frames pass. Player Two joins with Start during play before it can pause.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace Tetramayhem.Tests
{
    public class PauseTests : GameTest
    {
        private const PlayerIndex One = PlayerIndex.One, Two = PlayerIndex.Two;

        private static void Press(PlayerIndex player, string control, GameState expected)
        {
            Tap(player, control);
            Until(() => Tetramayhem.currentGameState == expected, 120, expected.ToString());
            Frames(20);
        }

        [Fact]
        public void StartPausesPlayAndResumeGoesOn()
        {
            if (InParent()) return;
            StartFromMenu();
            Frames(20);
            Press(One, "Start", GameState.PAUSEMENU);
            Assert.True(Tetramayhem.pauseMenu.Enabled);
            Assert.Equal(PauseOption.RESUME, PauseMenu.currentPauseOption);
            // The level clock must not move while the game is paused.
            double time = LevelManager.levelTime;
            Frames(30);
            Assert.Equal(time, LevelManager.levelTime);
            Press(One, "A", GameState.INGAME);
            Assert.True(LevelManager.levelTime > time);
            Assert.False(Tetramayhem.pauseMenu.Visible);
        }

        [Fact]
        public void OptionsComeBackToThePauseMenuDropOutAndExit()
        {
            if (InParent("One Two")) return;
            StartFromMenu();
            // Start from Player Two during play makes them join the game.
            Tap(Two, "Start");
            Frames(20);
            Assert.True(PlayerManager.playersPlayingList.ContainsKey(Two));

            // The Player object is kept so the test can check that dropping out clears it from the
            // drop queue and its avatar.
            Player two = PlayerManager.playersPlayingList[Two];
            // Player Two's menu ends in Drop Out (Up wraps round from Resume).
            Press(Two, "Start", GameState.PAUSEMENU);
            Assert.Equal(Two, PauseMenu.playerPaused);
            Tap(Two, "DPadUp");
            Frames(20);
            Assert.Equal(PauseOption.DROPOUT, PauseMenu.currentPauseOption);
            Press(Two, "A", GameState.INGAME);
            // Drop Out moves Player Two from the playing list to the not-playing list.
            Assert.False(PlayerManager.playersPlayingList.ContainsKey(Two));
            Assert.True(PlayerManager.playersNotPlayingList.ContainsKey(Two));
            Assert.DoesNotContain(two, BlockManager._dropQueue);
            Assert.Null(two._avatar);

            // Player One: Options and back, then Exit.
            Press(One, "Start", GameState.PAUSEMENU);
            Assert.Equal(One, PauseMenu.playerPaused);
            Tap(One, "DPadDown");
            Frames(20);
            Assert.Equal(PauseOption.OPTIONS, PauseMenu.currentPauseOption);
            Press(One, "A", GameState.OPTIONS);
            Press(One, "B", GameState.PAUSEMENU);
            Assert.True(Tetramayhem.pauseMenu.Enabled);
            // From Options, the first Up reaches Resume and the second wraps to Player One's last
            // item, Exit.
            Tap(One, "DPadUp");
            Frames(20);
            Tap(One, "DPadUp");
            Frames(20);
            Assert.Equal(PauseOption.EXIT, PauseMenu.currentPauseOption);
            Press(One, "A", GameState.MAINMENU);
            Until(() => Tetramayhem.mainMenu.Enabled, 120, "the main menu");
        }
    }
}
