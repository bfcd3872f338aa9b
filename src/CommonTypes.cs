/*
 * Declares plain types shared across the game (menu entries, a sprite-sheet description and the
 * weapon kinds), with no logic or state of their own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Tetramayhem
{
    #region menu types

    /// <summary>
    /// Values are numbered from 0 in declaration order, so PLAY is 0 and HIGHSCORES is 5;
    /// reordering changes these numbers.
    /// </summary>
    enum SelectedItem
    {
        PLAY,
        HARDCORE,
        SURVIVAL,
        INSTRUCTIONS,
        OPTIONS,
        HIGHSCORES
    }

    #endregion

    #region sprites and animations

    #endregion

    #region projectiles

    /// <summary>
    /// As a struct, assignment copies every field, but copies still share one textures array.
    /// </summary>
    public struct SpriteSheet
    {
        public Texture2D[] textures;
        public Point frameSize;
        public Point gridDimensions;
        public int totalFrames;
        public Vector2 origin;
        public float scale;
        public int stepsPerFrame;
    }

    public enum Weapon
    {
        PISTOL,
        SMG,
        MAGNUM,
        SHOTGUN,
        GRENADE,
        IRL
    }

    #endregion
}
