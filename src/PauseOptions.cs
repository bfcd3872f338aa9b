/*
 * Builds and draws the pause menu: a background panel, a title image and a column of text options,
 * all centred in Tetramayhem._TITLESAFEAREA. GetTextures must supply both textures before the
 * first DrawPauseMenu call, because SetLocations reads their sizes. Each DrawPauseMenu call
 * recomputes every position and then draws. The static currentPauseOption, set through
 * GetCurrentSelected, chooses which entry is highlighted. The player who paused decides whether
 * the last entry reads Exit or Drop Out.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Tetramayhem
{
    class PauseOptions
    {
        Texture2D background;
        Texture2D title;
        /// <summary>
        /// Static, so every PauseOptions instance highlights the same entry; it is read in
        /// DrawPauseMenu's switch.
        /// </summary>
        public static PauseOption currentPauseOption;

        /// <summary>
        /// Shared left edge of every option row; each row has its own y below.
        /// </summary>
        int locx;
        int resumelocy;
        int optionslocy;
        int dropoutlocy;
        int exitlocy;
        int backgroundlocx;
        int backgroundlocy;
        int titlelocx;
        int titlelocy;

        /// <summary>
        /// Stores the selection that the next DrawPauseMenu call will highlight.
        /// </summary>
        public void GetCurrentSelected(PauseOption current)
        {
            currentPauseOption = current;
        }
        /// <summary>
        /// Converts the safe-area centre into top-left draw positions. It runs on every draw, so a
        /// change to the safe area or the textures takes effect on the next frame.
        /// </summary>
        public void SetLocations()
        {
            // Centres the panel: for a safe area with Left 64 and Width 1152 and a panel 800 wide,
            // x = 64 + 576 - 400 = 240.
            backgroundlocx = Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - background.Width / 2;
            backgroundlocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 - background.Height / 2;
            
            // Every option row starts 75 pixels left of the safe-area centre line.
            locx = Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - 75;
            // Rows are anchored a quarter panel height below the centre and then lifted by 125, 75
            // and 25 pixels, so they sit 50 pixels apart. Half the measured text height is
            // subtracted from each row.
            resumelocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 + background.Height / 4 - 125 - (int)Graphics.TigreMedium.MeasureString("Resume").Y / 2;
            optionslocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 + background.Height / 4 - 75 - (int)Graphics.TigreMedium.MeasureString("Options").Y / 2;
            dropoutlocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 + background.Height / 4 - 25 - (int)Graphics.TigreMedium.MeasureString("Drop Out").Y / 2;
            // Exit uses the same offset as Drop Out, so both fill the third slot; DrawPauseMenu
            // draws only one of them.
            exitlocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 + background.Height / 4 - 25 - (int)Graphics.TigreMedium.MeasureString("Exit").Y / 2;

            titlelocx = Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - title.Width / 2;
            // The title is centred horizontally and placed a third of the panel height above the
            // safe-area centre.
            titlelocy = Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 - background.Height / 3;
        }
        /// <summary>
        /// Must run before the first draw. The first texture is the panel and the second is the
        /// title.
        /// </summary>
        public void GetTextures(Texture2D tex, Texture2D tex2)
        {
            background = tex;
            title = tex2;
        }
        /// <summary>
        /// Draws at the texture's own size with no tint, rotation or origin offset, so position is
        /// the top-left corner.
        /// </summary>
        public void DrawItem(Texture2D texture, Vector2 position, SpriteBatch sp)
        {
            sp.Draw(texture, position, null, Color.White, 0.0f, Vector2.Zero, 1, SpriteEffects.None, 0.0f);
        }
        /// <summary>
        /// Call this between the SpriteBatch Begin and End of the caller. The selected entry is
        /// drawn orange at scale 3.0 and the others light blue at 2.5.
        /// </summary>
        public void DrawPauseMenu(SpriteBatch sp, PlayerIndex playerPaused)
        {
            SetLocations();
            DrawItem(background, new Vector2(backgroundlocx, backgroundlocy), sp);
            DrawItem(title, new Vector2(titlelocx, titlelocy), sp);
            switch (currentPauseOption)
            {
                case PauseOption.RESUME:
                    sp.DrawString(Tetramayhem.TigreMedium, "Resume", new Vector2(locx, resumelocy), Color.Orange, 0, Vector2.Zero, 3.0f, SpriteEffects.None, 0);
                    sp.DrawString(Tetramayhem.TigreMedium, "Options", new Vector2(locx, optionslocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0); ;
                    // Player One gets Exit as the third entry; any other player gets Drop Out.
                    if (playerPaused == PlayerIndex.One)
                    {
                        sp.DrawString(Tetramayhem.TigreMedium, "Exit", new Vector2(locx, exitlocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                    }
                    else
                    {
                        sp.DrawString(Tetramayhem.TigreMedium, "Drop Out", new Vector2(locx, dropoutlocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                    }
                    break;
                case PauseOption.OPTIONS:
                        sp.DrawString(Tetramayhem.TigreMedium, "Resume", new Vector2(locx, resumelocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                        sp.DrawString(Tetramayhem.TigreMedium, "Options", new Vector2(locx, optionslocy), Color.Orange, 0, Vector2.Zero, 3.0f, SpriteEffects.None, 0); ;
                        if (playerPaused == PlayerIndex.One)
                        {
                            sp.DrawString(Tetramayhem.TigreMedium, "Exit", new Vector2(locx, exitlocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                        }
                        else
                        {
                            sp.DrawString(Tetramayhem.TigreMedium, "Drop Out", new Vector2(locx, dropoutlocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                        }
                    break;

                // The DROPOUT and EXIT cases draw only their own third entry and do not check
                // playerPaused, so the third label follows the selected option.
                case PauseOption.DROPOUT:
                        sp.DrawString(Tetramayhem.TigreMedium, "Resume", new Vector2(locx, resumelocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                        sp.DrawString(Tetramayhem.TigreMedium, "Options", new Vector2(locx, optionslocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                        sp.DrawString(Tetramayhem.TigreMedium, "Drop Out", new Vector2(locx, dropoutlocy), Color.Orange, 0, Vector2.Zero, 3.0f, SpriteEffects.None, 0);

                    break;
                case PauseOption.EXIT:
                        sp.DrawString(Tetramayhem.TigreMedium, "Resume", new Vector2(locx, resumelocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                        sp.DrawString(Tetramayhem.TigreMedium, "Options", new Vector2(locx, optionslocy), Color.LightBlue, 0, Vector2.Zero, 2.5f, SpriteEffects.None, 0);
                        sp.DrawString(Tetramayhem.TigreMedium, "Exit", new Vector2(locx, exitlocy), Color.Orange, 0, Vector2.Zero, 3.0f, SpriteEffects.None, 0);
                        break;
            }
        }
    }

}
