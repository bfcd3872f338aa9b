/*
 * Draws the options screen with SFX and music volume meters. A caller supplies textures through
 * GetTextures, notch offsets through GetNotches and the highlighted row through
 * GetCurrentSelected. DrawOptions recomputes the layout from the title-safe area on every call, so
 * GetTextures must come first because SetLocations reads the back texture's size.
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
    class OptionOptions
    {
        private Option currentOption = Option.SFX;
        private Texture2D volumeControl, notch, back;
        private Vector2 backVector;
        private int sfxnotchloc = 0, musicnotchloc = 0;
        private int locx, sfxlocy, musiclocy,meterlocx;

        public void GetCurrentSelected(Option current)
        {
            currentOption = current;
        }

        /// <summary>
        /// Integer division happens before multiplication: a 720-pixel-high area gives Height / 6 *
        /// 2 = 240 and Height / 6 * 4 = 480 below Top. Meters start 275 pixels right of the labels,
        /// and the backdrop is centred in the area.
        /// </summary>
        public void SetLocations()
        {
            locx = Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 6;
            sfxlocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 6 * 2;
            musiclocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 6 * 4;
            meterlocx = locx + 275;
            backVector = new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - back.Width / 2, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 - back.Height / 2);
        }

        public void GetTextures(Texture2D tex,Texture2D tex2,Texture2D tex3)
        {
            volumeControl = tex;
            notch = tex2;
            back = tex3;
        }

        /// <summary>
        /// Horizontal pixel offsets of each notch from the meter's left edge minus 20.
        /// </summary>
        public void GetNotches(int sfxNotch,int musicNotch)
        {
            sfxnotchloc = sfxNotch;
            musicnotchloc = musicNotch;
        }

        public void DrawItem(Texture2D texture, Vector2 position, SpriteBatch sp)
        {
            sp.Draw(texture, position, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void DrawOptions(SpriteBatch sp)
        {
            SetLocations();
            DrawItem(back, backVector, sp);
            // The title is placed from the area's width and top only.
            sp.DrawString(Tetramayhem.TigreLarge, "Options", new Vector2(Tetramayhem._TITLESAFEAREA.Width / 2 - 110, Tetramayhem._TITLESAFEAREA.Top + 65), Color.Red, 0, Vector2.Zero, 3f, SpriteEffects.None, 0);
            DrawItem(volumeControl, new Vector2(meterlocx, sfxlocy - 25), sp);
            DrawItem(volumeControl, new Vector2(meterlocx, musiclocy - 25), sp);
            // Notches sit 85 pixels above their label row and slide right by the stored offset.
            DrawItem(notch, new Vector2(meterlocx - 20 + sfxnotchloc, sfxlocy - 85), sp);
            DrawItem(notch, new Vector2(meterlocx - 20 + musicnotchloc, musiclocy - 85), sp);
            // The selected row is drawn at scale 3 and the other at 2.5; any Option other than SFX
            // or MUSIC draws no labels.
            switch (currentOption)
            {
                case Option.SFX:
                    sp.DrawString(Tetramayhem.TigreLarge, "SFX", new Vector2(locx, sfxlocy), Color.LightBlue, 0, Vector2.Zero, 3f, SpriteEffects.None, 0);
                    sp.DrawString(Tetramayhem.TigreLarge, "Music", new Vector2(locx, musiclocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                    break;
                case Option.MUSIC:
                    sp.DrawString(Tetramayhem.TigreLarge, "SFX", new Vector2(locx, sfxlocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                    sp.DrawString(Tetramayhem.TigreLarge, "Music", new Vector2(locx, musiclocy), Color.LightBlue, 0, Vector2.Zero, 3f, SpriteEffects.None, 0);
                    break;
            }
        }
    }
}
