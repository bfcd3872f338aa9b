/*
 * Runs the pause screen for the player in playerPaused. Each Update reads that player's pad and
 * the keyboard, moves the highlight through three options and pushes it to a PauseOptions instance
 * for drawing. On confirm it sets Tetramayhem.currentGameState to resume, fade to options, drop
 * the player out or fade to the main menu. The selected option and the paused player are static,
 * so they are shared with other code and outlive one pause. LoadContent must run before Draw,
 * since it creates the sprite batch and hands over the textures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tetramayhem
{
    public class PauseMenu : DrawableGameComponent
    {
        public static PlayerIndex playerPaused = PlayerIndex.One;
        public static PauseOption currentPauseOption = PauseOption.RESUME;

        Texture2D background;
        Texture2D title;
        SpriteBatch spriteBatch;
        PauseOptions pauseMenuOptions = new PauseOptions();
        /// <summary>
        /// Counts milliseconds since the last move or confirm. Any action needs at least
        /// Tetramayhem._OPTIONTIMER of them, so a held key repeats at that rate.
        /// </summary>
        int opTimer = 0;

        public PauseMenu(Game game) : base(game) { }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            background = Game.Content.Load<Texture2D>("MenuItems\\PauseBackground");
            title = Game.Content.Load<Texture2D>("MenuItems\\PauseTitle");
            spriteBatch = new SpriteBatch(GraphicsDevice);
            pauseMenuOptions.GetTextures(background, title);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboardState = Keyboard.GetState();
            Controllers.Update();

            //Exit for player one, drop out for the others
            PauseOption lastOption = (playerPaused == PlayerIndex.One) ? PauseOption.EXIT : PauseOption.DROPOUT;

            // TimeSpan.Milliseconds is only the millisecond part, 0 to 999, so a frame of 1.2 s
            // adds 200.
            opTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (opTimer >= Tetramayhem._OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Down)
                || Controllers.curr[playerPaused].ThumbSticks.Left.Y < 0
                || Controllers.curr[playerPaused].IsButtonDown(Buttons.DPadDown)))
            {
                // Down goes from Resume to Options, then to the last option, then back to Resume.
                if (currentPauseOption == PauseOption.RESUME)
                    currentPauseOption = PauseOption.OPTIONS;
                else if (currentPauseOption == PauseOption.OPTIONS)
                    currentPauseOption = lastOption;
                else
                    currentPauseOption = PauseOption.RESUME;

                // Resetting here also blocks the Up and confirm checks below for the rest of this
                // frame, so one frame never moves twice, or both moves and confirms.
                opTimer = 0;
                Tetramayhem.soundBank.PlayCue("OptionTick");
            }

            if (opTimer >= Tetramayhem._OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Up)
                || Controllers.curr[playerPaused].ThumbSticks.Left.Y > 0
                || Controllers.curr[playerPaused].IsButtonDown(Buttons.DPadUp)))
            {
                // Up walks the same three-option cycle backwards.
                if (currentPauseOption == PauseOption.RESUME)
                    currentPauseOption = lastOption;
                else if (currentPauseOption == PauseOption.OPTIONS)
                    currentPauseOption = PauseOption.RESUME;
                else
                    currentPauseOption = PauseOption.OPTIONS;

                opTimer = 0;
                Tetramayhem.soundBank.PlayCue("OptionTick");
            }

            // The selection is pushed before the confirm check, so drawing shows the option that
            // confirming acts on.
            pauseMenuOptions.GetCurrentSelected(currentPauseOption);

            if (opTimer >= Tetramayhem._OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Enter)
                || Controllers.curr[playerPaused].IsButtonDown(Buttons.A)))
            {
                Tetramayhem.soundBank.PlayCue("OptionSelect");
                opTimer = 0;

                switch (currentPauseOption)
                {
                    case PauseOption.RESUME:
                        Tetramayhem.currentGameState = GameState.INGAME;
                        break;
                    case PauseOption.OPTIONS:
                        // Records in-game as the previous state before fading to the options
                        // screen.
                        Tetramayhem.previousGameState = GameState.INGAME;
                        FadeScreen.fadeInGameState = GameState.OPTIONS;
                        Tetramayhem.currentGameState = GameState.FADESCREEN;
                        break;
                    case PauseOption.DROPOUT:
                        PlayerManager.playersPlayingList[playerPaused].DropOut();
                        Tetramayhem.currentGameState = GameState.INGAME;
                        break;
                    case PauseOption.EXIT:
                        Tetramayhem.gameplayBgmCue.Stop(AudioStopOptions.Immediate);
                        PlayerManager.StopVibration();
                        // Along with stopping the gameplay music and vibration, sets
                        // MainMenu.bgmFlag to 0 before fading to the main menu.
                        MainMenu.bgmFlag = 0;
                        FadeScreen.fadeInGameState = GameState.MAINMENU;
                        Tetramayhem.currentGameState = GameState.FADESCREEN;
                        break;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            pauseMenuOptions.DrawPauseMenu(spriteBatch, playerPaused);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
