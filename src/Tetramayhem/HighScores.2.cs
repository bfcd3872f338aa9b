using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using HighScoreUtilities;

namespace Tetramayhem
{
    /// This is a game component that implements IUpdateable.
    /// 
    public class HighScores : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        public static int _SCORELISTLENGTH = 10;
        public static IAsyncResult result;

        public static CurrentSheet currentSheet = CurrentSheet.ARCADE;

        private HighScoreUtilities.ScoreList dummyListA;
        private HighScoreUtilities.ScoreList dummyListH;
        private HighScoreUtilities.ScoreList dummyListS;

        public static ScoreManager dummyScores;
        public static ScoreManager newScores;
        public static ScoreManager scoresToDraw;

        private Texture2D highScoresBack;

        int scoreMod;

        int opTimer = 0;

        public HighScores(Game game)
            : base(game)
        {

        }

        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// 

        public override void Initialize()
        {
            dummyListA.modeName = "Arcade";
            dummyListA.scoreEntry = new HighScoreUtilities.HighScoreData[10];
            scoreMod = 0;
            
            //Arcade list added to dummyListA[0]
            for (int i = 0; i < _SCORELISTLENGTH; i++)
            {
                dummyListA.scoreEntry[i].totalPlayers = 4;
                dummyListA.scoreEntry[i].score = (100000 - (8451 * scoreMod));
                scoreMod++;
            }
            dummyListA.scoreEntry[0].playerOneName = "Less Than Royal";
            dummyListA.scoreEntry[1].playerOneName = "Frankenstein";
            dummyListA.scoreEntry[2].playerOneName = "Sam";
            dummyListA.scoreEntry[3].playerOneName = "Robert";
            dummyListA.scoreEntry[4].playerOneName = "Julio";
            dummyListA.scoreEntry[5].playerOneName = "Eve";
            dummyListA.scoreEntry[6].playerOneName = "Old Greg";
            dummyListA.scoreEntry[7].playerOneName = "The Rat";
            dummyListA.scoreEntry[8].playerOneName = "Count Chocula";
            dummyListA.scoreEntry[9].playerOneName = "Barney";

            dummyListH.modeName = "Hardcore";
            dummyListH.scoreEntry = new HighScoreUtilities.HighScoreData[10];
            scoreMod = 0;

            for (int i = 0; i < _SCORELISTLENGTH; i++)
            {
                dummyListH.scoreEntry[i].totalPlayers = 4;
                dummyListH.scoreEntry[i].score = (100000 - (7546 * scoreMod));
                scoreMod++;
            }
            dummyListH.scoreEntry[0].playerOneName = "Less Than Royal";
            dummyListH.scoreEntry[1].playerOneName = "Frankenstein";
            dummyListH.scoreEntry[2].playerOneName = "Sam";
            dummyListH.scoreEntry[3].playerOneName = "Robert";
            dummyListH.scoreEntry[4].playerOneName = "Julio";
            dummyListH.scoreEntry[5].playerOneName = "Eve";
            dummyListH.scoreEntry[6].playerOneName = "Old Greg";
            dummyListH.scoreEntry[7].playerOneName = "The Rat";
            dummyListH.scoreEntry[8].playerOneName = "Count Chocula";
            dummyListH.scoreEntry[9].playerOneName = "Barney";

            dummyListS.modeName = "Survival";
            dummyListS.scoreEntry = new HighScoreUtilities.HighScoreData[10];
            scoreMod = 0;

            for (int i = 0; i < _SCORELISTLENGTH; i++)
            {
                dummyListS.scoreEntry[i].totalPlayers = 4;
                dummyListS.scoreEntry[i].score = (70000 - (2340 * scoreMod));
                scoreMod++;
            }
            dummyListS.scoreEntry[0].playerOneName = "Less Than Royal";
            dummyListS.scoreEntry[1].playerOneName = "Frankenstein";
            dummyListS.scoreEntry[2].playerOneName = "Sam";
            dummyListS.scoreEntry[3].playerOneName = "Robert";
            dummyListS.scoreEntry[4].playerOneName = "Julio";
            dummyListS.scoreEntry[5].playerOneName = "Eve";
            dummyListS.scoreEntry[6].playerOneName = "Old Greg";
            dummyListS.scoreEntry[7].playerOneName = "The Rat";
            dummyListS.scoreEntry[8].playerOneName = "Count Chocula";
            dummyListS.scoreEntry[9].playerOneName = "Barney";

            dummyScores.scoreList = new ScoreList[3];
            dummyScores.scoreList[0] = dummyListA;
            dummyScores.scoreList[1] = dummyListH;
            dummyScores.scoreList[2] = dummyListS;
            dummyScores.arcadeCompleted = false;
            dummyScores.worldClean = 1.0f;

            scoresToDraw = dummyScores;
            newScores = dummyScores;
            base.Initialize();
        }

