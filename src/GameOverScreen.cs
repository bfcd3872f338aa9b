/*
 * Shows the end-of-level result screen after a level is won or lost, and handles what follows.
 * Initialize copies the win flag from the level manager. Each Update plays a one-time cue chosen
 * by win state and level number, fades the music category up to the options volume, and waits for
 * a fresh A press by player one. On that press, a win below level 7 goes straight to the next
 * level; any other result records and saves the score, then hands off to the fade screen leading
 * to high scores. Draw renders the GUI background, a centered Win or Lose title and four stat
 * rows; on a loss the text fades in with the gameplay fade timer.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using static Tetramayhem.HighScoreUtilities;

namespace Tetramayhem
{
    public class GameOverScreen : DrawableGameComponent
    {
       
        #region Declarations

        /// <summary>
        /// Static and created in LoadContent, so every instance shares it and Draw depends on
        /// LoadContent having run.
        /// </summary>
        static SpriteBatch spritebatch;
        public int numPlayers;
        public string playerName;
        public double score;

        //Wining Variable
        public static Boolean isWin = false;
        /// <summary>
        /// Shown as the first stat row; this class only reads it.
        /// </summary>
        public static double time;

        //AudioShit
        public static Cue gameWinBgm;
        public static Cue gameOverBgm;
        /// <summary>
        /// A flag of 1 means the cue has not started yet; Update sets it to 0 after playing, so
        /// each cue starts once until something sets the flag back to 1.
        /// </summary>
        public static int gameWinBgmFlag = 1;
        public static int gameOverBgmFlag = 1;
        public static Cue riffCue;
        public static int riffFlag = 0;

        //Fading
        public static float fadeIn = 0.001f;
        /// <summary>
        /// The value fadeIn is reset to when leaving for the high scores, so the next visit fades
        /// up from near silence again.
        /// </summary>
        public static float fadeInStart = 0.001f;

        //ArcadeCompletion stuff
        public bool arcadeCompleted = false;
        public static GameMode modeComplete = GameMode.ARCADE;
        public static int updateFlag = 1;

        //HighScore Stuff
        public static ScoreManager scoreManager;

        //Gui Stuff
        public static Texture2D endLevelGui;
        public static Vector2 endLevelGuiVector = new Vector2(0, 0);

        #endregion
        
        public GameOverScreen(Game game) 
            : base(game) { }

        public override void Initialize()
        {
            // Read once here; Update and Draw branch on this cached value rather than the level
            // manager's flag.
            isWin = LevelManager.levelWin;

            base.Initialize();
        }

        protected override void LoadContent()
        {
            endLevelGui = Game.Content.Load<Texture2D>("MenuItems\\EndLevelGUI");
            spritebatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            #region Initialize_Score_Submit
            playerName = PlayerManager.playersPlayingList[PlayerIndex.One].name;
            scoreManager = HighScores.scoresToDraw;
            #endregion
            #region BGM_and_BGMFlags_for_Reset
            if (!isWin & gameOverBgmFlag == 1)
            {
                gameOverBgm = Tetramayhem.soundBank.GetCue("GameOverBGM");
                gameOverBgm.Play();
                gameOverBgmFlag = 0;
            }
            if (isWin && Tetramayhem.gameplayComponent.levelNum == 7 && gameWinBgmFlag == 1)
            {
                gameWinBgm = Tetramayhem.soundBank.GetCue("GameWinBGM");
                gameWinBgm.Play();
                gameWinBgmFlag = 0;
            }
            if (isWin && Tetramayhem.gameplayComponent.levelNum < 7 && riffFlag == 1)
            {
                riffCue = Tetramayhem.soundBank.GetCue("LevelWinRiff");
                riffCue.Play();
                riffFlag = 0;
            }
            #endregion
            // Raises the volume by 0.005 per update, clamped to the options volume; with a volume
            // of 1.0 the fade from 0.001 takes about 200 updates.
            if (fadeIn < OptionsMenu.musicVolume)
            {
                fadeIn = MathHelper.Clamp(fadeIn + 0.005f, 0, OptionsMenu.musicVolume);
                Tetramayhem.musicCategory.SetVolume(fadeIn);
            }

            #region onButton_Command_A
            StorageDevice device;
            // Acts only on the frame the button goes down (pressed now, released last frame), so
            // holding A does not repeat the action.
            if (Controllers.curr[PlayerIndex.One].Buttons.A == ButtonState.Pressed && Controllers.old[PlayerIndex.One].Buttons.A == ButtonState.Released)
            {
                // Restarts gameplay music, advances the level, cuts the riff, and sets full volume
                // at once in case the fade had not finished.
                if (isWin && Tetramayhem.gameplayComponent.levelNum < 7)
                {
                    Tetramayhem.gameplayBgmCue = Tetramayhem.soundBank.GetCue("GameplayBGM1");
                    Tetramayhem.gameplayBgmCue.Play();

                    Tetramayhem.gameplayComponent.NextLevel();

                    riffCue.Stop(AudioStopOptions.Immediate);

                    Tetramayhem.musicCategory.SetVolume(OptionsMenu.musicVolume);

                    Tetramayhem.currentGameState = GameState.INGAME;

                }
                else
                {

                    
                        numPlayers = GameplayComponent.maxPlayers;
                        score = GameplayComponent.totalScore;
                        playerName = PlayerManager.playersPlayingList[PlayerIndex.One].name;
                        // End is called straight after Begin, so saving waits on the player's
                        // device choice within this update.
                        HighScores.result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
                        device = StorageDevice.EndShowSelector(HighScores.result);
                        // The updated manager is both saved to the chosen device and handed to
                        // HighScores as the set to draw.
                        scoreManager = HighScoreUtilities.UpdateScores(
                            scoreManager,
                            GameplayComponent.mode,
                            true,
                            playerName,
                            numPlayers,
                            score,
                            Tetramayhem._worldClean
                            );
                        HighScoreUtilities.SaveHighScores(device, scoreManager);
                        HighScores.scoresToDraw = scoreManager;

                    Tetramayhem.previousGameState = GameState.INGAME;
                    FadeScreen.fadeInGameState = GameState.HIGHSCORES;
                    // Resets the fade so a later visit starts quiet.
                    fadeIn = fadeInStart;
                    Tetramayhem.currentGameState = GameState.FADESCREEN;

                }
                
                

                

            }
            #endregion

            // Called every update, so controller rumble stays off while this screen is shown.
            PlayerManager.StopVibration();


            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            spritebatch.Begin();
            spritebatch.Draw(endLevelGui, endLevelGuiVector, Color.White);
            // Fade progress as a 0 to 1 alpha, capped at 1; for example 0.5 seconds into a 2
            // second fade gives 0.25.
            float temp = ((float)(GameplayComponent.fadeTime / GameplayComponent.timeToFade));
            if (temp > 1.0f) { temp = 1.0f; }

            string[] tempString = new string[4];
            // Paired by index with tempString, giving rows such as "Score: 1200".
            string[] namesString = { "Time: ", "Score: ", "Multiplier: ", "Total: " };
            // Three decimals, so 12.3456 shows as "12.346"; the total below is cast to int, so
            // 1234.9 shows as "1234".
            tempString[0] = String.Format("{0,1:0.000}", time);
            tempString[1] = String.Format("{0,1}", LevelManager.levelScore);
            tempString[2] = String.Format("{0:0.00}", GameplayComponent.multiplier);
            tempString[3] = String.Format("{0,1}", (int)GameplayComponent.totalScore);

            if (isWin == true)
            {
                // Centered in the title-safe area by subtracting half the measured text size from
                // its center.
                spritebatch.DrawString(Tetramayhem.DustyLarge, "Win!",
                        new Vector2(Tetramayhem._TITLESAFEAREA.Width / 2 + Tetramayhem._TITLESAFEAREA.Left - Tetramayhem.DustyLarge.MeasureString("Win!").X / 2,
                        Tetramayhem._TITLESAFEAREA.Height / 2 + Tetramayhem._TITLESAFEAREA.Top - Tetramayhem.DustyLarge.MeasureString("Win!").Y / 2),
                        Color.LightBlue);
                for (int i = 0; i < tempString.Length; i++)
                {
                    // Subtracting the label width right-aligns each label to the center line, so
                    // every value starts at the same x; rows sit 30 pixels apart, starting 30
                    // below center.
                    spritebatch.DrawString(Tetramayhem.DustyMedium, namesString[i] + tempString[i],
                        new Vector2(Tetramayhem._TITLESAFEAREA.Width / 2 + Tetramayhem._TITLESAFEAREA.Left - Tetramayhem.DustyMedium.MeasureString(namesString[i]).X,
                        Tetramayhem._TITLESAFEAREA.Height / 2 + Tetramayhem._TITLESAFEAREA.Top + 30*(i+1)),
                        Color.PaleVioletRed);

                }
            }
            else
            {
                // Same layout as the win case, but every color is multiplied by the fade alpha so
                // the loss text fades in.
                spritebatch.DrawString(Tetramayhem.DustyLarge, "Lose!",
                        new Vector2(Tetramayhem._TITLESAFEAREA.Width / 2 + Tetramayhem._TITLESAFEAREA.Left - Tetramayhem.DustyLarge.MeasureString("Lose!").X / 2,
                        Tetramayhem._TITLESAFEAREA.Height / 2 + Tetramayhem._TITLESAFEAREA.Top - Tetramayhem.DustyLarge.MeasureString("Lose!").Y / 2),
                        Color.LightBlue*temp);
                for (int i = 0; i < tempString.Length; i++)
                {
                    spritebatch.DrawString(Tetramayhem.DustyMedium, namesString[i] + tempString[i],
                        new Vector2(Tetramayhem._TITLESAFEAREA.Width / 2 + Tetramayhem._TITLESAFEAREA.Left - Tetramayhem.DustyMedium.MeasureString(namesString[i]).X,
                        Tetramayhem._TITLESAFEAREA.Height / 2 + Tetramayhem._TITLESAFEAREA.Top + 30*(i+1)),
                        Color.PaleVioletRed*temp);

                }
            }
            spritebatch.End();
            
            base.Draw(gameTime);
        }
    }
}
