/*
 * Draws the main menu's six items in a row and acts on the chosen one. The caller pushes the
 * highlighted item through GetCurrentSelected, and DrawMenu enlarges that item. A confirmed item
 * goes to SelectOption, which starts a game mode, plays the tutorial video or fades to another
 * screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Tetramayhem
{
    class MenuOptions
    {
        private SelectedItem currentSelectedItem = SelectedItem.PLAY;
        private static string[] itemNames = { "Play", "Hardcore", "Survival", "Instructions", "Options", "High Scores" };

        public static bool tutorialVideoPlaying = false;
        public static VideoPlayer tutorialVideoPlayer = new VideoPlayer();

        public void GetCurrentSelected(SelectedItem current)
        {
            currentSelectedItem = current;
        }

        public void SelectOption(SelectedItem selected)
        {
            switch (selected)
            {
                case SelectedItem.PLAY:
                    StartGame(GameMode.ARCADE);
                    break;
                case SelectedItem.HARDCORE:
                    StartGame(GameMode.HARDCORE);
                    break;
                case SelectedItem.SURVIVAL:
                    StartGame(GameMode.SURVIVAL);
                    break;
                case SelectedItem.INSTRUCTIONS:
                    Tetramayhem.bgmCue.Stop(AudioStopOptions.Immediate);
                    tutorialVideoPlayer.Play(Graphics.tutorialVideo);
                    // This public static flag marks the video as running; nothing in this class
                    // clears it.
                    tutorialVideoPlaying = true;
                    break;
                case SelectedItem.OPTIONS:
                    FadeTo(GameState.OPTIONS);
                    break;
                case SelectedItem.HIGHSCORES:
                    FadeTo(GameState.HIGHSCORES);
                    break;
            }
        }

        private void StartGame(GameMode mode)
        {
            Tetramayhem.mode = mode;
            Tetramayhem.newGame();
            FadeTo(GameState.INGAME);
        }

        private void FadeTo(GameState state)
        {
            // Stores the target on FadeScreen and switches to the fade state rather than going
            // straight to the target.
            FadeScreen.fadeInGameState = state;
            Tetramayhem.currentGameState = GameState.FADESCREEN;
        }

        public void DrawMenu(SpriteBatch sp)
        {
            // The row's vertical centre sits nine tenths down the title safe area, using integer
            // division: a height of 720 gives 72 * 9 = 648 below the top.
            int locy = Tetramayhem._TITLESAFEAREA.Top + ((Tetramayhem._TITLESAFEAREA.Height / 10) * 9);
            for (int i = 0; i < itemNames.Length; i++)
            {
                // Casting the index to SelectedItem relies on the enum's values 0 to 5 following
                // itemNames' order, both for the highlight and for greying the locked modes.
                float scale = ((SelectedItem)i == currentSelectedItem) ? 3f : 2.5f;
                Color color = Color.LightBlue;
                if (!MainMenu.unlockedModes && ((SelectedItem)i == SelectedItem.HARDCORE || (SelectedItem)i == SelectedItem.SURVIVAL))
                    color = Color.Gray;
                Vector2 size = Tetramayhem.TigreMedium.MeasureString(itemNames[i]) * scale;
                // Each item is centred in one of six equal columns at (2i + 1)/12 of the width, so
                // item 0 sits at 1/12 and item 5 at 11/12. Half the scaled text size is subtracted
                // to centre the text on that point and on locy.
                Vector2 loc = new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width * (2 * i + 1) / 12 - size.X / 2, locy - size.Y / 2);
                sp.DrawString(Tetramayhem.TigreMedium, itemNames[i], loc, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }
        }
    }
}
