/*
 * Plain record of one level's tuning, all set once by the constructor: enemy amplitude, its cap
 * and frequency, the goal requirement and time, probability tables for enemies, block types and
 * block colours, the starting weapon, goal kind and ground type.
 */
using Microsoft.Xna.Framework;

namespace Tetramayhem
{
    internal class Level
    {
        protected internal string name;
        protected internal float enemyAmp;
        protected internal float enemyMaxAmp;
        protected internal float enemyFreq;
        protected internal float goal;
        protected internal int[] enemyProbs;
        protected internal int[] blockTypeProbs;
        protected internal int[] blockColorProbs;
        protected internal Weapon defaultWeapon;
        protected internal LevelGoal levelGoal;
        protected internal GroundType groundType;
        protected internal double goalTime;
        /// <summary>
        /// Not set by the constructor; defaults to empty rather than null.
        /// </summary>
        protected internal string hint = "";

        public Level(string n, float amp, float maxAmp, float freq, float goalReq, int[] enemy, int[] types, int[] colors, Weapon weapon, LevelGoal levgoal, GroundType gType, double time)
        {
            name = n;
            enemyAmp = amp;
            enemyMaxAmp = maxAmp;
            enemyFreq = freq;
            goal = goalReq;
            // The arrays are stored by reference, so later changes by the caller show up here.
            enemyProbs = enemy;
            blockTypeProbs = types;
            blockColorProbs = colors;
            defaultWeapon = weapon;
            levelGoal = levgoal;
            groundType = gType;
            goalTime = time;
        }
    }
}
