using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tetramayhem
{
    /// <summary>
    /// Handles input to controllers.
    /// </summary>
    public static class Controllers
    {
        private static List<PlayerIndex> indexIter = new List<PlayerIndex>();
        public static Dictionary<PlayerIndex, GamePadState> curr = new Dictionary<PlayerIndex, GamePadState>();
        public static Dictionary<PlayerIndex, GamePadState> old = new Dictionary<PlayerIndex, GamePadState>();

        /// <summary>
        /// Initializes the controller handler.
        /// </summary>
        public static void Initialize()
        {
            indexIter.Add(PlayerIndex.One);
            indexIter.Add(PlayerIndex.Two);
            indexIter.Add(PlayerIndex.Three);
            indexIter.Add(PlayerIndex.Four);

            foreach (PlayerIndex item in indexIter)
            {
                // Add throws on a duplicate key, so Initialize must run only once.
                curr.Add(item, GamePad.GetState(item));
            }
        }

        /// <summary>
        /// Determines if the player at the specified index has just pressed the Y button.
        /// </summary>
        public static bool YPress(PlayerIndex index)
        {
            // True only on the first frame of a press; holding Y gives false after that. Old has
            // entries only after one Update.
            return curr[index].Buttons.Y == ButtonState.Pressed && old[index].Buttons.Y == ButtonState.Released;
        }

        /// <summary>
        /// Updates the current state of all controllers and moves them to previous.
        /// </summary>
        public static void Update()
        {
            foreach (PlayerIndex item in indexIter)
            {
                // Copy before overwriting; reversing these would make old equal curr, so YPress
                // would never see a change.
                old[item] = curr[item];
                curr[item] = GamePad.GetState(item);
            }
        }

    }
}
