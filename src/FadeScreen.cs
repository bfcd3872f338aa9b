/*
 * Draws a full-screen fade texture whose alpha climbs to a peak and then falls back. At the peak
 * it switches the game to fadeInGameState, so the change happens while the screen is covered.
 * While disableSwitch is still true, every update switches off all the other screen components.
 * When the alpha drops to zero or below, the component restores its starting counters and hides
 * and disables itself.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;  


namespace Tetramayhem
{
    public class FadeScreen : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private Texture2D fadeScreen;
        /// <summary>
        /// Milliseconds of game time between fade steps.
        /// </summary>
        private static double _FADELIMIT = 10;
        public static GameState fadeInGameState; //this variable is set to the gamestate that needs to be switched in

        public static bool disableSwitch = true;

        /// <summary>
        /// Starts at 1 rather than 0 so the fade-out check in Update does not fire before the first
        /// step.
        /// </summary>
        public static int alphaValue = 1;
        private int fadeIncrement = 20;
        private double fadeDelay = _FADELIMIT;

        public FadeScreen(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            fadeScreen = Game.Content.Load<Texture2D>("FadeScreen");
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            //increase game volume if it hasn't been already - would happen on a restart, not otherwise
            if (GameOverScreen.fadeIn < OptionsMenu.musicVolume)
            {
                // Jumps straight to the full music volume rather than ramping up to it.
                GameOverScreen.fadeIn = OptionsMenu.musicVolume;
                Tetramayhem.musicCategory.SetVolume(GameOverScreen.fadeIn);
            }

            // The remainder is not carried over. At about 16 ms per frame the delay goes from 10
            // to -6, one step is taken and the delay resets to 10, so the fade moves at most one
            // step per update. From 1 it reaches 221 after 11 steps, then falls to 1 and to -19
            // after 12 more.
            fadeDelay -= gameTime.ElapsedGameTime.Milliseconds;

            if (fadeDelay <= 0)
            {
                fadeDelay = _FADELIMIT;
                alphaValue += fadeIncrement;
                if (alphaValue >= 220  )
                {
                    // Only the step that crosses 220 gets here, because the increment then turns
                    // negative.
                    disableSwitch = false;
                    Tetramayhem.currentGameState = fadeInGameState;

                    fadeIncrement = -20;
                }

            }

            if (alphaValue <= 0)
            {
                // Restores the starting alpha and direction so the next time the component is
                // shown it fades in again.
                alphaValue = 1;
                fadeIncrement = 20;
                Tetramayhem.fadeScreen.Visible = false;
                Tetramayhem.fadeScreen.Enabled = false;
            }

            if (disableSwitch == true)
            {
                //Temporarily disable 'beneath' gamestates from inputs by switching them off
                Tetramayhem.highScores.Enabled = false;
                Tetramayhem.highScores.Visible = false;
                Tetramayhem.gameOverScreen.Enabled = false;
                Tetramayhem.gameOverScreen.Visible = false;
                Tetramayhem.mainMenu.Enabled = false;
                Tetramayhem.mainMenu.Visible = false;
                Tetramayhem.optionsMenu.Enabled = false;
                Tetramayhem.optionsMenu.Visible = false;
                Tetramayhem.gameplayComponent.Enabled = false;
                Tetramayhem.gameplayComponent.Visible = false;
                Tetramayhem.pauseMenu.Enabled = false;
                Tetramayhem.pauseMenu.Visible = false;


            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // The clamp keeps the peak value and any negative value inside the 0 to 255 range of
            // the alpha.
            spriteBatch.Draw(fadeScreen,
          new Rectangle(0, 0, fadeScreen.Width, fadeScreen.Height),
          new Color(255, 255, 255, (int)MathHelper.Clamp(alphaValue, 0f, 255f)));

            
                spriteBatch.End();
                base.Draw(gameTime);
            }
        

    }
    }
