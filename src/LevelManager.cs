/*
 * Builds and runs the current level as shared static state. NewLevel loads a level description and
 * creates two physics worlds, the main one and a separate debris world, and lays the same ground
 * edges into each. Update advances levelTime in minutes and sets levelWin or levelLose according
 * to the level's goal. The Draw methods read that state to show the ground, a fading title card
 * and the remaining score or time. NewLevel must run before Update or any Draw call, since they
 * all read currLevel; checkPlayers, called from Update, sets aboveGoal, which DrawLine uses to
 * choose the glowing goal line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using FarseerPhysics.Common.PhysicsLogic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;

namespace Tetramayhem
{
    static class LevelManager
    {
        //Static data
        public static Texture2D groundSprite = Graphics.flatGroundSprite;
        /// <summary>
        /// Both ground bodies are moved here, so edges built at height 0 below end up at y = -1 in
        /// world space.
        /// </summary>
        public static Vector2 _geometryPos = new Vector2(0f, -1f);
        public static Vector2 gravity = new Vector2(0f, -30f);
        public static float lowestY = -30f;
        public static double climbTime = 3000;//ms
        /// <summary>
        /// Minutes, not seconds: Update adds ElapsedGameTime.TotalMinutes, and the survive goal,
        /// titleTime and bufferTimer are compared in the same unit.
        /// </summary>
        public static double levelTime = 0;

        public const float _worldWidth = 64;
        public const float _hillWidth = 16;
        public const float _hillHeight = 5;
        public const float _valleyWidth = 25.6f;
        public const float _valleyHeight = 20f;

        public const float _groundDepth = 0.4f;

        //current level
        public static Level currLevel;

        /// <summary>
        /// 0.25 minutes is 15 seconds; Draw times the title card, hint and goal text from this
        /// value.
        /// </summary>
        public static double titleTime = 0.25;
        /// <summary>
        /// For the first half minute Update keeps setting PlayerManager.maxPlayers to the current
        /// player count, so joining or leaving changes the score target until the count freezes.
        /// </summary>
        public static double bufferTimer = 0.5; //Time before person joins

        //debug variables
        public static FarseerPhysics.Dynamics.World world;
        public static FarseerPhysics.Dynamics.World debrisWorld;
        public static Body geometry;
        public static Body debrisGeometry;
        public static Explosion explode;

        

        public static bool hardcoreMode;
        public static double levelScore;
        public static bool levelWin;
        public static bool levelLose;
        public static double winTimer;
        public static bool aboveGoal;
        

        public const float _GROUNDFRICTION = 1;

        public const Category _groundCollCat = Category.Cat9 | Category.Cat10 | Category.Cat11;

        public const Category _groundCollWith = Category.All;

        //********************************************
        //StaticMethods
        //************


        public static void NewLevel(int level)
        {
            levelTime = 0;
            currLevel = LevelBin.getLevel(level);
            // These length checks only run in debug builds; they pin the probability tables to 6
            // block colours, 7 block types and 4 enemy entries.
            Debug.Assert(currLevel.blockColorProbs.Length == 6);
            Debug.Assert(currLevel.blockTypeProbs.Length == 7);
            Debug.Assert(currLevel.enemyProbs.Length == 4);
            // Both worlds get the same gravity; bodies in debrisWorld never touch bodies in world,
            // but still land on the ground copied over by InitializeGeometry.
            world = new FarseerPhysics.Dynamics.World(gravity);
            debrisWorld = new FarseerPhysics.Dynamics.World(gravity);
            geometry = new Body(world);
            debrisGeometry = new Body(debrisWorld);
            // A groundType not listed here adds no edges and leaves groundSprite as it was for the
            // previous level.
            switch (currLevel.groundType)
            {
                case GroundType.FLAT:
                    FlatLevel();
                    groundSprite = Graphics.flatGroundSprite;
                    break;
                case GroundType.VALLEY:
                    ValleyLevel();
                    groundSprite = Graphics.valleySprite;
                    break;
                case GroundType.HILLY:
                    HillLevel();
                    groundSprite = Graphics.hillSprite;
                    break;
            }


            //initialize vars
            levelScore = 0;
            levelWin = false;
            levelLose = false;
            winTimer = 0;

            explode = new Explosion(world);
            if (GameplayComponent.mode == GameMode.HARDCORE)
                hardcoreMode = true;
            else hardcoreMode = false;


        }

        /// <summary>
        /// A flat level in case we don't make levels well
        /// </summary>
        private static void FlatLevel()
        {
            FixtureFactory.CreateEdge(new Vector2(-_worldWidth/2, 0), new Vector2(_worldWidth/2, 0), geometry);


            InitializeGeometry();
        }

        private static void HillLevel()
        {
            // With _worldWidth 64 and _hillWidth 16 this gives a slope rising from (-32, -5) to
            // (-8, 0), a flat top from -8 to 8, and a slope back down to (32, -5).
            FixtureFactory.CreateEdge(new Vector2(-_worldWidth/2, -_hillHeight),
                                      new Vector2(-_hillWidth/2, 0), geometry);
            FixtureFactory.CreateEdge(new Vector2(-_hillWidth/2, 0), new Vector2(_hillWidth/2, 0), geometry);
            FixtureFactory.CreateEdge(new Vector2(_hillWidth/2, 0), new Vector2(_worldWidth/2, -_hillHeight), geometry);
            InitializeGeometry();

        }

        private static void ValleyLevel()
        {
            // With _valleyWidth 25.6 the floor runs from x = -12.8 to 12.8 at height 0, and the
            // walls climb to height 20 at x = -32 and x = 32.
            FixtureFactory.CreateEdge(new Vector2(-_worldWidth/2, _valleyHeight),
                                      new Vector2(-_valleyWidth/2, 0), geometry);
            FixtureFactory.CreateEdge(new Vector2(-_valleyWidth/2, 0), new Vector2(_valleyWidth/2, 0), geometry);
            FixtureFactory.CreateEdge(new Vector2(_valleyWidth/2, 0), new Vector2(_worldWidth/2, _valleyHeight), geometry);
            InitializeGeometry();
        }

        private static void InitializeGeometry()
        {

            geometry.BodyType = BodyType.Static;
            geometry.Position = _geometryPos;
            debrisGeometry.Position = _geometryPos;

            foreach (Fixture f in geometry.FixtureList)
            {

                f.CollisionFilter.CollisionCategories = _groundCollCat;
                f.CollisionFilter.CollidesWith = _groundCollWith;
                f.Friction = _GROUNDFRICTION;

                // Each ground shape is reused for a matching fixture on debrisGeometry, so debris
                // sees the same outline; only the category is set on the copy, and its
                // CollidesWith and friction stay as CreateFixture leaves them.
                Fixture debrisLedge = debrisGeometry.CreateFixture(f.Shape);
                debrisLedge.CollisionFilter.CollisionCategories = _groundCollCat;

            }
        }

        public static void Draw(SpriteBatch spriteBatch, Vector2 pos)
        {
            // typeOffset is the origin's y coordinate, chosen per ground type so the sprite's
            // surface lines up with pos; the valley value is derived from its own height and the
            // flat sprite's height.
            float typeOffset = 30;
            if (currLevel.groundType == GroundType.HILLY) typeOffset = 32;
            if (currLevel.groundType == GroundType.VALLEY) typeOffset = groundSprite.Height - Graphics.flatGroundSprite.Height/2 + 30;
            spriteBatch.Draw(groundSprite, pos, null, Color.White, 0, new Vector2(groundSprite.Width/2, typeOffset), 1,
                             SpriteEffects.None, _groundDepth);

            // The backing panel fades along a sine from 0 at levelTime 0 to full at 0.625 ×
            // titleTime and back to 0 at 1.25 × titleTime, which is 18.75 seconds with titleTime
            // 0.25.
            if (levelTime < titleTime*5/4)
            {
                spriteBatch.Draw(Graphics.hintBG, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2), 
                    null, Color.White * (float)Math.Sin(Math.PI*levelTime/titleTime/5*4), 0, 
                    new Vector2(Graphics.hintBG.Width/2, Graphics.hintBG.Height*3/8),1, SpriteEffects.None, 0.8f);
            }

            // The level name fades in and out over titleTime, brightest at its midpoint (7.5
            // seconds).
            if (levelTime < titleTime)
            {
                spriteBatch.DrawString(Graphics.DustyMedium, currLevel.name, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2) - Graphics.DustyMedium.MeasureString(currLevel.name)/2, Color.LightBlue * (float)Math.Sin(Math.PI * levelTime / titleTime));
            }
            string goal = "";
            switch (currLevel.levelGoal)
            {
                case LevelGoal.CLIMB:
                    goal = "Climb " + currLevel.goal + " meters!";
                    break;
                case LevelGoal.SURVIVE:
                    if (currLevel.goal < 0) goal = "Survive forever!";
                    else goal = "Survive " + currLevel.goal + " minutes!";
                    break;
                case LevelGoal.SCORE:
                    goal = "Score " + currLevel.goal + " per person!";
                    break;
            }

            // Hint and goal text start a quarter titleTime later on the same sine shape, shifted
            // by titleTime/4, so they vanish with the panel at 1.25 × titleTime; the hint sits one
            // text height below the centre, the goal two.
            if (levelTime > titleTime/4 && levelTime < titleTime*5/4)
            {
                spriteBatch.DrawString(Graphics.DustyMedium, currLevel.hint, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2+ Graphics.DustyMedium.MeasureString(currLevel.hint).Y) - Graphics.DustyMedium.MeasureString(currLevel.hint) / 2, Color.LightBlue * (float)Math.Sin(Math.PI * (levelTime - titleTime / 4) / titleTime));
                spriteBatch.DrawString(Graphics.DustyMedium, goal, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width / 2, Tetramayhem._TITLESAFEAREA.Top + Tetramayhem._TITLESAFEAREA.Height / 2 + 2*Graphics.DustyMedium.MeasureString(goal).Y) - Graphics.DustyMedium.MeasureString(goal) / 2, Color.LightBlue * (float)Math.Sin(Math.PI * (levelTime - titleTime/4) / titleTime));
            }


        }

        private static Vector2 _goalDrawOffset = new Vector2(0, -43);

        public static void DrawGoal(SpriteBatch spriteBatch)
        {
            switch (currLevel.levelGoal)
            {
                case LevelGoal.SCORE:
                    // Remaining score is the per-person goal times the frozen player count minus
                    // levelScore: goal 100, 3 players and 120 scored shows 180. Nothing is drawn
                    // once the target is reached.
                    if (currLevel.goal*PlayerManager.maxPlayers > levelScore)
                    {
                       DrawGoalGui(spriteBatch);
                    string score = "" + (currLevel.goal * PlayerManager.maxPlayers - levelScore);

                    spriteBatch.DrawString(Graphics.DustyMedium, score, new Vector2(Tetramayhem._TITLESAFEAREA.Left+Tetramayhem._TITLESAFEAREA.Width/2 - Graphics.DustyMedium.MeasureString(score).X/2, Tetramayhem._TITLESAFEAREA.Bottom - Graphics.DustyMedium.MeasureString(score).Y), Color.LightBlue);
                    
                    }
                    break;
                case LevelGoal.SURVIVE:
                    if(currLevel.goal > levelTime)
                    {
                        DrawGoalGui(spriteBatch);
                        // Remaining minutes are split into the whole part and the fractional part
                        // times 60 as two-digit seconds: goal 3 with levelTime 1.25 leaves 1.75
                        // and shows "1:45".
                        string time = "" + (int)(currLevel.goal - levelTime) + ":" + string.Format("{0:D2}", (int)(((currLevel.goal - levelTime) % 1) * 60));
                    spriteBatch.DrawString(Graphics.DustyMedium, time, new Vector2(Tetramayhem._TITLESAFEAREA.Left+Tetramayhem._TITLESAFEAREA.Width/2 - Graphics.DustyMedium.MeasureString(time).X/2, Tetramayhem._TITLESAFEAREA.Bottom- Graphics.DustyMedium.MeasureString(time).Y), Color.LightBlue);
                    }
                    break;
            }
            
        }
        
        private static void DrawGoalGui(SpriteBatch spriteBatch)
        {
            if (currLevel.levelGoal == LevelGoal.SCORE || currLevel.levelGoal == LevelGoal.SURVIVE)
            {
                spriteBatch.Draw(GameplayComponent.scoreGui, new Vector2(Tetramayhem._TITLESAFEAREA.Left + Tetramayhem._TITLESAFEAREA.Width/2- GameplayComponent.scoreGui.Width/2, Tetramayhem._TITLESAFEAREA.Bottom-GameplayComponent.scoreGui.Height), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0.1f);
            }
        }

        public static void DrawLine(SpriteBatch spriteBatch, Vector2 pos)
        {
            Image img = Graphics.goalLine;
            if (aboveGoal) img = Graphics.goalLineGlow;
            spriteBatch.Draw(img.texture, pos, null, Color.White, 0, img.origin+_goalDrawOffset, 1, SpriteEffects.None, 1f);
        }

        public static void Update(GameTime gameTime)
        {
            // Loss is assumed each frame and cleared by the first joined player with health above
            // zero; with no players joined the level stays lost.
            levelLose = true;
            foreach (Player p in PlayerManager.playersPlayingList.Values)
            {
                if (p.health > 0)
                {
                    levelLose = false;
                    break;
                }
            }

            levelTime += gameTime.ElapsedGameTime.TotalMinutes;

            if (levelTime < bufferTimer)
            {
                PlayerManager.maxPlayers = PlayerManager.playersPlayingList.Count;
            }

            switch (currLevel.levelGoal)
            {
                case LevelGoal.SCORE:
                    if (levelScore >= currLevel.goal*PlayerManager.maxPlayers)   levelWin = true;
                    break;
                case LevelGoal.SURVIVE:
                    // A goal of -1 means survive forever; without this check levelTime, which
                    // starts at 0, would meet it on the first frame.
                    if (levelTime >= currLevel.goal && currLevel.goal != -1)
                    {
                        levelWin = true;
                    }
                    break;
                case LevelGoal.CLIMB:
                    // Living players must stay at or above the goal height without a break:
                    // winTimer adds milliseconds while they do and drops to 0 when one falls
                    // below, so a win needs more than 3000 ms in a row.
                    if (checkPlayers(currLevel.goal))
                    {
                        winTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                        if(winTimer > climbTime)
                        {
                            levelWin = true;
                        }
                        
                    }
                    else
                    {
                        winTimer = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when every player with health above zero has an avatar whose Y is at least
        /// height; Y grows upward here, since gravity is negative. Dead players are skipped, and a
        /// living player without an avatar fails the check. With no living players the loop passes,
        /// so it returns true. aboveGoal stays true only when the whole check passes.
        /// </summary>
        private static bool checkPlayers(float height)
        {
            aboveGoal = false;
            foreach (Player p in PlayerManager.playersPlayingList.Values)
            {
                if (p.health <= 0)  continue;
                if (p._avatar == null) return false;
                if (p._avatar.position.Y < height)
                {
                    return false;
                }
            }
            aboveGoal = true;
            return true;
        }
    }

}
