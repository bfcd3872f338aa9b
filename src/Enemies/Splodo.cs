/*
 * Splodo is a walking enemy that detonates two updates after it is touched by a Cat1 or Cat2
 * fixture, or after its health reaches zero, and then sprays goo. The constructor builds a
 * six-sided Farseer polygon, hooks up the collision and ground-ray callbacks, and leaves the body
 * disabled, so Update and Draw do nothing until something else enables it. On each enabled Update,
 * position is synced to the body and three rays set the ground flags. UpdateMove then pushes the
 * body toward its facing, and explodeTimer counts down to Explode and finally Explode_SpawnGoo.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;

namespace Tetramayhem
{
    public class Splodo : Enemy
    {
        #region CONSTANTS

        //physics constants
        protected internal const float _BODYWIDTH = 2f;
        protected internal const float _BODYHEIGHT = 2f;
        protected internal const float _DENSITY = 0.5f; //kg/m^2
        protected internal const float _FRICTION = 0.7f;
        /// <summary>
        /// These are the categories this body belongs to, while _COLLWITH lists what it reacts to;
        /// OnCollision only acts on Cat1 and Cat2, both included in _COLLWITH.
        /// </summary>
        protected internal const Category _COLLCAT = Category.Cat3 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat13;
        protected internal const Category _COLLWITH = Category.Cat1 | Category.Cat2 | Category.Cat6 | Category.Cat9 | Category.Cat20;

        //general constants
        protected internal const double _SPLODESCORE = 300.0;
        protected internal const int _SPLODEGIBS = 4;

        //gameplay constants
        protected const float _MAXVELOCITY = 0.27f; //in m/s
        /// <summary>
        /// The X component is mirrored for leftward movement and the Y component is applied
        /// unchanged either way.
        /// </summary>
        protected static Vector2 _moveForce = new Vector2(375, 100) * Tetramayhem.SCALE;
        protected static Vector2 _positionOffset = new Vector2(0, -0.54f) * Tetramayhem.SCALE;
        private static float[] _weaponDamage = new float[] { 35, 30, 100, 30, 200, 55 };
        private static float _meleeDamage = 60;
        private static float _smashDamage = 120;

        /// <summary>
        /// Explode uses the hard value only when the mode is HARDCORE.
        /// </summary>
        protected internal static float _baseExplodeDamage = 20;
        protected internal static float _hardExplodeDamage = 40;

        protected internal static float _explodeRadius = 4f;
        protected internal static float _explodeForce = 0.6f;

        /// <summary>
        /// The three ground rays start at the body centre and end 1.2 toward negative Y, past the
        /// half-height of 1, spread 0.8 to each side.
        /// </summary>
        protected static Vector2 _rayLeftOffset  = new Vector2(-0.8f, -1.2f);
        protected static Vector2 _rayMidOffset   = new Vector2(0, -1.2f);
        protected static Vector2 _rayRightOffset = new Vector2(0.8f, -1.2f);

        /// <summary>
        /// Goo speed is 12 - 10 + [0, 20), so it falls in [2, 22).
        /// </summary>
        private const float _gooForceBase = 12f;
        private const float _gooForceRange = 20f;
        private const float gooForceOffset = -10f;

        /// <summary>
        /// Goo count is 6 - 1 + (int)(rand*2 + 0.5): rand below 0.25 gives 5, below 0.75 gives 6,
        /// otherwise 7, so 6 is twice as likely as either end.
        /// </summary>
        private const int _gooNumBase = 6;
        private const int _gooNumRange = 2;
        private const int gooNumOffset = -1;

        private const float _gooMidAngle = (float)Math.PI / 2;  //middle of the toady's back
        private const float _gooAngleRange = (float)(Math.PI / 4); //pi/4 is 45 degrees
        /// <summary>
        /// Each particle's angle gets -pi/36 + [0, pi/18), a jitter of roughly ±5 degrees.
        /// </summary>
        private const float _gooAngleRandRange = (float)(Math.PI / 18); //random deg(10) extra angle per particle
        private const float gooAngleRandOffset = -(float)(Math.PI / 36); //neg deg(5)
        #endregion

        #region STATE VARIABLES
        /// <summary>
        /// Zero means no countdown is running; StartExplode arms it at 2.
        /// </summary>
        private float explodeTimer = 0;
        #endregion

        private int currFrame = 0;

        #region PROPERTIES
        public override float[] weaponDamage { get { return _weaponDamage; } }
        public override float meleeDamage { get { return _meleeDamage; } }
        public override float smashDamage { get { return _smashDamage; } }
        #endregion

        public Splodo(Vector2 _position)
        {
            //score, gib count
            points = _SPLODESCORE;
            maxGibs = _SPLODEGIBS;

            //Farseer stuff
            Vertices _vertices = new Vertices();
            // The corners on the negative-Y side are cut off: with a 2x2 body the bottom edge runs
            // from -0.67 to 0.67 and the sides stop at -0.67.
            _vertices.Add(new Vector2(-_BODYWIDTH/2f, _BODYHEIGHT/2f));
            _vertices.Add(new Vector2(-_BODYWIDTH/2f, -_BODYHEIGHT/3f));
            _vertices.Add(new Vector2(-_BODYWIDTH/3f, -_BODYHEIGHT/2f));
            _vertices.Add(new Vector2(_BODYWIDTH/3f, -_BODYHEIGHT/2f));
            _vertices.Add(new Vector2(_BODYWIDTH/2f, -_BODYHEIGHT/3f));
            _vertices.Add(new Vector2(_BODYWIDTH/2f, _BODYHEIGHT/2f));

            // The Splodo itself is passed as the fixture's user data.
            body = FixtureFactory.CreatePolygon(LevelManager.world, _vertices, _DENSITY, this);
            body.Body.BodyType = BodyType.Dynamic;
            body.Body.FixedRotation = true;
            body.Friction = _FRICTION;
            body.CollisionFilter.CollisionCategories = _COLLCAT;
            body.CollisionFilter.CollidesWith = _COLLWITH;
            body.Body.Position = _position;

            //position
            position = body.Body.Position + _positionOffset;

            //setting the collision with callback
            body.OnCollision += OnCollision;

            //set ground detection callback
            _onGroundRayCallback = new RayCastCallback(onGroundRayTest);

            //facing
            if (position.X >= 0)
            {
                facing = Facing.LEFT;
            }
            else
                facing = Facing.RIGHT;

            //leave it disabled!!!!!!
            body.Body.Enabled = false;
        }

        public override void Reset(Vector2 _position)
        {
            base.Reset(_position);
            explodeTimer = 0;
            //facing
            if (position.X >= 0)
            {
                facing = Facing.LEFT;
            }
            else
                facing = Facing.RIGHT;
        }


        #region COLLISION LOGIC
        public bool OnCollision(Fixture me, Fixture other, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // Both categories clear lastHurtBy, so the blast passes null as its source, and
            // returning true keeps the contact active.
            if ((other.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
            {
                lastHurtBy = null;
                StartExplode();
            }
            else if ((other.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2)
            {
                lastHurtBy = null; //no longer belongs to the player
                StartExplode();
            }

            return true;
        }

        public void StartExplode()
        {
            // The timer is armed only when it is idle, so repeated contacts or zero health never
            // restart a running countdown.
            if (explodeTimer == 0)
                explodeTimer = 2;
        }

        public void Explode()
        {
            //regular weapon damage
            Weapons.Explode(position, _explodeRadius, _explodeForce,
                GameplayComponent.mode != GameMode.HARDCORE ? _baseExplodeDamage : _hardExplodeDamage,
                lastHurtBy, true);

            DebrisManager.NewEmitter(ParticleType.LIGHTTOXICEXPLOSION, position,
                5, 1.0f);
            DebrisManager.NewEmitter(ParticleType.DARKTOXICEXPLOSION, position,
                5, 1.0f);
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVETOP, position,
                1, 1.0f, Vector2.Zero, new Vector2(0.2f, 0.2f));
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVEBOTTOM, position,
                1, 1.0f, Vector2.Zero, new Vector2(0.2f, 0.2f));
        }

        public void Explode_SpawnGoo()
        {
            int _gooNum = _gooNumBase + gooNumOffset + ((int)(Util.randy.NextDouble() * _gooNumRange + 0.5));
            // The sweep starts at pi/2 - pi/8 and steps pi/4 / n per particle, so with n = 6 the
            // base angles are 3pi/8 + k*pi/24 for k = 0..5.
            float _curGooAngle = _gooMidAngle - (_gooAngleRange/2);
            float _curGooAngleOffset, _curGooForce;
            Goo _goo;
            for (int _gooCount = 0; _gooCount < _gooNum; _gooCount++)
            {
                _curGooAngleOffset = _curGooAngle + gooAngleRandOffset + (float)(Util.randy.NextDouble() * _gooAngleRandRange);
                _curGooForce = _gooForceBase + gooForceOffset + (float)(Util.randy.NextDouble() * _gooForceRange);
                // Goo comes from a queue used as a ring: the oldest item is reset and re-enqueued
                // at the back, so the queue size stays constant and active goo is reused.
                _goo = DebrisManager.gooList.Dequeue();
                _goo.Reset(position,
                    new Vector2((float)Math.Cos(_curGooAngleOffset) * _curGooForce, (float)Math.Sin(_curGooAngleOffset) * _curGooForce));
                DebrisManager.gooList.Enqueue(_goo);

                _curGooAngle += _gooAngleRange / _gooNum;
            }

            // The Splodo is removed only after all of its goo has been launched.
            Die();
        }
        #endregion

        #region UPDATE LOGIC
        public void UpdateMove()
        {
            if (onGround)
            {
                // Force is applied only while grounded and under 0.27 horizontally, so there is no
                // push in the air and no push past that speed.
                if (Math.Abs(body.Body.LinearVelocity.X) < _MAXVELOCITY)
                {
                    if (facing == Facing.RIGHT)
                    {
                        body.Body.ApplyForce(_moveForce);
                    }
                    else
                    {
                        body.Body.ApplyForce(new Vector2(-_moveForce.X, _moveForce.Y));
                    }
                }
            }
            
        }
        #endregion

        public override void Update(GameTime gameTime)
        {
            if (body.Body.Enabled)
            {
                //update positions
                position = body.Body.Position;

                // Both flags are cleared before the rays are cast, so only hits from this update
                // can set them.
                onGround = false;
                _onGeom = false;

                //our dear floor
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayLeftOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayRightOffset);
                
                //movement
                UpdateMove();

                //explode? you're on your own now!
                if (health <= 0 && explodeTimer == 0)
                    StartExplode();

                //countdown
                if (explodeTimer != 0)
                {
                    // Trace: StartExplode sets 2; the next enabled Update decrements it to 1 and
                    // calls Explode; the following Update reaches 0 and calls Explode_SpawnGoo,
                    // which calls Die.
                    explodeTimer--;

                    if (explodeTimer == 1)
                        Explode();
                    if (explodeTimer == 0)
                        Explode_SpawnGoo();
                }

                //death/life-sent-somewhere-else
                if (position.Y < LevelManager.lowestY)
                {
                    Die();
                }
            }
        }

        private void TurnAround()
        {
            if (facing == Facing.RIGHT)
                facing = Facing.LEFT;
            else
                facing = Facing.RIGHT;
        }

        #region DRAW LOGIC
        public override void Draw(SpriteBatch spriteBatch, Vector2 pos)
        {
            if (body.Body.Enabled)
            {
                if (Tetramayhem.currentGameState == GameState.INGAME)
                {
                    // Frames advance only in the INGAME state, so draws in other states freeze the
                    // current frame.
                    currFrame = Graphics.NextFrameNum(Graphics.splodo, currFrame, Graphics.splodo.stepsPerFrame, true);
                }

                SpriteEffects _spriteEffects = SpriteEffects.None;
                // The frame is drawn unflipped when facing left and mirrored when facing right.
                if (facing == Facing.RIGHT)
                {
                    _spriteEffects = SpriteEffects.FlipHorizontally;
                }

                spriteBatch.Draw(Graphics.splodo.textures[0],
                    pos,
                    Graphics.GetFrameRect(Graphics.splodo, currFrame, Graphics.splodo.stepsPerFrame),
                    Color.White,
                    0,
                    new Vector2(Graphics.splodo.frameSize.X/2, Graphics.splodo.frameSize.Y/2),
                    1,
                    _spriteEffects,
                    0);
            }
        }
        #endregion
    }
}
