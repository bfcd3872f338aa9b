/*
 * Spawns and recycles enemies from fixed-size pools, one linked list per enemy kind, which Reset
 * fills. Each Update adds to a spawn counter that follows a time-ramped sine curve. Each time the
 * counter reaches spawnAtCount, a kind is picked from the level's probabilities, and the pooled
 * enemy at the head of that kind's list is reused if its body is disabled, then moved to the tail.
 * Enemies in deadList get a death sound, are disabled and go back to the head of their list, so
 * the head is where a free enemy is expected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Tetramayhem
{
    /// <summary>
    /// Controls spawning and despawning of enemies.
    /// </summary>
    static class EnemyManager
    {
        #region Fields

        #region Spawning
        /// <summary>
        /// Ground enemies spawn at one of these two points, chosen by coin flip, with _valley
        /// added.
        /// </summary>
        private static Vector2 _leftGroundSpawnLoc = new Vector2(-30.0f, 2.0f);
        private static Vector2 _rightGroundSpawnLoc = new Vector2(30.0f, 2.0f);
        /// <summary>
        /// Air enemies use these as a base plus extra height from the camera centre and a random
        /// offset; _valley is not added to them.
        /// </summary>
        private static Vector2 _leftAirSpawnBase = new Vector2(-30.0f, 3.0f);
        private static Vector2 _rightAirSpawnBase = new Vector2(30.0f, 3.0f);
        /// <summary>
        /// Reset copies this into _valley on VALLEY levels, raising both ground spawn points by 25
        /// in Y; other levels use zero.
        /// </summary>
        private static Vector2 _valMod = new Vector2(0, 25);
        private static Vector2 _valley;
        private static float _maxSquawkerSpawnYOffset = 5.0f;
        #endregion

        #region Lists

        internal static List<Enemy> allEnemyList = new List<Enemy>();
        internal static LinkedList<Squibblet> squibbletList = new LinkedList<Squibblet>();
        internal static LinkedList<Splodo> splodoList = new LinkedList<Splodo>();
        internal static LinkedList<Squawker> squawkerList = new LinkedList<Squawker>();
        internal static LinkedList<Smasher> smasherList = new LinkedList<Smasher>();
        internal static List<Enemy> deadList = new List<Enemy>();

        #endregion

        #region Maximums

        /// <summary>
        /// Counter threshold for one spawn attempt; count keeps the remainder, so a large
        /// spawnIncrement can trigger several attempts in one frame.
        /// </summary>
        internal static float spawnAtCount = 250;
        /// <summary>
        /// Pool sizes per kind, which cap how many of each can be in play, because spawning only
        /// reuses pooled enemies.
        /// </summary>
        private static int _maxSquibblets = 15, _maxSplodos = 2, _maxSquawkers = 7, _maxSmashers = 3;

        internal static float spawnIncrement, total, count;
        /// <summary>
        /// Seconds since the last Reset; drives both the amplitude ramp and the sine phase in
        /// Update.
        /// </summary>
        internal static float time;
        #endregion

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the Enemy Manager.
        /// </summary>
        public static void Initialize()
        {

        }

        /// <summary>
        /// Resets the EnemyManager into original state at the start of the game or on player respawn.
        /// </summary>
        public static void Reset()
        {
            // Every list is emptied before refilling, so calling Reset again replaces the previous
            // enemies instead of adding to them.
            allEnemyList.Clear();
            deadList.Clear();
            squibbletList.Clear();
            squawkerList.Clear();
            splodoList.Clear();
            smasherList.Clear();

            for (int i = 0; i < _maxSquibblets; i++)
            {
                // Pooled enemies start at the origin; when Update takes one, it moves it to a
                // spawn point through its Reset.
                squibbletList.AddFirst(new Squibblet(Vector2.Zero));
            }
            for (int i = 0; i < _maxSquawkers; i++)
            {
                squawkerList.AddFirst(new Squawker(Vector2.Zero));
            }
            for (int i = 0; i < _maxSplodos; i++)
            {
                splodoList.AddFirst(new Splodo(Vector2.Zero));
            }
            for (int i = 0; i < _maxSmashers; i++)
            {
                smasherList.AddFirst(new Smasher(Vector2.Zero));
            }

            time = 0;
            total = 0; count = 0;
            spawnIncrement = 0;

            // Reads the current level, so LevelManager.currLevel must be set before this runs.
            if (LevelManager.currLevel.groundType == GroundType.VALLEY)
            {
                _valley = _valMod;
            }
            else
            {
                _valley = Vector2.Zero;
            }
        }

        #endregion

        #region Logic

        /// <summary>
        /// Runs all logic that controls the spawning of enemies and updates them.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Amplitude grows linearly with time until capped: with enemyAmp 0.01 and enemyMaxAmp
            // 0.5 the cap is reached after 50 seconds.
            float amp = LevelManager.currLevel.enemyAmp * time;
            if (amp > LevelManager.currLevel.enemyMaxAmp) amp = LevelManager.currLevel.enemyMaxAmp;

            // 1 - sin keeps the factor between 0 and 2, so the increment swings between 0 and
            // twice maxPlayers * amp. With 2 players and amp 0.5 it runs from 0 to 2 per frame,
            // averaging 1, or about one spawn attempt every 250 frames.
            spawnIncrement = (float)(PlayerManager.maxPlayers * amp * (-Math.Sin(LevelManager.currLevel.enemyFreq * time) + 1));
            count += spawnIncrement;

            // The counter is reduced before the pick, so an attempt whose pool head is still
            // enabled is dropped, not retried.
            while (count >= spawnAtCount)
            {
                count -= spawnAtCount;
                // The returned index selects the kind: 0 Squibblet, 1 Splodo, 2 Squawker, 3
                // Smasher; any other value spawns nothing.
                switch (Util.Randomer(LevelManager.currLevel.enemyProbs))
                {
                    case 0:
                        // Only a head with a disabled body is reused; it goes to the tail so the
                        // next candidate becomes the head.
                        if (!squibbletList.First.Value.body.Body.Enabled)
                        {
                            if (Util.CoinFlip())
                            {
                                Squibblet newEnem = squibbletList.First.Value;
                                squibbletList.RemoveFirst();
                                newEnem.Reset(_leftGroundSpawnLoc + _valley);
                                squibbletList.AddLast(newEnem);
                            }
                            else
                            {
                                Squibblet newEnem = squibbletList.First.Value;
                                squibbletList.RemoveFirst();
                                newEnem.Reset(_rightGroundSpawnLoc + _valley);
                                squibbletList.AddLast(newEnem);
                            }
                        }
                        break;
                    case 1:
                        if (!splodoList.First.Value.body.Body.Enabled)
                        {
                            if (Util.CoinFlip())
                            {
                                Splodo newEnem = splodoList.First.Value;
                                splodoList.RemoveFirst();
                                newEnem.Reset(_leftGroundSpawnLoc + _valley);
                                splodoList.AddLast(newEnem);
                            }
                            else
                            {
                                Splodo newEnem = splodoList.First.Value;
                                splodoList.RemoveFirst();
                                newEnem.Reset(_rightGroundSpawnLoc + _valley);
                                splodoList.AddLast(newEnem);
                            }
                        }
                        break;
                    case 2:
                        if (!squawkerList.First.Value.body.Body.Enabled)
                        {
                            // Height is measured from the camera centre, so squawkers appear
                            // relative to the current view rather than the ground.
                            Vector2 extraHeight = new Vector2(0.0f, Camera._cameraCenter.Y + Util.getRandomFloat(0, _maxSquawkerSpawnYOffset));
                            if (Util.CoinFlip())
                            {
                                Squawker newEnem = squawkerList.First.Value;
                                squawkerList.RemoveFirst();
                                newEnem.Reset(_leftAirSpawnBase + extraHeight);
                                squawkerList.AddLast(newEnem);
                                Console.WriteLine("Squawker at " + _leftAirSpawnBase + " plus height " + extraHeight);
                            }
                            else
                            {
                                Squawker newEnem = squawkerList.First.Value;
                                squawkerList.RemoveFirst();
                                newEnem.Reset(_rightAirSpawnBase + extraHeight);
                                squawkerList.AddLast(newEnem);
                                Console.WriteLine("Squawker at " + _rightAirSpawnBase + " plus height " + extraHeight);
                            }
                        }
                        break;
                    case 3:
                        if (!smasherList.First.Value.body.Body.Enabled)
                        {
                            if (Util.CoinFlip())
                            {
                                Smasher newEnem = smasherList.First.Value;
                                smasherList.RemoveFirst();
                                newEnem.Reset(_leftGroundSpawnLoc + _valley);
                                smasherList.AddLast(newEnem);
                            }
                            else
                            {
                                Smasher newEnem = smasherList.First.Value;
                                smasherList.RemoveFirst();
                                newEnem.Reset(_rightGroundSpawnLoc + _valley);
                                smasherList.AddLast(newEnem);
                            }
                        }
                        break;
                }
            }

            // Runs after spawning, so an enemy freed here can only be reused from the next Update
            // on.
            foreach (Enemy enem in deadList)
            {
                //Remove this enemy from the any enemy list and put it at the front of its own list to be re-spawned later.
                allEnemyList.Remove(enem);
                if (enem is Squibblet)
                {
                    Tetramayhem.soundBank.PlayCue("SquibbletDeath");
                    // Remove then AddFirst moves it to the head; disabling the body is what lets
                    // the spawn switch treat it as free.
                    squibbletList.Remove((Squibblet)enem);
                    enem.body.Body.Enabled = false;
                    squibbletList.AddFirst((Squibblet)enem);
                }
                else if (enem is Squawker)
                {
                    Tetramayhem.soundBank.PlayCue("SquawkerDeath");
                    squawkerList.Remove((Squawker)enem);
                    enem.body.Body.Enabled = false;
                    squawkerList.AddFirst((Squawker)enem);
                }
                else if (enem is Splodo)
                {
                    Tetramayhem.soundBank.PlayCue("SplodoDeath");
                    splodoList.Remove((Splodo)enem);
                    enem.body.Body.Enabled = false;
                    splodoList.AddFirst((Splodo)enem);
                }
                else if (enem is Smasher)
                {
                    Tetramayhem.soundBank.PlayCue("SmasherDeath");
                    smasherList.Remove((Smasher)enem);
                    enem.body.Body.Enabled = false;
                    smasherList.AddFirst((Smasher)enem);
                }
            }
            // Cleared only after the loop, since a list can't change while it is enumerated.
            deadList.Clear();

            //Update the enemies
            foreach (Enemy enem in allEnemyList)
            {
                // Enemies removed above are no longer updated this frame.
                enem.Update(gameTime);
            }
        }

        #endregion
    }
}
