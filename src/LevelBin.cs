/*
 * Holds a fixed table of campaign levels grouped into seven tiers, plus one separate survival
 * level, and hands one out by tier. Initialize must run before getLevel is asked for tiers 0
 * through 6, because it fills every row of the table. Tier -1 works without it, since the survival
 * level is built by a static field initializer. Tiers 0 and 6 hold a single level; tiers 1 to 5
 * hold five each, and getLevel picks one of those at random. The shared constants and small int
 * arrays go straight into the Level constructors, and the same array objects are reused by several
 * levels.
 */
using System;
using System.Linq;
using System.Diagnostics;

namespace Tetramayhem
{
    static class LevelBin
    {
        /// <summary>
        /// Seven rows, indexed by tier 0..6; each row stays null until Initialize allocates it.
        /// </summary>
        private static Level[][] levels = new Level[7][];
        /// <summary>
        /// Float settings fed to every Level; the *AMP values grow from 0.015 to 0.05, the *MAXAMP
        /// values from 3 to 7, and the *FREQ values fall from 0.4 to 0.2.
        /// </summary>
        private const float LOWAMP = 0.015f, MIDAMP = 0.025f, HIGHAMP = 0.035f, FIESTAMP = 0.05f,
            LOWMAXAMP = 3.0f, MIDMAXAMP = 5.0f, HIGHMAXAMP = 7.0f, LOWFREQ = 0.4f, MIDFREQ = 0.3f, HIGHFREQ = 0.2f;
        /// <summary>
        /// Color arrays have six entries and enemy arrays four, matching the Level constructor
        /// arguments they are passed as.
        /// </summary>
        private static int[] standardColors = {6, 4, 3, 3, 3, 2}; // with ground
        private static int[] standardTypes = {1, 1, 1, 1, 1, 1, 1};
        private static int[] standardEnemies = {20, 3, 4, 1};
        /// <summary>
        /// Static initializers run in textual order, so the three standard arrays above must stay
        /// declared before this line or null would be passed in.
        /// </summary>
        private static Level survival = new Level("Survival", LOWAMP, HIGHMAXAMP, HIGHFREQ, -1, standardEnemies,
            standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.FLAT, 0);
        /// <summary>
        /// Each of these arrays is handed by reference to every level that uses it; for example
        /// tierTwoEnemies goes to four levels in tier two.
        /// </summary>
        private static int[] levelZeroEnemies = {5, 0, 0, 0};
        private static int[] tierOneEnemiesA = { 5, 1, 0, 0 };
        private static int[] tierOneEnemiesB = { 5, 0, 1, 0 };
        private static int[] tierTwoEnemies = { 5, 1, 1, 0 };
        private static int[] fiestaEnemies = { 20, 1, 1, 0 };
        private static int[] fiestaColors = { 6, 0, 3, 3, 3, 1 };
        private static int[] glueColors = { 5, 2, 2, 2, 2, 10 };
        private static int[] glueEnemies = { 18, 6, 10, 0 };
        private static int[] greedColors = {0, 3, 3, 3, 3, 2 };
        private static int[] greedEnemies = {1, 8, 1, 1};
        private static int[] bombColors = { 6, 0, 3, 3, 9, 2 };
        private static int[] bombEnemies = { 18, 3, 3, 1 };
        private static int[] alamoColors = { 6, 3, 0, 3, 3, 2 };
        private static int[] duckColors = { 6, 0, 3, 3, 3, 5 };
        private static int[] duckEnemies = { 0, 0, 1, 0 };

