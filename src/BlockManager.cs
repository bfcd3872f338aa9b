/*
 * Runs the block dropper that hangs below the camera, using static lists of live and dead blocks
 * and a queue of upcoming droppables that may be blocks or players. Reset must run before Update
 * or Draw, because it creates the lists and fills the queue to four entries. Initialize sets the
 * LED offsets, the glow rectangles and the raycast callback. Each Update sizes the laser with a
 * raycast, lets another player take control, moves the dropper, rotates the next block, and turns
 * trigger charging into a weak drop, a smash or a player release. Draw shows the dropper, the
 * first four queue entries and the cooldown LEDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using FarseerPhysics.Dynamics;
using System.Diagnostics;

namespace Tetramayhem {
    static class BlockManager {
        public static List<Block> _blockList;

        /// <summary>
        /// Update removes each listed block's body from the world and takes the block out of
        /// _blockList, then swaps in a fresh list at the start of the next Update.
        /// </summary>
        public static List<Block> _deadBlocks;

        /// <summary>
        /// The front entry is what the next drop uses. makeBlock appends a new QBlock for every
        /// block it takes, so block drops keep the length steady. Draw reads indices 0 to 3, so the
        /// queue must never fall below four entries.
        /// </summary>
        public static LinkedList<Droppable> _dropQueue;

        /// <summary>
        /// Only X is kept between frames; Update rewrites Y from the camera centre plus
        /// blockDropperYOffset.
        /// </summary>
        public static Microsoft.Xna.Framework.Vector2 _blockDropperPosition = new Microsoft.Xna.Framework.Vector2(0.0f, Camera._cameraCenter.Y + 13.0f);

        private static Microsoft.Xna.Framework.Vector2 _blockDropperAimLine = new Microsoft.Xna.Framework.Vector2(0f, -800.0f);

        private static FarseerPhysics.Dynamics.RayCastCallback _laserLengthCallback;

        private static Microsoft.Xna.Framework.Vector2 _laserWidth = new Microsoft.Xna.Framework.Vector2(1.0f, 0.5f);

        private static Microsoft.Xna.Framework.Vector2 _playerDropOffset = new Vector2(0.0f, -0.5f);

        /// <summary>
        /// While a D-pad direction is held, the speed restarts at 0.1 and gains 0.013 per frame.
        /// Because the check comes before the add, it tops out at 0.451: after 26 steps it is
        /// 0.438, which is still below 0.45.
        /// </summary>
        private static float baseDropperSpeed = 0.1f;
        private const float maxDropperSpeed = 0.45f;
        private const float dropperAccel = 0.013f;

        private static float currDropperSpeed = baseDropperSpeed;

        public static float dropperScale = 0.15f;

        /// <summary>
        /// Kept as a float and compared against integer counts, both when filling the queue and in
        /// Draw's loop.
        /// </summary>
        public const float MINQUEUE = 4.0f;
        /// <summary>
        /// All timers are in milliseconds. blockTimer starts full, so a drop is allowed right after
        /// Reset. A player at the front of the queue is released automatically once playerTimer
        /// reaches maxPlayerTime.
        /// </summary>
        private static double timeBetweenBlocks = 2.0 * 1000.0;
        private static double blockTimer = timeBetweenBlocks;
        private static double maxPlayerTime = 5000.0;
        private static double playerTimer = 0.0;

        public static float handleScale = 0.25f;

        /// <summary>
        /// Both limits are read once, from Camera._cameraXMoveLimit, when the class is initialised.
        /// </summary>
        public static float dropperLeftLimit = -2.0f * Camera._cameraXMoveLimit;

        public static float dropperRightLimit = 2.0f * Camera._cameraXMoveLimit;

        public static Vector2 leftHolderPos = new Vector2(dropperLeftLimit, 0f);

        public static Vector2 rightHolderPos = new Vector2(dropperRightLimit, 0f);

        private static float blockDropperYOffset = 7f;

        /// <summary>
        /// A value of 1 means the charge sound has not yet started for the current trigger pull.
        /// </summary>
        private static int dropChargeFlag = 1;

        public static Microsoft.Xna.Framework.Vector2 ledDrawOffset = new Microsoft.Xna.Framework.Vector2(40, 49);

        private static bool clearDead = false;

        private const float LASERLENGTHMAXRATIO = 1.0f;

        /// <summary>
        /// Reset to 1 each Update and lowered by laserLengthRayTest when the ray hits something,
        /// then used to scale the laser's drawn length.
        /// </summary>
        private static float laserLengthRatio = 1.0f;

        private static Microsoft.Xna.Framework.Vector2 laserMaxOffset = new Microsoft.Xna.Framework.Vector2(0f, -32.5f);

        private static bool isLeftTrigHeld = false;

        private static float leftTrigTime = 0f;

        /// <summary>
        /// If the trigger is held this many milliseconds past the cooldown, the drop becomes a
        /// smash.
        /// </summary>
        private static float leftTrigSmashBound = 1500.0f;

        private static float trigLimit = 0.5f;

        public static Microsoft.Xna.Framework.Vector2 smashForce = new Microsoft.Xna.Framework.Vector2(0.0f, -5000.0f) * LASERLENGTHMAXRATIO;

        /// <summary>
        /// Index 0 places the front queue entry; indices 1 to 3 place the three entries after it.
        /// </summary>
        public static Vector2[] drawPoses = new Vector2[] {
                                                              new Vector2(-2.0f - 1.0f, 0.0f + 26.0f), 
                                                              new Vector2(-2.0f - 35.0f, -27.0f), 
                                                              new Vector2(-2.0f - 2.0f, -27.0f), 
                                                              new Vector2(-2.0f + 33.0f, -27.0f)
                                                          };

        /// <summary>
        /// The first index is the LED row and the second is the side, 0 for left and 1 for right.
        /// Rows are lit from index 0 upward as the cooldown fills.
        /// </summary>
        public static Microsoft.Xna.Framework.Vector2[,] ledOffsets = new Vector2[4, 2];

        /// <summary>
        /// Another player can take control only after 500 ms have passed since the last handoff or
        /// Reset.
        /// </summary>
        private static double handoffTime = 0.5 * 1000.0;
        private static Stopwatch handoffTimer = new Stopwatch();
        public static PlayerIndex blockController = PlayerIndex.One;
        public static void Initialize() {

            ledOffsets[0, 0] = new Vector2(-41, 44);
            ledOffsets[1, 0] = new Vector2(-41, 30);
            ledOffsets[2, 0] = new Vector2(-41, 19);
            ledOffsets[3, 0] = new Vector2(-41, 5);

            ledOffsets[3, 1] = new Vector2(36, 5);
            ledOffsets[2, 1] = new Vector2(36, 17);
            ledOffsets[1, 1] = new Vector2(36, 30);
            ledOffsets[0, 1] = new Vector2(36, 44);

            // Each of the seven glow rectangles copies its sprite rectangle and grows it by 8 on
            // every side. Inflate is called on the array element itself, so the stored value
            // changes.
            for (int i = 0; i < 7; i++) {
                Microsoft.Xna.Framework.Rectangle rec = Block.whereSpritesAre[i];
                Block.whereGlowsAre[i] = new Rectangle(rec.X, rec.Y, rec.Width, rec.Height);
                Block.whereGlowsAre[i].Inflate(8, 8);
            }

            _laserLengthCallback = new RayCastCallback(BlockManager.laserLengthRayTest);
        }

        /// <summary>
        /// Uses Farseer's raycast protocol. Returning the fraction clips the ray at that hit, and
        /// returning -1 ignores the fixture. Only Cat11 fixtures count, so laserLengthRatio ends at
        /// the nearest Cat11 hit.
        /// </summary>
        private static float laserLengthRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction) {
            if (fixture != null && ((fixture.CollisionFilter.CollisionCategories & Category.Cat11) == Category.Cat11)) {
                laserLengthRatio = fraction;
                return fraction;
            }
            return -1;

        }

        public static void Reset() {
            _blockList = new List<Block>();
            _deadBlocks = new List<Block>();
            _dropQueue = new LinkedList<Droppable>();
            // Fills the queue up to MINQUEUE, which is four QBlocks.
            while (_dropQueue.Count < MINQUEUE) {
                _dropQueue.AddLast(new QBlock());
            }
            blockTimer = timeBetweenBlocks;
            _blockDropperPosition.X = 0.0f;
            handoffTimer.Reset();
            handoffTimer.Start();
        }

        /// <summary>
        /// The cast needs a QBlock at the front of the queue, and updateDrops checks this through
        /// isQBlockNext. The new block spawns at the dropper and is tracked in _blockList, and a
        /// fresh QBlock goes to the back.
        /// </summary>
        public static Block makeBlock() {
            Block thisBlock;
            QBlock qb = (QBlock)_dropQueue.First();
            _dropQueue.RemoveFirst();
            thisBlock = new Block(LevelManager.world, _blockDropperPosition, qb);
            _blockList.Add(thisBlock);
            _dropQueue.AddLast(new QBlock());
            return thisBlock;
        }

        /// <summary>
        /// Nothing is appended here, so a player inserted with insertPlayer leaves the queue
        /// without growing it. The avatar appears 0.5 units above the dropper in Y, and the
        /// auto-release timer restarts.
        /// </summary>
        public static void dropPlayer() {
            Player p = (Player)_dropQueue.First();
            _dropQueue.RemoveFirst();
            p.newAvatar(_blockDropperPosition + _playerDropOffset);
            playerTimer = 0.0;
        }
        /// <summary>
        /// Pushing to the front makes the player the next drop and moves each block down one draw
        /// slot.
        /// </summary>
        public static void insertPlayer(Player p) {
            _dropQueue.AddFirst(p);
        }

        /// <summary>
        /// Marks the block as smashing and pushes it along smashForce's Y.
        /// </summary>
        public static void smashBlock() {
            Block b = makeBlock();
            b.isSmashing = true;
            b.wasSmashing = true;
            b._body.ApplyForce(smashForce);
        }

        public static void Update(GameTime gameTime) {
            // This must be reset before the raycast, because the callback only ever lowers the
            // ratio.
            laserLengthRatio = LASERLENGTHMAXRATIO;
            LevelManager.world.RayCast(_laserLengthCallback, _blockDropperPosition, (_blockDropperPosition + laserMaxOffset));
            
            // Dead blocks were already removed on the previous frame, so their list can be
            // discarded now.
            if (clearDead) {
                _deadBlocks = new List<Block>();
                clearDead = false;
            }
            _blockDropperPosition.Y = Camera._cameraCenter.Y + blockDropperYOffset;
            leftHolderPos.Y = _blockDropperPosition.Y;
            rightHolderPos.Y = _blockDropperPosition.Y;
            // The timer only counts while below the limit, so it stops within one frame's time
            // past 2000 ms.
            if (blockTimer < timeBetweenBlocks)
                blockTimer += gameTime.ElapsedGameTime.TotalMilliseconds;


            // A handoff is checked first, so the new controller steers and drops in the same
            // frame.
            checkBlockController();
            
            updateDropper();
            checkRotate();
            updateDrops(gameTime);

            if (_blockList.Count > 0) {
                foreach (Block b in _blockList) {
                    b.Update(gameTime);
                }
            }
            // Removal happens after every block has updated. Changing _blockList here is allowed
            // because the loop enumerates _deadBlocks.
            if (_deadBlocks.Count > 0) {
                foreach (Block deadBlock in _deadBlocks) {

                    LevelManager.world.RemoveBody(deadBlock._body);
                    _blockList.Remove(deadBlock);
                    clearDead = true;
                }
            }

            // A player waiting at the front of the queue is released after 5000 ms even without a
            // trigger pull.
            if (_dropQueue.First() is Player) {
                playerTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (playerTimer >= maxPlayerTime) {
                    dropPlayer();
                }
            }
        }

        /// <summary>
        /// Any playing player other than the controller can press Y to take control. The timer
        /// restarts on a handoff, so if several press in one frame, only the first one enumerated
        /// wins.
        /// </summary>
        private static void checkBlockController() {
            foreach (PlayerIndex i in PlayerManager.playersPlayingList.Keys) {
                if (i != blockController && Controllers.YPress(i) && handoffTimer.ElapsedMilliseconds > handoffTime) {
                    blockController = i;
                    handoffTimer.Reset();
                    handoffTimer.Start();

                }
            }
        }

        private static void updateDropper() {
            // Left takes priority over right. The limit is checked before moving, so the dropper
            // can pass a limit by up to one step.
            if (Controllers.curr[blockController].DPad.Left == ButtonState.Pressed && _blockDropperPosition.X > dropperLeftLimit) {
                if (Controllers.old[blockController].DPad.Left == ButtonState.Pressed) {
                    if (currDropperSpeed < maxDropperSpeed)
                        currDropperSpeed += dropperAccel;
                }
                else
                    currDropperSpeed = baseDropperSpeed;
                _blockDropperPosition.X -= currDropperSpeed;
            }
            else if (Controllers.curr[blockController].DPad.Right == ButtonState.Pressed && _blockDropperPosition.X < dropperRightLimit) {
                if (Controllers.old[blockController].DPad.Right == ButtonState.Pressed) {
                    if (currDropperSpeed < maxDropperSpeed)
                        currDropperSpeed += dropperAccel;
                }
                else
                    currDropperSpeed = baseDropperSpeed;
                _blockDropperPosition.X += currDropperSpeed;
            }
        }

        private static void checkRotate() {
            QBlock qb;
            // This acts on the press edge only. Up rotates the front QBlock clockwise and Down
            // rotates it counter-clockwise, and a player at the front ignores both.
            if (Controllers.curr[blockController].DPad.Up == ButtonState.Pressed && Controllers.old[blockController].DPad.Up == ButtonState.Released) {
                if (_dropQueue.First() is QBlock) {
                    qb = (QBlock)_dropQueue.First();
                    qb.rotateClock();
                }
            }
            if (Controllers.curr[blockController].DPad.Down == ButtonState.Pressed && Controllers.old[blockController].DPad.Down == ButtonState.Released) {
                if (_dropQueue.First() is QBlock) {
                    qb = (QBlock)_dropQueue.First();
                    qb.rotateCC();
                }
            }
        }

        /// <summary>
        /// Reads the raw trigger value from GamePad. After the cooldown, the first pull past 0.5
        /// starts the charge sound once and begins counting held time. Releasing early gives a
        /// normal drop; holding for 1500 ms gives a smash. For example, 90 frames of 16.7 ms add up
        /// to 1503 ms, which is a smash.
        /// </summary>
        private static void updateDrops(GameTime gameTime) {
            float left = Microsoft.Xna.Framework.Input.GamePad.GetState(blockController).Triggers.Left;
            if (blockTimer >= timeBetweenBlocks && (isLeftTrigHeld || left >= trigLimit)) {
                if (dropChargeFlag == 1) {
                    dropChargeFlag = 0;
                    Tetramayhem.dropperCharge = Tetramayhem.soundBank.GetCue("DropperChargeFire");
                    Tetramayhem.dropperCharge.Play();
                }
                leftTrigTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (leftTrigTime >= leftTrigSmashBound) {
                    dropChargeFlag = 1;
                    if (isQBlockNext())
                        smashBlock();
                    else
                        dropPlayer();
                    BlockDropReset();
                }
                else if (left < trigLimit) {
                    // A release before the smash bound cuts off the charge sound and plays the
                    // weak-fire cue instead.
                    Tetramayhem.dropperCharge.Stop(AudioStopOptions.Immediate);
                    Tetramayhem.weakDropper = Tetramayhem.soundBank.GetCue("BlockWeakFire");
                    Tetramayhem.weakDropper.Play();
                    dropChargeFlag = 1;
                    if (isQBlockNext()) {
                        makeBlock();
                    }
                    else
                        dropPlayer();
                    BlockDropReset();
                }
                else if (left >= trigLimit)
                    isLeftTrigHeld = true;
            }
        }

        private static bool isQBlockNext() {
            return _dropQueue.First() is QBlock;
        }

        /// <summary>
        /// The zeroed blockTimer starts the cooldown again, and it counts back up in Update.
        /// </summary>
        private static void BlockDropReset() {
            leftTrigTime = 0f;
            blockTimer = 0.0;
            isLeftTrigHeld = false;
        }


        public static void DrawRightHolder(Microsoft.Xna.Framework.Graphics.SpriteBatch sp, Vector2 pos) {
            // The sprite is tinted with the controlling player's HUD colour and centred on its
            // origin, then offset right of pos by three quarters of the scaled holder width.
            sp.Draw(Graphics.dropperHolder, pos - new Vector2(-Graphics.dropperHolder.Width * 3 / 4 * handleScale, Graphics.blockDropper.Height / 2 * dropperScale),
                                    null, HudManager.HUDColors[(int)blockController], 0.0f, new Microsoft.Xna.Framework.Vector2(Graphics.dropperHolder.Width / 2, Graphics.dropperHolder.Height / 2), handleScale,
                                    SpriteEffects.None, 0);
        }
        public static void DrawLeftHolder(Microsoft.Xna.Framework.Graphics.SpriteBatch sp, Vector2 pos) {
            // Draws a cable stretched 1.25 times in X behind the left holder, then draws the
            // holder mirrored.
            sp.Draw(Graphics.dropperCable, pos - new Vector2(Graphics.dropperHolder.Width * 3 / 4 * handleScale, Graphics.blockDropper.Height / 4 * dropperScale + 20),
                                   null, HudManager.HUDColors[(int)blockController], 0f, Microsoft.Xna.Framework.Vector2.Zero, new Vector2(1.25f, 1f),
                                   SpriteEffects.None, 0.8f);
            sp.Draw(Graphics.dropperHolder, pos - new Vector2(Graphics.dropperHolder.Width * 3 / 4 * handleScale, Graphics.blockDropper.Height / 2 * dropperScale),
                                    null, HudManager.HUDColors[(int)blockController], 0.0f, new Microsoft.Xna.Framework.Vector2(Graphics.dropperHolder.Width / 2, Graphics.dropperHolder.Height / 2), handleScale,
                                    SpriteEffects.FlipHorizontally, 0);
        }

        public static void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sp, Microsoft.Xna.Framework.Vector2 pos) {
            sp.Draw(Graphics.blockDropper, pos + new Vector2(0, 25), null, HudManager.HUDColors[(int)blockController], 0f, new Microsoft.Xna.Framework.Vector2(Graphics.blockDropper.Width / 2, Graphics.blockDropper.Height / 2),
                                    dropperScale, SpriteEffects.None, 0.1f);
            // Only the front entry gets true for the third argument, and entries 1 to 3 get false.
            _dropQueue.First().Draw(sp, drawPoses[0] + pos, true);
            for (int i = 1; i < MINQUEUE; i++) {
                _dropQueue.ElementAt(i).Draw(sp, drawPoses[i] + pos, false);
            }

            //restart spritebatch for LED lights to prevent aggregating glows
            sp.End();
            sp.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
            // All LEDs are green when a drop is ready. Otherwise, crimson rows 0 through
            // blockTimer/2000*4 are lit: at 1000 ms that gives 2, so three rows. While cooling
            // down the value stays below 4, so the index never passes 3.
            if (blockTimer >= timeBetweenBlocks) {
                for (int i = 0; i < 4; i++) {
                    sp.Draw(Graphics.glowSpark, pos + ledOffsets[i, 0],
                        null, Microsoft.Xna.Framework.Color.LimeGreen, 0.0f, new Vector2(Graphics.glowSpark.Width / 2, Graphics.glowSpark.Height / 2), 0.25f,
                        SpriteEffects.None, 0);
                    sp.Draw(Graphics.glowSpark, pos + ledOffsets[i, 1],
                       null, Microsoft.Xna.Framework.Color.LimeGreen, 0.0f, new Vector2(Graphics.glowSpark.Width / 2, Graphics.glowSpark.Height / 2), 0.25f,
                       SpriteEffects.None, 0);
                }
            }
            else {
                for (int i = 0; i <= (blockTimer / timeBetweenBlocks * 4.0); i++) {
                    sp.Draw(Graphics.glowSpark, pos + ledOffsets[i, 0],
                        null, Microsoft.Xna.Framework.Color.Crimson, 0.0f, new Vector2(Graphics.glowSpark.Width / 2, Graphics.glowSpark.Height / 2), 0.25f,
                        SpriteEffects.None, 0);
                    sp.Draw(Graphics.glowSpark, pos + ledOffsets[i, 1],
                        null, Microsoft.Xna.Framework.Color.Crimson, 0.0f, new Vector2(Graphics.glowSpark.Width / 2, Graphics.glowSpark.Height / 2), 0.25f,
                        SpriteEffects.None, 0);
                }
            }
            
            // The batch is restarted with default Begin settings before control returns to the
            // caller.
            sp.End();
            sp.Begin();
        }

        public static void DrawLaser(SpriteBatch sp, Vector2 pos){
            // The line is turned a quarter turn, and its X scale shrinks with laserLengthRatio. A
            // hit at fraction 0.4, for example, draws the laser at 0.4 of full length.
            sp.Draw(Graphics.line, pos, null, Color.Red, (float)(Math.PI / 2), Graphics.lineOrigin, new Vector2(_laserWidth.X * laserLengthRatio, _laserWidth.Y),
                SpriteEffects.None, 0.8f);
        }
    }
}
