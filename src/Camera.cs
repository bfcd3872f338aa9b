/*
 * Keeps a 2D view over the game world: it holds the view's position in world units, steers it
 * toward the average position of the live avatars, applies timed shake, and converts world
 * positions to pixel positions for drawing. Initialize must run first, since it creates the three
 * sprite batches and measures the viewport that every later step uses. Each frame Update, or
 * MainMenuUpdate on the menu, moves the view and advances the background smoke particles. Draw
 * then renders sky, parallax layers, level, blocks, debris, players and overlays in a fixed batch
 * order. All state is static and shared, including drawPos, which GetScreenDrawPos overwrites on
 * every call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Tetramayhem
{
    static class Camera
    {

        /// <summary>
        /// Top-left corner of the view in world units at start; Initialize adds its Y offset to
        /// this field itself, so each call to Initialize shifts it again.
        /// </summary>
        static Vector2 _startingPosition = new Vector2(-16, 15);

        /// <summary>
        /// How far, in world units, full deflection of player one's right stick pans the menu view;
        /// DrawBackground also lowers the parallax layers by this amount on the menu.
        /// </summary>
        static float _stickPanValue = 3f;

        /// <summary>
        /// Pixel margin beyond the screen edge inside which objects are still drawn; Initialize
        /// bakes it into _minDraw and _maxDraw, which are used when IsWithinScreenBounds gets a
        /// buffer of zero.
        /// </summary>
        static float _drawBorderBuffer = 100;
        /// <summary>
        /// Narrower margin for avatars: an avatar more than 80 pixels outside the screen counts as
        /// off camera, which drives Player.offCameraTimer.
        /// </summary>
        static float _avatarDrawBorderBuffer = 80;
        /// <summary>
        /// Wide margin for background smoke, so large puffs near the edge are not culled early.
        /// </summary>
        static float _drawBackgroundPartBorderBuffer = 400;

        /// <summary>
        /// The camera centre may not pass this X distance either side of zero; MoveToTarget and
        /// Shake drop the X step entirely rather than shorten it.
        /// </summary>
        public static float _cameraXMoveLimit = 4.48f;

        /// <summary>
        /// Dead zone per axis: the camera only moves on an axis once the target is at least this
        /// far from the centre, and this distance is subtracted before the speed is scaled.
        /// </summary>
        static Vector2 _moveBuffer = new Vector2(4, 5);
        /// <summary>
        /// Largest step per update on each axis, in world units; vertical tracking may be much
        /// faster than horizontal.
        /// </summary>
        static Vector2 _maxMoveSpeed = new Vector2(0.15f, 1.2f);
        /// <summary>
        /// Distance beyond the dead zone at which full speed is reached; nearer targets give a
        /// proportional fraction of _maxMoveSpeed.
        /// </summary>
        static Vector2 _moveAccelRatio = new Vector2(5, 8);


        public const float PIXELSPERMETER = 40.0f;
        /// <summary>
        /// Full width of the random shake offset; each step's offset lies between minus and plus
        /// half of it.
        /// </summary>
        const float _XSHAKEAMOUNT = 0.06f;
        const float _YSHAKEAMOUNT = 0.03f;
        /// <summary>
        /// Remaining updates of shake; counts down once per Update and is forced back to zero if
        /// AddShake drove it negative.
        /// </summary>
        static int shakeTimer = 0;


        /// <summary>
        /// World sprites, HUD elements ended last so they sit on top, and additive-blended glows
        /// such as lasers.
        /// </summary>
        static SpriteBatch spriteBatch;
        static SpriteBatch hudBatch;
        static SpriteBatch additiveBatch;
        static GraphicsDevice graphics;

        /// <summary>
        /// Top-left corner of the view in world units with Y pointing up; GetScreenDrawPos
        /// subtracts it to get screen offsets.
        /// </summary>
        public static Vector2 position;
        // camera location

        public static Vector2 _cameraCenter;

        static Vector2 target; //target to center on

        /// <summary>
        /// Viewport size in pixels; _cameraProportions holds the same size in world units.
        /// </summary>
        static Vector2 _screenProportions;
        static Vector2 _cameraProportions;

        public static Vector2 startedPosition;
        /// <summary>
        /// Culling rectangle in pixels: the screen grown by _drawBorderBuffer on every side.
        /// </summary>
        static Vector2 _maxDraw;
        static Vector2 _minDraw;
        /// <summary>
        /// Lowest Y the camera centre may reach: the starting Y minus two thirds of the view
        /// height. For a view 18 units tall and a starting Y of 15 the limit is 3 while the default
        /// centre is 6, so the view can sink 3 units below its start.
        /// </summary>
        static float _cameraYMoveLimit;

        /// <summary>
        /// Step applied by the last MoveToTarget that moved; left unchanged when both axes are
        /// inside the dead zone.
        /// </summary>
        static Vector2 _currMoveSpeed = new Vector2(0, 0);
        static bool _moveX;
        static bool _moveY;

        /// <summary>
        /// Four layers of background smoke, each paired with a list of particles waiting to be
        /// removed; removal waits for BackgroundParticleUpdate so no list changes while it is
        /// iterated.
        /// </summary>
        public static List<Particle> partForeList = new List<Particle>();
        public static List<Particle> _partForeDeadList = new List<Particle>();
        public static List<Particle> partMid1List = new List<Particle>();
        public static List<Particle> _partMid1DeadList = new List<Particle>();
        public static List<Particle> partMid2List = new List<Particle>();
        public static List<Particle> _partMid2DeadList = new List<Particle>();
        public static List<Particle> partBackList = new List<Particle>();
        public static List<Particle> _partBackDeadList = new List<Particle>();

        /// <summary>
        /// Chance per update of a new smoke emitter, scaled by Tetramayhem._worldClean.
        /// </summary>
        static float _chanceOfNewPartPerStep = 0.05f;

        /// <summary>
        /// Smoke spawns along a line from X = 0 to this vector's X, at its Y; the menu line sits
        /// lower than the gameplay one.
        /// </summary>
        static Vector2 _smokeSpawnMenuPosition = new Vector2(25, -12);
        static Vector2 _smokeSpawnGameplayPosition = new Vector2(25, -8);

        /// <summary>
        /// Sky and sun positions are in pixels and go straight to the batch, so they stay fixed on
        /// screen while the camera moves.
        /// </summary>
        static Vector2 _skyDrawPos = new Vector2(0, -3000);
        static Vector2 _skyDrawScale = new Vector2(6, 4);
        static Vector2 _sunDrawPos = new Vector2(950, 200);

        /// <summary>
        /// Must run before Update, MainMenuUpdate or Draw. It records the start in startedPosition,
        /// creates the batches, measures the viewport in pixels and world units, precomputes the
        /// culling rectangle and the Y limit, and resets the camera to the start with no shake.
        /// </summary>
        public static void Initialize(GraphicsDevice _graphics, float yStartPosOffset)
        {
            
            _startingPosition.Y += yStartPosOffset;
            startedPosition = _startingPosition;

            graphics = _graphics;
            
            spriteBatch = new SpriteBatch(_graphics);
            hudBatch = new SpriteBatch(_graphics);
            additiveBatch = new SpriteBatch(_graphics);

            _screenProportions.X = _graphics.Viewport.Width;
            _screenProportions.Y = _graphics.Viewport.Height;

            _cameraProportions.X = ConvertUnits.ToSimUnits(_screenProportions.X);
            _cameraProportions.Y = ConvertUnits.ToSimUnits(_screenProportions.Y);

            _minDraw.X = -_drawBorderBuffer;
            _minDraw.Y = -_drawBorderBuffer;
            _maxDraw.X = _screenProportions.X + _drawBorderBuffer;
            _maxDraw.Y = _screenProportions.Y + _drawBorderBuffer;

            _cameraYMoveLimit = _startingPosition.Y - _cameraProportions.Y / 1.5f;

            position = _startingPosition;

            shakeTimer = 0;
        }

        /// <summary>
        /// On the menu the camera does not chase a target: it sits at startedPosition offset by
        /// player one's right stick, so full tilt shifts it by _stickPanValue units. Without a
        /// connected controller the position stays as it is.
        /// </summary>
        public static void MainMenuUpdate()
        {
            DebrisManager.UpdateEmitters();
            BackgroundParticleUpdate();

            if (Controllers.curr[PlayerIndex.One].IsConnected)
            {
                position = startedPosition + Controllers.curr[PlayerIndex.One].ThumbSticks.Right * _stickPanValue;
                // Refreshes the centre so DrawBackground's parallax follows the stick offset.
                SetCameraCenter();
            }
        }

        /// <summary>
        /// The centre is refreshed from the current position before the target is compared with it,
        /// and shake is added after the tracking step.
        /// </summary>
        public static void Update()
        {
            SetCameraCenter();
            SetTarget();
            MoveToTarget();
            if (shakeTimer > 0) { shakeTimer--; Shake(); }
            if (shakeTimer < 0) shakeTimer = 0;
            BackgroundParticleUpdate();
        }

        /// <summary>
        /// The centre lies half a view right of and half a view below the top-left corner, because
        /// world Y points up.
        /// </summary>
        static void SetCameraCenter()
        {
            _cameraCenter.X = position.X + _cameraProportions.X / 2f;
            _cameraCenter.Y = position.Y - _cameraProportions.Y / 2f;
        }

        /// <summary>
        /// Target is the mean position of every playing avatar; players without one are skipped.
        /// Avatars at (0,10) and (4,2) give (2,6). With no avatars the target is the centre of the
        /// starting view, so the camera drifts back there.
        /// </summary>
        static void SetTarget()
        {
            Vector2 _averagePosition = Vector2.Zero;
            int count = 0;

            foreach (Player _user in PlayerManager.playersPlayingList.Values)
            {
                if (_user._avatar != null)
                {
                    _averagePosition += _user._avatar.position;
                    count++;
                }
            }

            if (count > 0)
            {
                _averagePosition /= count; //Get average
                target = _averagePosition; //set target
            }
            else
            {
                // Return to default
                target = _startingPosition + new Vector2(_cameraProportions.X / 2f, -_cameraProportions.Y / 2f);
            }
        }

        /// <summary>
        /// Per axis, the distance to the target is ignored inside the dead zone, shrunk by the zone
        /// width, divided by the acceleration ratio, clamped to [-1, 1] and scaled by the maximum
        /// speed. On X a distance of 10 gives 6, 1.2, clamped to 1, so 0.15 per update; 6 gives 2,
        /// 0.4 and 0.06. On Y, -9 gives -4, -0.5 and -0.6.
        /// </summary>
        static void MoveToTarget()
        {
            Vector2 _moveRatio = target - _cameraCenter; //difference between target and camera

            _moveX = true;
            _moveY = true;

            if (Math.Abs(_moveRatio.X) < _moveBuffer.X)
            {
                _moveX = false;
                _moveRatio.X = 0;
            }
            if (Math.Abs(_moveRatio.Y) < _moveBuffer.Y)
            {
                _moveY = false;
                _moveRatio.Y = 0;
            }
            // Both axes inside the dead zone: no movement this update.
            if (!_moveX && !_moveY) return;

            if (_moveX)
            {
                if (_moveRatio.X < 0)
                    _moveRatio.X += _moveBuffer.X;
                else
                    _moveRatio.X -= _moveBuffer.X;
            }
            if (_moveY)
            {
                if (_moveRatio.Y < 0)
                    _moveRatio.Y += _moveBuffer.Y;
                else
                    _moveRatio.Y -= _moveBuffer.Y;
            }

            if (_moveX)
            {
                _moveRatio.X = _moveRatio.X / _moveAccelRatio.X;
                if (_moveRatio.X > 1)
                    _moveRatio.X = 1;
                else if (_moveRatio.X < -1)
                    _moveRatio.X = -1;
            }
            if (_moveY)
            {
                _moveRatio.Y = _moveRatio.Y / _moveAccelRatio.Y;
                if (_moveRatio.Y > 1)
                    _moveRatio.Y = 1;
                else if (_moveRatio.Y < -1)
                    _moveRatio.Y = -1;
            }

            _currMoveSpeed.X = _maxMoveSpeed.X * _moveRatio.X;
            _currMoveSpeed.Y = _maxMoveSpeed.Y * _moveRatio.Y;

            // A step that would carry the centre past the X limit on either side is cancelled
            // rather than shortened, so the camera can stop a little short of the limit.
            if (_cameraCenter.X + _currMoveSpeed.X > _cameraXMoveLimit || _cameraCenter.X + _currMoveSpeed.X < -_cameraXMoveLimit)
                _currMoveSpeed.X = 0;

            // Only a lower bound on Y; upward movement is not limited here.
            if (_cameraCenter.Y + _currMoveSpeed.Y < _cameraYMoveLimit)
                _currMoveSpeed.Y = 0;

            position += _currMoveSpeed;

        }

        /// <summary>
        /// Adds to any pending shake, so overlapping calls extend it; each step lasts one Update.
        /// </summary>
        public static void AddShake(int steps)
        {
            
            shakeTimer += steps;
        }

        /// <summary>
        /// Adds a random offset of up to 0.03 units either way on X and 0.015 on Y to position; the
        /// offsets are not subtracted afterwards. The X part is dropped if it would push the centre
        /// past the X limit.
        /// </summary>
        static void Shake()
        {
            Vector2 currShake = new Vector2((float)(Util.randy.NextDouble() - 0.5) * _XSHAKEAMOUNT,
                                            (float)(Util.randy.NextDouble() - 0.5) * _YSHAKEAMOUNT);
            if (_cameraCenter.X + currShake.X > _cameraXMoveLimit || _cameraCenter.X + currShake.X < -_cameraXMoveLimit)
                currShake.X = 0;

            position += currShake;
        }

        /// <summary>
        /// A batch draws its sprites when End is called, so the sequence of End calls decides what
        /// appears on top: background, then goal line, back particles and level, then blocks and
        /// debris, each player, middle particles and gibs, additive glows, front particles with
        /// holders and dropper, and the HUD last.
        /// </summary>
        public static void Draw()
        {
            //Draw background
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            // DrawBackground ends this batch and begins a default one before returning, which the
            // End below closes.
            DrawBackground(spriteBatch, false);
            spriteBatch.End();

            //Begin main rendering context
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            hudBatch.Begin(SpriteSortMode.Texture, BlendState.AlphaBlend);
            additiveBatch.Begin(SpriteSortMode.Texture, BlendState.Additive);

            // Above Blocks

            if (LevelManager.currLevel.levelGoal == LevelGoal.CLIMB)
            {
                drawPos = GetScreenDrawPos(new Vector2(0, LevelManager.currLevel.goal));
                LevelManager.DrawLine(spriteBatch, drawPos);
            }

            //Draw back particles
            foreach (Particle _part in DebrisManager.backParticleList)
            {
                drawPos = GetScreenDrawPos(_part.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _part.Draw(spriteBatch, drawPos);
                }
            }

            //Block Dropper laser:
            drawPos = GetScreenDrawPos(BlockManager._blockDropperPosition);
            BlockManager.DrawLaser(additiveBatch, drawPos);

            // Ending here draws the dropper laser before spriteBatch is flushed at its End, so the
            // goal line, back particles and ground render over it; the additive batch is reopened
            // for later glows.
            additiveBatch.End();
            additiveBatch.Begin(SpriteSortMode.Texture, BlendState.Additive);
            //Draw ground
            drawPos = GetScreenDrawPos(LevelManager.geometry.Position);
            LevelManager.Draw(spriteBatch, drawPos);
            spriteBatch.End();

            // Blocks, goo, enemies, power-ups, bombs and grenades share one batch sorted back to
            // front by each sprite's layer depth.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            //Draw blocks
            foreach (Block _block in BlockManager._blockList)
            {
                drawPos = GetScreenDrawPos(_block._body.Position);
                if (IsWithinScreenBounds(drawPos))
                {
                    _block.Draw(spriteBatch, drawPos);
                }
            }

            //Draw goo
            foreach (Goo _goo in DebrisManager.gooList)
            {
                drawPos = GetScreenDrawPos(_goo.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _goo.Draw(spriteBatch, drawPos);
                }
            }

            //Draw enemies
            foreach (Enemy _enemy in EnemyManager.allEnemyList)
            {
                drawPos = GetScreenDrawPos(_enemy.position);
                if (IsWithinScreenBounds(drawPos))
                {
                    _enemy.Draw(spriteBatch, drawPos);
                }
            }

            // Draw power ups
            foreach (PowerUp _powerUp in DebrisManager.powerUpList)
            {
                drawPos = GetScreenDrawPos(_powerUp.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _powerUp.Draw(spriteBatch, drawPos);
                }
            }

            //Draw bombs
            foreach (Bomb _bomb in DebrisManager.bombList)
            {
                drawPos = GetScreenDrawPos(_bomb.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _bomb.Draw(spriteBatch, drawPos);
                }
            }

            //Draw grenades
            foreach (Grenade _grenade in DebrisManager.grenadeList)
            {
                drawPos = GetScreenDrawPos(_grenade.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _grenade.Draw(spriteBatch, drawPos);
                }
            }
            spriteBatch.End();

            //Draw Players
            foreach (Player _user in PlayerManager.playersPlayingList.Values)
            {
                if (_user._avatar != null)
                {
                    // Each player gets a separate batch, so one player's sprites are flushed
                    // before the next and a later player draws over an earlier one.
                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                    drawPos = GetScreenDrawPos(_user._avatar.position);
                    // Inside the 80-pixel margin the avatar is drawn and its off-camera count
                    // cleared; outside it the count grows by one per drawn frame and an indicator
                    // goes into hudBatch. Player.Update applies fall damage once the count passes
                    // its maximum.
                    if (IsWithinScreenBounds(drawPos, _avatarDrawBorderBuffer))
                    {
                        _user._avatar.Draw(spriteBatch, drawPos);

                        if (_user.offCameraTimer != 0)
                        {
                            _user.offCameraTimer = 0;
                        }
                    }
                    else
                    {
                        _user.offCameraTimer++;
                        _user._avatar.OffCameraDraw(hudBatch, graphics, drawPos);
                    }

                    if (_user._avatar.drawLaser)
                    {
                        drawPos = GetScreenDrawPos(_user._avatar.gunPos);
                        // The avatar's laser appears when the additive batch ends after the gibs.
                        _user._avatar.DrawLaser(additiveBatch, drawPos);
                    }
                    spriteBatch.End();
                }
            }


            //On-top of players stuff
            spriteBatch.Begin();
            //Draw middle particles
            foreach (Particle _part in DebrisManager.middleParticleList)
            {

                drawPos = GetScreenDrawPos(_part.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _part.Draw(spriteBatch, drawPos);
                }
            }

            //Draw gibs
            foreach (Gib _gib in DebrisManager.gibList)
            {
                drawPos = GetScreenDrawPos(_gib.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _gib.Draw(spriteBatch, drawPos);
                }
            }
            spriteBatch.End();

            //Draw additive debris
            foreach (Particle _part in DebrisManager.additiveParticleList)
            {
                drawPos = GetScreenDrawPos(_part.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _part.Draw(additiveBatch, drawPos);
                }
            }
            // Flushes the additive particles together with the player lasers queued earlier.
            additiveBatch.End();


            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            //Draw front particles
            foreach (Particle _part in DebrisManager.frontParticleList)
            {
                drawPos = GetScreenDrawPos(_part.pos);
                if (IsWithinScreenBounds(drawPos))
                {
                    _part.Draw(spriteBatch, drawPos);
                }
            }
            //Draw block holders
            drawPos = GetScreenDrawPos(BlockManager.leftHolderPos);
            BlockManager.DrawLeftHolder(spriteBatch, drawPos);
            drawPos = GetScreenDrawPos(BlockManager.rightHolderPos);
            BlockManager.DrawRightHolder(spriteBatch, drawPos);

            drawPos = GetScreenDrawPos(BlockManager._blockDropperPosition);
            BlockManager.Draw(spriteBatch, drawPos);

            LevelManager.DrawGoal(spriteBatch);



            spriteBatch.End();

            // The HUD batch ends last so off-camera indicators sit above every world sprite.
            hudBatch.End();

        }

        /// <summary>
        /// Expects spriteBatch to be between Begin and End: it ends that batch, draws sky, sun and
        /// three parallax layers with the four smoke lists between them, then begins a default
        /// batch so the caller's End still pairs. mainMenu lowers the layers by _stickPanValue.
        /// </summary>
        public static void DrawBackground(SpriteBatch spriteBatch, bool mainMenu)
        {
            spriteBatch.End();

            float camY = _cameraCenter.Y;
            float vertOffset = 0;
            float camCenterX = _cameraCenter.X;

            // The hill ground sprite lowers every layer by one world unit.
            if (LevelManager.groundSprite == Graphics.hillSprite) vertOffset -= 1;
            if (mainMenu) vertOffset -= _stickPanValue;

            // Deferred mode draws in call order and ignores the layer depths passed below, so the
            // order of the Draw calls alone sets back to front.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(
                Graphics.blueSky.texture,
                _skyDrawPos,
                null,
                Color.White,
                0,
                Graphics.blueSky.origin,
                _skyDrawScale,
                SpriteEffects.None,
                0.99f
                );

            spriteBatch.Draw(
            Graphics.sun.texture,
            _sunDrawPos,
            null,
            Color.White,
            0,
            Graphics.sun.origin,
            Graphics.sun.scale,
            SpriteEffects.None,
            0f
             );

            // The yellow sky's colour is scaled by Tetramayhem._worldClean, so it fades out as
            // that value drops toward zero.
            spriteBatch.Draw(
                Graphics.yellowSky.texture,
                _skyDrawPos,
                null,
                Color.White * Tetramayhem._worldClean,
                0,
                Graphics.blueSky.origin,
                _skyDrawScale,
                SpriteEffects.None,
                0.98f
                );


            //Back Particles
            foreach (Particle _part in partBackList)
            {
                drawPos = GetScreenDrawPos(_part.pos);
                // Smoke uses the wide background margin and is drawn between the layers, so each
                // list appears at its own depth.
                if (IsWithinScreenBounds(drawPos, _drawBackgroundPartBorderBuffer))
                {
                    _part.Draw(spriteBatch, drawPos);
                }
            }

            // Back
            spriteBatch.Draw(
            Graphics.background[2],
            GetScreenDrawPos(new Vector2(camCenterX / 5, (camY) / 3 + vertOffset)),
            null,
            Color.White,
            0,
            new Vector2(Graphics.background[2].Width / 2, Graphics.background[2].Height * 4 / 5),
            1,
            SpriteEffects.None,
            0f
            );

            //Mid 2 particles
            foreach (Particle _part in partMid2List)
            {
                drawPos = GetScreenDrawPos(_part.pos);
                if (IsWithinScreenBounds(drawPos, _drawBackgroundPartBorderBuffer))
                {
                    _part.Draw(spriteBatch, drawPos);
                }
            }

            // Each layer sits at a fraction of the camera centre, so its screen X is half a view
            // width minus (1 - 1/k) of the centre X for divisor k: the back layer above, k = 5,
            // moves at four fifths of world speed, this one at six sevenths. Origins sit at the
            // horizontal middle and four fifths down.
            spriteBatch.Draw(
            Graphics.background[1],
            GetScreenDrawPos(new Vector2(camCenterX / 7, (camY) / 5 + vertOffset)),
            null,
            Color.White,
            0,
            new Vector2(Graphics.background[1].Width / 2, Graphics.background[1].Height * 4 / 5),
            1,
            SpriteEffects.None,
            0f
            );

            foreach (Particle _part in partMid1List)
            {
                drawPos = GetScreenDrawPos(_part.pos);
                if (IsWithinScreenBounds(drawPos, _drawBackgroundPartBorderBuffer))
                {
                    _part.Draw(spriteBatch, drawPos);
                }
            }

            // Front layer, k = 9, follows the camera most closely at eight ninths of world speed;
            // the fore smoke goes over it.
            spriteBatch.Draw(
            Graphics.background[0],
            GetScreenDrawPos(new Vector2(camCenterX / 9, (camY) / 7 + vertOffset)),
            null,
            Color.White,
            0,
            new Vector2(Graphics.background[0].Width / 2, Graphics.background[0].Height * 4 / 5),
            1,
            SpriteEffects.None,
            0f
            );

            //Front particles
            foreach (Particle _part in partForeList)
            {
                drawPos = GetScreenDrawPos(_part.pos);
                if (IsWithinScreenBounds(drawPos, _drawBackgroundPartBorderBuffer))
                {
                    _part.Draw(spriteBatch, drawPos);
                }
            }


            // Reopens a default batch, leaving spriteBatch begun as it was on entry.
            spriteBatch.End();

            spriteBatch.Begin();
        }

        /// <summary>
        /// Updates all four smoke layers, then removes the particles queued in the dead lists;
        /// removal waits until after the loops because changing a List inside its own foreach
        /// throws. With probability 0.05 times _worldClean it then adds one emitter: at _worldClean
        /// 1 that averages one per 20 calls, at 0.5 one per 40.
        /// </summary>
        static void BackgroundParticleUpdate()
        {
            foreach (Particle _part in partForeList)
            {
                _part.Update();
            }

            foreach (Particle _part in partMid1List)
            {
                _part.Update();
            }

            foreach (Particle _part in partMid2List)
            {
                _part.Update();
            }

            foreach (Particle _part in partBackList)
            {
                _part.Update();
            }

            foreach (Particle _part in _partForeDeadList)
            {
                if (partForeList.Contains(_part)) partForeList.Remove(_part);
            }
            _partForeDeadList.Clear();

            foreach (Particle _part in _partMid1DeadList)
            {
                if (partMid1List.Contains(_part)) partMid1List.Remove(_part);
            }
            _partMid1DeadList.Clear();

            foreach (Particle _part in _partMid2DeadList)
            {
                if (partMid2List.Contains(_part)) partMid2List.Remove(_part);
            }
            _partMid2DeadList.Clear();

            foreach (Particle _part in _partBackDeadList)
            {
                if (partBackList.Contains(_part)) partBackList.Remove(_part);
            }
            _partBackDeadList.Clear();

            if (Util.randy.NextDouble() < _chanceOfNewPartPerStep * Tetramayhem._worldClean)
            {
                Vector2 _spawnArea = (Tetramayhem.currentGameState == GameState.MAINMENU) ? _smokeSpawnMenuPosition : _smokeSpawnGameplayPosition;

                // Next(12) returns 0 to 11, so only the first twelve entries of bgSmokeTypes are
                // chosen.
                ParticleType _type = Particle.bgSmokeTypes[Util.randy.Next(12)];
                Vector2 _pos = new Vector2(Util.getRandomFloat(0, _spawnArea.X), _spawnArea.Y);

                DebrisManager.NewEmitter(_type, _pos, 1, 1);
            }
        }

        /// <summary>
        /// Shared scratch value: GetScreenDrawPos stores its result here, and Draw and
        /// DrawBackground reuse it between calls.
        /// </summary>
        static Vector2 drawPos;

        /// <summary>
        /// A buffer of zero means the default rectangle from Initialize, the screen plus 100
        /// pixels; any other buffer grows the screen by that many pixels instead. X = -90 passes
        /// with the default but fails with the avatar buffer of 80.
        /// </summary>
        static bool IsWithinScreenBounds( Vector2 _drawPos, float _borderBuffer)
        {
            if (_borderBuffer == 0)
            {
                if (_drawPos.X < _minDraw.X) return false;
                else if (_drawPos.X > _maxDraw.X) return false;
                else if (_drawPos.Y < _minDraw.Y) return false;
                else if (_drawPos.Y > _maxDraw.Y) return false;
                else return true;
            }
            else
            {
                if (_drawPos.X < -(_borderBuffer)) return false;
                else if (_drawPos.X > _screenProportions.X + _borderBuffer) return false;
                else if (_drawPos.Y < -(_borderBuffer)) return false;
                else if (_drawPos.Y > _screenProportions.Y + _borderBuffer) return false;
                else return true;
            }
        }

        static bool IsWithinScreenBounds(Vector2 _drawPos)
        {
            return IsWithinScreenBounds(_drawPos, 0);
        }

        /// <summary>
        /// X is measured right from the view's left edge and Y is flipped because world Y grows
        /// upward while screen Y grows downward; ConvertUnits then scales to display units. With
        /// position (-16, 15), the world point (-14, 10) becomes (2, 5) before scaling.
        /// </summary>
        static Vector2 GetScreenDrawPos(Vector2 _drawPos)
        {
            _drawPos = new Vector2(_drawPos.X - position.X, position.Y - _drawPos.Y);
           
            drawPos = ConvertUnits.ToDisplayUnits(_drawPos);

            return drawPos;
        }

    }
}
