/*
 * Runs the main menu screen, reading the keyboard and player one's controller each update. While
 * the tutorial video plays, B or Back stops it, and once it has stopped the menu music is allowed
 * to start again. Otherwise it scrolls the camera background, unlocks extra modes after arcade
 * completion and manages the menu and game over music. It also moves the selection with a repeat
 * delay. Choosing a game mode sets the high-score sheet and GameOverScreen mode and switches to
 * gameplay music, and every choice is then passed to MenuOptions.SelectOption.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Tetramayhem
{
    public class MainMenu : DrawableGameComponent
    {
        Texture2D logo;
        Texture2D back;
        private Vector2 logoVector;
        private Vector2 backVector;
        private int locy;
        private SpriteBatch spriteBatch;
        SelectedItem currentSelectedItem = SelectedItem.PLAY;
        public static int bgmFlag = 0;
        int opTimer = 0;
        MenuOptions mainMenuOptions = new MenuOptions();

        public static bool unlockedModes = false;

        public MainMenu(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }


        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            logo = Game.Content.Load<Texture2D>("MenuItems\\logo");
            back = Game.Content.Load<Texture2D>("MenuItems\\MainMenuBack");

            // Integer division applies: for a safe area at top 36 with height 648, 648/10 is 64,
            // times 9 is 576, giving 612.
            locy = Tetramayhem._TITLESAFEAREA.Top + ((Tetramayhem._TITLESAFEAREA.Height / 10) * 9);

            // The logo is centred horizontally with its bottom edge on the vertical middle of the
            // safe area. The back panel is centred with a third of its height above locy.
            logoVector = new Vector2(Tetramayhem._TITLESAFEAREA.Left + ((Tetramayhem._TITLESAFEAREA.Width / 2) - (logo.Width / 2)),
                Tetramayhem._TITLESAFEAREA.Top + ((Tetramayhem._TITLESAFEAREA.Height / 2) - logo.Height));
            backVector = new Vector2(Tetramayhem._TITLESAFEAREA.Left + ((Tetramayhem._TITLESAFEAREA.Width / 2) - (back.Width / 2)),
                locy - (back.Height / 3));

            base.LoadContent();
        }
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboardState = Keyboard.GetState();
            Controllers.Update();

            if (MenuOptions.tutorialVideoPlaying == true)
            {
                if (Controllers.curr[PlayerIndex.One].Buttons.B == ButtonState.Pressed || Controllers.curr[PlayerIndex.One].Buttons.Back == ButtonState.Pressed)
                {
                    MenuOptions.tutorialVideoPlayer.Stop();
                }
                if (MenuOptions.tutorialVideoPlayer.State == MediaState.Stopped)
                {
                    // bgmFlag 0 lets the menu music start again once the video has stopped.
                    MenuOptions.tutorialVideoPlaying = false;
                    bgmFlag = 0;
                }
            }
            else
            {
                // Every menu frame records player one for the pause menu and MAINMENU as the
                // previous game state.
                PauseMenu.playerPaused = PlayerIndex.One;

                Camera.MainMenuUpdate();

                // Once the arcade sheet records completion the extra modes stay unlocked, since
                // nothing here sets the flag back to false.
                if (HighScores.scoresToDraw.arcadeCompleted)
                {
                    unlockedModes = true;
                }

                Tetramayhem.previousGameState = GameState.MAINMENU;

                // Flag 0 means the game over music may still be playing; it is stopped once and
                // the flag set to 1.
                if (GameOverScreen.gameOverBgmFlag == 0)
                {
                    GameOverScreen.gameOverBgm.Stop(AudioStopOptions.Immediate);
                    GameOverScreen.gameOverBgmFlag = 1;
                }

                // Menu music starts only when bgmFlag is 0 and the win music flag is 1, and
                // setting bgmFlag keeps it from restarting every frame.
                if (bgmFlag == 0 && GameOverScreen.gameWinBgmFlag == 1)
                {
                    Tetramayhem.bgmCue = Tetramayhem.soundBank.GetCue("MainMenuBGM");
                    Tetramayhem.bgmCue.Play();
                    bgmFlag = 1;
                }

                
                // opTimer acts as a repeat delay. Each move or selection needs at least
                // _OPTIONTIMER ms since the last one and then resets it, so a held direction steps
                // once per interval. If right and left are both held, right runs first and its
                // reset blocks left that frame.
                opTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (opTimer >= Tetramayhem._OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Right) || Controllers.curr[PlayerIndex.One].ThumbSticks.Left.X > 0.0f || Controllers.curr[PlayerIndex.One].IsButtonDown(Buttons.DPadRight)))
                {
                    // PLAY and HIGHSCORES are the ends of the cycle, and right from HIGHSCORES
                    // wraps to PLAY. While modes are locked, right from PLAY jumps to
                    // INSTRUCTIONS, skipping the entries between them in SelectedItem's order. Any
                    // positive stick X counts as right.
                    if (currentSelectedItem == SelectedItem.HIGHSCORES)
                    {
                        currentSelectedItem = SelectedItem.PLAY;
                    }
                    else if (currentSelectedItem == SelectedItem.PLAY && unlockedModes == false)
                    {
                        currentSelectedItem = SelectedItem.INSTRUCTIONS;
                    }
                    else
                        currentSelectedItem++;

                    Tetramayhem.soundBank.PlayCue("OptionTick");
                    opTimer = 0;
                    
                }

                if (opTimer >= Tetramayhem._OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Left) || Controllers.curr[PlayerIndex.One].ThumbSticks.Left.X < 0.0f || Controllers.curr[PlayerIndex.One].IsButtonDown(Buttons.DPadLeft)))
                {
                    // Left mirrors the right move: PLAY wraps to HIGHSCORES, and while modes are
                    // locked INSTRUCTIONS jumps back over the skipped entries to PLAY.
                    if (currentSelectedItem == SelectedItem.PLAY)
                    {
                        currentSelectedItem = SelectedItem.HIGHSCORES;
                    }
                    else if (currentSelectedItem == SelectedItem.INSTRUCTIONS && unlockedModes == false)
                    {
                        currentSelectedItem = SelectedItem.PLAY;
                    }
                    else
                        currentSelectedItem--;

                    Tetramayhem.soundBank.PlayCue("OptionTick");
                    opTimer = 0;

                }

                // Hands the selection to the options object every frame, whether or not it
                // changed.
                mainMenuOptions.GetCurrentSelected(currentSelectedItem);

                if (opTimer >= Tetramayhem._OPTIONTIMER && (keyboardState.IsKeyDown(Keys.Enter) || Controllers.curr[PlayerIndex.One].IsButtonDown(Buttons.A)))
                {
                   
                    Tetramayhem.soundBank.PlayCue("OptionSelect");
                    opTimer = 0;

                    // Only the three game modes set updateFlag, pick a high-score sheet and
                    // GameOverScreen mode, stop the menu music and start gameplay music. The win
                    // music is also stopped here if its flag shows it may be playing.
                    if (currentSelectedItem == SelectedItem.PLAY || currentSelectedItem == SelectedItem.HARDCORE || currentSelectedItem == SelectedItem.SURVIVAL)
                    {
                        GameOverScreen.updateFlag = 1;
                        switch (currentSelectedItem)
                        {
                            case SelectedItem.PLAY:
                                HighScores.currentSheet = CurrentSheet.ARCADE;
                                GameOverScreen.modeComplete = GameMode.ARCADE;
                                break;
                            case SelectedItem.HARDCORE:
                                HighScores.currentSheet = CurrentSheet.HARDCORE;
                                GameOverScreen.modeComplete = GameMode.HARDCORE;
                                break;
                            case SelectedItem.SURVIVAL:
                                HighScores.currentSheet = CurrentSheet.SURVIVAL;
                                GameOverScreen.modeComplete = GameMode.SURVIVAL;
                                break;
                        }
                        Tetramayhem.bgmCue.Stop(AudioStopOptions.Immediate);
                        if (GameOverScreen.gameWinBgmFlag == 0)
                        {
                            GameOverScreen.gameWinBgm.Stop(AudioStopOptions.Immediate);
                            GameOverScreen.gameWinBgmFlag = 1;
                        }
                        Tetramayhem.gameplayBgmCue = Tetramayhem.soundBank.GetCue("GameplayBGM1");
                        Tetramayhem.gameplayBgmCue.Play();
                    }

                    // Every selection, game mode or not, is then passed on to SelectOption.
                    mainMenuOptions.SelectOption(currentSelectedItem);
                }

                // base.Update runs only when no tutorial video is playing.
                base.Update(gameTime);
            }
        }

        /// <summary>
        /// This is called when the game component should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            

            if (MenuOptions.tutorialVideoPlaying == true)
            {
                // The video frame is stretched over the title safe area in place of the whole
                // menu.
                spriteBatch.Draw(MenuOptions.tutorialVideoPlayer.GetTexture(), Tetramayhem._TITLESAFEAREA, Color.White);
            }
            else
            {
                Camera.DrawBackground(spriteBatch, true);

                spriteBatch.Draw(back, backVector, Color.White);
                spriteBatch.Draw(logo, logoVector, Color.White);

                mainMenuOptions.DrawMenu(spriteBatch);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
