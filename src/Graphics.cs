/*
 * Loads the game's textures, fonts and tutorial video through one ContentManager and keeps them in
 * static fields, so other code can read them from anywhere without passing references around. Load
 * must run once, after the ContentManager exists and before anything reads these fields; until
 * then the asset fields are unset and rightHudOffset is 0. Single images get a texture, an origin
 * and often a scale. Sprite sheets also get a cell size, a column-by-row grid and a frame count.
 * The helpers at the end turn a running step counter into the next step (NextFrameNum) and a step
 * into the source rectangle of the cell to draw (GetFrameRect), both reading the sheet settings
 * Load fills in.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace Tetramayhem
{
    //=== Graphics ==================
    static class Graphics
    {
        //==========================================
        //============ Sheets ======================
        //==========================================
        //----- Player -----------

        //Origins
        public static Vector2 _playerLegsOrigin = new Vector2(100, 6);
        /// <summary>
        /// Shared pivot for all nine arm sheets loaded below (three aim, four pick-up and two
        /// melee), so changing it moves every arm pose together.
        /// </summary>
        public static Vector2 _playerArmOrigin = new Vector2(35, 87);
        public static Vector2 playerFlippedArmOriginOffset = new Vector2(70, 0);
        /// <summary>
        /// Shared by the base head and the ow head sheets, so swapping one head for the other keeps
        /// it on the same pivot.
        /// </summary>
        public static Vector2 _playerHeadOrigin = new Vector2(20, 48);
        public static Vector2 playerFlippedHeadOriginOffset = new Vector2(15, 0);

        //Frames
        public static Point _playerArmFrameSize = new Point(133, 200);
        /// <summary>
        /// 15 columns by 3 rows gives 45 cells, of which 41 are used: two full rows of 15 and 11
        /// cells on the third. GetFrameRect counts row by row, so frame 40 lands at column 10, row
        /// 2.
        /// </summary>
        public static Point _playerAimGrid = new Point(15, 3);
        public const int _playerAimFrames = 41;
        /// <summary>
        /// One row of five cells matching the five melee frames, so frame n is the cell starting at
        /// x = n * 133 on the top row.
        /// </summary>
        public static Point _playerMeleeGrid = new Point(5, 1);
        public const int _playerMeleeFrames = 5;

        //Scale
        public const float _playerScale = 0.6f;

        //Depth
        public const float _playerDepthBase = 0.5f;
        public const float _powerUpsDepth = 0.9f;

        /// <summary>
        /// Each player sheet holds four textures, one per player slot: index i is the art for the
        /// player numbered i + 1, as the faces mapping at the end of Load shows for the head sheet.
        /// </summary>
        public static SpriteSheet playerTorso;
        public static SpriteSheet playerHead;
        public static SpriteSheet playerOwHead;

        public static SpriteSheet playerRun;
        public static SpriteSheet playerStand;
        public static SpriteSheet playerJump;

        public static SpriteSheet playerNearPickDangle;
        public static SpriteSheet playerNearPickHold;

        public static SpriteSheet playerFarPickDangle;
        public static SpriteSheet playerFarPickHold;

        public static SpriteSheet playerMeleeNear;
        public static SpriteSheet playerMeleeFar;

        public static SpriteSheet playerAimNear;
        public static SpriteSheet playerAimFarArm;
        public static SpriteSheet playerAimFarFingers;

        //------ Guns ---------------
        public static SpriteSheet guns;

        //------ Squibblet ----------
        public static Image squibbletBase;
        public static Image squibbletBite;
        public static Image squibbletFall;
        /// <summary>
        /// The same scale and the origin below are applied to all three squibblet images, so
        /// switching between base, bite and fall art keeps the sprite at the same size and pivot.
        /// </summary>
        private const float _squibbletScale = 0.65f;
        private static Vector2 _squibbletOrigin = new Vector2(50.0f, 60.0f);

        //------ Squawker -----------
        public static SpriteSheet squawkerFlap;
        public static Image squawkerAttack;
        /// <summary>
        /// Used by both the flap sheet and the attack image, so the two line up when one replaces
        /// the other.
        /// </summary>
        public static Vector2 _squawkerOrigin = new Vector2(60, 60);
        public static float _squawkerScale = 1;

        //------ Smasher ------------
        public static Image smasherBase;
        public static SpriteSheet smasherRun;
        public static SpriteSheet smasherPunch;
        public static float _smasherScale = 1;
        /// <summary>
        /// Copied into stepsPerFrame of both smasher sheets during Load. An int is copied by value,
        /// so changing this field after Load leaves the sheets as they were. With 2, each drawn
        /// cell covers two steps of the counter.
        /// </summary>
        public static int _smasherStepsPerFrame = 2;

        //------ Splodo -------------
        public static SpriteSheet splodo;
        public static float _splodoScale = 1;
        /// <summary>
        /// Copied into the splodo sheet's stepsPerFrame during Load; as with the smasher value,
        /// later changes here do not reach the sheet.
        /// </summary>
        public static int _splodoStepsPerFrame = 2;

        //----- Goo -------------
        public static Image gooInFlight;
        public static Image gooOnGround;

        //==========================================
        //============ Images ======================
        //==========================================
        //----------- Particles -------
        public static Texture2D lightExplosion;
        public static Texture2D darkExplosion;
        public static Texture2D lightToxicExplosion;
        public static Texture2D darkToxicExplosion;

        public static Texture2D shockwaveTop;
        public static Texture2D shockwaveBottom;

        public static Texture2D smoke1;
        public static Texture2D smoke2;
        public static Texture2D smoke3;

        public static Image muzzleFlash;
        public static Image muzzleLine;
        public static Texture2D pollutionSpatter;

        public static Texture2D cartridge;
        public static Texture2D shell;
        public static Texture2D dirt;

        public static Texture2D sparkLine;
        public static Texture2D sparkDot;
        public static Texture2D flower;
        public static Texture2D leaf;

        public static Texture2D glowSpark;
        
        public static Texture2D glue;

        public static Texture2D gooSpatter;

        public static Texture2D healthSpark;

        /// <summary>
        /// Load fills the nine slots with Combo2 through Combo10, so index i holds the texture
        /// named for i + 2; for example, index 3 holds Combo5.
        /// </summary>
        public static Texture2D[] combos = new Texture2D[9];

        //----------- Gibs ------------
        public static Texture2D beigeShrapnel1;
        public static Texture2D beigeShrapnel2;
        public static Texture2D beigeShrapnel3;

        public static Texture2D blueShrapnel1;
        public static Texture2D blueShrapnel2;
        public static Texture2D blueShrapnel3;

        public static Texture2D greenShrapnel1;
        public static Texture2D greenShrapnel2;
        public static Texture2D greenShrapnel3;

        public static Texture2D greyShrapnel1;
        public static Texture2D greyShrapnel2;
        public static Texture2D greyShrapnel3;

        public static Texture2D redShrapnel1;
        public static Texture2D redShrapnel2;
        public static Texture2D redShrapnel3;

        public static Texture2D yellowShrapnel1;
        public static Texture2D yellowShrapnel2;
        public static Texture2D yellowShrapnel3;

        /// <summary>
        /// Six Image entries created up front, one per gib kind. Load fills indices 0 to 5 in the
        /// order Bottle, Can, TinCan, Apple, Cup, Bone, each with a texture, a scale and a centred
        /// origin.
        /// </summary>
        public static Image[] gibImages = { new Image(), new Image(), new Image(), new Image(), new Image(), new Image() };

        //----------- Sheets ----------
        public static SpriteSheet powerUps;

        //----------- Other -----------
        public static Image bomb;
        public static Image grenade;

        /// <summary>
        /// Created by Load with six entries in the order DefaultBlocks, WeaponBlocks, HealthBlocks,
        /// EcoBlocks, BombBlocks, GlueBlocks. Code indexing this array depends on that order.
        /// </summary>
        public static Texture2D[] blocks;
        public static Texture2D blockDropper;
        public static Texture2D blockCracks1;
        public static Texture2D blockCracks2;
        public static Texture2D blockGlows;

        public static Texture2D dropperHolder;
        public static Texture2D dropperCable;

        /// <summary>
        /// Filled at the end of Load from the head sheet's four textures. Dictionary.Add throws
        /// ArgumentException on a key that is already present, so Load can run only once unless
        /// this dictionary is cleared first.
        /// </summary>
        public static Dictionary<PlayerIndex, Texture2D> faces = new Dictionary<PlayerIndex, Texture2D>();

        public static Video tutorialVideo;


        //======= HUD =============
        public static Image goalLine;
        public static Image goalLineGlow;

        public static Texture2D playerArrow;

        public static Texture2D HUD;
        public static Texture2D HUDDropper;
        public static Texture2D health;
        public static Texture2D redhealth;

        public static Texture2D hintBG;

        /// <summary>
        /// Holds the HUD texture's width in pixels once Load has run, and 0 before.
        /// </summary>
        public static float rightHudOffset = 0;

        public static Image owGlow;

        //--------- Misc -------------
        public static SpriteFont TigreMedium;
        public static SpriteFont TigreLarge;
        public static SpriteFont DustyMedium;
        public static SpriteFont DustyLarge;

        //--------- Background --------
        public static Texture2D[] background = new Texture2D[3];
        public static Texture2D flatGroundSprite;
        public static Texture2D valleySprite;
        public static Texture2D hillSprite;

        public static Image blueSky;
        public static Image yellowSky;

        public static int _skyYOriginOffset = 50;
        public static Image sun;

        //------ Debug ------------
        public static Texture2D line;
        /// <summary>
        /// Pivot two pixels in from the top-left corner of the line texture.
        /// </summary>
        public static Vector2 lineOrigin = new Vector2(2, 2);

        public static Texture2D splodoDebug;
        public static Texture2D smasherDebug;

         /// <summary>
        /// Load all graphics.
        /// </summary>
        public static void Load(ContentManager Content)
        {          
            // The ContentManager caches assets by name, so later loads of these same paths (the
            // splodo sheet and smasherBase) return the texture already loaded here.
            splodoDebug = Content.Load<Texture2D>("Enemies/Splodo/Splodo");
            smasherDebug = Content.Load<Texture2D>("Enemies/Smasher/SmasherBase");

            //============== Gibs =================

            //Bottle
            gibImages[0].texture = Content.Load<Texture2D>("Gibs/Bottle");
            // The bottle gib is drawn at 0.3 while the other five gibs use 0.25.
            gibImages[0].scale = 0.3f;
            // Centre origin from integer division before conversion to float, so odd sizes round
            // down: a 101 by 64 texture gets (50, 32).
            gibImages[0].origin = new Vector2(gibImages[0].texture.Width / 2, gibImages[0].texture.Height / 2);

            //Can
            gibImages[1].texture = Content.Load<Texture2D>("Gibs/Can");
            gibImages[1].scale = 0.25f;
            gibImages[1].origin = new Vector2(gibImages[1].texture.Width / 2, gibImages[1].texture.Height / 2);

            //TinCan
            gibImages[2].texture = Content.Load<Texture2D>("Gibs/TinCan");
            gibImages[2].scale = 0.25f;
            gibImages[2].origin = new Vector2(gibImages[2].texture.Width / 2, gibImages[2].texture.Height / 2);

            //Apple
            gibImages[3].texture = Content.Load<Texture2D>("Gibs/Apple");
            gibImages[3].scale = 0.25f;
            gibImages[3].origin = new Vector2(gibImages[3].texture.Width / 2, gibImages[3].texture.Height / 2);

            //Cup
            gibImages[4].texture = Content.Load<Texture2D>("Gibs/Cup");
            gibImages[4].scale = 0.25f;
            gibImages[4].origin = new Vector2(gibImages[4].texture.Width / 2, gibImages[4].texture.Height / 2);

            //Bone
            gibImages[5].texture = Content.Load<Texture2D>("Gibs/Bone");
            gibImages[5].scale = 0.25f;
            gibImages[5].origin = new Vector2(gibImages[5].texture.Width / 2, gibImages[5].texture.Height / 2);
           

            //========== Misc ============
            TigreMedium = Content.Load<SpriteFont>("Fonts\\TigreMedium");
            TigreLarge = Content.Load<SpriteFont>("Fonts\\TigreLarge");

            DustyMedium = Content.Load<SpriteFont>("Fonts\\DustyMedium");
            DustyLarge = Content.Load<SpriteFont>("Fonts\\DustyLarge");
            
            //========== Back ============
            
            flatGroundSprite = Content.Load<Texture2D>("Background/flat ground");
            // Ground shapes kept as separate textures rather than an array.
            valleySprite = Content.Load<Texture2D>("Background/valley");
            hillSprite = Content.Load<Texture2D>("Background/hill");

            playerArrow = Content.Load<Texture2D>("HUD/playerArrow");
            line = Content.Load<Texture2D>("line");

            HUD = Content.Load<Texture2D>("HUD/HUD");
            HUDDropper = Content.Load<Texture2D>("HUD/HUDDropper");
            health = Content.Load<Texture2D>("HUD/health");
            redhealth = Content.Load<Texture2D>("HUD/redhealth");

            // Must come after the HUD texture loads, because it reads that texture's Width; the
            // int width is stored as a float.
            rightHudOffset = HUD.Width;

            hintBG = Content.Load<Texture2D>("MenuItems/HintBackground");

            // These two paths were already loaded above; the ContentManager's cache hands back the
            // same textures.
            playerArrow = Content.Load<Texture2D>("HUD/playerArrow");
            line = Content.Load<Texture2D>("line");
            // The origin is set at the centre of the goal line texture, using integer division.
            goalLine.texture = Content.Load<Texture2D>("HUD/GoalLine");
            goalLine.origin = new Vector2(goalLine.texture.Width / 2, goalLine.texture.Height / 2);

            goalLineGlow.texture = Content.Load<Texture2D>("HUD/GoalLineGlow");
            // The origin is one pixel above the glow texture's centre, unlike the plain goal line,
            // which is centred exactly.
            goalLineGlow.origin = new Vector2(goalLineGlow.texture.Width / 2, goalLineGlow.texture.Height / 2 - 1);

            owGlow.texture = Content.Load<Texture2D>("HUD/OwGlow");
            // Fixed origin at (15, 15) rather than one computed from the texture size.
            owGlow.origin = new Vector2(15, 15);

            //=============== Players ========================

            //---------- Torso ------------
            playerTorso.textures = new Texture2D[4];
            // One torso texture per player slot, indices 0 to 3 for players one to four.
            playerTorso.textures[0] = Content.Load<Texture2D>("Players/TorsoOne");
            playerTorso.textures[1] = Content.Load<Texture2D>("Players/TorsoTwo");
            playerTorso.textures[2] = Content.Load<Texture2D>("Players/TorsoThree");
            playerTorso.textures[3] = Content.Load<Texture2D>("Players/TorsoFour");
            // The torso uses its own literal origin and not one of the shared origin fields.
            playerTorso.origin = new Vector2(20, 30);
            playerTorso.scale = _playerScale;

            //----------- Legs --------------
            playerRun.textures = new Texture2D[4];
            // The run sheet is the only leg sheet split into frames; jump and stand below get only
            // textures, origin and scale.
            playerRun.textures[0] = Content.Load<Texture2D>("Players/RunOne");
            playerRun.textures[1] = Content.Load<Texture2D>("Players/RunTwo");
            playerRun.textures[2] = Content.Load<Texture2D>("Players/RunThree");
            playerRun.textures[3] = Content.Load<Texture2D>("Players/RunFour");
            playerRun.origin = _playerLegsOrigin;
            // Cells are 200 wide by 133 high, the transpose of the arm cell size. Ten columns by
            // two rows hold exactly the 20 frames, so frame 13 is column 3, row 1, giving the
            // rectangle (600, 133, 200, 133).
            playerRun.frameSize = new Point(200, 133);
            playerRun.gridDimensions = new Point(10, 2);
            playerRun.scale = _playerScale;
            playerRun.totalFrames = 20;

            // No frame size, grid or frame count is set for this sheet or for the standing sheet.
            playerJump.textures = new Texture2D[4];
            playerJump.textures[0] = Content.Load<Texture2D>("Players/JumpingOne");
            playerJump.textures[1] = Content.Load<Texture2D>("Players/JumpingTwo");
            playerJump.textures[2] = Content.Load<Texture2D>("Players/JumpingThree");
            playerJump.textures[3] = Content.Load<Texture2D>("Players/JumpingFour");
            playerJump.origin = _playerLegsOrigin;
            playerJump.scale = _playerScale;

            playerStand.textures = new Texture2D[4];
            playerStand.textures[0] = Content.Load<Texture2D>("Players/StandingOne");
            playerStand.textures[1] = Content.Load<Texture2D>("Players/StandingTwo");
            playerStand.textures[2] = Content.Load<Texture2D>("Players/StandingThree");
            playerStand.textures[3] = Content.Load<Texture2D>("Players/StandingFour");
            playerStand.origin = _playerLegsOrigin;
            playerStand.scale = _playerScale;

            //------------ Head -------------
            playerHead.textures = new Texture2D[4];
            playerHead.textures[0] = Content.Load<Texture2D>("Players/BaseHeadOne");
            playerHead.textures[1] = Content.Load<Texture2D>("Players/BaseHeadTwo");
            playerHead.textures[2] = Content.Load<Texture2D>("Players/BaseHeadThree");
            playerHead.textures[3] = Content.Load<Texture2D>("Players/BaseHeadFour");
            playerHead.origin = _playerHeadOrigin;
            playerHead.scale = _playerScale;

            // Same origin and scale as the base head sheet, so the two head sets are
            // interchangeable at draw time.
            playerOwHead.textures = new Texture2D[4];
            playerOwHead.textures[0] = Content.Load<Texture2D>("Players/OwHeadOne");
            playerOwHead.textures[1] = Content.Load<Texture2D>("Players/OwHeadTwo");
            playerOwHead.textures[2] = Content.Load<Texture2D>("Players/OwHeadThree");
            playerOwHead.textures[3] = Content.Load<Texture2D>("Players/OwHeadFour");
            playerOwHead.origin = _playerHeadOrigin;
            playerOwHead.scale = _playerScale;


            //-------------- Arm Aim Near----------------
            playerAimNear.textures = new Texture2D[4];
            // The three aim sheets share the arm origin, cell size, 15 by 3 grid and 41 frames, so
            // one frame number selects the same cell position in each.
            playerAimNear.textures[0] = Content.Load<Texture2D>("Players/AimNearOne");
            playerAimNear.textures[1] = Content.Load<Texture2D>("Players/AimNearTwo");
            playerAimNear.textures[2] = Content.Load<Texture2D>("Players/AimNearThree");
            playerAimNear.textures[3] = Content.Load<Texture2D>("Players/AimNearFour");
            playerAimNear.origin = _playerArmOrigin;
            playerAimNear.frameSize = _playerArmFrameSize;
            playerAimNear.gridDimensions = _playerAimGrid;
            playerAimNear.scale = _playerScale;
            playerAimNear.totalFrames = _playerAimFrames;


            //------------- Far ---------------
            playerAimFarArm.textures = new Texture2D[4];
            playerAimFarArm.textures[0] = Content.Load<Texture2D>("Players/AimFarArmOne");
            playerAimFarArm.textures[1] = Content.Load<Texture2D>("Players/AimFarArmTwo");
            playerAimFarArm.textures[2] = Content.Load<Texture2D>("Players/AimFarArmThree");
            playerAimFarArm.textures[3] = Content.Load<Texture2D>("Players/AimFarArmFour");
            playerAimFarArm.origin = _playerArmOrigin;
            playerAimFarArm.frameSize = _playerArmFrameSize;
            playerAimFarArm.gridDimensions = _playerAimGrid;
            playerAimFarArm.scale = _playerScale;
            playerAimFarArm.totalFrames = _playerAimFrames;

            // The fingers sheet repeats every setting of the far arm sheet. The same frame index
            // therefore picks matching cells in both, and the two stay aligned when drawn
            // together.
            playerAimFarFingers.textures = new Texture2D[4];
            playerAimFarFingers.textures[0] = Content.Load<Texture2D>("Players/AimFarFingersOne");
            playerAimFarFingers.textures[1] = Content.Load<Texture2D>("Players/AimFarFingersTwo");
            playerAimFarFingers.textures[2] = Content.Load<Texture2D>("Players/AimFarFingersThree");
            playerAimFarFingers.textures[3] = Content.Load<Texture2D>("Players/AimFarFingersFour");
            playerAimFarFingers.origin = _playerArmOrigin;
            playerAimFarFingers.frameSize = _playerArmFrameSize;
            playerAimFarFingers.gridDimensions = _playerAimGrid;
            playerAimFarFingers.scale = _playerScale;
            playerAimFarFingers.totalFrames = _playerAimFrames;

            //------------- Pick up stuff -------------
            playerNearPickDangle.textures = new Texture2D[4];
            // The four pick-up sheets set only textures, the arm origin and the player scale, with
            // no frame size, grid or frame count.
            playerNearPickDangle.textures[0] = Content.Load<Texture2D>("Players/NearDanglePickOne");
            playerNearPickDangle.textures[1] = Content.Load<Texture2D>("Players/NearDanglePickTwo");
            playerNearPickDangle.textures[2] = Content.Load<Texture2D>("Players/NearDanglePickThree");
            playerNearPickDangle.textures[3] = Content.Load<Texture2D>("Players/NearDanglePickFour");
            playerNearPickDangle.origin = _playerArmOrigin;
            playerNearPickDangle.scale = _playerScale;

            playerNearPickHold.textures = new Texture2D[4];
            playerNearPickHold.textures[0] = Content.Load<Texture2D>("Players/NearHoldPickOne");
            playerNearPickHold.textures[1] = Content.Load<Texture2D>("Players/NearHoldPickTwo");
            playerNearPickHold.textures[2] = Content.Load<Texture2D>("Players/NearHoldPickThree");
            playerNearPickHold.textures[3] = Content.Load<Texture2D>("Players/NearHoldPickFour");
            playerNearPickHold.origin = _playerArmOrigin;
            playerNearPickHold.scale = _playerScale;

            playerFarPickDangle.textures = new Texture2D[4];
            playerFarPickDangle.textures[0] = Content.Load<Texture2D>("Players/FarDanglePickOne");
            playerFarPickDangle.textures[1] = Content.Load<Texture2D>("Players/FarDanglePickTwo");
            playerFarPickDangle.textures[2] = Content.Load<Texture2D>("Players/FarDanglePickThree");
            playerFarPickDangle.textures[3] = Content.Load<Texture2D>("Players/FarDanglePickFour");
            playerFarPickDangle.origin = _playerArmOrigin;
            playerFarPickDangle.scale = _playerScale;

            playerFarPickHold.textures = new Texture2D[4];
            playerFarPickHold.textures[0] = Content.Load<Texture2D>("Players/FarHoldPickOne");
            playerFarPickHold.textures[1] = Content.Load<Texture2D>("Players/FarHoldPickTwo");
            playerFarPickHold.textures[2] = Content.Load<Texture2D>("Players/FarHoldPickThree");
            playerFarPickHold.textures[3] = Content.Load<Texture2D>("Players/FarHoldPickFour");
            playerFarPickHold.origin = _playerArmOrigin;
            playerFarPickHold.scale = _playerScale;

            //-------------- Arm Melee Near----------------
            playerMeleeNear.textures = new Texture2D[4];
            // Melee sheets reuse the arm cell size and origin but take the 5 by 1 melee grid and
            // five frames.
            playerMeleeNear.textures[0] = Content.Load<Texture2D>("Players/MeleeNearOne");
            playerMeleeNear.textures[1] = Content.Load<Texture2D>("Players/MeleeNearTwo");
            playerMeleeNear.textures[2] = Content.Load<Texture2D>("Players/MeleeNearThree");
            playerMeleeNear.textures[3] = Content.Load<Texture2D>("Players/MeleeNearFour");
            playerMeleeNear.origin = _playerArmOrigin;
            playerMeleeNear.frameSize = _playerArmFrameSize;
            playerMeleeNear.gridDimensions = _playerMeleeGrid;
            playerMeleeNear.scale = _playerScale;
            playerMeleeNear.totalFrames = _playerMeleeFrames;

            playerMeleeFar.textures = new Texture2D[4];
            playerMeleeFar.textures[0] = Content.Load<Texture2D>("Players/MeleeFarOne");
            playerMeleeFar.textures[1] = Content.Load<Texture2D>("Players/MeleeFarTwo");
            playerMeleeFar.textures[2] = Content.Load<Texture2D>("Players/MeleeFarThree");
            playerMeleeFar.textures[3] = Content.Load<Texture2D>("Players/MeleeFarFour");
            playerMeleeFar.origin = _playerArmOrigin;
            playerMeleeFar.frameSize = _playerArmFrameSize;
            playerMeleeFar.gridDimensions = _playerMeleeGrid;
            playerMeleeFar.scale = _playerScale;
            playerMeleeFar.totalFrames = _playerMeleeFrames;

            //--------- Guns -------------

            guns.textures = new Texture2D[1];
            // A single gun texture for every player, unlike the four-texture player sheets.
            guns.textures[0] = Content.Load<Texture2D>("Players/guns");
            guns.origin = new Vector2(350, 90);
            guns.frameSize = new Point(700, 200);
            // One column by six rows, so GetFrameRect moves only down the sheet: frame n gives (0,
            // n * 200, 700, 200), and frame 4 starts at y 800. The origin's x of 350 is the
            // horizontal middle of a 700-wide cell.
            guns.gridDimensions = new Point(1, 6);
            guns.scale = 0.2f;
            guns.totalFrames = 6;

            // The tutorial video is loaded through the same ContentManager as the images.
            tutorialVideo = Content.Load<Video>("TetramayhemTutorial_0001");

            //--------- Background ---------------
            background[0] = Content.Load<Texture2D>("Background/background1");
            background[1] = Content.Load<Texture2D>("Background/background2");
            background[2] = Content.Load<Texture2D>("Background/background3");

            blueSky.texture = Content.Load<Texture2D>("Background/BlueSky");
            // The origin is set at the centre of the blue sky texture.
            blueSky.origin = new Vector2(blueSky.texture.Width / 2, blueSky.texture.Height / 2);

            yellowSky.texture = Content.Load<Texture2D>("Background/YellowSky");
            // Copies the blue sky origin instead of computing one, so this line must follow the
            // blue sky load. Yellow is centred only if both textures share the same size.
            yellowSky.origin = blueSky.origin;

            sun.texture = Content.Load<Texture2D>("Background/Sun");
            sun.origin = new Vector2(sun.texture.Width / 2, sun.texture.Height / 2);
            // The sun reuses the player scale of 0.6.
            sun.scale = _playerScale;


            //======== Enemies =======================

            //---------- Squibblet -------------
            squibbletBase.texture = Content.Load<Texture2D>("Enemies/Squibblet/SquibbletBase");
            // The origin and scale are shared with the bite and fall images via the private fields
            // above.
            squibbletBase.origin = _squibbletOrigin;
            squibbletBase.scale = _squibbletScale;

            squibbletBite.texture = Content.Load<Texture2D>("Enemies/Squibblet/SquibbletBite");
            squibbletBite.origin = _squibbletOrigin;
            squibbletBite.scale = _squibbletScale;

            squibbletFall.texture = Content.Load<Texture2D>("Enemies/Squibblet/SquibbletFall");
            squibbletFall.origin = _squibbletOrigin;
            squibbletFall.scale = _squibbletScale;


            //------------ Squawker ------------
            squawkerFlap.textures = new Texture2D[1];
            // The flap animation is one row of 13 cells, each 151 by 114, with 13 frames. Unlike
            // the smasher and splodo sheets, stepsPerFrame is not set here.
            squawkerFlap.textures[0] = Content.Load<Texture2D>("Enemies/Squawker/SquawkerFlap");
            squawkerFlap.gridDimensions = new Point(13, 1);
            squawkerFlap.frameSize = new Point(151, 114);
            squawkerFlap.totalFrames = 13;
            squawkerFlap.origin = _squawkerOrigin;
            squawkerFlap.scale = _squawkerScale;

            squawkerAttack.texture = Content.Load<Texture2D>("Enemies/Squawker/SquawkerAttack");
            squawkerAttack.origin = _squawkerOrigin;
            squawkerAttack.scale = _squawkerScale;

            //----------- Goo ---------
            gooInFlight.texture = Content.Load<Texture2D>("Enemies/Goo/GooSplash");
            // The two goo images use different scales (0.3 and 0.13) and fixed, not centred,
            // origins.
            gooInFlight.scale = 0.3f;
            gooInFlight.origin = new Vector2(130, 50);

            gooOnGround.texture = Content.Load<Texture2D>("Enemies/Goo/GooDrop");
            gooOnGround.scale = 0.13f;
            gooOnGround.origin = new Vector2(180, 70);
 
            //--------- Smasher ------------
            smasherBase.texture = Content.Load<Texture2D>("Enemies/Smasher/SmasherBase");
            smasherBase.scale = _smasherScale;
            // The base image has its own origin, separate from the run and punch sheets, which
            // each set a different origin below.
            smasherBase.origin = new Vector2(119, 99);

            smasherRun.textures = new Texture2D[1];
            smasherRun.textures[0] = Content.Load<Texture2D>("Enemies/Smasher/SmasherRun");
            smasherRun.scale = _smasherScale;
            smasherRun.origin = new Vector2(90, 86);
            smasherRun.frameSize = new Point(215, 182);
            // Nine columns by three rows gives 27 cells, but only 22 frames are used: 9, 9 and 4.
            // With two steps per frame NextFrameNum counts steps 0 to 43. Step 43 halves to frame
            // 21, which is column 3, row 2, giving (645, 364, 215, 182).
            smasherRun.gridDimensions = new Point(9, 3);
            smasherRun.totalFrames = 22;
            smasherRun.stepsPerFrame = _smasherStepsPerFrame;

            smasherPunch.textures = new Texture2D[1];
            smasherPunch.textures[0] = Content.Load<Texture2D>("Enemies/Smasher/SmasherPunch");
            smasherPunch.scale = _smasherScale;
            smasherPunch.origin = new Vector2(125, 108);
            smasherPunch.frameSize = new Point(245, 201);
            // Eight by two cells exactly fill the 16 punch frames.
            smasherPunch.gridDimensions = new Point(8, 2);
            smasherPunch.totalFrames = 16;
            smasherPunch.stepsPerFrame = _smasherStepsPerFrame;

            //----------- Splodo ------------
            splodo.textures = new Texture2D[1];
            splodo.textures[0] = Content.Load<Texture2D>("Enemies/Splodo/Splodo");
            splodo.scale = _splodoScale;
            splodo.origin = new Vector2(60, 60);
            splodo.frameSize = new Point(120, 120);
            // Sixteen by two cells hold all 32 frames; the origin (60, 60) is the centre of a 120
            // by 120 cell.
            splodo.gridDimensions = new Point(16, 2);
            splodo.totalFrames = 32;
            splodo.stepsPerFrame = _splodoStepsPerFrame;

            //======= Blocks & Particles ========================

            //-------------- Particles ----------------
            lightExplosion = Content.Load<Texture2D>("Particles/Explosion");
            // Explosion textures come in light and dark pairs, plain and toxic.
            darkExplosion = Content.Load<Texture2D>("Particles/ExplosionDarker");

            lightToxicExplosion = Content.Load<Texture2D>("Particles/ToxicExplosionYellow");
            darkToxicExplosion = Content.Load<Texture2D>("Particles/ToxicExplosionBlue");

            shockwaveTop = Content.Load<Texture2D>("Particles/ShockwaveTop");
            shockwaveBottom = Content.Load<Texture2D>("Particles/ShockwaveBottom");

            smoke1 = Content.Load<Texture2D>("Particles/Smoke1");
            smoke2 = Content.Load<Texture2D>("Particles/Smoke2");
            smoke3 = Content.Load<Texture2D>("Particles/Smoke3");

            muzzleFlash.texture = Content.Load<Texture2D>("Particles/MuzzleFlash");
            // The origin sits low on the flash texture; the muzzle line below has its own origin.
            muzzleFlash.origin = new Vector2(40, 205);

            muzzleLine.texture = Content.Load<Texture2D>("Particles/MuzzleLine");
            muzzleLine.origin = new Vector2(10, 50);

            // This field name differs from the asset it loads, Particles/Blood.
            pollutionSpatter = Content.Load<Texture2D>("Particles/Blood");

            cartridge = Content.Load<Texture2D>("Particles/Cartridge");
            shell = Content.Load<Texture2D>("Particles/Shell");
            dirt = Content.Load<Texture2D>("Particles/Dirt");

            sparkLine = Content.Load<Texture2D>("Particles/Spark1");
            sparkDot = Content.Load<Texture2D>("Particles/Spark2");

            flower = Content.Load<Texture2D>("Particles/Flower");
            leaf = Content.Load<Texture2D>("Particles/Leaf");

            glue = Content.Load<Texture2D>("Particles/Glue");

            gooSpatter = Content.Load<Texture2D>("Particles/GooDroplet");

            healthSpark = Content.Load<Texture2D>("Particles/HealthSpark");

            glowSpark = Content.Load<Texture2D>("Particles/GlowSpark");

            //--------------- Gibs -----------------
            beigeShrapnel1 = Content.Load<Texture2D>("Gibs/BeigeShrapnel1");
            // Six colours with three shrapnel textures each, kept as separate fields rather than
            // an array.
            beigeShrapnel2 = Content.Load<Texture2D>("Gibs/BeigeShrapnel2");
            beigeShrapnel3 = Content.Load<Texture2D>("Gibs/BeigeShrapnel3");

            blueShrapnel1 = Content.Load<Texture2D>("Gibs/BlueShrapnel1");
            blueShrapnel2 = Content.Load<Texture2D>("Gibs/BlueShrapnel2");
            blueShrapnel3 = Content.Load<Texture2D>("Gibs/BlueShrapnel3");

            greenShrapnel1 = Content.Load<Texture2D>("Gibs/GreenShrapnel1");
            greenShrapnel2 = Content.Load<Texture2D>("Gibs/GreenShrapnel2");
            greenShrapnel3 = Content.Load<Texture2D>("Gibs/GreenShrapnel3");

            greyShrapnel1 = Content.Load<Texture2D>("Gibs/GreyShrapnel1");
            greyShrapnel2 = Content.Load<Texture2D>("Gibs/GreyShrapnel2");
            greyShrapnel3 = Content.Load<Texture2D>("Gibs/GreyShrapnel3");

            redShrapnel1 = Content.Load<Texture2D>("Gibs/RedShrapnel1");
            redShrapnel2 = Content.Load<Texture2D>("Gibs/RedShrapnel2");
            redShrapnel3 = Content.Load<Texture2D>("Gibs/RedShrapnel3");

            yellowShrapnel1 = Content.Load<Texture2D>("Gibs/YellowShrapnel1");
            yellowShrapnel2 = Content.Load<Texture2D>("Gibs/YellowShrapnel2");
            yellowShrapnel3 = Content.Load<Texture2D>("Gibs/YellowShrapnel3");

            // Slot 0 starts at Combo2, so the slot index is the number in the asset name minus 2.
            combos[0] = Content.Load<Texture2D>("Particles/Combo2");
            combos[1] = Content.Load<Texture2D>("Particles/Combo3");
            combos[2] = Content.Load<Texture2D>("Particles/Combo4");
            combos[3] = Content.Load<Texture2D>("Particles/Combo5");
            combos[4] = Content.Load<Texture2D>("Particles/Combo6");
            combos[5] = Content.Load<Texture2D>("Particles/Combo7");
            combos[6] = Content.Load<Texture2D>("Particles/Combo8");
            combos[7] = Content.Load<Texture2D>("Particles/Combo9");
            combos[8] = Content.Load<Texture2D>("Particles/Combo10");
            
            //---------- Power Ups ----------------------------
            powerUps.textures = new Texture2D[7];
            // Order of the power-up textures: health, SMG, magnum, shotgun, grenade, IRL at
            // indices 0 to 5. Frame or type lookups into this array rely on that order.
            powerUps.textures[0] = Content.Load<Texture2D>("PowerUps/HealthPowerUp");
            powerUps.textures[1] = Content.Load<Texture2D>("PowerUps/SMGPowerUp");
            powerUps.textures[2] = Content.Load<Texture2D>("PowerUps/MagnumPowerUp");
            powerUps.textures[3] = Content.Load<Texture2D>("PowerUps/ShotgunPowerUp");
            powerUps.textures[4] = Content.Load<Texture2D>("PowerUps/GrenadePowerUp");
            powerUps.textures[5] = Content.Load<Texture2D>("PowerUps/IRLPowerUp");

            // A single origin and scale for all power-up textures; there is no frame size or grid,
            // so each texture is one whole image.
            powerUps.origin = new Vector2(300.0f, 200.0f);
            powerUps.scale = 0.125f;
            

            //---------- Other ----------------------------
            bomb.texture = Content.Load<Texture2D>("TNT");
            // The bomb and grenade images each set a fixed origin and a small scale (0.4 and 0.2).
            bomb.origin = new Vector2(120, 112);
            bomb.scale = 0.4f;

            grenade.texture = Content.Load<Texture2D>("Players/grenade round");
            grenade.origin = new Vector2(78, 60);
            grenade.scale = 0.2f;

            blocks = new Texture2D[6];
            // Index order matters here: see the blocks field.
            blocks[0] = Content.Load<Texture2D>("Blocks/DefaultBlocks");
            blocks[1] = Content.Load<Texture2D>("Blocks/WeaponBlocks");
            blocks[2] = Content.Load<Texture2D>("Blocks/HealthBlocks");
            blocks[3] = Content.Load<Texture2D>("Blocks/EcoBlocks");
            blocks[4] = Content.Load<Texture2D>("Blocks/BombBlocks");
            blocks[5] = Content.Load<Texture2D>("Blocks/GlueBlocks");

            blockCracks2 = Content.Load<Texture2D>("Blocks/Cracks2");

            blockGlows = Content.Load<Texture2D>("Blocks/GlowBlocks");

            blockDropper = Content.Load<Texture2D>("Blocks/Block Dropper");
            // The dropper texture, its holders and its cable are loaded as separate textures.
            blockCracks1 = Content.Load<Texture2D>("Blocks/Cracks1");
            dropperHolder = Content.Load<Texture2D>("Blocks/Block Dropper Holders");
            dropperCable = Content.Load<Texture2D>("Blocks/Block Dropper Cable");

            //read in player face textures
            faces.Add(PlayerIndex.One, playerHead.textures[0]);
            // These entries must follow the head sheet load, since they reuse playerHead.textures
            // instead of loading face assets of their own.
            faces.Add(PlayerIndex.Two, playerHead.textures[1]);
            faces.Add(PlayerIndex.Three, playerHead.textures[2]);
            faces.Add(PlayerIndex.Four, playerHead.textures[3]);
        }

        /// <summary>
        /// Get next current frame number.
        /// </summary>
        /// <param name="sheet">Sprite sheet.</param>
        /// <param name="currFrame">Current frame.</param>
        /// <param name="stepsPerFrame">Frame speed.</param>
        /// <param name="loop">Loop?</param>
        public static int NextFrameNum(SpriteSheet sheet, int currFrame, int stepsPerFrame, bool loop)
        {
            // currFrame counts steps, not drawn cells. A sheet has totalFrames * stepsPerFrame
            // steps, numbered from 0, and the test lets the counter advance until the last one.
            // For example, with smasherRun, 22 frames and 2 steps give steps 0 to 43; from 43 the
            // result is 0 when looping and stays 43 otherwise. A sheet with totalFrames 0 never
            // advances: it returns 0 when looping, or currFrame unchanged.
            if (currFrame < sheet.totalFrames * stepsPerFrame - 1)
                return currFrame + 1;
            else if (loop)
                return 0;
            else
                return currFrame;
        }

        /// <summary>
        /// Advances one step at a time and always loops. It passes 1 instead of the sheet's own
        /// stepsPerFrame, so each call moves one whole frame.
        /// </summary>
        public static int NextFrameNum(SpriteSheet sheet, int currFrame)
        {
            return NextFrameNum(sheet, currFrame, 1, true);
        }

        /// <summary>
        /// Get a frame Rectangle.
        /// </summary>
        /// <param name="sheet">Sprite sheet.</param>
        /// <param name="currFrame">Current frame.</param>
        /// <param name="stepsPerFrame">Frame speed.</param>
        public static Rectangle GetFrameRect(SpriteSheet sheet, int currFrame, int stepsPerFrame)
        {
            //divide the frame by the number of loops to get number of frames played
            currFrame = currFrame / stepsPerFrame;

            //get x and y position for frame rect
            Point framePosition = new Point();
            // Integer division of the step count by stepsPerFrame gives the frame, so steps 0 and
            // 1 both draw frame 0 at 2 steps per frame; a stepsPerFrame of 0 throws
            // DivideByZeroException. Cells are read left to right, then top to bottom: the
            // remainder by the column count is the column and the quotient is the row, and a zero
            // column count also throws.
            framePosition.X = currFrame % sheet.gridDimensions.X;
            framePosition.Y = currFrame / sheet.gridDimensions.X;

            //make a rectangle using the current frame
            Rectangle frameToReturn = new Rectangle();
            frameToReturn.Width = sheet.frameSize.X;
            frameToReturn.Height = sheet.frameSize.Y;
            // Nothing here is checked against totalFrames or the grid's row count, so a frame past
            // the last cell yields a rectangle below the used area of the texture.
            frameToReturn.X = framePosition.X * frameToReturn.Width;
            frameToReturn.Y = framePosition.Y * frameToReturn.Height;

            return frameToReturn;
        }

        /// <summary>
        /// Shorthand for one step per frame, so currFrame is used directly as the frame index.
        /// </summary>
        public static Rectangle GetFrameRect(SpriteSheet sheet, int currFrame)
        {
            return GetFrameRect(sheet, currFrame, 1);
        }
    }
}