        protected override void LoadContent()
        {
            highScoresBack = Game.Content.Load<Texture2D>("MenuItems/HighScoresGUI");
            spriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }
        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();

            Controllers.Update();

            Camera.MainMenuUpdate();

            opTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (GameOverScreen.fadeIn < OptionsMenu.musicVolume)
            {
                GameOverScreen.fadeIn = OptionsMenu.musicVolume;
                Tetramayhem.musicCategory.SetVolume(GameOverScreen.fadeIn);
            }

            opTimer += gameTime.ElapsedGameTime.Milliseconds;

            //Right View Change
            if (opTimer >= Tetramayhem._OPTIONTIMER
                && (Controllers.curr[PlayerIndex.One].DPad.Right == ButtonState.Pressed
                || Controllers.curr[PlayerIndex.One].ThumbSticks.Left.X > 0
                || keyboard.IsKeyDown(Keys.Right)))
            {
                if (currentSheet == CurrentSheet.SURVIVAL)
                {
                    currentSheet = CurrentSheet.ARCADE;
                }
                else
                {
                    currentSheet = currentSheet + 1;
                }

                Tetramayhem.soundBank.PlayCue("OptionTick");

                opTimer = 0;
            }

            //Left View Change
            if (opTimer >= Tetramayhem._OPTIONTIMER
                && (Controllers.curr[PlayerIndex.One].DPad.Left == ButtonState.Pressed
                || Controllers.curr[PlayerIndex.One].ThumbSticks.Left.X < 0
                || keyboard.IsKeyDown(Keys.Left)))
            {
                if (currentSheet == CurrentSheet.ARCADE)
                {
                    currentSheet = CurrentSheet.SURVIVAL;
                }
                else
                {
                    currentSheet = currentSheet - 1;
                }

                Tetramayhem.soundBank.PlayCue("OptionTick");

                opTimer = 0;
            }

            if (opTimer >= Tetramayhem._OPTIONTIMER
                && (Controllers.curr[PlayerIndex.One].Buttons.B == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Back)))
            {
                Tetramayhem.soundBank.PlayCue("OptionBack");
                Tetramayhem.musicCategory.SetVolume(OptionsMenu.musicVolume);

                opTimer = 0;

                if (GameOverScreen.gameWinBgmFlag == 1 && Tetramayhem.previousGameState != GameState.MAINMENU)
                    MainMenu.bgmFlag = 0;

                FadeScreen.fadeInGameState = GameState.MAINMENU;
                Tetramayhem.currentGameState = GameState.FADESCREEN;
            }


            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game component should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            Camera.DrawBackground(spriteBatch, true);

            HighScoreUtilities.HighScoreUtilities.DrawItem(highScoresBack, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - highScoresBack.Width / 2, Tetramayhem._TITLESAFEAREA.Top + 10+ Tetramayhem._TITLESAFEAREA.Height / 2 - highScoresBack.Height / 2), spriteBatch);

            HighScoreUtilities.HighScoreUtilities.DrawScores(scoresToDraw, spriteBatch, currentSheet);

            spriteBatch.End();

            base.Draw(gameTime);
        }
        

    }
}
