/*
 * Groups a texture with the origin and base scale used when drawing it as a sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Tetramayhem
{
    public struct Image
    {
        public Texture2D texture;
        public Vector2 origin;
        public float scale;
    }
}
