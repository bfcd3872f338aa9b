/*
 * Static registry of the four controller slots, each Player kept in either the playing or the
 * not-playing dictionary, keyed by PlayerIndex. Initialize must run first: it sets per-player
 * tints, makes player One playing and parks Two to Four as not playing. Update, once per frame,
 * updates playing players while in game and lets a parked player join by releasing Start. It also
 * moves players queued in playersToDrop back to the parked list and empties that queue on the
 * following Update. maxPlayers records the largest playing count since the last Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Tetramayhem
{
    static class PlayerManager
    {
        public static Dictionary<PlayerIndex, Player> playersPlayingList = new Dictionary<PlayerIndex, Player>();
        public static Dictionary<PlayerIndex, Player> playersNotPlayingList = new Dictionary<PlayerIndex, Player>();

        public static Dictionary<PlayerIndex, Color> playerTints = new Dictionary<PlayerIndex, Color>();

        /// <summary>
        /// Highest number of players playing at once since Reset; Update never lowers it when
        /// players leave.
        /// </summary>
        public static int maxPlayers;

        public static List<Player> playersToDrop = new List<Player>();
        /// <summary>
        /// Set once leavers are processed, so playersToDrop is emptied at the start of the next
        /// Update and stays filled until then.
        /// </summary>
        static bool clearLeavers = false;

        public static void Initialize()
        {
            playerTints.Add(PlayerIndex.One, Color.CornflowerBlue);
            playerTints.Add(PlayerIndex.Two, Color.IndianRed);
            playerTints.Add(PlayerIndex.Three, Color.ForestGreen);
            playerTints.Add(PlayerIndex.Four, Color.Yellow);

            AddPlayer(PlayerIndex.One);
            maxPlayers = 1;

            playersNotPlayingList.Add(PlayerIndex.Two, new Player(GetPlayerName(PlayerIndex.Two), PlayerIndex.Two));
            playersNotPlayingList.Add(PlayerIndex.Three, new Player(GetPlayerName(PlayerIndex.Three), PlayerIndex.Three));
            playersNotPlayingList.Add(PlayerIndex.Four, new Player(GetPlayerName(PlayerIndex.Four), PlayerIndex.Four));
        }

        public static void Reset()
        {
            // Restarts the peak count from the players playing now.
            maxPlayers = playersPlayingList.Count();
            foreach (Player player in playersPlayingList.Values)
            {
                player.health = Player.maxHealth;
                player.dead = false;
                // Only playing players are respawned; parked players are only healed and revived.
                player.MoveToDropper();
            }

            foreach (Player player in playersNotPlayingList.Values)
            {
                player.health = Player.maxHealth;
                player.dead = false;
            }
        }

        public static void ResetPlayerNames()
        {
            foreach (Player player in playersPlayingList.Values)
            {
                player.name = GetPlayerName(player.index);
            }

            foreach (Player player in playersNotPlayingList.Values)
            {
                player.name = GetPlayerName(player.index);
            }
        }

        public static void AddPlayer(PlayerIndex index)
        {
            // Dictionary.Add throws if this index is already playing.
            playersPlayingList.Add(index, new Player(GetPlayerName(index), index));
        }

        public static void AddPlayer(PlayerIndex index, Player player)
        {
            playersPlayingList.Add(index, player);
        }

        public static string GetPlayerName(PlayerIndex index)
        {
            string name;

            // A signed-in profile supplies its gamertag; otherwise PlayerIndex.Three, for example,
            // yields "Player Three".
            if (Gamer.SignedInGamers[index] == null)
            {
                name = "Player ";

                switch (index)
                {
                    case PlayerIndex.One:
                        name += "One";
                        break;

                    case PlayerIndex.Two:
                        name += "Two";
                        break;

                    case PlayerIndex.Three:
                        name += "Three";
                        break;

                    case PlayerIndex.Four:
                        name += "Four";
                        break;
                }

            }
            else { name = Gamer.SignedInGamers[index].Gamertag; }

            return name;
        }

        public static void Update(GameTime gameTime)
        {
            if (clearLeavers)
            {
                playersToDrop.Clear();
                clearLeavers = false;
            }

            foreach (Player player in playersPlayingList.Values)
            {
                if (Tetramayhem.currentGameState == GameState.INGAME)
                {
                    player.Update(gameTime);
                }
                // A player who joined last update is still in the parked list. It is removed here,
                // one frame later, because the join loop below iterates that list's keys and
                // cannot change it.
                if (PlayerManager.playersNotPlayingList.ContainsValue(player))
                {
                    PlayerManager.playersNotPlayingList.Remove(player.index);
                }
            }

            if (PlayerManager.playersNotPlayingList.Count > 0)
            {
                foreach (PlayerIndex index in PlayerManager.playersNotPlayingList.Keys)
                {
                    // Joins on the release of Start: pressed last frame and released this frame.
                    if (Controllers.old[index].Buttons.Start == ButtonState.Pressed &&
                        Controllers.curr[index].Buttons.Start == ButtonState.Released)
                    {
                        PlayerManager.AddPlayer(index, PlayerManager.playersNotPlayingList[index]);
                        if (PlayerManager.maxPlayers < PlayerManager.playersPlayingList.Count)
                            PlayerManager.maxPlayers = PlayerManager.playersPlayingList.Count;
                        // A mid-game joiner is respawned and revived only if it still has health;
                        // otherwise it joins the playing list with no other change.
                        if (Tetramayhem.currentGameState == GameState.INGAME && PlayerManager.playersPlayingList[index].health > 0)
                        {
                            PlayerManager.playersPlayingList[index].MoveToDropper();
                            PlayerManager.playersPlayingList[index].dead = false;
                        }
                    }
                }
            }

            if (PlayerManager.playersToDrop.Count > 0)
            {
                foreach (Player player in PlayerManager.playersToDrop)
                {
                    // Leaving zeroes the score, removes the player from BlockManager's drop queue,
                    // and hands the block controller role back to player One if the leaver held
                    // it.
                    player.score = 0;
                    PlayerManager.playersPlayingList.Remove(player.index);
                    PlayerManager.playersNotPlayingList.Add(player.index, player);
                    clearLeavers = true;
                    if (BlockManager._dropQueue.Contains(player))
                    {
                        BlockManager._dropQueue.Remove(player);
                    }
                    if (player.index == BlockManager.blockController)
                    {
                        BlockManager.blockController = PlayerIndex.One;
                    }
                }
            }
        }

        public static void StopVibration()
        {
            foreach (Player player in playersPlayingList.Values)
            {
                // Only playing players are silenced: both motors set to 0 and every rumble timer
                // zeroed.
                GamePad.SetVibration(player.index, 0, 0);
                player.shotRumbleTimer = 0;
                player.meleeRumbleTimer = 0;
                player.heavyRumbleTimer = 0;
                player.lightRumbleTimer = 0;
            }
        }
    }
}
