/*
 * Draws the per-player HUD panels in the title-safe area. Each joined player gets a panel; a
 * connected pad that has not joined gets a flashing "Press Start" prompt; a recently hurt player
 * gets a glow over the health bar. Initialize must run before Draw, since it creates the
 * SpriteBatch and works out the four panel corners. Draw makes two passes: a depth-sorted
 * alpha-blended pass for panels and text, then an additive pass for the glows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tetramayhem
{
    static class HudManager
    {
        /// <summary>
        /// Indexed by (int)PlayerIndex: slots 0 and 2 form the left column and slots 1 and 3 the
        /// right, with rows 80 pixels apart.
        /// </summary>
        private static Vector2[] HUDpos = new Vector2[4];
        private static Vector2 HealthOffset = new Vector2(12, 15);
        private static Vector2 RedHealthOffset = new Vector2(153, 15);
        private static Vector2 GamertagOffset = new Vector2(17, 15);
        private static Vector2 PressStartLeftOffset = new Vector2(17, 15);
        /// <summary>
        /// The negative x pulls the right column's prompt left, since right panels start at Right
        /// minus rightHudOffset.
        /// </summary>
        private static Vector2 PressStartRightOffset = new Vector2(-85, 15);
        private static Vector2 ScoreOffset = new Vector2(14, 39);
        private static Vector2 AmmoOffset = new Vector2(122, 39);
        private static Vector2 IRLOffset = new Vector2(118, 39);

        /// <summary>
        /// Counts increments, not time: the prompt shows while it is below 80 of 160. It steps once
        /// per connected waiting pad per Draw, so two waiting pads make it flash twice as fast.
        /// </summary>
        private static int flashTimer = 0;
        private const int maxFlashTimer = 160;

        /// <summary>
        /// Tint for each player's panel, indexed by PlayerIndex.
        /// </summary>
        public static Color[] HUDColors = new Color[4] { Color.LightBlue, Color.LightSalmon, Color.Turquoise, Color.Khaki };

        private static SpriteBatch spriteBatch;

        public static void Initialize(GraphicsDevice graphics)
        {
            spriteBatch = new SpriteBatch(graphics);
            HUDpos[0] = new Vector2(Tetramayhem._TITLESAFEAREA.Left, Tetramayhem._TITLESAFEAREA.Top);
            // The right column is inset from the safe area's right edge by rightHudOffset.
            HUDpos[1] = new Vector2(Tetramayhem._TITLESAFEAREA.Right - Graphics.rightHudOffset, Tetramayhem._TITLESAFEAREA.Top);
            HUDpos[2] = HUDpos[0] + new Vector2(0, 80);
            HUDpos[3] = HUDpos[1] + new Vector2(0, 80);
        }

        public static void Draw()
        {
            // With BackToFront sorting, layer depth 1 draws first, at the back, so the 0.5 panels
            // draw over the depth 1 health bars.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            Vector2 temp;

            foreach (Player p in PlayerManager.playersNotPlayingList.Values)
            {
                if (GamePad.GetState(p.index).IsConnected)
                {
                    if (p.index == PlayerIndex.Two || p.index == PlayerIndex.Four)
                        temp = PressStartRightOffset;
                    else
                        temp = PressStartLeftOffset;

                    if (flashTimer < maxFlashTimer / 2)
                    {
                        spriteBatch.DrawString(Graphics.TigreLarge, "Player " + p.index + " Press Start", HUDpos[(int)p.index] + temp, Color.DarkBlue);
                    }
                    flashTimer++;
                    if (flashTimer == maxFlashTimer)
                    {
                        flashTimer = 0;
                    }
                }
            }

            foreach (Player p in PlayerManager.playersPlayingList.Values)
            {
                // The player who controls block drops gets the dropper panel untinted; everyone
                // else gets the plain panel in their color.
                if (p.index == BlockManager.blockController)
                {
                    spriteBatch.Draw(Graphics.HUDDropper,
                                HUDpos[(int)p.index],
                                null,
                                Color.White,
                                0,
                                Vector2.Zero,
                                1,
                                SpriteEffects.None,
                                .5f);
                }
                else
                {
                    spriteBatch.Draw(Graphics.HUD,
                                 HUDpos[(int)p.index],
                                 null,
                                 HUDColors[(int)p.index],
                                 0,
                                 Vector2.Zero,
                                 1,
                                 SpriteEffects.None,
                                 .5f);
                }
                spriteBatch.DrawString(Graphics.TigreMedium, p.name, HUDpos[(int)p.index] + GamertagOffset, Color.Black);
                // The score is zero-padded to ten whole digits.
                spriteBatch.DrawString(Graphics.TigreLarge, string.Format("{0:0000000000.}", (p.score)), HUDpos[(int)p.index] + ScoreOffset, Color.Wheat);

                // The green bar is anchored at its left edge and scaled in x by health over
                // maxHealth; at three quarters health it draws at 0.75 width.
                spriteBatch.Draw(Graphics.health,
                                 HUDpos[(int)p.index] + HealthOffset,
                                 null,
                                 Color.White,
                                 0,
                                 new Vector2(0, 0),
                                 new Vector2(p.health / Player.maxHealth, 1),
                                 SpriteEffects.None,
                                 1);

                // The red bar's origin is its right edge, so it grows leftward from
                // RedHealthOffset by the missing fraction and has zero width at full health.
                // Negative health draws a full red bar at the green bar's position instead.
                if (p.health >= 0)
                {
                    spriteBatch.Draw(Graphics.redhealth,
                                 HUDpos[(int)p.index] + RedHealthOffset,
                                 null,
                                 Color.White,
                                 0,
                                 new Vector2(Graphics.redhealth.Width, 0),
                                 new Vector2((Player.maxHealth - p.health) / Player.maxHealth, 1),
                                 SpriteEffects.None,
                                 .9f);
                }
                else
                {
                    spriteBatch.Draw(Graphics.redhealth,
                             HUDpos[(int)p.index] + HealthOffset,
                             null,
                             Color.White,
                             0,
                             new Vector2(0, 0),
                             new Vector2(1, 1),
                             SpriteEffects.None,
                             1);
                }

                // A player with no avatar shows DROP while health is above zero and DEAD
                // otherwise, each at its own offset.
                if (p._avatar == null)
                {
                    if (p.health > 0)
                    {
                        spriteBatch.DrawString(Graphics.TigreLarge, "DROP", HUDpos[(int)p.index] + IRLOffset, Color.Blue);
                    }
                    else
                    {
                        spriteBatch.DrawString(Graphics.TigreLarge, "DEAD", HUDpos[(int)p.index] + AmmoOffset, Color.Wheat);
                    }
                }
                else if (p._avatar.currAmmo == int.MaxValue)  //inf ammo
                {
                    spriteBatch.DrawString(Graphics.TigreLarge, "INF", HUDpos[(int)p.index] + AmmoOffset, Color.PaleGreen);
                }
                else
                {
                    if (p._avatar.currWeapon != Weapon.IRL) //number is ammo
                    {
                        spriteBatch.DrawString(Graphics.TigreLarge, string.Format("{0:000.}", (p._avatar.currAmmo)), HUDpos[(int)p.index] + AmmoOffset, Color.Wheat);
                    }
                    else //irl
                    {
                        // IRL ammo is divided by 1000 and shown with two decimals; for example,
                        // 2500 shows as 02.50.
                        spriteBatch.DrawString(Graphics.TigreLarge, string.Format("{0:00.00}", (p._avatar.currAmmo / 1000f)), HUDpos[(int)p.index] + IRLOffset, Color.Orange);
                    }
                }
            }

            spriteBatch.End();
            // The first batch is ended before the glows, so they are added as light on top of the
            // finished panels.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);

            foreach (Player p in PlayerManager.playersPlayingList.Values)
            {
                if (p.owTimer > 0)
                {
                    float a;

                    // Fully opaque above the cutoff; below it, the alpha follows the ratio of
                    // owTimer to the cutoff and fades out.
                    if (p.owTimer > Player.owTimerFadeCutoff)
                        a = 1;
                    else
                        a = p.owTimer / Player.owTimerFadeCutoff;

                    spriteBatch.Draw(Graphics.owGlow.texture,
                                     HUDpos[(int)p.index] + HealthOffset,
                                     null,
                                     Color.White * a,
                                     0,
                                     Graphics.owGlow.origin,
                                     1,
                                     SpriteEffects.None,
                                     1);
                }
            }

            spriteBatch.End();
        }
    }
}
