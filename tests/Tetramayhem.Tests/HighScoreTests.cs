/*
 * Tests the high score table in three ways: a lost game in the running game and its sheet screen,
 * the insertion rules through direct calls to HighScoreUtilities.UpdateScores, and saving and
 * loading through a storage device. Each test body runs only when InParent() returns false. Most
 * tests wait a few frames and then read the live table in HighScores.scoresToDraw. Sheets sit in
 * scoreList at the int value of CurrentSheet or GameMode, in the order arcade, hardcore, survival,
 * and the tests check ranks 0 to 9 on each.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Xunit;
using static Tetramayhem.HighScoreUtilities;

namespace Tetramayhem.Tests
{
    public class HighScoreTests : GameTest
    {
        /// <summary>
        /// Builds the path where a saved table is expected on disk, under the local application
        /// data folder. PlayTests also uses it to check that a lost game wrote the file.
        /// </summary>
        internal static string ScoreFile()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tetramayhem", "Storage Device", "TetramayhemScores.xml");
        }

        /// <summary>
        /// The rank is 0-based, and the sheet's enum value is used directly as its index in
        /// scoreList.
        /// </summary>
        static HighScoreData Entry(CurrentSheet sheet, int rank) { return HighScores.scoresToDraw.scoreList[(int)sheet].scoreEntry[rank]; }

        [Fact]
        public void LostGameIsSavedAndTheSheetsAreShown()
        {
            // The test body runs only when InParent() returns false.
            if (InParent()) return;
            StartFromMenu();
            Frames(30);
            // With the default arcade top score of 100000, a 95000 score lands at index 1, just
            // below it.
            LevelManager.levelScore = 95000;
            LoseAndSave();
            Frames(20);

            HighScoreData second = Entry(CurrentSheet.ARCADE, 1);
            Assert.Equal("Player One", second.playerOneName);
            Assert.Equal(95000, second.score);
            Assert.Equal(1, second.totalPlayers);
            // Finishing any arcade game sets this flag, and the main menu reads it to unlock
            // Hardcore and Survival.
            Assert.True(HighScores.scoresToDraw.arcadeCompleted);
            Assert.True(File.Exists(ScoreFile()));

            // Right steps through the sheets in the order arcade, hardcore, survival and wraps
            // back to arcade, while Left wraps the other way.
            Assert.Equal(CurrentSheet.ARCADE, HighScores.currentSheet);
            Press("DPadRight");
            Assert.Equal(CurrentSheet.HARDCORE, HighScores.currentSheet);
            Press("DPadRight");
            Assert.Equal(CurrentSheet.SURVIVAL, HighScores.currentSheet);
            Press("DPadRight");
            Assert.Equal(CurrentSheet.ARCADE, HighScores.currentSheet);
            Press("DPadLeft");
            Assert.Equal(CurrentSheet.SURVIVAL, HighScores.currentSheet);
            Press("B");
            Until(() => Tetramayhem.currentGameState == GameState.MAINMENU && Tetramayhem.mainMenu.Enabled, 600, "the main menu");
            Frames(20);
            Press("DPadRight");
            // Because arcadeCompleted is now true, Right from Play stops at Hardcore instead of
            // skipping past the locked modes.
            Assert.Equal(SelectedItem.HARDCORE, (SelectedItem)Field(typeof(MainMenu), Tetramayhem.mainMenu, "currentSelectedItem"));
        }

        [Fact]
        public void ScoresGoInAtTheirRankOnTheirModesSheet()
        {
            if (InParent()) return;
            // Two frames let the game load the default table before the test reads it.
            Frames(2);
            ScoreManager table = HighScores.scoresToDraw;
            // ConvertAll makes new arrays, so these snapshots keep the old values even though
            // UpdateScores writes into the sheets' own entry arrays.
            double[] arcade = Array.ConvertAll(table.scoreList[0].scoreEntry, e => e.score);
            double[] hardcore = Array.ConvertAll(table.scoreList[1].scoreEntry, e => e.score);
            string[] names = Array.ConvertAll(table.scoreList[1].scoreEntry, e => e.playerOneName);

            // 90000 lies between the hardcore sheet's 2nd (92454) and 3rd (84908)
            table = UpdateScores(table, GameMode.HARDCORE, false, "Player Two", 2, 90000, 0.5f);
            // After the insert, the old second entry stays at index 1, the new score takes index
            // 2, each old entry at index 2 to 8 moves down one place, and the old tenth entry
            // drops off.
            HighScoreData[] sheet = table.scoreList[1].scoreEntry;
            Assert.Equal(names[1], sheet[1].playerOneName);
            Assert.Equal(("Player Two", 90000.0, 2), (sheet[2].playerOneName, sheet[2].score, sheet[2].totalPlayers));
            for (int i = 3; i < 10; i++)
                Assert.Equal((names[i - 1], hardcore[i - 1]), (sheet[i].playerOneName, sheet[i].score));
            // Only the sheet of the given mode changes, and the false flag leaves arcadeCompleted
            // unset.
            Assert.Equal(arcade, Array.ConvertAll(table.scoreList[0].scoreEntry, e => e.score));
            Assert.False(table.arcadeCompleted);
            Assert.Equal(0.5f, table.worldClean);

            // 80000 beats the survival sheet's top score, so the former first entry moves to index
            // 1, and the true flag sets arcadeCompleted.
            table = UpdateScores(table, GameMode.SURVIVAL, true, "Player One", 1, 80000, 1f);
            Assert.Equal(("Player One", 80000.0), (table.scoreList[2].scoreEntry[0].playerOneName, table.scoreList[2].scoreEntry[0].score));
            Assert.Equal("Less Than Royal", table.scoreList[2].scoreEntry[1].playerOneName);
            Assert.True(table.arcadeCompleted);

            table = UpdateScores(table, GameMode.ARCADE, true, "Player One", 1, 5, 1f);
            Assert.Equal(arcade, Array.ConvertAll(table.scoreList[0].scoreEntry, e => e.score)); // too low for the table

            // a score that beats only the last entry takes its place, on each sheet
            foreach (GameMode mode in new[] { GameMode.ARCADE, GameMode.HARDCORE, GameMode.SURVIVAL })
            {
                // This array is captured before the call, so the assertion below passes only if
                // UpdateScores writes into the same array.
                HighScoreData[] entries = table.scoreList[(int)mode].scoreEntry;
                // For example, a score of last + 1 beats only index 9, so the entry at index 8
                // keeps its score and the new entry replaces the old tenth.
                double eighth = entries[8].score, last = entries[9].score;
                table = UpdateScores(table, mode, true, "Player Four", 4, last + 1, 1f);
                Assert.Equal(("Player Four", last + 1, eighth), (entries[9].playerOneName, entries[9].score, entries[8].score));
            }
        }

        [Fact]
        public void TableIsSavedAndLoadedThroughStorage()
        {
            if (InParent()) return;
            Frames(2);
            // The start looked in storage and found no file: the default table
            Assert.True(Directory.Exists(Path.GetDirectoryName(ScoreFile())));
            Assert.False(File.Exists(ScoreFile()));
            Assert.Equal("Less Than Royal", Entry(CurrentSheet.ARCADE, 0).playerOneName);
            Assert.Equal(100000, Entry(CurrentSheet.ARCADE, 0).score);
            // The tenth default survival score is 70000 - 21060 = 48940.
            Assert.Equal(70000 - 9 * 2340, Entry(CurrentSheet.SURVIVAL, 9).score);
            Assert.False(HighScores.scoresToDraw.arcadeCompleted);
            Assert.Equal(1f, Tetramayhem._worldClean);

            StorageDevice device = GetStorageDevice();
            ScoreManager saved = UpdateScores(HighScores.scoresToDraw, GameMode.ARCADE, true, "Player Three", 3, 123456, 0.25f);
            // SaveHighScores writes the XML file at ScoreFile().
            SaveHighScores(device, saved);
            Assert.True(File.Exists(ScoreFile()));
            // A second save over the existing file must succeed.
            SaveHighScores(device, saved); // over the old file

            // A fresh storage device is used, so the table is read back from disk rather than
            // taken from memory.
            ScoreManager loaded = LoadHighScores(GetStorageDevice());
            Assert.True(loaded.arcadeCompleted);
            Assert.Equal(0.25f, loaded.worldClean);
            for (int s = 0; s < 3; s++)
            {
                Assert.Equal(saved.scoreList[s].modeName, loaded.scoreList[s].modeName);
                // Assert.Equal compares the two arrays element by element.
                Assert.Equal(saved.scoreList[s].scoreEntry, loaded.scoreList[s].scoreEntry);
            }
            Assert.Equal(("Player Three", 123456.0, 3), (loaded.scoreList[0].scoreEntry[0].playerOneName, loaded.scoreList[0].scoreEntry[0].score, loaded.scoreList[0].scoreEntry[0].totalPlayers));

            // A damaged file: the default table
            File.WriteAllText(ScoreFile(), "<ScoreManager><scoreList>");
            ScoreManager damaged = LoadHighScores(GetStorageDevice());
            // The loader's fallback hands back the scoreList of HighScores.dummyScores itself,
            // which is why Assert.Same is used, and it leaves arcadeCompleted false.
            Assert.Same(HighScores.dummyScores.scoreList, damaged.scoreList);
            Assert.False(damaged.arcadeCompleted);
        }
    }
}