        /// <summary>
        /// Allocates each tier row and fills it with hand-written levels, then walks tiers 1..5
        /// comparing hint lengths and asserting each slot is set.
        /// </summary>
        public static void Initialize()
        {
            // Row sizes must match getLevel: one slot for tiers 0 and 6, five for tiers 1..5,
            // since it draws a random index below 5.
            levels[0] = new Level[1];
            levels[1] = new Level[5];
            levels[2] = new Level[5];
            levels[3] = new Level[5];
            levels[4] = new Level[5];
            levels[5] = new Level[5];
            levels[6] = new Level[1];
            // Tier zero
                // LEVEL ONE: "Goodbye, World!"
                levels[0][0] = new Level("Goodbye, World!", LOWAMP, LOWMAXAMP, LOWFREQ, 8, levelZeroEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.FLAT, 3);

                // LEVEL FIESTA: "Make My Day"
                levels[1][0] = new Level("Make My Day", FIESTAMP, HIGHMAXAMP, HIGHFREQ, 25000, fiestaEnemies,
                    standardTypes, fiestaColors, Weapon.MAGNUM, LevelGoal.SCORE, GroundType.FLAT, 5);
                  // Hints are set only on some levels, by assigning the field after construction.
                  levels[1][0].hint = "Magnums and lots of Squibs!";

            // Tier One
                // GLUE: "Stuck on You"
                levels[1][1] = new Level("Stuck on You", MIDAMP, MIDMAXAMP, MIDFREQ, 12, tierOneEnemiesB,
                    standardTypes, glueColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.HILLY, 5);
                    levels[1][1].hint = "Lots of Glue!";

                // GAME: "The Ascent"
                levels[1][2] = new Level("The Ascent", MIDAMP, MIDMAXAMP, MIDFREQ, 11, tierOneEnemiesB,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.FLAT, 5);
                
                // GAME: "Blocked Up"
                levels[1][3] = new Level("Blocked Up", MIDAMP, MIDMAXAMP, MIDFREQ, 20000, tierOneEnemiesA,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SCORE, GroundType.HILLY, 5);

                // SURVIVAL: "Dawn of the Swarm"
                levels[1][4] = new Level("Dawn of the Swarm", MIDAMP, MIDMAXAMP, MIDFREQ, 4, tierOneEnemiesA,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.HILLY, 4);
            // Tier Two
                // GAME: "Crate Expectations"
                levels[2][0] = new Level("Crate Expectations", MIDAMP, MIDMAXAMP, MIDFREQ, 30000, tierOneEnemiesA,
                    standardTypes, greedColors, Weapon.PISTOL, LevelGoal.SCORE, GroundType.FLAT, 7);
                    levels[2][0].hint = "Only colored blocks!";

                // SURVIVAL: "Controlled Demolitions"
                levels[2][1] = new Level("Controlled Demolitions", MIDAMP, MIDMAXAMP, MIDFREQ, 4, tierTwoEnemies,
                    standardTypes, bombColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.FLAT, 4);
                    levels[2][1].hint = "No reds, lots of yellows!";
                
                // GAME: "Shoots and Ladders"
                levels[2][2] = new Level("Shoots and Ladders", MIDAMP, MIDMAXAMP, MIDFREQ, 15, tierTwoEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.FLAT, 7);

                // FIESTA: "Garbage Day"
                levels[2][3] = new Level("Garbage Day", MIDAMP, MIDMAXAMP, MIDFREQ, 25000, tierTwoEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SCORE, GroundType.FLAT, 7);

                // SURVIVAL: "Defend Thy Castle"
                levels[2][4] = new Level("Defend Thy Castle", MIDAMP, MIDMAXAMP, MIDFREQ, 4, tierTwoEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.FLAT, 4);

            // Tier Three
                // SURVIVAL: "The Alamo"
                levels[3][0] = new Level("The Alamo", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 5, standardEnemies,
                    standardTypes, alamoColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.HILLY, 5);
                    levels[3][0].hint = "No blue blocks!";

                // FIESTA: "Frag Out!"
                levels[3][1] = new Level("Frag Out!", FIESTAMP, HIGHMAXAMP, HIGHFREQ, 50000, fiestaEnemies,
                    standardTypes, fiestaColors, Weapon.GRENADE, LevelGoal.SCORE, GroundType.VALLEY, 9);
                    levels[3][1].hint = "Grenade Launchers and Squibs!";
                
                // GAME: "Jacob's Ladder"
                levels[3][2] = new Level("Jacob's Ladder", MIDAMP, MIDMAXAMP, MIDFREQ, 12, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.HILLY, 7);

                // GAME: "Scrooge McBlock"
                levels[3][3] = new Level("Scrooge McBlock", MIDAMP, MIDMAXAMP, MIDFREQ, 35000, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SCORE, GroundType.VALLEY, 7);

                // SURVIVAL: "Blastaway"
                levels[3][4] = new Level("Blastaway", MIDAMP, MIDMAXAMP, MIDFREQ, 4, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.VALLEY, 4);

            // Tier Four
                // FIESTA: "Duck Hunt"
                levels[4][0] = new Level("Duck Hunt", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 15, duckEnemies,
                    standardTypes, duckColors, Weapon.SHOTGUN, LevelGoal.CLIMB, GroundType.FLAT, 10);
                    levels[4][0].hint = "Shotguns and Squawkers!";

                // GAME: "World of Glue"
                levels[4][1] = new Level("World of Glue", MIDAMP, MIDMAXAMP, MIDFREQ, 20, glueEnemies,
                    standardTypes, glueColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.HILLY, 10);
                    levels[4][1].hint = "Lots of Glue!";

                // GAME: "Escape from Royston Valley"
                levels[4][2] = new Level("Escape from Royston Valley", MIDAMP, HIGHMAXAMP, HIGHFREQ, 20, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.VALLEY, 8);

                // GAME: "Sunshine Cleaners"
                levels[4][3] = new Level("Sunshine Cleaners", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 40000, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SCORE, GroundType.FLAT, 8);

                // SURVIVAL: "A Block Too Far"
                levels[4][4] = new Level("A Block Too Far", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 5, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.FLAT, 5);

            // Tier Five
                // SURVIVAL: "Bomber-Women"
                levels[5][0] = new Level("Bomber-Women", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 6, bombEnemies,
                    standardTypes, bombColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.FLAT, 6);
                    levels[5][0].hint = "No reds, lots of yellows!";

                // SURVIVAL: "Remember the Alamo"
                levels[5][1] = new Level("Remember the Alamo", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 7, standardEnemies,
                    standardTypes, alamoColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.HILLY, 7);
                    levels[5][1].hint = "No blue blocks!";

                // GAME: "Little Big Tower"
                levels[5][2] = new Level("Little Big Tower", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 15, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.CLIMB, GroundType.HILLY, 10);

                // GAME: "World of ScoreCraft"
                levels[5][3] = new Level("World of ScoreCraft", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 50000, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SCORE, GroundType.VALLEY, 10);

                // SURVIVAL: "Tetramania"
                levels[5][4] = new Level("Tetramania", HIGHAMP, HIGHMAXAMP, HIGHFREQ, 5, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.VALLEY, 5);

            // Tier Six
                // SURVIVAL: "The Final Countdown"
                levels[6][0] = new Level("The Final Countdown", LOWAMP, HIGHMAXAMP, HIGHFREQ, 10, standardEnemies,
                    standardTypes, standardColors, Weapon.PISTOL, LevelGoal.SURVIVE, GroundType.FLAT, 10);

            // Pick the level with the longest hint
            
            Level longestHintLevel;
            // Starts from the tier-zero level and replaces it only on a strictly longer hint, so
            // ties keep the earlier level; tier six is not part of the walk.
            longestHintLevel = levels[0][0];
            // Bounds cover tiers 1..5 and slots 0..4, exactly the five-slot rows.
            for (int i = 1; i <= 5; i++)
            {
                for (int j = 0; j <= 4; j++)
                {
                    if (levels[i][j].hint.Length > longestHintLevel.hint.Length)
                    {
                        longestHintLevel = levels[i][j];
                    }
                    // These checks run only in debug builds, and only for the tiers the loop
                    // walks.
                    Debug.Assert(levels[i][j] != null);
                    Debug.Assert(levels[i][j].hint != null);
                }
            }
        }

        /// <summary>
        /// Returns the survival level for -1, the single level for tiers 0 and 6, and a random one
        /// of five otherwise; callers must pass -1 or 0..6, since any other value indexes outside
        /// the table and throws.
        /// </summary>
        public static Level getLevel(int tier)
        {
            if (tier == -1) return survival;
            if (tier == 0 || tier == 6)
                return levels[tier][0];
            else
            {
                // Next(5) yields 0..4, one index per slot in a five-level row.
                int randLevel = (new Random()).Next(5);
                return levels[tier][randLevel];
            }
                
        }



        
    }

}
