/*
 * Runs the XNA game loop. Initialize sets up a 1280x720 window and creates every screen as a game
 * component, all disabled except the logo screen; LoadContent then loads audio, fonts, saved high
 * scores and graphics. Each Update first swaps in a fresh gameplay component if newGame asked for
 * one. Outside the logo screen it then checks that every joined player's controller is connected,
 * and either freezes all screens or enables and shows the ones that match the static
 * currentGameState. Screens change state by writing currentGameState, and this class only turns
 * that value into Enabled and Visible flags. Draw lets the components draw, then overlays a
 * reconnect warning.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;
namespace Tetramayhem
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Tetramayhem : Game
    {
        public const float SCALE = 1.0f;

        /// <summary>
        /// Set by newGame and consumed at the start of the next Update.
        /// </summary>
        public static Boolean makeNewGame = false;
        /// <summary>
        /// Written elsewhere to switch screens; Update turns it into component flags each frame.
        /// </summary>
        public static GameState currentGameState = GameState.LOGOSCREEN;
        public static GameState previousGameState;
        public static GameMode mode;
        public static int _OPTIONTIMER = 300;
        public static float _worldClean;

        /// <summary>
        /// 1 while a joined player's controller is disconnected; warningNum holds that player's
        /// number, counting from 1.
        /// </summary>
        int warningFlag = 0;
        int warningNum;

        public static LogoScreen logoScreen;
        public static GameplayComponent gameplayComponent;
        public static FadeScreen fadeScreen;
        public static MainMenu mainMenu;
        public static OptionsMenu optionsMenu;
        public static PauseMenu pauseMenu;
        public static GameOverScreen gameOverScreen;
        public static HighScores highScores;

        GraphicsDeviceManager _graphics;
        SpriteBatch spriteBatch;
        KeyboardState oldkeys;
        public int opTimerCheck = 0;

        public static Cue bgmCue;
        public static Cue gameplayBgmCue;
        public static Cue dropperCharge;
        public static Cue weakDropper;
        public static AudioEngine audioEngine;
        public static WaveBank waveBank;
        public static SoundBank soundBank;
        public static AudioCategory sfxCategory;
        public static AudioCategory musicCategory;
        /// <summary>
        /// Copied once from the viewport and used across screens to centre text and panels.
        /// </summary>
        public static Rectangle _TITLESAFEAREA;
        public static SpriteFont TigreMedium;
        public static SpriteFont DustyMedium;
        public static SpriteFont TigreLarge;
        public static SpriteFont DustyLarge;

        public Tetramayhem()
            : base()
        {
            _graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            _graphics.SynchronizeWithVerticalRetrace = false;
            _graphics.PreferMultiSampling = true;
            IsFixedTimeStep = true;
            _graphics.PreferredBackBufferWidth = 1280;
            _graphics.PreferredBackBufferHeight = 720;
            _graphics.IsFullScreen = false;
            _graphics.ApplyChanges();

            // Read after ApplyChanges so it reflects the 1280x720 back buffer.
            _TITLESAFEAREA = GraphicsDevice.Viewport.TitleSafeArea;
            
            Controllers.Initialize();

            // Every screen is created up front and registered once; only the logo screen starts
            // enabled and visible, and Update switches the others on according to the game state.
            logoScreen = new LogoScreen(this);
            logoScreen.Enabled = true;
            logoScreen.Visible = true; 
            
            mainMenu = new MainMenu(this);
            mainMenu.Enabled = false;
            mainMenu.Visible = false;
           
            optionsMenu = new OptionsMenu(this);
            optionsMenu.Enabled = false;
            optionsMenu.Visible = false;


            // The first gameplay component uses ARCADE mode; newGame replaces it with one built
            // from the static mode.
            gameplayComponent = new GameplayComponent(this, GameMode.ARCADE);
            gameplayComponent.Enabled = false;
            gameplayComponent.Visible = false;
            // Higher DrawOrder draws later, so from the bottom the stack is gameplay (1), game
            // over (2), pause (5) and fade (10), with unset screens at 0; this lets pause and game
            // over cover a frozen game.
            gameplayComponent.DrawOrder = 1;

            pauseMenu = new PauseMenu(this);
            pauseMenu.Enabled = false;
            pauseMenu.Visible = false;
            pauseMenu.DrawOrder = 5;
            
            gameOverScreen = new GameOverScreen(this);
            gameOverScreen.Enabled = false;
            gameOverScreen.Visible = false;
            gameOverScreen.DrawOrder = 2;
            
            highScores = new HighScores(this);
            highScores.Enabled = false;
            highScores.Visible = false;
            
            fadeScreen = new FadeScreen(this);
            fadeScreen.Enabled = false;
            fadeScreen.Visible = false; 
            fadeScreen.DrawOrder = 10;

            Components.Add(logoScreen);
            Components.Add(mainMenu);
            Components.Add(optionsMenu);
            Components.Add(gameplayComponent);
            Components.Add(pauseMenu);
            Components.Add(gameOverScreen);
            Components.Add(highScores);
            Components.Add(fadeScreen);
            // These managers are set up before base.Initialize, which initializes the registered
            // components and then calls LoadContent.
            PlayerManager.Initialize();
            EnemyManager.Initialize();

            // Register signed in and out event handlers.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            Camera.Initialize(GraphicsDevice, 0);
            base.Initialize();
        }

        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            PlayerManager.ResetPlayerNames();
        }

        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            PlayerManager.ResetPlayerNames();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {

            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // The banks are created against the engine, so the engine must exist first; cues and
            // categories are then looked up by name.
            audioEngine = new AudioEngine(@"Content\Audio\TetraMayhemAudio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");

            sfxCategory = audioEngine.GetCategory("Default");
            musicCategory = audioEngine.GetCategory("Music");
            dropperCharge = soundBank.GetCue("DropperChargeFire");
            weakDropper = soundBank.GetCue("BlockWeakFire");
            TigreMedium = Content.Load<SpriteFont>(@"Fonts\TigreMedium");
            TigreLarge = Content.Load<SpriteFont>(@"Fonts\TigreLarge");
            DustyMedium = Content.Load<SpriteFont>(@"Fonts\DustyMedium");
            DustyLarge = Content.Load<SpriteFont>(@"Fonts\DustyLarge");

            // Look for any existing high score file and load it if it
            // exists.  If it does not, create a new high score table.
            HighScores.result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
            StorageDevice device = StorageDevice.EndShowSelector(HighScores.result);
            HighScores.scoresToDraw = HighScoreUtilities.LoadHighScores(device);
            _worldClean = HighScores.scoresToDraw.worldClean;

            //do not mess with the order!! There is heirarchical loading
            Graphics.Load(Content);
            BlockManager.Initialize();
            Particle.BuildAllParticlesInMemory();
            DebrisManager.BuildEmitters();
            base.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game.
        /// </summary>
        protected override void UnloadContent()
        {

        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Replacing the gameplay component waits for the start of Update: the old one is
            // removed from Components and a new one is built with whatever mode holds now. The
            // state switch below sets its flags on the same frame when it runs.
            if (makeNewGame)
            {
                Components.Remove(gameplayComponent);
                makeNewGame = false;
                gameplayComponent = new GameplayComponent(this, mode);
                Components.Add(gameplayComponent);
            }
            {
                // Escape on the keyboard quits at once.
                if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                    this.Exit();

                //Turn off all the things
                if(currentGameState != GameState.LOGOSCREEN)
                {

                    // At the first joined player whose controller is disconnected, every screen is
                    // disabled but left visible, so the last frame stays on screen under the
                    // warning, and the loop stops. Otherwise the warning is cleared and the state
                    // switch runs. Because the switch sits inside the loop, it runs once per
                    // connected player and not at all while no player has joined.
                    foreach (PlayerIndex index in PlayerManager.playersPlayingList.Keys)
                    {
                        if (!Controllers.curr[index].IsConnected)
                        {
                            warningFlag = 1;
                            // PlayerIndex.One is 0, so player one is shown as 1.
                            warningNum = (int)index + 1;
                        gameplayComponent.Enabled = false;
                        optionsMenu.Enabled = false;
                        pauseMenu.Enabled = false;
                        mainMenu.Enabled = false;
                        gameOverScreen.Enabled = false;
                        fadeScreen.Enabled = false;
                        highScores.Enabled = false;
                        logoScreen.Enabled = false;
                        break;
                        }
                        warningFlag = 0;

                        // Each case turns on the screen for its state and turns off some of the
                        // others; screens a case does not name keep their flags.
                        switch (currentGameState)
                        {
                            case (GameState.LOGOSCREEN):
                                logoScreen.Visible = true;
                                logoScreen.Enabled = true;
                                break;
                            case (GameState.MAINMENU):
                                mainMenu.Visible = true;
                                mainMenu.Enabled = true;

                                logoScreen.Visible = false;
                                logoScreen.Enabled = false;
                                optionsMenu.Visible = false;
                                optionsMenu.Enabled = false;
                                gameplayComponent.Visible = false;
                                gameplayComponent.Enabled = false;
                                pauseMenu.Visible = false;
                                pauseMenu.Enabled = false;
                                gameOverScreen.Visible = false;
                                gameOverScreen.Enabled = false;
                                highScores.Visible = false;
                                highScores.Enabled = false;
                                FadeScreen.disableSwitch = true;
                                // Going back to the main menu resets the pause selection, so a
                                // later pause starts on Resume.
                                PauseMenu.currentPauseOption = PauseOption.RESUME;
                                break;
                            case (GameState.OPTIONS):
                                mainMenu.Visible = false;
                                mainMenu.Enabled = false;
                                optionsMenu.Enabled = true;
                                optionsMenu.Visible = true;
                                pauseMenu.Visible = false;
                                pauseMenu.Enabled = false;
                                FadeScreen.disableSwitch = true;
                                break;
                            case (GameState.PAUSEMENU):
                                pauseMenu.Enabled = true;
                                pauseMenu.Visible = true;
                                optionsMenu.Visible = false;
                                optionsMenu.Enabled = false;
                                // The game stays visible but stops updating, so the pause menu,
                                // with DrawOrder 5, sits over a frozen scene.
                                gameplayComponent.Enabled = false;
                                gameplayComponent.Visible = true;
                                FadeScreen.disableSwitch = true;
                                break;
                            case (GameState.INGAME):
                                gameplayComponent.Visible = true;
                                gameplayComponent.Enabled = true;
                                mainMenu.Visible = false;
                                mainMenu.Enabled = false;
                                pauseMenu.Visible = false;
                                pauseMenu.Enabled = false;
                                optionsMenu.Visible = false;
                                optionsMenu.Enabled = false;
                                FadeScreen.disableSwitch = true;
                                break;
                            case (GameState.GAMEOVER):
                                gameplayComponent.Visible = true;
                                // The same freeze as pause, with the game over screen drawn above
                                // it.
                                gameplayComponent.Enabled = false;
                                gameOverScreen.Visible = true;
                                gameOverScreen.Enabled = true;
                                FadeScreen.disableSwitch = true;
                                break;
                            case (GameState.HIGHSCORES):
                                highScores.Visible = true;
                                highScores.Enabled = true;
                                mainMenu.Visible = false;
                                mainMenu.Enabled = false;
                                gameOverScreen.Visible = false;
                                gameOverScreen.Enabled = false;
                                gameplayComponent.Visible = false;
                                gameplayComponent.Enabled = false;
                                FadeScreen.disableSwitch = true;
                                break;
                            // Only the fade screen is switched on; every other screen keeps its
                            // flags, and disableSwitch is not touched.
                            case (GameState.FADESCREEN):
                                fadeScreen.Visible = true;
                                fadeScreen.Enabled = true;
                                break;

                        }
                    }
                }

                // Comparing against oldkeys means holding F toggles fullscreen once, not on every
                // frame.
                if (Keyboard.GetState().IsKeyDown(Keys.F) && oldkeys.IsKeyUp(Keys.F))
                {
                    if (_graphics.IsFullScreen) _graphics.IsFullScreen = false;
                    else _graphics.IsFullScreen = true;
                    _graphics.ApplyChanges();
                    
                }
                // The XACT engine has to be updated every frame for its cues to progress.
                audioEngine.Update();
                Controllers.Update();
                // Stored after the fullscreen check so that next frame's comparison sees this
                // frame's keys.
                oldkeys = Keyboard.GetState();

                PlayerManager.Update(gameTime);

                // Components update last, after audio, controllers and players.
                base.Update(gameTime);
            }
        }

        public static void newGame()
        {
            // Takes effect at the start of the next Update, and the replacement is built with the
            // value mode holds at that point.
            makeNewGame = true;
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // base.Draw draws the visible components in DrawOrder first, so the reconnect warning
            // in this separate batch lands on top of them.
            GraphicsDevice.Clear(Color.DarkGray);

            base.Draw(gameTime);
            spriteBatch.Begin();
            if (warningFlag == 1)
            {
                // The text starts a fixed 150 pixels left of the safe-area centre rather than
                // being measured.
                spriteBatch.DrawString(DustyMedium, "Please reconnect controller " + warningNum, new Vector2((_TITLESAFEAREA.Left + (_TITLESAFEAREA.Width) / 2) - 150, _TITLESAFEAREA.Top + (_TITLESAFEAREA.Height / 2)), Color.Tomato);
            }

            spriteBatch.End();
        }
    }
}
