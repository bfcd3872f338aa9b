/*
 * Checks, with two or three virtual pads connected, a second player joining, an avatar carried off
 * camera falling back to the dropper, and a lost pad halting play. Each test asks InParent for its
 * pads, then drives the game between frames with Tap, Set, Frames and Until, and reads HudManager
 * and Tetramayhem fields through Field.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tetramayhem.Tests
{
    public class CoopTests : GameTest
    {
        private const PlayerIndex One = PlayerIndex.One, Two = PlayerIndex.Two;

        [Fact]
        public void PlayerTwoPressesStartAndDropsIn()
        {
            // Pads One and Two are connected in the game process; in the test runner this call
            // runs the test there and returns true, so the body stops.
            if (InParent("One Two")) return;
            StartFromMenu();
            Frames(20);
            // The HUD flashes "Player Two Press Start" while Two's pad is connected and Two is not playing.
            object flash = Field(typeof(HudManager), null, "flashTimer");
            // Field boxes the timer's value at each call, so flash is a snapshot and Equals
            // compares values: the wait ends once the timer has moved on.
            Until(() => !flash.Equals(Field(typeof(HudManager), null, "flashTimer")), 60, "the flash"); // it counts drawn frames

            Tap(Two, "Start");
            Player two = PlayerManager.playersPlayingList[Two];
            Assert.Equal(2, PlayerManager.maxPlayers);
            // A joining player goes straight to the head of the drop queue.
            Assert.Same(two, BlockManager._dropQueue.First.Value);
            flash = Field(typeof(HudManager), null, "flashTimer");
            Frames(5);
            // Five frames later the timer has not moved, so the flash stops once Two plays.
            Assert.Equal(flash, Field(typeof(HudManager), null, "flashTimer"));
            Assert.Equal("Player Two", two.name);
            PlayTests.AvatarOf(Two);
        }

        [Fact]
        public void AnAvatarOffCameraIsMarkedAndThenDropsAgain()
        {
            if (InParent("One Two")) return;
            // ToMainMenu, not StartFromMenu, so that Two can join before the game starts.
            ToMainMenu();
            // Joining in the menu: the game starts with both players in the drop queue.
            Tap(Two, "Start");
            Assert.True(PlayerManager.playersPlayingList.ContainsKey(Two));
            Frames(20);
            Tap(One, "A");
            Until(() => Tetramayhem.currentGameState == GameState.INGAME && Tetramayhem.gameplayComponent.Enabled, 600, "play");
            Assert.Equal(2, GameplayComponent.maxPlayers);
            Player two = PlayerManager.playersPlayingList[Two];
            Assert.Contains(two, BlockManager._dropQueue);
            Avatar avatar = PlayTests.AvatarOf(Two);

            // Torso and wheel are moved together, keeping the torso 1 m above the wheel, to x 30,
            // which the test expects to be off camera.
            avatar.torso.Body.Position = new Vector2(30, 1);
            avatar.wheel.Body.Position = new Vector2(30, 0);
            Until(() => two.offCameraTimer > 0, 300, "the off-camera arrow");
            float health = two.health;
            // health is taken each frame while the avatar still exists, so the check below
            // compares with the health just before the fall and sees exactly its 20.
            Until(() => { if (two._avatar != null) health = two.health; return two._avatar == null; }, 3600, "the fall back to the dropper"); // 180 drawn frames
            Assert.Equal(health - 20, two.health);
            Assert.Contains(two, BlockManager._dropQueue);
            Assert.Equal(0, two.offCameraTimer);
        }

        [Fact]
        public void ADisconnectedPadOfAPlayerStopsEverything()
        {
            // Three's pad is connected but Three never joins, which the first check relies on.
            if (InParent("One Two Three")) return;
            StartFromMenu();
            Tap(Two, "Start");
            Assert.True(PlayerManager.playersPlayingList.ContainsKey(Two));
            // warningFlag and warningNum are instance fields, so the running Game object is needed
            // to read them.
            Game game = GameRun.current.Game;

            // Player Three is not playing: losing that pad changes nothing.
            Set(PlayerIndex.Three, "Connected", 0);
            Until(() => !GamePad.GetState(PlayerIndex.Three).IsConnected, 30, "pad Three to go");
            Frames(10);
            Assert.True(Tetramayhem.gameplayComponent.Enabled);
            Assert.Equal(0, Field(typeof(Tetramayhem), game, "warningFlag"));

            Set(Two, "Connected", 0);
            Until(() => !GamePad.GetState(Two).IsConnected, 30, "pad Two to go");
            Frames(2);
            double time = LevelManager.levelTime;
            Frames(30);
            Assert.Equal(time, LevelManager.levelTime);
            Assert.False(Tetramayhem.gameplayComponent.Enabled);
            Assert.Equal(1, Field(typeof(Tetramayhem), game, "warningFlag"));
            Assert.Equal(2, Field(typeof(Tetramayhem), game, "warningNum"));
            // Pausing does not get round it either.
            Tap(One, "Start");
            Assert.Equal(GameState.INGAME, Tetramayhem.currentGameState);

            // A pad plugged in again takes the free place of Two, and play goes on.
            Set(Two, "Connected", 1);
            Until(() => Tetramayhem.gameplayComponent.Enabled, 30, "play to go on");
            Assert.Equal(0, Field(typeof(Tetramayhem), game, "warningFlag"));
            Frames(2);
            Assert.True(LevelManager.levelTime > time);
        }
    }
}
