/*
 * Keeps three ranked score tables in a ScoreManager, saves and loads it as XML in an XNA storage
 * container, and draws one table at a time. HighScoreUtilities holds the data types and the static
 * storage, insertion and drawing helpers. The HighScores component builds default tables in
 * Initialize, lets player one or the keyboard cycle tables in Update, and draws scoresToDraw in
 * Draw. Because ScoreManager and ScoreList are structs holding arrays, their copies share the same
 * entry arrays, and the update helpers change those arrays in place.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using static Tetramayhem.HighScoreUtilities;

namespace Tetramayhem
{
    public class HighScoreUtilities
    {
        private static Vector2 _PLAYERNAMEOFFSET = new Vector2(900f, 450);
        private static Vector2 _NUMPLAYERSOFFSET = new Vector2(700f, 450);
        private static Vector2 _SCOREOFFSET = new Vector2(500f, 450);
        private static Vector2 _MODEOFFSET = new Vector2(700f, 650);
        private static string _PLAYERNAME = "Name";
        private static string _NUMPLAYERS = "Players";
        private static string _SCORE = "Score";
        private static Vector2 _PLAYERNAMESTROFFSET = new Vector2(900f, 520);
        private static Vector2 _NUMPLAYERSTROFFSET = new Vector2(700f, 520);
        private static Vector2 _SCORESTROFFSET = new Vector2(500f, 520);
        /// <summary>
        /// Pixel spacing between score rows; row i is drawn i × 40 below the first data row.
        /// </summary>
        private static int _VERTICALOFFSET = 40;


        /// <summary>
        /// One table row; score is stored as a double and shown truncated to an int.
        /// </summary>
        public struct HighScoreData
        {
            public string playerOneName;
            public double score;
            public int totalPlayers;
        }

        /// <summary>
        /// One table per mode; scoreEntry needs at least HighScores._SCORELISTLENGTH entries, since
        /// the update and draw loops index up to that length.
        /// </summary>
        public struct ScoreList
        {
            public string modeName;
            public HighScoreData[] scoreEntry;
        }

        /// <summary>
        /// Root object written to and read from XML; scoreList is indexed by casting CurrentSheet
        /// values to int.
        /// </summary>
        public struct ScoreManager
        {
            public ScoreList[] scoreList;
            public bool arcadeCompleted;
            public float worldClean;
        }

        /// <summary>
        /// Replaces the save file outright: any existing copy is deleted before a new one is
        /// created. XmlSerializer reports serialization failures as InvalidOperationException,
        /// which is only logged here; the finally block closes the stream and disposes the
        /// container on both paths.
        /// </summary>
        public static void SaveHighScores(StorageDevice device, ScoreManager stats)
        {
            IAsyncResult result = device.BeginOpenContainer("Storage Device", null, null);
            // BeginOpenContainer is asynchronous; blocking on its wait handle makes the method
            // synchronous, so EndOpenContainer gets a completed result.
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            string filename = "TetramayhemScores.xml";
            if (container.FileExists(filename))
                container.DeleteFile(filename);
            Stream stream = container.CreateFile(filename);
            try
            {
                // Convert the object to XML data and put it in the stream.
                XmlSerializer serializer = new XmlSerializer(typeof(ScoreManager));
                // Writes the whole ScoreManager, including every table, arcadeCompleted and
                // worldClean, as one XML document.
                serializer.Serialize(stream, stats);
            }
            catch (InvalidOperationException e)
            {
                Console.WriteLine("Invalid Operation Exception in SaveHighScores");
            }
            finally
            {
                // Close the file.
                stream.Close();
                // Dispose the container.
                container.Dispose();
            }

        }

        /// <summary>
        /// Returns the stored ScoreManager, or dummyScores when the file cannot be opened or read
        /// (IOException, which covers a missing file) or cannot be deserialized (XmlSerializer
        /// raises InvalidOperationException). The container is disposed on each of the three paths.
        /// </summary>
        public static ScoreManager LoadHighScores(StorageDevice device)
        {
            IAsyncResult result = device.BeginOpenContainer("Storage Device", null, null);
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            string filename = "TetramayhemScores.xml";
            Stream stream = null;
            try
            {
                // FileMode.Open requires the file to exist; a first run with no save lands in the
                // IOException branch.
                stream = container.OpenFile(filename, FileMode.Open);

                XmlSerializer serializer = new XmlSerializer(typeof(ScoreManager));

                ScoreManager stats = (ScoreManager)serializer.Deserialize(stream);

                stream.Close();
                container.Dispose();
                return stats;

            }
            catch (IOException e)
            {
                Console.WriteLine("IO Exception in LoadHighScores");
                container.Dispose();
                // dummyScores is returned by value, but its scoreList array is the same one
                // newScores and scoresToDraw hold after Initialize, so later in-place inserts into
                // the result also show through those.
                return HighScores.dummyScores;
                //error when no existing save game
            }
            catch (InvalidOperationException e)
            {
                Console.WriteLine(e);
                stream.Close();
                container.Dispose();
                return (HighScores.dummyScores);
                //error when existing save is invalid
            }
        }

        /// <summary>
        /// Shows the storage device selector for player one and returns the device that
        /// EndShowSelector reports.
        /// </summary>
        public static StorageDevice GetStorageDevice()
        {
            //Device selection
            IAsyncResult result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);

            //wait for results
            StorageDevice device = StorageDevice.EndShowSelector(result);
            return device;
        }

        /// <summary>
        /// Always overwrites worldClean, while arcadeCompleted is only ever set to true here and
        /// never cleared. The score then goes into the table for the finished mode; other GameMode
        /// values leave the tables as they are. The returned copy carries the flag changes, while
        /// table changes land in the shared arrays and so are also seen through the passed-in
        /// value.
        /// </summary>
        public static ScoreManager UpdateScores(ScoreManager scoreManager, GameMode modeCompleted, bool arcadeComplete, string playerName, int numPlayers, double score, float worldClean)
        {
            scoreManager.worldClean = worldClean;
            if (arcadeComplete)
            {
                scoreManager.arcadeCompleted = true;
            }
            switch (modeCompleted)
            {
                case GameMode.ARCADE:
                    UpdateArcade(scoreManager, playerName,numPlayers, score);
                        break;
                case GameMode.HARDCORE:
                        UpdateHardcore(scoreManager, playerName, numPlayers, score);
                        break;
                case GameMode.SURVIVAL:
                        UpdateSurvival(scoreManager, playerName, numPlayers, score);
                        break;

            }
            return scoreManager;
        }

        /// <summary>
        /// Inserts score in place of the first entry it strictly beats, shifting the lower entries
        /// down one slot and dropping the last. Example with default arcade scores 100000, 91549,
        /// 83098 and so on: 95000 fails against slot 0 and beats slot 1, so slot 1 takes the new
        /// row, 91549 moves to slot 2, and the old tenth row is discarded. A tie goes below the
        /// existing score, and a score that beats nothing changes nothing. This relies on entries
        /// being sorted in descending order.
        /// </summary>
        public static void UpdateArcade(ScoreManager scoreManager, string playerName, int numPlayers, double score)
        {
            for(int i = 0; i < HighScores._SCORELISTLENGTH; i++)
            {
                if(score > scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i].score)
                {
                    // Saves the displaced row before overwriting it; scoreManager is a struct copy
                    // but holds the caller's array, so these writes reach the caller's table.
                    HighScoreData prev = scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i];
                    scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i].score = score;
                    scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i].playerOneName = playerName;
                    scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i].totalPlayers = numPlayers;

                    int count = i;
                    HighScoreData next = prev;
                    // Ripple: each pass writes the carried row into slot count + 1 and picks up
                    // the row that was there. The loop stops at the last slot, so the row carried
                    // past it is dropped.
                    while (count + 1 < HighScores._SCORELISTLENGTH)
                    {
                        prev = scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[count + 1];
                        scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[count + 1] = next;
                        next = prev;
                        count++;
                    }
                    break;
                }
            }

        }

        /// <summary>
        /// Same insertion as UpdateArcade, applied to the hardcore table.
        /// </summary>
        public static void UpdateHardcore(ScoreManager scoreManager, string playerName, int numPlayers, double score)
        {
            for (int i = 0; i < HighScores._SCORELISTLENGTH; i++)
            {
                if (score > scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i].score)
                {
                    HighScoreData prev = scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i];
                    scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i].score = score;
                    scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i].playerOneName = playerName;
                    scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i].totalPlayers = numPlayers;

                    int count = i;
                    HighScoreData next = prev;
                    while (count + 1 < HighScores._SCORELISTLENGTH)
                    {
                        prev = scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[count + 1];
                        scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[count + 1] = next;
                        next = prev;
                        count++;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Same insertion as UpdateArcade, applied to the survival table.
        /// </summary>
        public static void UpdateSurvival(ScoreManager scoreManager, string playerName, int numPlayers, double score)
        {
            for (int i = 0; i < HighScores._SCORELISTLENGTH; i++)
            {
                if (score > scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i].score)
                {
                    HighScoreData prev = scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i];
                    scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i].score = score;
                    scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i].playerOneName = playerName;
                    scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i].totalPlayers = numPlayers;

                    int count = i;
                    HighScoreData next = prev;
                    while (count + 1 < HighScores._SCORELISTLENGTH)
                    {
                        prev = scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[count + 1];
                        scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[count + 1] = next;
                        next = prev;
                        count++;
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Picks the drawer for the selected sheet; any other CurrentSheet value draws nothing.
        /// </summary>
        public static void DrawScores(ScoreManager scoreManager, SpriteBatch sp, CurrentSheet current)
        {
            switch (current)
            {
                case CurrentSheet.ARCADE:
                    DrawArcadeScores(scoreManager, sp);
                    break;

                case CurrentSheet.HARDCORE:
                    DrawHardcoreScores(scoreManager, sp);
                    break;

                case CurrentSheet.SURVIVAL:
                    DrawSurvivalScores(scoreManager, sp);
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Draws the texture at native size, untinted, with no rotation or origin offset.
        /// </summary>
        public static void DrawItem(Texture2D texture, Vector2 position, SpriteBatch sp)
        {
            sp.Draw(texture, position, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Lays out inside Tetramayhem._TITLESAFEAREA by fractions: the title sits at 7/16 of the
        /// width and 1/20 of the height, scaled 2.5×, the header row at 2/10 of the height, and
        /// data rows start at 3/10 and step down by _VERTICALOFFSET. Columns sit at 3/16 (name),
        /// 7/16 plus 50 px (players) and 11/16 (score). Example with Left 64 and Width 1152: Width
        /// / 16 is 72, so the name column lands at 64 + 216 = 280.
        /// </summary>
        public static void DrawArcadeScores(ScoreManager scoreManager, SpriteBatch sp)
        {
            sp.DrawString(Tetramayhem.TigreLarge, scoreManager.scoreList[(int)CurrentSheet.ARCADE].modeName, 
                new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 7, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 20), Color.Red, 0f, Vector2.Zero, 2.5f, SpriteEffects.None, 0f);
            sp.DrawString(Tetramayhem.DustyMedium, _PLAYERNAME, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 3,
                 Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            sp.DrawString(Tetramayhem.DustyMedium, _NUMPLAYERS, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 7,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            sp.DrawString(Tetramayhem.DustyMedium, _SCORE, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 11,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            for (int i = 0; i < HighScores._SCORELISTLENGTH; i++)
            {
                sp.DrawString(Tetramayhem.DustyMedium, scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i].playerOneName, 
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 3, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
                sp.DrawString(Tetramayhem.DustyMedium, "" + scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i].totalPlayers, 
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + 50 + Tetramayhem._TITLESAFEAREA.Width / 16 * 7, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
                // The int cast drops any fractional part that the combo multipliers leave in a
                // score.
                sp.DrawString(Tetramayhem.DustyMedium, "" + (int)scoreManager.scoreList[(int)CurrentSheet.ARCADE].scoreEntry[i].score, 
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 11, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
            }
            
        }

        /// <summary>
        /// Same layout as DrawArcadeScores, reading the hardcore table.
        /// </summary>
        public static void DrawHardcoreScores(ScoreManager scoreManager, SpriteBatch sp)
        {
            sp.DrawString(Tetramayhem.TigreLarge, scoreManager.scoreList[(int)CurrentSheet.HARDCORE].modeName, 
                new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 7, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 20), Color.Red, 0f, Vector2.Zero, 2.5f, SpriteEffects.None, 0f);
            sp.DrawString(Tetramayhem.DustyMedium, _PLAYERNAME, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 3,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            sp.DrawString(Tetramayhem.DustyMedium, _NUMPLAYERS, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 7,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            sp.DrawString(Tetramayhem.DustyMedium, _SCORE, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 11,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            for (int i = 0; i < HighScores._SCORELISTLENGTH; i++)
            {
                sp.DrawString(Tetramayhem.DustyMedium, scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i].playerOneName, 
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 3, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
                sp.DrawString(Tetramayhem.DustyMedium, "" + scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i].totalPlayers, 
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + 50 + Tetramayhem._TITLESAFEAREA.Width / 16 * 7, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
                sp.DrawString(Tetramayhem.DustyMedium, "" + (int)scoreManager.scoreList[(int)CurrentSheet.HARDCORE].scoreEntry[i].score, 
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 11, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
            }
        }

        /// <summary>
        /// Same layout as DrawArcadeScores, reading the survival table.
        /// </summary>
        public static void DrawSurvivalScores(ScoreManager scoreManager, SpriteBatch sp)
        {
            sp.DrawString(Tetramayhem.TigreLarge, scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].modeName, 
                new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 7, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 20), Color.Red, 0f, Vector2.Zero, 2.5f, SpriteEffects.None, 0f);
            sp.DrawString(Tetramayhem.DustyMedium, _PLAYERNAME, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 3,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            sp.DrawString(Tetramayhem.DustyMedium, _NUMPLAYERS, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 7,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            sp.DrawString(Tetramayhem.DustyMedium, _SCORE, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 11,
                Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height/10 * 2), Color.LightBlue);
            for (int i = 0; i < HighScores._SCORELISTLENGTH; i++)
            {
                sp.DrawString(Tetramayhem.DustyMedium, scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i].playerOneName,
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 3, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
                sp.DrawString(Tetramayhem.DustyMedium, "" + scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i].totalPlayers,
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + 50 + Tetramayhem._TITLESAFEAREA.Width / 16 * 7, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
                sp.DrawString(Tetramayhem.DustyMedium, "" + (int)scoreManager.scoreList[(int)CurrentSheet.SURVIVAL].scoreEntry[i].score,
                    new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 16 * 11, Tetramayhem._TITLESAFEAREA.Top + i * _VERTICALOFFSET + Tetramayhem._TITLESAFEAREA.Height / 10 * 3), Color.LightBlue);
            }
        }


    }

    /// This is a game component that implements IUpdateable.
    /// 
    public class HighScores : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Table length used for allocation, insertion and drawing; Initialize assigns default
        /// names to indexes 0 to 9, so it needs this to be at least 10.
        /// </summary>
        public static int _SCORELISTLENGTH = 10;
        public static IAsyncResult result;

        /// <summary>
        /// Static, so the selected sheet persists between visits to this screen.
        /// </summary>
        public static CurrentSheet currentSheet = CurrentSheet.ARCADE;

        private HighScoreUtilities.ScoreList dummyListA;
        private HighScoreUtilities.ScoreList dummyListH;
        private HighScoreUtilities.ScoreList dummyListS;

        /// <summary>
        /// Default tables, used as the starting data and as the load fallback.
        /// </summary>
        public static ScoreManager dummyScores;
        public static ScoreManager newScores;
        public static ScoreManager scoresToDraw;

        private Texture2D highScoresBack;

        /// <summary>
        /// Row counter for the default score formulas; Initialize resets it before building each
        /// table.
        /// </summary>
        int scoreMod;

        /// <summary>
        /// Milliseconds since the last accepted menu input; an action fires only once this reaches
        /// Tetramayhem._OPTIONTIMER and then resets it to 0, which throttles repeats while a
        /// direction is held.
        /// </summary>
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
            // Builds three default tables with scores falling linearly: arcade 100000 − 8451·i
            // reaches 23941 at i = 9, hardcore 100000 − 7546·i reaches 32086, and survival 70000 −
            // 2340·i reaches 48940. Every default row records 4 players.
            dummyListA.modeName = "Arcade";
            dummyListA.scoreEntry = new HighScoreUtilities.HighScoreData[_SCORELISTLENGTH];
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
            dummyListH.scoreEntry = new HighScoreUtilities.HighScoreData[_SCORELISTLENGTH];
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
            dummyListS.scoreEntry = new HighScoreUtilities.HighScoreData[_SCORELISTLENGTH];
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

            // The helpers read these lists through (int)CurrentSheet.ARCADE, HARDCORE and
            // SURVIVAL, so those casts must give 0, 1 and 2 in this order. Assigning each struct
            // copies its array reference, not the rows.
            dummyScores.scoreList = new ScoreList[3];
            dummyScores.scoreList[0] = dummyListA;
            dummyScores.scoreList[1] = dummyListH;
            dummyScores.scoreList[2] = dummyListS;
            dummyScores.arcadeCompleted = false;
            dummyScores.worldClean = 1.0f;

            // Both start as struct copies of dummyScores sharing its scoreList array, so an
            // in-place insert through any of the three shows in all of them.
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

            // Controllers.Update runs before Controllers.curr is read, so the checks below see
            // this frame's pad state.
            Controllers.Update();

            Camera.MainMenuUpdate();

            // ElapsedGameTime.Milliseconds is only the millisecond component of the frame time,
            // which is enough for frames shorter than one second.
            opTimer += gameTime.ElapsedGameTime.Milliseconds;

            // Raises the music to the options volume if an earlier fade left it lower; it never
            // lowers it.
            if (GameOverScreen.fadeIn < OptionsMenu.musicVolume)
            {
                GameOverScreen.fadeIn = OptionsMenu.musicVolume;
                Tetramayhem.musicCategory.SetVolume(GameOverScreen.fadeIn);
            }

            //Right View Change
            if (opTimer >= Tetramayhem._OPTIONTIMER
                && (Controllers.curr[PlayerIndex.One].DPad.Right == ButtonState.Pressed
                || Controllers.curr[PlayerIndex.One].ThumbSticks.Left.X > 0
                || keyboard.IsKeyDown(Keys.Right)))
            {
                // Right wraps from SURVIVAL to ARCADE; otherwise it steps to the next enum value,
                // relying on the sheets being consecutive values.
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
                // Left wraps from ARCADE to SURVIVAL. Because the right branch resets opTimer,
                // both directions cannot fire in one frame while _OPTIONTIMER is positive.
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

            // B or Backspace leaves the screen: restores the music volume, clears MainMenu.bgmFlag
            // when gameWinBgmFlag is 1 and the previous state was not the main menu, and hands
            // MAINMENU to the fade screen instead of switching to it directly.
            if (opTimer >= Tetramayhem._OPTIONTIMER
                && (Controllers.curr[PlayerIndex.One].Buttons.B == ButtonState.Pressed || keyboard.IsKeyDown(Keys.Back)))
            {
                Tetramayhem.soundBank.PlayCue("OptionBack");
                Tetramayhem.musicCategory.SetVolume(OptionsMenu.musicVolume);

                opTimer = 0;

                if (GameOverScreen.gameWinBgmFlag == 1 && Tetramayhem.previousGameState != GameState.MAINMENU)
                    MainMenu.bgmFlag = 0;

                FadeScreen.fadeInGameState = GameState.MAINMENU;
                // FADESCREEN takes over from the next update and later moves to the
                // fadeInGameState set just above.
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
            // Draw order is the background, then the panel, then the table text on top, all inside
            // one SpriteBatch Begin and End pair.
            spriteBatch.Begin();

            Camera.DrawBackground(spriteBatch, true);

            // Centres the panel in the safe area, Left + Width/2 − texture width/2, and moves it
            // 10 px down.
            HighScoreUtilities.DrawItem(highScoresBack, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2 - highScoresBack.Width / 2, Tetramayhem._TITLESAFEAREA.Top + 10+ Tetramayhem._TITLESAFEAREA.Height / 2 - highScoresBack.Height / 2), spriteBatch);

            // Reads scoresToDraw, which stays the default tables unless other code assigns it.
            HighScoreUtilities.DrawScores(scoresToDraw, spriteBatch, currentSheet);

            spriteBatch.End();

            base.Draw(gameTime);
        }
        

    }
}
