/*
 * Runs the options screen, where the player sets the sound-effects and music volumes. Each frame
 * Update reads the keyboard and the pausing player's controller. It then either moves the
 * highlight between the two rows, slides the selected row's notch and pushes both volumes to the
 * audio categories, or fades back to the screen the menu was opened from. The selection, notch
 * positions and textures are handed to an OptionOptions instance on every Update, and Draw asks
 * that instance to render them over the camera background. The static volume fields are public so
 * other code can read the levels set here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tetramayhem
{
    public class OptionsMenu : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Within this class both are only assigned notch / 450, giving values from 0 to 1; they
        /// start at 1 to match notches that start at 450.
        /// </summary>
        static public float musicVolume = 1f, soundVolume = 1f;
        Texture2D notch;
        Texture2D volumeController;
        Texture2D back;
        SpriteBatch spriteBatch;
        Option currentOption = Option.SFX;
        OptionOptions optionMenuOptions = new OptionOptions();
        /// <summary>
        /// opTimer counts milliseconds since the last row change, and _OPTIONTIMER is the 250 ms
        /// gap required before the next one. Notches run from 0 to 450 in steps of 15, so each
        /// slider has 30 steps.
        /// </summary>
        int opTimer = 0, _OPTIONTIMER = 250,
        sfxNotch = 450, musicNotch = 450;

        public OptionsMenu(Game game) : base(game) { }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            back = Game.Content.Load<Texture2D>("MenuItems\\OptionMenuGUI");
            notch = Game.Content.Load<Texture2D>("MenuItems\\audio slider");
            volumeController = Game.Content.Load<Texture2D>("MenuItems\\Volume Slider Rail");
            spriteBatch = new SpriteBatch(GraphicsDevice);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboardState = Keyboard.GetState();
            Controllers.Update();

            Camera.MainMenuUpdate();
            // Refreshes the helper's copy of the menu state every frame, because Draw renders from
            // the helper rather than from these fields.
            optionMenuOptions.GetTextures(volumeController, notch, back);
            optionMenuOptions.GetCurrentSelected(currentOption);
            optionMenuOptions.GetNotches(sfxNotch, musicNotch);

            opTimer += gameTime.ElapsedGameTime.Milliseconds;

            // Row changes are rate-limited, so holding Down steps once per 250 ms instead of once
            // per frame. A left-stick Y below zero counts as down.
            if (opTimer >= _OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Down)
                || Controllers.curr[PauseMenu.playerPaused].ThumbSticks.Left.Y < 0
                || Controllers.curr[PauseMenu.playerPaused].IsButtonDown(Buttons.DPadDown)))
            {
                // Wraps from MUSIC back to SFX; any other row steps to the next enum value.
                if (currentOption == Option.MUSIC)
                {
                    currentOption = Option.SFX;
                }
                else
                {
                    currentOption++;
                }

                // Resetting the timer here also blocks the Up check below, so a frame with both
                // Down and Up held moves only once.
                opTimer = 0;
                Tetramayhem.soundBank.PlayCue("OptionTick");
            }

            if (opTimer >= _OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Up)
                || Controllers.curr[PauseMenu.playerPaused].ThumbSticks.Left.Y > 0
                || Controllers.curr[PauseMenu.playerPaused].IsButtonDown(Buttons.DPadUp)))
            {
                // Wraps from SFX up to MUSIC; any other row steps to the previous enum value.
                if (currentOption == Option.SFX)
                {
                    currentOption = Option.MUSIC;
                }
                else
                {
                    currentOption--;
                }

                opTimer = 0;
                Tetramayhem.soundBank.PlayCue("OptionTick");
            }

            // Back is gated by the game-wide timer constant and does not reset opTimer. It leaves
            // through the fade screen, returning to the pause menu when the previous state was
            // INGAME and to the main menu otherwise.
            if (opTimer >= Tetramayhem._OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Back)
                || Controllers.curr[PauseMenu.playerPaused].IsButtonDown(Buttons.B)))
            {
                Tetramayhem.soundBank.PlayCue("OptionBack");
                if (Tetramayhem.previousGameState == GameState.INGAME)
                {
                    FadeScreen.fadeInGameState = GameState.PAUSEMENU;
                    Tetramayhem.currentGameState = GameState.FADESCREEN;
                }
                else
                {
                    FadeScreen.fadeInGameState = GameState.MAINMENU;
                    Tetramayhem.currentGameState = GameState.FADESCREEN;
                }
            }

            switch (currentOption)
            {
                case Option.SFX:
                    // Slider moves are not timer-gated, so a held direction moves 15 each frame:
                    // from 450, 30 frames of Left reach 0. Because 450 is a multiple of 15, the >
                    // 0 and < 450 checks keep the notch in range. Holding Left and Right together
                    // cancels out, except at 0, where only Right applies and the notch becomes 15.
                    if ((Controllers.curr[PauseMenu.playerPaused].ThumbSticks.Left.X < 0 || keyboardState.IsKeyDown(Keys.Left)
                        || Controllers.curr[PauseMenu.playerPaused].IsButtonDown(Buttons.DPadLeft))
                        && sfxNotch > 0)
                    {
                        sfxNotch -= 15;
                        // Example: notch 435 gives 435 / 450 ≈ 0.967.
                        soundVolume = sfxNotch / 450f;
                    }
                    if ((Controllers.curr[PauseMenu.playerPaused].ThumbSticks.Left.X > 0 || keyboardState.IsKeyDown(Keys.Right)
                        || Controllers.curr[PauseMenu.playerPaused].IsButtonDown(Buttons.DPadRight))
                        && sfxNotch < 450)
                    {
                        sfxNotch += 15;
                        soundVolume = sfxNotch / 450f;
                    }
                    break;
                case Option.MUSIC:
                    if ((Controllers.curr[PauseMenu.playerPaused].ThumbSticks.Left.X < 0 || keyboardState.IsKeyDown(Keys.Left)
                        || Controllers.curr[PauseMenu.playerPaused].IsButtonDown(Buttons.DPadLeft))
                        && musicNotch > 0)
                    {
                        musicNotch -= 15;
                        musicVolume = musicNotch / 450f;
                    }
                    if ((Controllers.curr[PauseMenu.playerPaused].ThumbSticks.Left.X > 0 || keyboardState.IsKeyDown(Keys.Right)
                        || Controllers.curr[PauseMenu.playerPaused].IsButtonDown(Buttons.DPadRight))
                        && musicNotch < 450)
                    {
                        musicNotch += 15;
                        musicVolume = musicNotch / 450f;
                    }
                    break;
            }

            // Both categories are set every frame, whether or not a value changed.
            Tetramayhem.sfxCategory.SetVolume(soundVolume);
            Tetramayhem.musicCategory.SetVolume(musicVolume);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The background is drawn first and the option rows on top, all in one batch.
            spriteBatch.Begin();
            Camera.DrawBackground(spriteBatch, true);

            optionMenuOptions.DrawOptions(spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
