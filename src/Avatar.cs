/*
 * Builds and drives one player's character as two Farseer bodies: a fixed-rotation rectangular
 * torso joined by a motorised revolute joint to a circular wheel. Update is the per-frame entry
 * point. It refreshes the invincibility timer and position, ray-casts downward to set _onGround,
 * then runs UpdateMove, UpdateCombat and UpdatePowerUp in that order, so all three see the same
 * ground state and position. Collision callbacks record touched power-ups and acid contact between
 * updates, and Update uses and clears both. Draw, DrawLaser and OffCameraDraw render from the
 * fields Update leaves behind, and Draw also advances the run, melee and hurt-head timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision; 
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Common;

namespace Tetramayhem
{
    /// <summary>
    /// Most timers here count Update calls, while meleeDrawTimer, owHeadTimer and runFrame advance
    /// in Draw; laserFlag and IRL ammo instead count milliseconds of elapsed game time.
    /// </summary>
    public class Avatar
    {
        //static values
        protected internal static Vector2 _bodySize = new Vector2(1f, 2f) * Tetramayhem.SCALE;
        /// <summary>
        /// The constructor places the wheel body this far below the torso body and also passes the
        /// negated value as the circle's local offset.
        /// </summary>
        protected internal static Vector2 wheelOffset = new Vector2(0f, 1f) * Tetramayhem.SCALE;
        /// <summary>
        /// Added to the torso body position each Update to form position, the point from which
        /// ground rays, the shoulder, power-up distances and particle spawns are measured.
        /// </summary>
        protected internal static Vector2 positionOffset = new Vector2(0f, -0.3f) * Tetramayhem.SCALE;
        protected internal Player player;
        protected internal Vector2 position;
        protected internal RevoluteJoint wheelJoint;
        public Fixture torso;
        protected internal Fixture wheel;
        //movement
        protected internal static Vector2 _startJumpForce = new Vector2(0, 300) * Tetramayhem.SCALE;
        protected internal static Vector2 _jumpHoldForce = new Vector2(0, 40) * Tetramayhem.SCALE;
        /// <summary>
        /// Scales _startJumpForce into _jumpReleaseForce in the constructor: 300 * -0.35 gives a Y
        /// force of -105 (times SCALE), applied once when the jump button is let go early.
        /// </summary>
        protected internal static float _JUMPRELEASERATIO = -0.35f;
        /// <summary>
        /// Number of updates a held jump can add upward force; the hold force fades linearly as
        /// _jumpTimer counts down from this value.
        /// </summary>
        protected internal static int _MAXJUMPTIMER = 20;
        protected internal static Vector2 _doubleJumpForce = new Vector2(300, 500) * Tetramayhem.SCALE;
        /// <summary>
        /// Before a double jump, any upward Y velocity above this is cut down to it, so the double
        /// jump force starts from a nearly flat vertical speed.
        /// </summary>
        protected internal static float _doubleJumpYResetParam = 0.2f;
        protected bool _jumpButtonDown;
        protected bool _oldJumpButtonDown;
        protected internal static Vector2 _jumpReleaseForce;
        protected internal float _jumpTimer = 0;
        protected internal bool _jumpHeld = false;
        /// <summary>
        /// Starts true, so no double jump is possible before the avatar first lands; landing resets
        /// it to false.
        /// </summary>
        protected internal bool _doubleJumped = true;
        /// <summary>
        /// Walking and air forces are only added while the absolute horizontal velocity of the
        /// torso is below this value.
        /// </summary>
        protected internal float _MAXGROUNDSPEED = 10f; //UNCHANGEABLE
        protected internal Vector2 _moveSpeed = new Vector2(100, 0) * Tetramayhem.SCALE;
        protected internal Vector2 _airSpeed = new Vector2(18, 0) * Tetramayhem.SCALE;
        protected internal Vector2 _groundFriction = new Vector2(10, 0) * Tetramayhem.SCALE;
        protected internal bool _onGround = false;
        /// <summary>
        /// Three ground rays start at position and reach 1.75 down, at the centre and 0.49 to each
        /// side, just inside the 1-wide torso; a hit on any one of them counts as standing.
        /// </summary>
        protected internal Vector2 _rayLeftOffset = new Vector2(-0.49f, -1.75f) * Tetramayhem.SCALE;
        protected internal Vector2 _rayMidOffset = new Vector2(0, -1.75f) * Tetramayhem.SCALE;
        protected internal Vector2 _rayRightOffset = new Vector2(0.49f, -1.75f) * Tetramayhem.SCALE;
        //combat
        protected internal int currAmmo;
        /// <summary>
        /// Starts at the full invincibility time, so a newly created avatar ignores TakeDamage and
        /// TakeExplosionDamage for its first 45 updates.
        /// </summary>
        protected internal float invincTimer = _invincTiming; //when blinking
        /// <summary>
        /// Milliseconds of continuous IRL firing after which the background music is resumed and
        /// the theme flags are reset.
        /// </summary>
        protected internal const int _MAXLASER = 10000;
        /// <summary>
        /// Accumulates elapsed milliseconds while the IRL beam is active; a non-zero value means a
        /// laser theme session is running.
        /// </summary>
        protected internal int laserFlag = 0; //used for laser mode
        /// <summary>
        /// True when the IRL theme cue may be started; it is set false once the cue plays, so the
        /// cue starts once per session.
        /// </summary>
        protected internal bool laserThemeOff = true; //used for laser mode
        /// <summary>
        /// The constructor calls ChangeWeapon with this same default, which also sets the ammo and
        /// the switch delay.
        /// </summary>
        protected internal Weapon currWeapon = LevelManager.currLevel.defaultWeapon;
        protected internal bool canFire = true;
        protected internal float fireTimer = 0;
        /// <summary>
        /// Number of updates a newly switched weapon must wait before it can fire.
        /// </summary>
        protected internal float _switchWeaponFireTimer = 30;
        protected internal bool triggerPressed = false;
        protected internal float _rightStickDeadZone = 0.2f;
        protected internal float _triggerDeadZone = 0.2f;
        protected internal float _aimDirection = 0;
        /// <summary>
        /// Unit vector of the last right-stick direction past the dead zone; it keeps its value
        /// while the stick is released, so the aim persists.
        /// </summary>
        protected internal Vector2 _aimVector = new Vector2(1, 0);
        protected internal static Vector2 _shoulderOffset = new Vector2(-0.2f, 0.7f) * Tetramayhem.SCALE;
        protected internal Vector2 shoulderPos;
        protected internal Vector2 gunPos;
        //melee
        protected bool meleeButtonDown = false;
        protected bool canMelee = false;
        protected int meleeTimer = 0;
        protected int _meleeTiming = 35;
        protected internal const int _meleeDrawTiming = 10;
        //IRL
        protected bool IRLing = false;
        //goo
        private bool inGoo = false;
        //general
        protected const Category _COLLCAT = Category.Cat2 | Category.Cat12;
        /// <summary>
        /// Both fixtures use these filters; the collision callback gives Cat5 and Cat4 contacts
        /// special handling, while the ray callbacks check Cat10 and Cat11 on the hit fixture
        /// directly.
        /// </summary>
        protected const Category _COLLWITH = Category.Cat1 | Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat9 | Category.Cat10 | Category.Cat20;
        protected internal const float _DENSITY = 0.2f;
        protected internal const float _wheelRadius = 0.6f;
        protected const float _LSTICKDEADZONE = 0.2f;
        protected internal const float _wheelFriction = 1.3f;
        /// <summary>
        /// Motor torque limit used as a brake while the stick is idle; the joint's motor speed is
        /// never set in this class, so the motor resists the wheel spinning relative to the torso.
        /// </summary>
        protected internal const float _brakeTorque = 2000f;
        protected const float _invincTiming = 45;
        //powerup
        private List<PowerUp> touchingPowerUps = new List<PowerUp>();
        /// <summary>
        /// closestPUp and oldClosestPup hold the nearest eligible power-up from this and the
        /// previous UpdatePowerUp, so a pickup only progresses while the same one stays nearest.
        /// </summary>
        private PowerUp closestPUp = null;
        private PowerUp oldClosestPup = null;
        /// <summary>
        /// Number of consecutive held updates of X needed to collect a power-up; see the trace in
        /// UpdatePowerUp.
        /// </summary>
        private const int _powerUpTiming = 20;
        private bool powerUpTimerOn = false;
        private int powerUpCounter = 0;
        //drawing
        protected internal Facing facing = Facing.RIGHT;
        protected internal Facing runDir = Facing.RIGHT;
        protected internal bool running = false;
        protected internal bool wasRunning = false;
        protected internal int meleeDrawTimer = 0;
        protected internal int owHeadTimer = 0;
        protected internal const int _owHeadTiming = 10;
        protected internal int runFrame = 0;
        protected internal const float _headTiltRatio = 0.7f;
        private const float LASERLENGTHMAXRATIO = 1f;
        protected internal static Vector2 _laserWidth = new Vector2(2, 0.4f) * Tetramayhem.SCALE;
        /// <summary>
        /// World-space length of the laser sprite at full ratio: the line texture width in pixels
        /// times its X scale, divided by pixels per metre, so the ray in UpdateCombat reaches
        /// exactly as far as an unclipped DrawLaser line.
        /// </summary>
        private static float laserLengthMax = Graphics.line.Width * _laserWidth.X / Camera.PIXELSPERMETER; //divide by what value scaling is 
        protected internal float _arrowBorderBuffer = 50f;
        private const float _armsDrawYOffset = -35f;
        private static Vector2 _legsDrawOffset = new Vector2(-4f, -16f) * Tetramayhem.SCALE;    
        private static Vector2 _torsoDrawOffset = new Vector2(-4f, -27f) * Tetramayhem.SCALE;
        private static Vector2 _armsDrawToTheRightSideOffset = new Vector2(4f, -35f) * Tetramayhem.SCALE;
        private static Vector2 _armsDrawToTheLeftSideOffset = new Vector2(-10f, -35f) * Tetramayhem.SCALE;
        private static Vector2 _gunDrawOffset = new Vector2(-4f, 5f) * Tetramayhem.SCALE;
        /// <summary>
        /// These three ratios are multiplied component-wise by _aimVector in Draw to push the gun
        /// sprite out along the aim; aiming up uses the larger -48 Y ratio, and aiming level or
        /// down uses -32.
        /// </summary>
        private static float _gunDrawOffsetXRatio = 36f;
        private static float _gunDrawOffsetBelowShoulderYRatio = -32f;
        private static float _gunDrawOffsetAboveShoulderYRatio = -48f;
        private static Vector2 _headDrawOffset = new Vector2(-4f, -40f) * Tetramayhem.SCALE;
        /// <summary>
        /// Layer depths added to Graphics._playerDepthBase. They run from the far arm (0.09) down
        /// to the near arm (0.02), which fixes the stacking order of the body parts within one
        /// player.
        /// </summary>
        private const float _farArmDepth = 0.09f;
        private const float _farGunDepth = 0.085f;
        private const float _farFingersDepth = 0.08f;
        private const float _legDepth = 0.07f;
        private const float _torsoDepth = 0.05f;
        private const float _headDepth = 0.04f;
        private const float _nearGunDepth = 0.03f;
        private const float _nearArmDepth = 0.02f;

        /// <summary>
        /// Builds the two dynamic bodies in LevelManager.world, links them with the revolute joint,
        /// wires the collision and ray callbacks, and arms the default weapon. LevelManager.world
        /// and LevelManager.currLevel must already be set, because field initializers and this body
        /// read them.
        /// </summary>
        public Avatar(Player _player, Vector2 pos)
        {
            torso = FixtureFactory.CreateRectangle(LevelManager.world, _bodySize.X, _bodySize.Y, _DENSITY,
                this);
            torso.Body.BodyType = BodyType.Dynamic;
            torso.Body.FixedRotation = true;
            torso.CollisionFilter.CollisionCategories = _COLLCAT;
            torso.CollisionFilter.CollidesWith = _COLLWITH;
            torso.UserData = this;
            // The wheel is a separate body with its own friction, so ground contact happens
            // through the circle and the torso rides on it through the joint.
            wheel = FixtureFactory.CreateCircle(LevelManager.world, _wheelRadius, _DENSITY, -wheelOffset, this);
            wheel.Body.BodyType = BodyType.Dynamic;
            wheel.Friction = _wheelFriction;
            wheel.CollisionFilter.CollisionCategories = _COLLCAT;
            wheel.CollisionFilter.CollidesWith = _COLLWITH;
            wheel.UserData = this;
            // The motor is enabled here; UpdateMove switches it each update between free spinning
            // (torque 0) and braking (_brakeTorque).
            wheelJoint = JointFactory.CreateRevoluteJoint(LevelManager.world, torso.Body, wheel.Body, Vector2.Zero);
            wheelJoint.MotorEnabled = true;
            torso.Body.Position = pos;
            wheel.Body.Position = pos - wheelOffset;
            position = torso.Body.Position;
            player = _player;
            _jumpButtonDown = false;
            _oldJumpButtonDown = false;
            wheel.OnCollision += WheelOnCollision;
            torso.OnCollision += TorsoOnCollision;
            // Storing the methods in delegate fields lets every ray cast reuse one delegate
            // instead of building a new one per call.
            _onGroundRayCallback = onGroundRayTest;
            _laserLengthCallback = laserLengthRayTest;
            if (LevelManager.hardcoreMode) drawLaser = false;
            else drawLaser = true;
            //jump release force
            _jumpReleaseForce = new Vector2(0, _startJumpForce.Y * _JUMPRELEASERATIO);
            //weapon
            ChangeWeapon(LevelManager.currLevel.defaultWeapon);
        }

        /// <summary>
        /// Farseer calls this when the torso touches another fixture; returning false makes the
        /// physics ignore that contact. Power-ups and goo are passed through, and everything else
        /// collides normally.
        /// </summary>
        public bool TorsoOnCollision(Fixture me, Fixture other, Contact contact)
        {
            // On a power-up contact the fixture's UserData is cast to PowerUp and recorded once in
            // touchingPowerUps for UpdatePowerUp, which clears the list every update.
            if ((other.CollisionFilter.CollisionCategories & Category.Cat5) == Category.Cat5)
            {
                PowerUp pUp = (PowerUp)other.UserData;
                if (!touchingPowerUps.Contains(pUp)) { touchingPowerUps.Add(pUp); }
                return false;
            }
            // A goo contact flags inGoo for the next Update's damage and plays the sizzle cue on
            // every such callback.
            if ((other.CollisionFilter.CollisionCategories & Category.Cat4) == Category.Cat4)
            {
                inGoo = true;
                //play sfx
                Tetramayhem.soundBank.PlayCue("AcidSizzle");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The wheel shares the torso's handling, so power-ups and goo are registered whichever
        /// fixture touches them.
        /// </summary>
        public bool WheelOnCollision(Fixture me, Fixture other, Contact contact)
        {
            return TorsoOnCollision(me, other, contact);
        }

        protected internal RayCastCallback _onGroundRayCallback;
        /// <summary>
        /// Ray callback for the ground test. A fixture in Cat10 sets _onGround and returns 0, which
        /// ends that ray at once; any other fixture returns -1, so the ray ignores it and keeps
        /// going.
        /// </summary>
        public float onGroundRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture != null && (fixture.CollisionFilter.CollisionCategories & Category.Cat10) == Category.Cat10)
            {
                _onGround = true;
                return 0;
            }
            else
            {
                return -1;
            }
        }

        RayCastCallback _laserLengthCallback;
        /// <summary>
        /// Ray callback for the laser. Returning the hit fraction clips the ray to that point, so
        /// later reports can only be nearer, and laserLengthRatio ends as the fraction of the
        /// closest Cat11 fixture. Fixtures outside Cat11 return -1 and are skipped. With no hit,
        /// the ratio stays at the 1 set before the cast.
        /// </summary>
        private float laserLengthRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture != null && (fixture.CollisionFilter.CollisionCategories & Category.Cat11) == Category.Cat11)
            {
                laserLengthRatio = fraction;
                return fraction;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Damage is ignored while invincTimer is above 0. A hit deducts the full amount, restarts
        /// the 45-update invincibility and the hurt-head timer, and sets the player's hurt timer.
        /// </summary>
        public void TakeDamage(float _damage)
        {
            if (invincTimer <= 0)
            {
                //play sfx
                Tetramayhem.soundBank.PlayCue("PlayerHurt");
                player.health -= _damage;
                player.owTimer = Player.owTiming;
                invincTimer = _invincTiming;
                owHeadTimer = _owHeadTiming;
            }
        }

        /// <summary>
        /// Bypasses invincibility and leaves invincTimer untouched, so it can land on every update;
        /// Update uses it for goo.
        /// </summary>
        public void TakeDamage_IgnoreInvinc(float _damage)
        {
            player.health -= _damage;
            owHeadTimer = _owHeadTiming;
            player.owTimer = Player.owTiming;
        }

        /// <summary>
        /// Damage falls off with distance through Weapons.rangeDamageCalc; health is capped at
        /// Player.maxHealth afterwards, which only matters if that calculation returns a negative
        /// amount.
        /// </summary>
        public void TakeExplosionDamage(float distance, float range, float damage)
        {
            if (invincTimer <= 0)
            {
                //play sfx
                Tetramayhem.soundBank.PlayCue("PlayerHurt");
                player.health -= Weapons.rangeDamageCalc(distance, range, damage);
                if (player.health > Player.maxHealth) player.health = Player.maxHealth;
                invincTimer = _invincTiming;
                // Rumble grows with the raw damage argument, not the distance-reduced amount:
                // damage 2 adds 50.
                player.heavyRumbleTimer += damage * 25;
                owHeadTimer = _owHeadTiming;
                player.owTimer = Player.owTiming;
            }
        }

        /// <summary>
        /// Stops any IRL beam, blocks firing for _switchWeaponFireTimer updates, and refills ammo
        /// from Weapons._ammo indexed by the weapon enum. The level's default weapon gets
        /// int.MaxValue instead, and the gun firing path skips the ammo decrement for it.
        /// </summary>
        public void ChangeWeapon(Weapon _changeTo)
        {
            //fire time
            IRLing = false; //stop whatever beam was firing
            // canFire stays false until fireTimer has counted down to 0 in UpdateCombat.
            fireTimer = _switchWeaponFireTimer;
            canFire = false;
            //switch
            currWeapon = _changeTo;
            if (_changeTo == LevelManager.currLevel.defaultWeapon) currAmmo = int.MaxValue;
            else currAmmo = Weapons._ammo[(int)_changeTo];
        }

        /// <summary>
        /// Applies the power-up's health boost (with particles and sound), clamps health, switches
        /// weapon unless weaponGive is the level default, then calls Collect on the power-up; one
        /// power-up can do both.
        /// </summary>
        private void CollectPowerUp(PowerUp powerUp)
        {
            if (powerUp.healthBoost > 0)
            {
                player.health += powerUp.healthBoost;
                //add to particle effects
                DebrisManager.NewEmitter(ParticleType.HEALTHSPARK, powerUp.pos, 8, 0.75f);
                //play sfx
                Tetramayhem.soundBank.PlayCue("Health Pickup");
            }
            // Clamping runs after any boost, so a pickup cannot leave health above
            // Player.maxHealth.
            if (player.health > Player.maxHealth) player.health = Player.maxHealth;
            // A weaponGive equal to the default weapon means no weapon is given, which also keeps
            // a pure health pickup from resetting the current ammo.
            if (powerUp.weaponGive != LevelManager.currLevel.defaultWeapon)
            {
                ChangeWeapon(powerUp.weaponGive);
                //play sfx
                Tetramayhem.soundBank.PlayCue("Weapon Pickup");
            }
            powerUp.Collect();
        }

        /// <summary>
        /// Spawns flower, leaf and two shockwave emitters at position and plays the explosion cue;
        /// it changes no state of the avatar.
        /// </summary>
        public void DeathParticles()
        {
            DebrisManager.NewEmitter(ParticleType.FLOWER, position, 10, 2);
            DebrisManager.NewEmitter(ParticleType.LEAF, position, 10, 2);
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVETOP, position, 1, 1, Vector2.Zero, new Vector2(1.5f, 1.5f));
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVEBOTTOM, position, 1, 1, Vector2.Zero, new Vector2(1.5f, 1.5f));
            //play sfx
            Tetramayhem.soundBank.PlayCue("GrenadeExplode");
        }

        /// <summary>
        /// Called once per update while in goo. The 10% chance per call thins out the smoke, and
        /// each puff picks one of three smoke particle types with equal odds.
        /// </summary>
        public static void SpawnBurnSmoke(Vector2 _pos)
        {
            if (Util.randy.NextDouble() < 0.1f)
            {
                int choice = Util.randy.Next(3);
                if (choice == 0) DebrisManager.NewEmitter(ParticleType.BURNSMOKE1, _pos, 1, 1);
                else if (choice == 1) DebrisManager.NewEmitter(ParticleType.BURNSMOKE2, _pos, 1, 1);
                else DebrisManager.NewEmitter(ParticleType.BURNSMOKE3, _pos, 1, 1);
            }
        }

        /// <summary>
        /// Turns left-stick and jump input into forces on the torso. It reads _onGround, which
        /// Update must set from the ray casts before calling it.
        /// </summary>
        private void UpdateMove()
        {
            //walking
            if (Math.Abs(Controllers.curr[player.index].ThumbSticks.Left.X) > _LSTICKDEADZONE &&
                Math.Abs(torso.Body.LinearVelocity.X) < _MAXGROUNDSPEED)
            {
                // Walking on the ground uses the strong _moveSpeed and updates runDir for the leg
                // sprites; in the air only the weaker _airSpeed applies and runDir is kept. Full
                // stick right gives 100 * SCALE on the ground versus 18 * SCALE in the air.
                if (_onGround)
                {
                    torso.Body.ApplyForce(_moveSpeed * Controllers.curr[player.index].ThumbSticks.Left.X);
                    if (Controllers.curr[player.index].ThumbSticks.Left.X > 0) runDir = Facing.RIGHT;
                    else runDir = Facing.LEFT;
                }
                else
                {
                    torso.Body.ApplyForce(_airSpeed * Controllers.curr[player.index].ThumbSticks.Left.X);
                }
                // Releasing the motor lets the wheel roll freely while walking; otherwise the
                // brake torque resists wheel spin, so the avatar does not keep rolling.
                wheelJoint.MaxMotorTorque = 0;
            }
            else
            {
                wheelJoint.MaxMotorTorque = _brakeTorque;
            }

            //jumping
            _oldJumpButtonDown = _jumpButtonDown;
            // A and LeftShoulder both count as jump; the previous value saved just above allows
            // edge detection of presses and releases.
            _jumpButtonDown = Controllers.curr[player.index].IsButtonDown(Buttons.A) ||
                Controllers.curr[player.index].IsButtonDown(Buttons.LeftShoulder);
            // When the avatar has landed and is not rising, a full jump hold and the double jump
            // are both re-armed.
            if (_onGround && torso.Body.LinearVelocity.Y <= 0)
            {
                _jumpHeld = false;
                _jumpTimer = _MAXJUMPTIMER;
                _doubleJumped = false;
            }

            // Only one of these four branches runs each update: a fresh press on the ground starts
            // the jump, holding continues it, an early release pushes down, and anything else
            // resets the hold state.
            if (_jumpButtonDown && !_oldJumpButtonDown && _onGround)
            {
                torso.Body.ApplyForce(_startJumpForce);
                _jumpHeld = true;
            }
            else if (_jumpButtonDown && _jumpHeld && _jumpTimer > 0)
            {
                // The hold force fades with the remaining timer: at 20 it is the full 40 * SCALE,
                // at 10 half that. Over a full 20-update hold the multipliers sum to 210/20,
                // giving 420 * SCALE in total.
                torso.Body.ApplyForce(_jumpHoldForce * (_jumpTimer / _MAXJUMPTIMER));
                _jumpTimer--;
            }
            else if (!_jumpButtonDown && _oldJumpButtonDown && _jumpHeld && _jumpTimer > 0)
            {
                // Letting go while hold time remains applies _jumpReleaseForce once, cutting the
                // jump short; a hold that ran the timer down to 0 gets no push.
                torso.Body.ApplyForce(_jumpReleaseForce);
                _jumpHeld = false;
            }
            else
            {
                _jumpHeld = false;
                _jumpTimer = _MAXJUMPTIMER;
            }

            // A fresh press in the air allows one double jump until the landing reset clears
            // _doubleJumped. For such a press the branches above fall through to the reset branch,
            // so only this block acts.
            if (_jumpButtonDown && !_oldJumpButtonDown && !_onGround && !_doubleJumped)
            {
                // Caps upward Y velocity at 0.2 so the double jump height does not stack on a fast
                // rise; a falling avatar keeps its downward speed.
                if (torso.Body.LinearVelocity.Y > _doubleJumpYResetParam)
                {
                    torso.Body.LinearVelocity = new Vector2(torso.Body.LinearVelocity.X, _doubleJumpYResetParam);
                }
                // The horizontal part follows the left stick: full left gives -300 * SCALE and a
                // centred stick gives none. The vertical part is always 500 * SCALE.
                torso.Body.ApplyForce(new Vector2(_doubleJumpForce.X * Controllers.curr[player.index].ThumbSticks.Left.X,
                    _doubleJumpForce.Y));
                _doubleJumped = true;
            }

            // A constant opposing horizontal force of 10 * SCALE applies whenever the torso moves
            // sideways, on the ground or in the air.
            if (torso.Body.LinearVelocity.X > 0)
            {
                torso.Body.ApplyForce(-_groundFriction);
            }
            else if (torso.Body.LinearVelocity.X < 0)
            {
                torso.Body.ApplyForce(_groundFriction);
            }
        }

        /// <summary>
        /// Aims from the right stick, measures the laser, then handles melee, gun and IRL beam
        /// firing in that order, and falls back to the default weapon when ammo runs out. Trigger
        /// and melee input are latched into fields and cleared at the end, so each update starts
        /// fresh.
        /// </summary>
        private void UpdateCombat(GameTime gameTime)
        {
            //determine gun rotation
            if (Math.Abs(Controllers.curr[player.index].ThumbSticks.Right.X) > _rightStickDeadZone
                || Math.Abs(Controllers.curr[player.index].ThumbSticks.Right.Y) > _rightStickDeadZone)
            {
                // Atan2 of the stick gives the aim angle with Y up: a stick pushed straight up
                // gives pi/2 and _aimVector (0, 1). Facing only flips when the X part is non-zero.
                _aimDirection = (float)Math.Atan2(Controllers.curr[player.index].ThumbSticks.Right.Y,
                    Controllers.curr[player.index].ThumbSticks.Right.X);
                _aimVector.X = (float)Math.Cos(_aimDirection);
                _aimVector.Y = (float)Math.Sin(_aimDirection);
                if (_aimVector.X > 0) facing = Facing.RIGHT;
                else if (_aimVector.X < 0) facing = Facing.LEFT;
            }
            //render laser
            shoulderPos = position + _shoulderOffset;
            // gunPos sits at the muzzle, the weapon's gun length along the aim from the shoulder.
            // The laser ray runs from there out to laserLengthMax, and laserLengthRatio is reset
            // to 1 before the cast, so a miss draws the full line.
            gunPos = shoulderPos + _aimVector * Weapons._gunLengths[(int)currWeapon];
            laserLengthRatio = 1;
            LevelManager.world.RayCast(_laserLengthCallback, gunPos, gunPos + 
                _aimVector*laserLengthMax);

            //fire weapon
            if (Controllers.curr[player.index].Triggers.Right > _triggerDeadZone) triggerPressed = true;
            // Pressing RightShoulder or clicking the right stick requests a melee for this update.
            if (Controllers.curr[player.index].IsButtonDown(Buttons.RightShoulder) ||
                Controllers.curr[player.index].IsButtonDown(Buttons.RightStick))
                meleeButtonDown = true;
            // Cooldowns count down by one per update and re-enable on the update after they reach
            // 0. A fire time of 5 set on a firing update allows the next shot 6 updates later, and
            // the melee timing of 35 gives 36.
            if (fireTimer > 0) fireTimer--;
            else if (fireTimer == 0) canFire = true;
            if (meleeTimer > 0) meleeTimer--;
            else if (meleeTimer == 0) canMelee = true;

            #region gun firing
            // Melee runs first and clears canMelee, and the firing check below also requires
            // canMelee, so a melee blocks firing on the same update and for its whole cooldown.
            if (canMelee && meleeButtonDown)
            {
                canMelee = false;
                meleeTimer = _meleeTiming;
                meleeDrawTimer = _meleeDrawTiming;
                bool hitBlock = Weapons.MeleeAttack(shoulderPos, _aimVector, player);
                Tetramayhem.soundBank.PlayCue("MeleeSwing");
                //rumble
                if (hitBlock) player.meleeRumbleTimer = 200f;
            }

            //note: CANNOT fire more than once per frame
            if (triggerPressed && canFire && canMelee)
            {
                canFire = false;
                // The reload delay comes from Weapons._fireTimes indexed by the weapon enum.
                fireTimer = Weapons._fireTimes[(int)currWeapon];
                // IRL does not shoot here; it only turns on the continuous beam handled below.
                if (currWeapon != Weapon.IRL) //non-laser
                {
                    Weapons.FireGun(shoulderPos, _aimVector, currWeapon, player);
                    if (currWeapon != LevelManager.currLevel.defaultWeapon) currAmmo--;
                    //shell ejection, if applicable
                    if (currWeapon == Weapon.PISTOL || currWeapon == Weapon.SMG || currWeapon == Weapon.SHOTGUN)
                    {
                        Vector2 _cartridgeMomentum;
                        ParticleType _fireType;
                        if (facing == Facing.RIGHT)
                        {
                            // Casing momentum is the aim turned a quarter turn toward the sprite's
                            // top. Facing right with aim (1, 0) gives (0, 1), and facing left with
                            // aim (-1, 0) also gives (0, 1).
                            _cartridgeMomentum = new Vector2(-_aimVector.Y, _aimVector.X);
                            if (currWeapon == Weapon.SHOTGUN) _fireType = ParticleType.SHELLLEFT;
                            else _fireType = ParticleType.CARTRIDGELEFT;
                        }
                        else
                        {
                            _cartridgeMomentum = new Vector2(_aimVector.Y, -_aimVector.X);
                            if (currWeapon == Weapon.SHOTGUN) _fireType = ParticleType.SHELLRIGHT;
                            else _fireType = ParticleType.CARTRIDGERIGHT;
                        }
                        // Casings spawn at the weapon's breach distance along the aim from the
                        // shoulder.
                        DebrisManager.NewEmitter(_fireType,
                            shoulderPos + _aimVector * Weapons._gunBreachLengths[(int)currWeapon], 1, 1, _cartridgeMomentum);
                    }
                }
                else
                {
                    IRLing = true;
                }
            }

            // Once started, the beam fires on every update without the trigger until ChangeWeapon
            // or the ammo check below stops it; IRL ammo is spent in elapsed milliseconds.
            if (IRLing)
            {
                currAmmo -= gameTime.ElapsedGameTime.Milliseconds;
                Weapons.FireLaser(shoulderPos, _aimVector, player);
                // Background music is paused on every beam update, and the IRL theme cue starts
                // only when laserThemeOff allows it.
                Tetramayhem.gameplayBgmCue.Pause();
                if (laserThemeOff)
                {
                    Tetramayhem.soundBank.PlayCue("IRL Theme");
                    laserThemeOff = false;
                }
                laserFlag += gameTime.ElapsedGameTime.Milliseconds;
            }
            // A theme session ends when 10000 ms of beam have accumulated or the beam has stopped:
            // music resumes and the flags reset. If the beam is still on, the next update pauses
            // the music and plays the theme cue again.
            if (laserFlag >= Avatar._MAXLASER || (!IRLing && laserFlag > 0))
            {
                Tetramayhem.gameplayBgmCue.Resume();
                laserFlag = 0;
                laserThemeOff = true;
            }
            // Running dry, including a beam that has spent its last milliseconds, swaps back to
            // the default weapon, which also starts the switch delay.
            if (currAmmo <= 0)
            {
                if (currWeapon == Weapon.IRL) IRLing = false; //since laser beam not considered "existing"
                ChangeWeapon(LevelManager.currLevel.defaultWeapon);
            }
            // The input latches are cleared so the next update reads only that update's buttons.
            triggerPressed = false;
            meleeButtonDown = false;
            #endregion
        }

        /// <summary>
        /// Chooses the nearest usable power-up among those reported by collision callbacks since
        /// the last update, and collects it once X has been held long enough. A health power-up is
        /// skipped while health is exactly at maximum.
        /// </summary>
        private void UpdatePowerUp()
        {
            if (touchingPowerUps.Count != 0)
            {
                oldClosestPup = closestPUp;
                closestPUp = null;
                float closestDist = float.MaxValue;
                foreach (PowerUp pUp in touchingPowerUps)
                {
                    if (pUp == null) continue;
                    //if full health and is health powerup, invalid
                    if (pUp.type == PowerUpType.HEALTH && player.health == Player.maxHealth) continue;
                    float newDist = Util.Distance(position, pUp.pos);
                    if (newDist < closestDist)
                    {
                        closestDist = newDist;
                        closestPUp = pUp;
                    }
                }
                //collect closest, since one object can be both
                if (closestPUp != null && oldClosestPup == closestPUp)
                {
                    // Trace: the update on which X goes down (old state up) turns the timer on
                    // with the counter at 0, and each following held update adds 1, so the 20th
                    // held update after the press reaches _powerUpTiming and collects. Holding
                    // longer moves the counter past 20, so one hold collects only once. Releasing
                    // X, or a different nearest power-up, resets the counter.
                    if (Controllers.curr[player.index].IsButtonDown(Buttons.X))
                    {
                        if (Controllers.old[player.index].IsButtonUp(Buttons.X) && !powerUpTimerOn)
                        {
                            powerUpTimerOn = true;
                        }
                        else if (Controllers.old[player.index].IsButtonDown(Buttons.X) && powerUpTimerOn)
                        {
                            powerUpCounter++;
                        }
                    }
                    else { powerUpTimerOn = false; powerUpCounter = 0; }
                }
                else { powerUpTimerOn = false; powerUpCounter = 0; }
                // The check is for equality, so collection happens only on the exact update the
                // counter reaches 20.
                if (powerUpCounter == _powerUpTiming)
                    CollectPowerUp(closestPUp);
            }
            // The list is cleared every update, so it only ever holds power-ups touched since this
            // point.
            touchingPowerUps.Clear();
        }

        /// <summary>
        /// Per-frame entry point. The order matters: _onGround is cleared and re-derived from the
        /// three rays before UpdateMove reads it, and position is refreshed before movement, aiming
        /// and power-up distances use it.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            //reset
            _onGround = false;
            if (invincTimer > 0) invincTimer--;
            position = torso.Body.Position + positionOffset;

            //check for ground
            LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayLeftOffset);
            // Each ray starts at position and points down; the callback only ever sets _onGround
            // to true, so the three casts together act as an OR.
            LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayMidOffset);
            LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayRightOffset);

            UpdateMove();
            UpdateCombat(gameTime);
            UpdatePowerUp();
            // Goo damage ignores invincibility and lands on every update that had a goo contact
            // reported; hardcore mode uses Goo._hardPlayerDamage instead of the base amount.
            if (inGoo)
            {
                TakeDamage_IgnoreInvinc
                    ((GameplayComponent.mode != GameMode.HARDCORE) ? Goo._basePlayerDamage : Goo._hardPlayerDamage); //ow
                SpawnBurnSmoke(position);
            }
            // Clearing inGoo means damage continues only while goo callbacks keep setting it
            // between updates.
            inGoo = false; //so that you have to be actively in goo to take damage
            //reset state -- done at the end of update because of draw function
            inGoo = false;
        }

        /// <summary>
        /// Draws legs, torso, aim arm with gun, arm overlay and head around drawPos, which is a
        /// screen position. It also advances the run animation (only while the game state is
        /// INGAME), the melee overlay timer and the hurt-head timer, so those run once per draw
        /// call.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            SpriteEffects flipX = SpriteEffects.None;
            if (facing == Facing.LEFT) flipX = SpriteEffects.FlipHorizontally;
            SpriteEffects flipXRun = SpriteEffects.None;
            if (runDir == Facing.LEFT) flipXRun = SpriteEffects.FlipHorizontally;
            //update state
            if (Tetramayhem.currentGameState == GameState.INGAME)
            {
                // Restarts the run cycle when running turned on during the previous draw. Because
                // the old stick state is also checked, running stays true for one extra draw after
                // the stick returns to centre.
                if (wasRunning == false && running == true) runFrame = 0;
                wasRunning = running;
                if (Math.Abs(Controllers.curr[player.index].ThumbSticks.Left.X) > _LSTICKDEADZONE ||
                    Math.Abs(Controllers.old[player.index].ThumbSticks.Left.X) > _LSTICKDEADZONE)
                {
                    running = true;
                    if (_onGround) runFrame = Graphics.NextFrameNum(Graphics.playerRun, runFrame);
                }
                else running = false;
            }

            //legs
            Vector2 _legsDrawPos = drawPos + _legsDrawOffset;
            // Running on the ground uses the run sheet flipped by runDir, standing uses the stand
            // sprite flipped by aim facing, and being airborne uses the jump sprite flipped by
            // runDir.
            if (_onGround)
            {
                if (running)
                {
                    spriteBatch.Draw(Graphics.playerRun.textures[(int)player.index], _legsDrawPos,
                        Graphics.GetFrameRect(Graphics.playerRun, runFrame),
                      Color.White, 0, Graphics.playerRun.origin, Graphics.playerRun.scale * Tetramayhem.SCALE, flipXRun, Graphics._playerDepthBase + _legDepth);
                }
                else
                {
                    spriteBatch.Draw(Graphics.playerStand.textures[(int)player.index], _legsDrawPos, null,
                      Color.White, 0, Graphics.playerStand.origin, Graphics.playerStand.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _legDepth);
                }
            }
            else
            {
                spriteBatch.Draw(Graphics.playerJump.textures[(int)player.index], _legsDrawPos, null,
                  Color.White, 0, Graphics.playerJump.origin, Graphics.playerJump.scale * Tetramayhem.SCALE, flipXRun, Graphics._playerDepthBase + _legDepth);
            }

            //torso
            spriteBatch.Draw(Graphics.playerTorso.textures[(int)player.index], drawPos + _torsoDrawOffset, null,
                Color.White, 0, Graphics.playerTorso.origin, Graphics.playerTorso.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _torsoDepth);

            //arms setup
            Vector2 _armsDrawPosFarSide = drawPos + _armsDrawToTheRightSideOffset;
            // Facing right draws the near arm and gun at the left-side offset; facing left draws
            // the far arm, gun and fingers at the right-side offset. The gun turns by
            // -_aimDirection because screen Y points down, plus pi for the flipped left-facing
            // sprite.
            Vector2 _armsDrawPosNearSide = drawPos + _armsDrawToTheLeftSideOffset;
            Vector2 _flippedArmsOriginOffset = Vector2.Zero;
            if (flipX == SpriteEffects.FlipHorizontally) _flippedArmsOriginOffset = Graphics.playerFlippedArmOriginOffset;

            //positioning arms and guns based on aim direction, so we have earlier setup, now draw
            Vector2 aimGunOffset = new Vector2();
            aimGunOffset.X = _gunDrawOffsetXRatio;
            // Example: aiming straight up (0, 1) makes the gun offset _gunDrawOffset plus (0,
            // -48), moving the gun up on screen; aiming straight down adds (0, 32).
            aimGunOffset.Y = (_aimVector.Y <= 0) ? _gunDrawOffsetBelowShoulderYRatio : _gunDrawOffsetAboveShoulderYRatio;
            Vector2 _gunFrameDrawOffset = _gunDrawOffset + _aimVector * aimGunOffset;

            // The aim frame grows with the sine of the aim: straight down gives 0, level aim gives
            // half of Graphics._playerAimFrames (truncated), and straight up gives the full count.
            int aimFrame = (int)(((Math.Sin(_aimDirection) + 1) / 2.0)*Graphics._playerAimFrames);
            //draw normally, add overlay later
            if (facing == Facing.RIGHT)
            {
                //near arm
                spriteBatch.Draw(Graphics.playerAimNear.textures[(int)player.index], _armsDrawPosNearSide,
                    Graphics.GetFrameRect(Graphics.playerAimNear, aimFrame),
                  Color.White, 0, Graphics.playerAimNear.origin + _flippedArmsOriginOffset, Graphics.playerAimNear.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _nearArmDepth);
                //gun
                spriteBatch.Draw(Graphics.guns.textures[0], _armsDrawPosNearSide + _gunFrameDrawOffset,
                    Graphics.GetFrameRect(Graphics.guns, (int)currWeapon),
                  Color.White, -_aimDirection, Graphics.guns.origin, Graphics.guns.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _nearGunDepth);
            }
            else
            {
                //far arm
                spriteBatch.Draw(Graphics.playerAimFarArm.textures[(int)player.index], _armsDrawPosFarSide,
                    Graphics.GetFrameRect(Graphics.playerAimFarArm, aimFrame),
                  Color.White, 0, Graphics.playerAimFarArm.origin + _flippedArmsOriginOffset, Graphics.playerAimFarArm.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _farArmDepth);
                //gun
                spriteBatch.Draw(Graphics.guns.textures[0], _armsDrawPosFarSide + _gunFrameDrawOffset,
                    Graphics.GetFrameRect(Graphics.guns, (int)currWeapon),
                  Color.White, (float)(-_aimDirection + Math.PI), Graphics.guns.origin, Graphics.guns.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _farGunDepth);
                //far hand fingers
                spriteBatch.Draw(Graphics.playerAimFarFingers.textures[(int)player.index], _armsDrawPosFarSide,
                    Graphics.GetFrameRect(Graphics.playerAimFarFingers, aimFrame),
                  Color.White, 0, Graphics.playerAimFarFingers.origin + _flippedArmsOriginOffset, Graphics.playerAimFarFingers.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _farFingersDepth);
            }
            int meleeFrame;
            float meleeRotation;
            if (meleeDrawTimer > 0)
            {
                // meleeFrame walks from 0 to 4 as meleeDrawTimer falls from 10: (10 - 10)/2 = 0,
                // (10 - 8)/2 = 1, (10 - 1)/2 = 4.
                meleeFrame = (_meleeDrawTiming - meleeDrawTimer) / 2;
                meleeDrawTimer--;
                // Asin of the sine folds the aim into an elevation between -pi/2 and pi/2, negated
                // for screen rotation. Aim 3pi/4 (up-left) gives -pi/4, which the left-facing
                // branch turns into pi/4 to suit the flipped sprite.
                meleeRotation = (float)(-Math.Asin(Math.Sin(_aimDirection)));
                if (facing == Facing.RIGHT)
                {
                    //far overlay
                    spriteBatch.Draw(Graphics.playerMeleeFar.textures[(int)player.index], _armsDrawPosNearSide,
                    Graphics.GetFrameRect(Graphics.playerMeleeFar, meleeFrame),
                  Color.White, meleeRotation, Graphics.playerMeleeFar.origin + _flippedArmsOriginOffset, Graphics.playerMeleeFar.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _farArmDepth);
                }
                else
                {
                    meleeRotation = -meleeRotation;
                    //near overlay
                    spriteBatch.Draw(Graphics.playerMeleeNear.textures[(int)player.index], _armsDrawPosFarSide,
                    Graphics.GetFrameRect(Graphics.playerMeleeNear, meleeFrame),
                  Color.White, meleeRotation, Graphics.playerMeleeNear.origin + _flippedArmsOriginOffset, Graphics.playerMeleeNear.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _nearArmDepth);
                }
            }
            else
            {
                // Without a melee overlay, the pick is drawn held while running or airborne and
                // dangling while standing on the ground.
                if (running || !_onGround)
                {
                    if (facing == Facing.RIGHT)
                    {
                        //far overlay
                        spriteBatch.Draw(Graphics.playerFarPickHold.textures[(int)player.index], _armsDrawPosNearSide, null,
                      Color.White, 0, Graphics.playerFarPickHold.origin + _flippedArmsOriginOffset, Graphics.playerFarPickHold.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _farArmDepth);
                    }
                    else
                    {
                        //near overlay
                        spriteBatch.Draw(Graphics.playerNearPickHold.textures[(int)player.index], _armsDrawPosFarSide, null,
                      Color.White, 0, Graphics.playerNearPickHold.origin + _flippedArmsOriginOffset, Graphics.playerNearPickHold.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _nearArmDepth);
                    }
                }
                else
                {
                    if (facing == Facing.RIGHT)
                    {
                        //far overlay
                        spriteBatch.Draw(Graphics.playerFarPickDangle.textures[(int)player.index], _armsDrawPosNearSide, null,
                      Color.White, 0, Graphics.playerFarPickDangle.origin + _flippedArmsOriginOffset, Graphics.playerFarPickDangle.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _farArmDepth);
                    }
                    else
                    {
                        //near overlay
                        spriteBatch.Draw(Graphics.playerNearPickDangle.textures[(int)player.index], _armsDrawPosFarSide, null,
                      Color.White, 0, Graphics.playerNearPickDangle.origin + _flippedArmsOriginOffset, Graphics.playerNearPickDangle.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _nearArmDepth);
                    }
                }
            }

            //head
            SpriteSheet player_head = Graphics.playerHead;
            // The hurt head shows for _owHeadTiming draw calls after damage.
            if (owHeadTimer > 0)
            {
                player_head = Graphics.playerOwHead;
                owHeadTimer--;
            }
            Vector2 _headFlippedOriginOffset = Vector2.Zero;
            if (flipX == SpriteEffects.FlipHorizontally) _headFlippedOriginOffset = Graphics.playerFlippedHeadOriginOffset;

            // Head tilt reuses the folded elevation at 70%: level aim gives 0 and straight up
            // gives -0.7 * pi/2, about -1.1 radians, mirrored when facing left.
            float _headRotation = (float)(-Math.Asin(Math.Sin(_aimDirection)) * _headTiltRatio);
            if (facing != Facing.RIGHT) _headRotation = -_headRotation;
            spriteBatch.Draw(player_head.textures[(int)player.index], drawPos + _headDrawOffset, null,
              Color.White, _headRotation, player_head.origin + _headFlippedOriginOffset, player_head.scale * Tetramayhem.SCALE, flipX, Graphics._playerDepthBase + _headDepth);
        }

        //laser
        protected internal bool drawLaser = true;
        /// <summary>
        /// Set by the laser ray callback on each UpdateCombat; 1 means the full laserLengthMax.
        /// </summary>
        private float laserLengthRatio = LASERLENGTHMAXRATIO;
        public void DrawLaser(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            // The X scale shrinks with laserLengthRatio, so the drawn line stops at the nearest
            // Cat11 hit. The rotation is the negated aim angle to match screen Y pointing down,
            // and the line is tinted per player and drawn at depth 0.8.
            spriteBatch.Draw(Graphics.line, drawPos, null,
                PlayerManager.playerTints[player.index], (float)-Math.Atan2(_aimVector.Y, _aimVector.X), Graphics.lineOrigin,
                new Vector2(_laserWidth.X*laserLengthRatio, _laserWidth.Y),  SpriteEffects.None, 0.8f);
        }

        /// <summary>
        /// Draws a tinted arrow at the screen edge toward an avatar whose screen position _drawPos
        /// lies outside the view, held _arrowBorderBuffer pixels inside the border. Rotation 0 is
        /// used for the right edge, and the other cases turn from there in steps of pi/4.
        /// </summary>
        public void OffCameraDraw(SpriteBatch spriteBatch, GraphicsDevice graphics, Vector2 _drawPos)
        {
            float arrowRotation;
            Vector2 _drawArrowPos = Vector2.Zero;
            // Past the right edge, X is pinned near the border and Y either picks a corner or
            // follows the avatar. Example in a 1280 by 720 view with _drawPos (1400, 30): X
            // becomes 1230, Y is below 50 so it becomes 50, and the rotation is -pi/4.
            if (_drawPos.X > graphics.Viewport.Width)
            {
                _drawArrowPos.X = graphics.Viewport.Width - _arrowBorderBuffer;
                if (_drawPos.Y > graphics.Viewport.Height - _arrowBorderBuffer)
                {
                    arrowRotation = MathHelper.PiOver4;
                    _drawArrowPos.Y = graphics.Viewport.Height - _arrowBorderBuffer;
                }
                else if (_drawPos.Y < _arrowBorderBuffer)
                {
                    arrowRotation = -MathHelper.PiOver4;
                    _drawArrowPos.Y = _arrowBorderBuffer;
                }
                else
                {
                    arrowRotation = 0;
                    _drawArrowPos.Y = _drawPos.Y;
                }
            }
            else if (_drawPos.X < 0)
            {
                _drawArrowPos.X = _arrowBorderBuffer;
                if (_drawPos.Y > graphics.Viewport.Height - _arrowBorderBuffer)
                {
                    arrowRotation = MathHelper.Pi * 3 / 4;
                    _drawArrowPos.Y = graphics.Viewport.Height - _arrowBorderBuffer;
                }
                else if (_drawPos.Y < _arrowBorderBuffer)
                {
                    arrowRotation = -MathHelper.Pi *3/4;
                    _drawArrowPos.Y = _arrowBorderBuffer;
                }
                else
                {
                    arrowRotation = MathHelper.Pi;
                    _drawArrowPos.Y = _drawPos.Y;
                }
            }
            else if (_drawPos.Y > graphics.Viewport.Height - _arrowBorderBuffer)
            {
                // Within the horizontal range and low on screen, the arrow sits at the bottom
                // following X with rotation pi/2. Every other position, including above the top,
                // falls through to the top-edge case with -pi/2.
                arrowRotation = MathHelper.PiOver2;
                _drawArrowPos.X = _drawPos.X;
                _drawArrowPos.Y = graphics.Viewport.Height - _arrowBorderBuffer;
            }
            else
            {
                arrowRotation = -MathHelper.PiOver2;
                _drawArrowPos.X = _drawPos.X;
                _drawArrowPos.Y = _arrowBorderBuffer;
            }
            // The arrow's origin is the texture centre, so the rotation turns it in place at the
            // clamped point.
            spriteBatch.Draw(Graphics.playerArrow, _drawArrowPos, null,
                PlayerManager.playerTints[player.index], arrowRotation, new Vector2(Graphics.playerArrow.Width / 2, Graphics.playerArrow.Height / 2), 1, SpriteEffects.None
                , 0);
        }
    }
}
