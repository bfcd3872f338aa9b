/*
 * Plays the startup splash. It fades the Farseer logo in, holds it and fades it out, then does the
 * same for the second logo, and finally hands over to the main menu through the fade screen. Each
 * logo has flags for its phase, fade-in and fade-out. Alpha moves only when fadeDelay has run out,
 * and the delay resets to 20 ms rather than carrying over, so each Update makes at most one step.
 * Each phase forces the other logo's alpha to zero, so Draw shows one logo at a time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tetramayhem
{
    public class LogoScreen : DrawableGameComponent
    {
        private Texture2D ixvalinLogo;
        private Texture2D farseerLogo;

        private Vector2 ixvalinVector;
        private Vector2 farseerVector;

        private SpriteBatch spriteBatch;

        /// <summary>
        /// Milliseconds between alpha steps.
        /// </summary>
        private static double _FADELIMIT = 20;

        /// <summary>
        /// Alpha on a 0 to 255 scale; Draw clamps it into that range.
        /// </summary>
        private float ixvalinAlphaVal = 1.0f;
        private float farseerAlphaVal = 1.0f;

        private bool fadeInIxvalin = false;
        private bool fadeOutIxvalin = false;
        private bool fadeIxvalin = false;

        /// <summary>
        /// The Farseer phase runs first, so its flags start true.
        /// </summary>
        private bool fadeInFarseer = true;
        private bool fadeOutFarseer = false;
        private bool fadeFarseer = true;

        /// <summary>
        /// From a start of 1, fading in takes 37 steps (1 + 7 × 37 = 260, the first value at or
        /// above 255), which is about 740 ms at 20 ms per step.
        /// </summary>
        int fadeIncrement = 7;

        /// <summary>
        /// The hold before fading out. It only shrinks on frames where a step fires, and by that
        /// frame's elapsed time, so the real hold runs longer than 2000 ms.
        /// </summary>
        int nextFade = 2000;
        double fadeDelay = _FADELIMIT;

        public LogoScreen(Game game)
            : base(game)
        { }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            ixvalinLogo = Game.Content.Load<Texture2D>("Logos\\IXVALINLogo");
            farseerLogo = Game.Content.Load<Texture2D>("Logos\\FarseerLogo");

            ixvalinVector = new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - ixvalinLogo.Width / 2 + 120,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 - ixvalinLogo.Height / 2 + 100);
            farseerVector = new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - farseerLogo.Width / 2 + 100,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 - farseerLogo.Height / 2);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            fadeDelay -= gameTime.ElapsedGameTime.Milliseconds;
            if (fadeFarseer)
            {
                ixvalinAlphaVal = 0;
                if (fadeDelay <= 0)
                {
                    fadeDelay = _FADELIMIT;
                    if (fadeInFarseer)
                    {
                        farseerAlphaVal += fadeIncrement;
                    }
                    if (farseerAlphaVal >= 255)
                    {
                        fadeInFarseer = false;
                        // While the hold runs, farseerAlphaVal stays at 255 or above, so this
                        // branch repeats each step until nextFade reaches zero.
                        nextFade -= gameTime.ElapsedGameTime.Milliseconds;
                        if (nextFade <= 0)
                        {
                            nextFade = 2000;
                            fadeOutFarseer = true;
                        }
                    }
                    if (fadeOutFarseer)
                    {
                        farseerAlphaVal -= fadeIncrement;
                    }
                    // Once faded out, control passes to the second logo, which starts from the
                    // zero set above. fadeDelay was just reset, so its first step waits a full
                    // delay.
                    if (farseerAlphaVal <= 0)
                    {
                        fadeOutFarseer = false;
                        fadeIxvalin = true;
                        fadeInIxvalin = true;
                        fadeFarseer = false;
                    }
                }
            }

            if (fadeIxvalin)
            {
                // During the second phase, the first logo is forced to zero.
                farseerAlphaVal = 0;
                if (fadeDelay <= 0)
                {
                    fadeDelay = _FADELIMIT;
                    if (fadeInIxvalin)
                    {
                        ixvalinAlphaVal += fadeIncrement;
                    }
                    if (ixvalinAlphaVal >= 255)
                    {
                        fadeInIxvalin = false;
                        nextFade -= gameTime.ElapsedGameTime.Milliseconds;
                        if (nextFade <= 0)
                        {
                            nextFade = 2000;
                            fadeOutIxvalin = true;
                        }
                    }
                    if (fadeOutIxvalin)
                    {
                        ixvalinAlphaVal -= fadeIncrement;
                    }
                    // After the second logo fades out, both phase flags are off.
                    if (ixvalinAlphaVal <= 0)
                    {
                        fadeOutIxvalin = false;
                        fadeIxvalin = false;
                    }
                }
            }

            // From then on, every Update sets the fade screen's target to the main menu and
            // switches the state to FADESCREEN.
            if (!fadeFarseer && !fadeIxvalin)
            {
                farseerAlphaVal = 0;
                ixvalinAlphaVal = 0;
                FadeScreen.fadeInGameState = GameState.MAINMENU;
                Tetramayhem.currentGameState = GameState.FADESCREEN;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Under additive blending over black, the alpha decides how much of each logo is
            // added, so zero alpha draws nothing.
            this.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);

            spriteBatch.Draw(farseerLogo, farseerVector, null, new Color(255, 255, 255, (int)MathHelper.Clamp(farseerAlphaVal, 0, 255)), 0, Vector2.Zero,
                0.75f, SpriteEffects.None, 0);
            spriteBatch.Draw(ixvalinLogo, ixvalinVector, null, new Color(255, 255, 255, (int)MathHelper.Clamp(ixvalinAlphaVal, 0, 255)), 0, Vector2.Zero,
                0.75f, SpriteEffects.None, 0);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
