/*
 * Squibblet is an enemy with a circular physics body that hops toward the nearest player avatar
 * and can bite it once per jump. Each Update runs only while the body is enabled: it copies the
 * body position, fires seven short ground rays to rebuild onGround, refreshes the target, then
 * lets UpdateMove count down to the next jump, apply the jump force and open a bite window.
 * OnCollision does the biting, while Draw picks a sprite from onGround and biting. The constructor
 * leaves the body disabled, so nothing moves, updates or draws until the body is enabled.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace Tetramayhem
{
    public class Squibblet : Enemy
    {
        #region CONSTANTS

        //physics constants
        protected internal const float _BODYRADIUS = 0.7f; //from center
        protected internal const float _DENSITY = 0.4f; //kg/m^2
        protected internal const float _FRICTION = 1f;
        /// <summary>
        /// The category and collide-with masks both include Cat3, which lets Squibblets touch each
        /// other. OnCollision still drops contacts with a Cat3 Smasher.
        /// </summary>
        protected internal const Category _COLLCAT = Category.Cat3 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat13;
        protected internal const Category _COLLWITH = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat6 | Category.Cat9 | Category.Cat10 | Category.Cat20;

        //general constants
        protected internal const double _SQUIBSCORE = 100.0;
        protected internal const int _SQUIBGIBS = 3;

        //gameplay constants
        private static float[] _weaponDamage = new float[] { 50, 45, 100, 35, 400, 50 };
        private static float _meleeDamage = 60;
        private static float _smashDamage = 100;

        /// <summary>
        /// The seven rays spread across the body's width, from x -0.7 to 0.7 to match _BODYRADIUS,
        /// all at the same y offset of -0.8. Every offset is scaled by Tetramayhem.SCALE, just as
        /// the jump forces are.
        /// </summary>
        protected static Vector2 _rayLeftOffset  = new Vector2(-0.7f, -0.8f) * Tetramayhem.SCALE;
        protected static Vector2 _rayLeftLeftMidOffset   = new Vector2(-0.5f, -0.8f) * Tetramayhem.SCALE;
        protected static Vector2 _rayLeftMidOffset   = new Vector2(-0.25f, -0.8f) * Tetramayhem.SCALE;
        protected static Vector2 _rayMidOffset   = new Vector2(0.0f, -0.8f) * Tetramayhem.SCALE;
        protected static Vector2 _rayRightMidOffset  = new Vector2(0.25f, -0.8f) * Tetramayhem.SCALE;
        protected static Vector2 _rayRightRightMidOffset = new Vector2(0.5f, -0.8f) * Tetramayhem.SCALE;
        protected static Vector2 _rayRightOffset = new Vector2(0.7f, -0.8f) * Tetramayhem.SCALE;

        protected internal static Vector2 _baseJumpPower = new Vector2(100, 400) * Tetramayhem.SCALE;
        protected internal static Vector2 _strongJumpPower = new Vector2(120, 600) * Tetramayhem.SCALE;
        /// <summary>
        /// NextDouble() below 0.3 selects _strongJumpPower, so about three jumps in ten are strong.
        /// </summary>
        protected internal static float _strongJumpProb = 0.3f;
        protected const int _biteTiming = 45;

        protected internal static float _baseBiteDamage = 3;
        protected internal static float _hardBiteDamage = 10;

        /// <summary>
        /// The pause after landing is 30 plus a random 0 to 29, giving 30 to 59 updates.
        /// </summary>
        protected internal const int _jumpTimerMin = 30;
        protected internal const int _jumpTimerRange = 30;
        #endregion

        #region STATE VARIABLES
        protected bool biting;
        protected int biteTimer = 0;
        protected int _targetTiming = 60; //default one second

        //target player and current objective
        protected Avatar target;
        protected Vector2 targetPos;
        protected int targetTimer;

        protected internal bool _wasOnGround;
        protected internal int jumpTimer;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// These overrides return the shared static values, so every Squibblet reports the same
        /// damage figures.
        /// </summary>
        public override float[] weaponDamage { get { return _weaponDamage; } }
        public override float meleeDamage { get { return _meleeDamage; } }
        public override float smashDamage { get { return _smashDamage; } }
        #endregion

        public Squibblet(Vector2 _position)
        {
            //score, gib count
            points = _SQUIBSCORE;
            maxGibs = _SQUIBGIBS;

            //Farseer stuff
            body = FixtureFactory.CreateCircle(LevelManager.world, _BODYRADIUS, _DENSITY, this);
            body.Body.BodyType = BodyType.Dynamic;
            body.Body.FixedRotation = true;
            body.Friction = _FRICTION;
            body.CollisionFilter.CollisionCategories = _COLLCAT;
            body.CollisionFilter.CollidesWith = _COLLWITH;
            // The position is set on the body first and then read back into position, so both
            // start equal.
            body.Body.Position = _position;

            //position
            position = body.Body.Position;

            //facing
            facing = Facing.RIGHT;

            
            //setting the collision with callback
            body.OnCollision += OnCollision;

            //set ground detection callback
            _onGroundRayCallback = new RayCastCallback(onGroundRayTest);

            //leave it disabled!!!!!!
            body.Body.Enabled = false;
        }

        /// <summary>
        /// Returning false tells Farseer to ignore this contact, which lets a Smasher pass through.
        /// Every other contact returns true and resolves normally.
        /// </summary>
        public bool OnCollision(Fixture me, Fixture other, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            //bite a player while the bite is active
            if ((other.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2)
            {
                if (biting)
                {
                    // Any fixture in Cat2 is assumed to carry an Avatar as its UserData, so the
                    // cast fails on anything else.
                    Avatar _avatar = (Avatar)other.UserData;

                    _avatar.TakeDamage(GameplayComponent.mode != GameMode.HARDCORE ? _baseBiteDamage : _hardBiteDamage);
                    Tetramayhem.soundBank.PlayCue("SquibbletBite");
                    // Clearing biting here limits each jump to one bite, even if contact with the
                    // avatar continues.
                    biting = false;
                }
            }
            else if ((other.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
            {
                if (other.UserData is Smasher)
                {
                    return false;
                }
            }

            return true;
        }

        #region UPDATE LOGIC
        public void UpdateTarget()
        {
            // targetTimer starts at 0, so the first call scans straight away. Each later scan sets
            // it to 60, which then takes 60 calls to count down, so scans happen every 61 calls.
            if (targetTimer > 0)
                targetTimer--;
            else
            {
                targetTimer = _targetTiming;

                float _lowestDist = float.MaxValue, _tempDist;
                foreach(Player _player in PlayerManager.playersPlayingList.Values)
                {
                    if(_player._avatar != null)
                    {
                        _tempDist = Util.Distance(position, _player._avatar.position);
                        // The comparison is strict, so when two avatars are exactly as close, the
                        // one listed first is kept.
                        if (_tempDist < _lowestDist)
                        {
                            _lowestDist = _tempDist;
                            target = _player._avatar;
                        }
                    }
                }

                // If no player has an avatar, _lowestDist is never lowered, so the target is
                // cleared. The Squibblet then aims its jumps by the X of Vector2.Zero.
                if(_lowestDist == float.MaxValue)
                {
                    //null checking done below
                    target = null;
                    targetPos = Vector2.Zero;
                }
            }
            
            //null checking in case there is no target yet
            if (target != null)
            {
                // targetPos follows the chosen avatar on every call, including between scans.
                targetPos = target.position;
            }
        }

        private void setJumpTimer()
        {
            jumpTimer = _jumpTimerMin + (int)(Util.randy.NextDouble() * _jumpTimerRange);
        }

        public void UpdateMove()
        {
            // On the update it lands (onGround true, _wasOnGround false), the timer is set and
            // this branch does nothing else. The timer only counts down on the updates that follow
            // while it stays grounded.
            if (onGround)
            {
                //if you just landed
                if (!_wasOnGround)
                {
                    setJumpTimer();
                }
                else if (jumpTimer == 0)
                {
                    //time to jump!
                    Vector2 _jumpForce;
                    if (Util.randy.NextDouble() < _strongJumpProb)
                        _jumpForce = _strongJumpPower;
                    else
                        _jumpForce = _baseJumpPower;

                    // A target at exactly the same X counts as being to the right.
                    if (targetPos.X < position.X)
                    {
                        _jumpForce.X = -_jumpForce.X;
                        facing = Facing.LEFT;
                    }
                    else
                        facing = Facing.RIGHT;

                    // The force is applied on a single update only. The jump timer is also rearmed
                    // here, but the next landing sets it again.
                    body.Body.ApplyForce(_jumpForce);
                    Tetramayhem.soundBank.PlayCue("SquibbletJump");
                    setJumpTimer();
                    // biteTimer is set to 45 and then reduced to 44 below on the same call. biting
                    // stays true for the jump update and the 44 after it, and is cleared on the
                    // next one. This count runs whether or not the body is on the ground.
                    biteTimer = _biteTiming;
                    biting = true;
                }
                else if(jumpTimer > 0)
                    jumpTimer--;
            }

            if (biteTimer > 0)
                biteTimer--;
            else
                biting = false;
        }
        #endregion

        public override void Update(GameTime gameTime)
        {
            if (body.Body.Enabled)
            {
                //update positions
                position = body.Body.Position;

                // The previous onGround value has to be saved before it is reset, because
                // UpdateMove uses the pair to detect a landing.
                _wasOnGround = onGround;
                // onGround is cleared before the rays, so it is only true again if the ray
                // callback sets it during this step.
                onGround = false;
                _onGeom = false;

                //ground detection
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayLeftOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayLeftLeftMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayLeftMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayRightMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayRightRightMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayRightOffset);

                //target update
                UpdateTarget();

                //movement
                UpdateMove();

                //everything else
                base.Update(gameTime);
            }
        }

        public override void Die()
        {
            //burst of pollution on death
            DebrisManager.NewEmitter(ParticleType.POLLUTIONBURST, position, 5, 3f);
            base.Die();
        }

        #region DRAW LOGIC
        public override void Draw(SpriteBatch spriteBatch, Vector2 pos)
        {
            if (body.Body.Enabled)
            {
                SpriteEffects _spriteEffects = SpriteEffects.None;
                if (facing == Facing.LEFT)
                {
                    _spriteEffects = SpriteEffects.FlipHorizontally;
                }

                Image _image;
                
                // The ground check comes first, so the bite sprite only shows while the Squibblet
                // is in the air and biting. A grounded Squibblet always uses the base sprite.
                if (onGround)
                {
                    _image = Graphics.squibbletBase;
                }
                else if (biting)
                {
                    _image = Graphics.squibbletBite;
                }
                else
                    _image = Graphics.squibbletFall;

                // The sprite is drawn at the pos passed in, not at position. Rotation is always 0
                // because the body has FixedRotation set.
                spriteBatch.Draw(_image.texture,
                    pos,
                    null,
                    Color.White,
                    0,
                    _image.origin,
                    _image.scale * Tetramayhem.SCALE,
                    _spriteEffects,
                    0);
            }
        }
        #endregion
    }
}
