using Microsoft.Xna.Framework;

namespace Tetramayhem
{
    /// <summary>
    /// Converts between simulation units (metres) and display units (pixels).
    /// </summary>
    static class ConvertUnits
    {
        /// <summary>
        /// 1280 px / 40 = 32 m.
        /// </summary>
        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits / Camera.PIXELSPERMETER;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * Camera.PIXELSPERMETER;
        }
    }
}
