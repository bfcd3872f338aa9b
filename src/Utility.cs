using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Tetramayhem
{
    public static class Util
    {
        //constants
        public const int STEPSPERSECOND = 60; //used for converting m/s to x/t

        //probs = array of ints that represent weights
        //returns the index picked, weighted by its share of the total
        public static int Randomer(int[] probs)
        {
            int _popSize = 0;
            foreach (int _prob in probs)
            {
                _popSize += _prob;
            }

            int _rand = randy.Next(_popSize);
            int _count = 0;
            for (; _count < probs.Length; _count++)
            {
                if (_rand < probs[_count])
                {
                    return _count;
                }
                else
                {
                    _rand -= probs[_count];
                }
            }

            //if we're still here, return the last variety
            return probs.Length - 1;
        }

        /// <summary>
        /// This returns a random float within the range [startVal - maxOffset, startVal + maxOffset)
        /// </summary>
        public static float getRandomFloat(float startVal, float maxOffset)
        {
            return (float)(startVal  + 2 * (Util.randy.NextDouble() - 0.5) * maxOffset);
        }

        /// <summary>
        /// The name says it all. It's a coin flip.
        /// </summary>
        public static bool CoinFlip()
        {
            return Util.randy.NextDouble() > 0.5;
        }

        public static float Distance(Vector2 pos1, Vector2 pos2)
        {
            return (float)Math.Sqrt(((pos1.X - pos2.X) * (pos1.X - pos2.X) + (pos1.Y - pos2.Y) * (pos1.Y - pos2.Y)));
        }

        public static Random randy = new Random();
    }
}
