/*
 * Plays through the game modes by setting LevelManager fields directly and pinning avatar bodies
 * in place, instead of playing them out. Each test checks the win or loss that follows, the
 * end-level screen, the time-based score multiplier, and the high score sheet the result goes to.
 * AvatarOf waits for a player's avatar to exist, Hold keeps avatars at a height frame by frame,
 * and WonAndNext checks a won level and moves on to the next. Pick swaps in a level with the
 * wanted goal.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tetramayhem.Tests
{
    public class PlayTests : GameTest
    {
        private const PlayerIndex One = PlayerIndex.One;

        internal static Avatar AvatarOf(PlayerIndex index)
        {
            // The avatar appears some frames after the player enters play, so this waits for it
            // with 900 as the bound.
            Until(() => PlayerManager.playersPlayingList[index]._avatar != null, 900, "the avatar of player " + index);
            return PlayerManager.playersPlayingList[index]._avatar;
        }

        [Fact]
        public void ArcadeWinGoesToTheNextLevelAndALossToTheHighScores()
        {
            if (InParent()) return;
            StartFromMenu();
            Assert.Equal(GameMode.ARCADE, GameplayComponent.mode);
            Assert.Equal("Goodbye, World!", LevelManager.currLevel.name);
            Assert.Equal(LevelGoal.CLIMB, LevelManager.currLevel.levelGoal);
            // The first arcade level is a climb to height 8.
            Assert.Equal(8f, LevelManager.currLevel.goal);
            AvatarOf(One);

            // the space bar is no score key
            double before = GameplayComponent.totalScore;
            Key(' ', true);
            Frames(5);
            Key(' ', false);
            Assert.Equal(before, GameplayComponent.totalScore);
            Assert.Equal(0, PlayerManager.playersPlayingList[One].score);

            // Setting levelWin forces a win, and the end-level screen must appear within the bound
            // of 10.
            LevelManager.levelScore = 60000;
            LevelManager.levelWin = true;
            Until(() => Tetramayhem.currentGameState == GameState.GAMEOVER && Tetramayhem.gameOverScreen.Visible, 10, "the end-level screen");
            Assert.True(GameOverScreen.isWin);
            Assert.True(Tetramayhem.gameOverScreen.Visible);
            Frames(20);
            Tap(One, "A");
            Assert.Equal(GameState.INGAME, Tetramayhem.currentGameState);
            // A after a win starts level 2 with a fresh level score and the win flag cleared.
            Assert.Equal(2, Tetramayhem.gameplayComponent.levelNum);
            Assert.NotEqual("Goodbye, World!", LevelManager.currLevel.name);
            Assert.False(LevelManager.levelWin);
            Assert.Equal(0, LevelManager.levelScore);

            double total = GameplayComponent.totalScore;
            LevelManager.levelScore = 300;
            // A lost game adds the level score with a multiplier of 1, so the total grows by
            // exactly 300.
            LoseAndSave();
            Assert.Equal(1, GameplayComponent.multiplier);
            Assert.Equal(total + 300, GameplayComponent.totalScore);
            Assert.Contains(HighScores.scoresToDraw.scoreList[(int)CurrentSheet.ARCADE].scoreEntry,
                e => e.score == GameplayComponent.totalScore && e.playerOneName == "Player One" && e.totalPlayers == 1);
            Assert.True(HighScores.scoresToDraw.arcadeCompleted);
            Assert.True(File.Exists(HighScoreTests.ScoreFile()));
        }

        /// <summary>Holds the avatars at height y for some frames.</summary>
        private static void Hold(float y, int frames, params Avatar[] avatars)
        {
            for (int i = 0; i < frames; i++)
            {
                foreach (Avatar a in avatars)
                {
                    // The positions and velocities are reset every frame so physics cannot move
                    // the avatars. The wheel sits one unit below the torso.
                    a.torso.Body.Position = new Vector2(0, y);
                    a.wheel.Body.Position = new Vector2(0, y - 1);
                    a.torso.Body.LinearVelocity = a.wheel.Body.LinearVelocity = Vector2.Zero;
                }
                Frames(1);
            }
        }

        /// <summary>Checks the end-level screen of a won level and its score multiplier, then goes on with A.</summary>
        private static void WonAndNext(double levelScore, double totalBefore)
        {
            Until(() => Tetramayhem.currentGameState == GameState.GAMEOVER, 10, "the end-level screen");
            Assert.True(GameOverScreen.isWin);
            Assert.Equal(LevelManager.levelTime, GameOverScreen.time);
            // For example, with a goalTime of 60 and a levelTime of 52, the multiplier is 8 / 4 +
            // 1 = 3. Any time past goalTime gives 1.
            double multiplier = Math.Max(0, (LevelManager.currLevel.goalTime - LevelManager.levelTime) / 4) + 1;
            Assert.Equal(multiplier, GameplayComponent.multiplier, 6);
            // The level score is multiplied before it is added to the running total.
            Assert.Equal(totalBefore + levelScore * multiplier, GameplayComponent.totalScore, 3);
            Frames(20);
            Tap(One, "A");
            Until(() => Tetramayhem.gameplayComponent.Enabled, 10, "the next level");
        }

        private static Level Pick(LevelGoal goal)
        {
            for (int i = 0; ; i++)
            {
                // Cycles through levels 1 to 5 until one has the wanted goal.
                Level level = LevelBin.getLevel(1 + i % 5);
                if (level.levelGoal == goal) return level;
            }
        }

        [Fact]
        public void EachGoalWinsItsLevelWithTheTimeMultiplier()
        {
            if (InParent("One Two")) return;
            StartFromMenu();
            Tap(PlayerIndex.Two, "Start");
            Avatar one = AvatarOf(One), two = AvatarOf(PlayerIndex.Two);

            // Climb 8 m: every living player must stay above the line for 3 s.
            LevelManager.levelScore = 700;
            // Player Two is alive but not held above the line, so 200 frames with only Player One
            // above it cannot win.
            Hold(9, 200, one);
            Assert.False(LevelManager.levelWin);
            // At zero health Player Two no longer counts, which leaves Player One as the only
            // living player.
            PlayerManager.playersPlayingList[PlayerIndex.Two].health = 0;
            Hold(9, 100, one);
            Assert.True(LevelManager.aboveGoal);
            // Two frames at 7, below the goal of 8, reset the win timer.
            Hold(7, 2, one);
            Assert.Equal(0, LevelManager.winTimer);
            // If each frame is 1/60 s, 3 s is 180 frames, so 170 frames fall short and 170 + 20 =
            // 190 are enough.
            Hold(9, 170, one);
            Assert.False(LevelManager.levelWin);
            Hold(9, 20, one);
            WonAndNext(700, 0);

            // Score: the goal counts per player who played.
            double total = GameplayComponent.totalScore;
            LevelManager.currLevel = Pick(LevelGoal.SCORE);
            Assert.Equal(2, PlayerManager.maxPlayers);
            // With two players who played, the goal is twice the level's goal. For example, a goal
            // of 5000 needs 10000, so 9999 does not win.
            LevelManager.levelScore = LevelManager.currLevel.goal * 2 - 1;
            Frames(3);
            Assert.False(LevelManager.levelWin);
            LevelManager.levelScore += 1;
            Frames(1);
            WonAndNext(LevelManager.levelScore, total);

            // Survive N minutes; a win past the level's time keeps the multiplier at 1.
            total = GameplayComponent.totalScore;
            LevelManager.currLevel = Pick(LevelGoal.SURVIVE);
            LevelManager.levelScore = 100;
            // The level time is set just below the survive goal, so the game clock crosses it
            // within the next frames.
            LevelManager.levelTime = LevelManager.currLevel.goal - 0.001;
            Frames(1);
            Assert.False(LevelManager.levelWin);
            Frames(4);
            Assert.Equal(1, GameplayComponent.multiplier);
            WonAndNext(100, total);
            // Three won levels have moved the game from level 1 to level 4.
            Assert.Equal(4, Tetramayhem.gameplayComponent.levelNum);
        }

        [Fact]
        public void HardcoreOpensAfterAGameAndHurtsMoreWithoutALaserSight()
        {
            if (InParent()) return;
            Assert.False(HighScores.scoresToDraw.arcadeCompleted);
            StartFromMenu();
            // The first lost arcade game sets arcadeCompleted.
            LoseAndSave();
            Frames(20);
            Tap(One, "B");
            // Right from Play now stops at Hardcore.
            StartFromMenu(1);
            Assert.Equal(GameMode.HARDCORE, GameplayComponent.mode);
            Assert.True(LevelManager.hardcoreMode);
            Avatar avatar = AvatarOf(One);
            // Hardcore plays without the laser sight.
            Assert.False(avatar.drawLaser);

            // Goo burns twice as fast as in the arcade game.
            FieldInfo inGoo = typeof(Avatar).GetField("inGoo", BindingFlags.NonPublic | BindingFlags.Instance);
            float health = avatar.player.health;
            inGoo.SetValue(avatar, true);
            Frames(1);
            // One frame in goo takes 0.15 health, compared to 4 decimal places.
            Assert.Equal(health - 0.15f, avatar.player.health, 4);

            LevelManager.levelScore = 200000;
            LoseAndSave();
            // 200000 goes to the top of the hardcore sheet.
            Assert.Equal(200000, HighScores.scoresToDraw.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[0].score);
        }

        [Fact]
        public void SurvivalIsOneLevelThatLastsUntilAllAreDead()
        {
            if (InParent()) return;
            // Setting the flag directly unlocks Survival.
            HighScores.scoresToDraw.arcadeCompleted = true;
            StartFromMenu(2);
            Assert.Equal(GameMode.SURVIVAL, GameplayComponent.mode);
            Assert.Equal("Survival", LevelManager.currLevel.name);
            Assert.Equal(LevelGoal.SURVIVE, LevelManager.currLevel.levelGoal);
            AvatarOf(One);
            // A level time of 1000 with a large score still gives no win, because Survival only
            // ends when every player is dead.
            LevelManager.levelTime = 1000;
            LevelManager.levelScore = 200000;
            Frames(30);
            Assert.False(LevelManager.levelWin);
            Assert.Equal(GameState.INGAME, Tetramayhem.currentGameState);
            LoseAndSave();
            Assert.Equal(200000, HighScores.scoresToDraw.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[0].score);
            // The survival score does not reach the arcade sheet.
            Assert.NotEqual(200000, HighScores.scoresToDraw.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[0].score);
        }
    }
}
