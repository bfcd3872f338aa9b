/*
 * Runs one level of play and hands off to the pause and game-over screens. The constructors reset
 * the score, and Initialize loads the first level through NextLevel, which resets every manager.
 * Each Update steps both physics worlds, updates the managers and input, and opens the pause menu
 * on Start. Once the level is won or lost, it scores the level once and switches the game state to
 * GAMEOVER; a loss first shows the game-over screen during a fade. The static fields share score
 * and end-of-level state with the other screens.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Tetramayhem
{
    public class GameplayComponent : DrawableGameComponent
    {
        /// <summary>
        /// Running total of each level's score times its multiplier, built up in setScore.
        /// </summary>
        public static double totalScore = 0;
        public static double multiplier = 1;
        public static int maxPlayers = 1;
        public static double fadeTime = 0;
        /// <summary>
        /// Length in milliseconds of the loss fade before the state switches to GAMEOVER.
        /// </summary>
        public static double timeToFade = 5000;
        /// <summary>
        /// Makes setScore run once per level end; NextLevel clears it.
        /// </summary>
        public static bool timeSet = false;

        public int levelNum;
        int opTimer;

        public static GameMode mode;

        public static Texture2D scoreGui;

        public GameplayComponent(Game game, GameMode gameMode)
            : base(game)
        {
            // NextLevel passes the current value and then increments it, so survival loads level
            // -1 and other modes load level 0.
            if (gameMode == GameMode.SURVIVAL)
                levelNum = -1;
            else
                levelNum = 0;

            LevelBin.Initialize();
            totalScore = 0;
            maxPlayers = PlayerManager.playersPlayingList.Count;
            mode = gameMode;

            foreach (Player p in PlayerManager.playersPlayingList.Values)
            {
                p.score = 0;
            }
        }

        /// <summary>
        /// Unlike the mode constructor, this one leaves mode and the players' scores as they are.
        /// </summary>
        public GameplayComponent(Game game, int _levelNum)
            : base(game)
        {
            levelNum = _levelNum;
            LevelBin.Initialize();
            totalScore = 0;
            maxPlayers = PlayerManager.playersPlayingList.Count;
        }

        public override void Initialize()
        {
            NextLevel();

            base.Initialize();
        }

        public void NextLevel()
        {
            // Post-increment: after this line levelNum is one past the level just loaded.
            LevelManager.NewLevel(levelNum++);
            BlockManager.Reset();
            EnemyManager.Reset();
            PlayerManager.Reset();
            DebrisManager.Reset();

            // Checked after the increment, so the first arcade level (loaded 0, now 1) and the
            // first survival level (loaded -1, now 0) skip this and use the camera set up in
            // LoadContent.
            if (levelNum > 1 || levelNum < 0)
                Camera.Initialize(GraphicsDevice, 0);

            fadeTime = 0;
            Tetramayhem.gameOverScreen.Enabled = false;
            Tetramayhem.gameOverScreen.Visible = false;
            timeSet = false;
        }

        protected override void LoadContent()
        {
            scoreGui = Game.Content.Load<Texture2D>("HUD/ScoreGUI");

            Camera.Initialize(GraphicsDevice, 0);
            HudManager.Initialize(GraphicsDevice);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            /* World stuff */
            LevelManager.world.Step((float)(1.0 / 60.0));
            LevelManager.debrisWorld.Step((float)(1.0 / 60.0));

            /* Pre wins you can always play */

            EnemyManager.Update(gameTime);
            Camera.Update();
            BlockManager.Update(gameTime);
            LevelManager.Update(gameTime);
            DebrisManager.Update();
            // Milliseconds since the last pause; Start only pauses once this reaches _OPTIONTIMER.
            opTimer += gameTime.ElapsedGameTime.Milliseconds;
            Controllers.Update();

            KeyboardState keyboardState = Keyboard.GetState();
            // Debug only: with a debugger attached, holding Space adds 12300 to the total and to
            // player one's score on every frame.
            if (keyboardState.IsKeyDown(Keys.Space) && System.Diagnostics.Debugger.IsAttached)
            {
                totalScore += 12300;
                PlayerManager.playersPlayingList[PlayerIndex.One].score += 12300;
            }

            foreach (PlayerIndex playerRunningGame in PlayerManager.playersPlayingList.Keys)
            {
                // Pausing resets opTimer to 0, so if several players hold Start in the same frame,
                // only the first in enumeration order pauses the game.
                if (Controllers.curr[playerRunningGame].Buttons.Start == ButtonState.Pressed && opTimer >= Tetramayhem._OPTIONTIMER)
                {
                    PauseMenu.playerPaused = playerRunningGame;
                    opTimer = 0;
                    Tetramayhem.currentGameState = GameState.PAUSEMENU;
                    Tetramayhem.soundBank.PlayCue("OptionSelect");
                    PauseMenu.currentPauseOption = PauseOption.RESUME;
                }
            }


            // Once the timer reaches its maximum, explodeFlag is set to 1; this method never
            // clears either value.
            Weapons.explodeFlagTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (Weapons.explodeFlagTimer >= Weapons._EXPLODEFLAGTIMERMAX)
            {
                Weapons.explodeFlag = 1;
            }

            /*End of pre-wins freebies*/
            if (LevelManager.levelWin || LevelManager.levelLose)
            {
                // On a loss, the first 5000 ms keep the game here with the game-over screen
                // visible and the score taken on the first frame; after that the else branch
                // switches the state. A win goes straight to the else branch.
                if (LevelManager.levelLose && fadeTime < timeToFade)
                {
                    Tetramayhem.gameOverScreen.Visible = true;
                    fadeTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (!timeSet)
                    {
                        setScore();
                        timeSet = true;
                        GameOverScreen.time = LevelManager.levelTime;
                        GameOverScreen.endLevelGuiVector = new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - GameOverScreen.endLevelGui.Width / 2,
                            Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 - GameOverScreen.endLevelGui.Height / 2 + 50);
                        // Taken from levelLose alone, so a frame with both flags set counts as a
                        // loss.
                        GameOverScreen.isWin = !LevelManager.levelLose;
                    }
                }
                else
                {
                    if (!timeSet)
                    {
                        timeSet = true;
                        GameOverScreen.time = LevelManager.levelTime;
                        setScore();
                        GameOverScreen.isWin = !LevelManager.levelLose;
                    }
                    GameOverScreen.endLevelGuiVector = new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - GameOverScreen.endLevelGui.Width / 2,
                        Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 - GameOverScreen.endLevelGui.Height / 2 + 50);
                    foreach (PlayerIndex playerRunningGame in PlayerManager.playersPlayingList.Keys)
                    {
                        GamePad.SetVibration(playerRunningGame, 0, 0);
                    }

                    // levelNum is already one past the loaded level, so this is true for wins on
                    // levels below 6.
                    if (LevelManager.levelWin && levelNum < 7)
                        GameOverScreen.riffFlag = 1;

                    // Keeps the larger of the two counts.
                    if (PlayerManager.maxPlayers > maxPlayers)
                        maxPlayers = PlayerManager.maxPlayers;

                    Tetramayhem.gameplayBgmCue.Stop(AudioStopOptions.Immediate);
                    Tetramayhem.currentGameState = GameState.GAMEOVER;
                    GameOverScreen.fadeIn = GameOverScreen.fadeInStart;
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// A win gives (goalTime - levelTime) / 4, clamped at zero; the pre-increment then adds 1.
        /// For example, goal 100 and time 60 give 10, which becomes 11, so the level score is
        /// multiplied by 11. A loss or an overrun gives a multiplier of 1.
        /// </summary>
        static void setScore()
        {
            if (LevelManager.levelWin)
                multiplier = (LevelManager.currLevel.goalTime - LevelManager.levelTime) / 4;
            else
                multiplier =  0;

            if (multiplier < 0)
                multiplier = 0;

            totalScore += LevelManager.levelScore * ++multiplier;
        }

        public override void Draw(GameTime gameTime)
        {
            // The world is drawn first, so the HUD draws over it.
            Camera.Draw();
            HudManager.Draw();

            base.Draw(gameTime);
        }
    }
}
