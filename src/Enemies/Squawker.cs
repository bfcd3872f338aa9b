/*
 * Drives a flying enemy that patrols back and forth at a held height and now and then dives at a
 * player who is ahead of it and lower in Y. Each enabled frame, Update copies the physics position
 * and lets UpdateTarget pick or drop a target and switch between PATROL and DIVING. It then runs
 * UpdateMovePatrol or UpdateMoveDive, both of which steer only by applying forces to a
 * gravity-free circle body. A dive ends when diveTimer runs out or when OnCollision reports a
 * block or avatar contact; both paths set a cooldown on targetTimer. canAttack is cleared when a
 * dive starts and set again only past the left or right edge, so there is at most one dive per
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tetramayhem;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
// Squawker is a flying enemy that hangs out and dives occassionally to try after the player. Don't look up!
 
namespace Tetramayhem
{
    public class Squawker : Enemy
    {
        protected internal const float _BODYRADIUS = 0.6f;
        protected internal const float _DENSITY = 0.4f;
        protected internal const float _FRICTION = 0.2f;
        protected internal const float _LINEARDAMPING = 6f;
        protected internal const Category _COLLCAT = Category.Cat3 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat13;
        /// <summary>
        /// OnCollision treats Cat1 contacts as Block and Cat2 contacts as Avatar by casting their
        /// UserData, so fixtures in those categories must carry those types.
        /// </summary>
        protected internal const Category _COLLWITH = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat6 | Category.Cat20;
        /// <summary>
        /// Copied into points and maxGibs by the constructor; changing these fields later does not
        /// change the values already copied.
        /// </summary>
        protected internal double _SQUAWKSCORE = 200;
        protected internal int _SQUAWKGIBS = 4;
        /// <summary>
        /// Claw damage per hit: the base value in every mode except HARDCORE, which uses the hard
        /// value (5 vs 10).
        /// </summary>
        protected internal static float _baseClawDamage = 5f;
        protected internal static float _hardClawDamage = 10f;
        /// <summary>
        /// Horizontal push given to an avatar on a claw hit, negated when the bird faces left.
        /// </summary>
        protected static Vector2 clawForce = new Vector2(1000,0) * Tetramayhem.SCALE;
        private static float[] _weaponDamage = { 50f, 45f, 100f, 35f, 400f, 50f };
        private static float _meleeDamage = 60f;
        private static float _smashDamage = 100;

        /// <summary>
        /// These overrides return the static arrays and values themselves, so every Squawker shares
        /// one array and editing an element affects all instances.
        /// </summary>
        public override float[] weaponDamage { get { return _weaponDamage; } }
        public override float meleeDamage { get { return _meleeDamage; } }
        public override float smashDamage { get { return _smashDamage; } }

        public enum State : int { PATROL = 0, DIVING };        
        /// <summary>
        /// oldState is written only by Draw, so it holds the state seen at the previous draw and is
        /// used there to spot the end of a dive.
        /// </summary>
        protected internal State state = State.PATROL;
        protected internal State oldState = State.PATROL;
        /// <summary>
        /// Cleared when a dive begins and set again only while the bird is beyond ±19 in X, so a
        /// new dive needs an edge visit first.
        /// </summary>
        protected bool canAttack = true;

        /// <summary>
        /// flapTimer grows by 0.1 per patrol frame and wraps at 2π, so one bob cycle lasts about 63
        /// patrol frames; the sine is scaled by 4 into a vertical force.
        /// </summary>
        protected const float _flapTimerIter = .1f;
        protected const float maxFlapTimer = (float)Math.PI * 2.0f;
        protected const float _flapSineRatio = 4f;
        /// <summary>
        /// Dive speed cap: a faster velocity is rescaled to this magnitude with its direction kept.
        /// </summary>
        protected static float _maxDiveVelocity = 60f;

        /// <summary>
        /// Patrol thrust is applied only while speed in the facing direction is under 6; past ±19
        /// in X the bird turns back toward the middle.
        /// </summary>
        protected static Vector2 _forwardForce = new Vector2(12f, 0) * Tetramayhem.SCALE;
        protected static float _maxForwardVel = 6f;
        protected static float _turnAroundXOffset = 19f;

        #region TARGETING
        protected int _targetTiming = 5; // frequency in frames to change targets
        /// <summary>
        /// 8 * 15 = 120 frames; written by both dive exits, stopAttack and the timeout in
        /// UpdateMoveDive.
        /// </summary>
        protected int _targetCooldown = 8 * 15; // in frames, how long after a strike to remain idle
        protected Avatar target;
        protected Vector2 targetPos;
        protected int targetTimer;
        /// <summary>
        /// Emptied on every UpdateTarget call, so candidates never carry over between frames.
        /// </summary>
        protected List<Avatar> possTargets = new List<Avatar>(); // list of possible ready targets
        protected float _targetDistMax = 14f; // max distance the player should be for squawk to target
        protected float _targetDistMin = .5f; // min distance the player should be for squawk to target
        /// <summary>
        /// Shared with clearTargetRayCheck: UpdateTarget sets it true before each ray cast and the
        /// callback clears it.
        /// </summary>
        protected bool _clearTarget = true; // default to clear target, set to false when raycast hits something
        protected RayCastCallback _clearTargetRayCallback;
        /// <summary>
        /// Together these accept atan2 angles between -72° (-2π/5) and -30° (-π/6), with X mirrored
        /// to the facing side: ahead of the bird and lower in Y.
        /// </summary>
        protected float _targetAngleMax = -(float)(Math.PI / 6.0) * 1; // range angle of target to squawk's nose 
        protected float _targetAngleMin = -(float)(Math.PI / 5.0) * 2;  // range angle of target to squawk's nose 
        #endregion
        #region DIVING/ATTACKING
        /// <summary>
        /// 5 * 15 = 75 frames.
        /// </summary>
        protected int _diveTiming = 5 * 15; // how long should the squawker dive when attacking?
        protected int diveTimer; // used to time attack; once ends, following state is set to PATROL with cooldown
        /// <summary>
        /// Unlike clawForce and _forwardForce, these dive forces are not multiplied by
        /// Tetramayhem.SCALE.
        /// </summary>
        protected Vector2 _diveXForce = new Vector2(30f, 0);
        protected Vector2 _diveYForce = new Vector2(0, -44.8f);
        /// <summary>
        /// Applied once when a dive ends, by either exit path.
        /// </summary>
        protected Vector2 _diveReturnYForce = new Vector2(0, 400f);
        /// <summary>
        /// A player within 4.5 units pushes the bird away with force 20, unless the direction to
        /// that player lies between 60° and 120°.
        /// </summary>
        protected static float _dodgePlayerForce = 20f;
        protected static float _dodgePlayerDist = 4.5f;
        protected static float _dodgePlayerIgnoreAngleMin = (float)(Math.PI / 3.0) * 1.0f;
        protected static float _dodgePlayerIgnoreAngleMax = (float)(Math.PI / 3.0) * 2.0f;
        #endregion
        #region RESET
        /// <summary>
        /// During patrol, a Y offset of more than 1.5 from the reset height draws a constant 15.2
        /// force back toward it.
        /// </summary>
        protected static Vector2 _heightResetForce = new Vector2(0, 15.2f);
        protected static float _heightResetMaxOffset = 1.5f;
        #endregion
        #region ANIMATION
        protected int animFrame = 0;
        protected internal float flapTimer = 0;
        #endregion
        /// <summary>
        /// Set by the dodge loop, read by the height correction in the same UpdateMovePatrol call,
        /// then cleared, so it never lasts beyond one frame.
        /// </summary>
        protected bool dodging = false;
        /// <summary>
        /// Patrol reference height, taken from the spawn or reset position and re-based when the
        /// bird strays far from the camera centre.
        /// </summary>
        protected float startHeight = 0f;

        /// <summary>
        /// This class only writes this field: in the constructor and at the end of each Update.
        /// </summary>
        protected Facing wasFacing;

        /// <summary>
        /// Builds a dynamic, non-rotating circle that ignores gravity at the given spot and leaves
        /// it disabled, so Update and Draw do nothing until the body is enabled.
        /// </summary>
        public Squawker(Vector2 _position)
        {
            points = _SQUAWKSCORE;
            maxGibs = _SQUAWKGIBS;

            body = FixtureFactory.CreateCircle(LevelManager.world, _BODYRADIUS, _DENSITY, this);
            body.Body.BodyType = BodyType.Dynamic;
            body.Body.FixedRotation = true;
            body.Friction = _FRICTION;
            body.Body.LinearDamping = _LINEARDAMPING;
            // With no gravity, height comes only from the flap, reset, dodge and dive forces.
            body.Body.IgnoreGravity = true;
            body.CollisionFilter.CollisionCategories = _COLLCAT;
            body.CollisionFilter.CollidesWith = _COLLWITH;

            body.Body.Position = _position;
            position = body.Body.Position;
            startHeight = position.Y;
            // Facing follows the spawn side: at X = -5 the bird faces left and flies outward until
            // it passes -19, where patrol turns it right.
            if (position.X < 0)
                facing = Facing.LEFT;
            else
                facing = Facing.RIGHT;
            wasFacing = facing;

            body.OnCollision += new OnCollisionEventHandler(OnCollision);

            _onGroundRayCallback = new RayCastCallback(onGroundRayTest);
            _clearTargetRayCallback = new RayCastCallback(clearTargetRayCheck);
            body.Body.Enabled = false;
        }

        /// <summary>
        /// Ray cast callback: a Cat1 or Cat9 fixture marks the line to the player as blocked and
        /// returns 0, which in Farseer ends the cast; returning -1 ignores the fixture and lets the
        /// ray continue.
        /// </summary>
        public float clearTargetRayCheck(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if ((fixture.CollisionFilter.CollisionCategories & Category.Cat9) == Category.Cat9 || (fixture.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
            {
                _clearTarget = false;
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// A Cat1 block ends an active dive, and the contact is kept only while that block is
        /// smashing, so the bird otherwise passes through blocks. A Cat2 avatar hit mid-dive is
        /// pushed, damaged and ends the dive; every other contact is kept.
        /// </summary>
        public bool OnCollision(Fixture me, Fixture other, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if ((other.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
            {
                Block otherBox = (Block)other.UserData;
                if (state == State.DIVING)
                    stopAttack();
                if (otherBox.isSmashing)
                    return true;
                else return false;
            }
            if ((other.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2)
            {
                if (state == State.DIVING)
                {
                    if (facing == Facing.RIGHT)
                        other.Body.ApplyForce(clawForce);
                    else
                        other.Body.ApplyForce(-clawForce);
                    Avatar otherAvatar = (Avatar)other.UserData;
                    otherAvatar.TakeDamage(GameplayComponent.mode != GameMode.HARDCORE ? _baseClawDamage : _hardClawDamage);
                    stopAttack();
                }
            }
            return true;
        }

        /// <summary>
        /// Ends a dive early: back to PATROL, a 120-frame wait before the next scan, and a return
        /// force. target stays set, so UpdateTarget keeps refreshing targetPos from it.
        /// </summary>
        private void stopAttack()
        {
            state = State.PATROL;
            targetTimer = _targetCooldown;
            body.Body.ApplyForce(_diveReturnYForce);
        }

        private void UpdateTarget()
        {
            // Counts down the cooldown or the scan interval and rests at 0.
            if (targetTimer > 0)
                targetTimer--;
            // A scan happens only when the timer has reached 0, the bird is patrolling and an edge
            // visit has re-armed canAttack.
            if (targetTimer == 0 && state == State.PATROL && canAttack)
            {
                // With no dive started, the next scan comes 5 frames later.
                targetTimer = _targetTiming;
                float dist, targY, targX, targetAngle;
                foreach (Player p in PlayerManager.playersPlayingList.Values)
                {
                    if (p._avatar != null)
                    {
                        dist = Util.Distance(this.position, p._avatar.position);
                        if (dist > _targetDistMin && dist < _targetDistMax)
                        {
                            targY = p._avatar.position.Y - this.position.Y;
                            // Mirror X so that "ahead of the bird" is positive whichever way it
                            // faces.
                            if (facing == Facing.RIGHT)
                            {
                                targX = p._avatar.position.X - this.position.X;
                            }
                            else
                                targX = this.position.X - p._avatar.position.X;
                            // Example: a player 4 ahead and 4 lower in Y is 5.66 away, inside
                            // 0.5..14, and atan2(-4, 4) = -45°, inside -72°..-30°, so the ray
                            // check decides; straight below (-90°) or level (0°) is rejected.
                            targetAngle = (float)Math.Atan2(targY, targX);
                            if (targetAngle > _targetAngleMin && targetAngle < _targetAngleMax)
                            {
                                // Reset before each cast because the callback can only clear it.
                                _clearTarget = true;
                                LevelManager.world.RayCast(_clearTargetRayCallback, this.position, p._avatar.position);
                                if (_clearTarget)
                                    possTargets.Add(p._avatar);
                            }
                        }
                    }
                }
                if (possTargets.Count == 0)
                {
                    target = null;
                    state = State.PATROL;
                }
                else
                {
                    // Chooses one visible candidate at random, starts the 75-frame dive and plays
                    // the dive cue.
                    target = possTargets[Util.randy.Next(possTargets.Count)];
                    state = State.DIVING;
                    diveTimer = _diveTiming;
                    Tetramayhem.soundBank.PlayCue("SquawkerDive");
                }
            }
            possTargets.Clear();
            // Runs every frame, scan or not: targetPos follows the current target's live position,
            // even after a dive while target is still set.
            if (target != null)
            {
                targetPos = target.position;
            }
            else
            {
                // Having no target forces PATROL even in the middle of a dive.
                state = State.PATROL;
                targetPos = Vector2.Zero;
            }
            
        }

        /// <summary>
        /// Applies one frame of patrol forces: a sine bob, forward thrust, an edge turnaround,
        /// pushes away from close players, and a pull toward the reset height.
        /// </summary>
        private void UpdateMovePatrol()
        {
            flapTimer += _flapTimerIter;
            if (flapTimer >= maxFlapTimer) flapTimer = 0f;
            Vector2 flapForce = new Vector2(0, (float)(_flapSineRatio * Math.Sin(flapTimer)));
            body.Body.ApplyForce(flapForce);

            if (facing == Facing.RIGHT && body.Body.LinearVelocity.X < _maxForwardVel)
                body.Body.ApplyForce(_forwardForce);
            else if (facing == Facing.LEFT && body.Body.LinearVelocity.X > -_maxForwardVel)
                body.Body.ApplyForce(-_forwardForce);

            // Turns only when heading outward, so a bird already flying back inward is not flipped
            // again.
            if (Math.Abs(body.Body.Position.X) > _turnAroundXOffset)
            {
                if (body.Body.Position.X > 0 && facing == Facing.RIGHT)
                    facing = Facing.LEFT;
                else if (body.Body.Position.X < 0 && facing == Facing.LEFT)
                    facing = Facing.RIGHT;
                // Re-arms diving on every frame spent beyond the edge.
                canAttack = true;
            }

            // Begin dodging
            float otherDist, _angle;
            Vector2 _dodgeVect;
            foreach (Player p in PlayerManager.playersPlayingList.Values)
            {
                if (p._avatar != null)
                {
                    otherDist = Util.Distance(p._avatar.position, this.position);
                    if (otherDist < _dodgePlayerDist)
                    {
                        // Angle from the bird to the player, unmirrored, in radians.
                        _angle = (float)Math.Atan2(p._avatar.position.Y - this.position.Y, p._avatar.position.X - this.position.X);
                        // Example: a player straight along +Y gives 90°, inside 60°..120°, and is
                        // ignored; a player level on the right (0°) pushes the bird along -X with
                        // force 20.
                        if (_angle < _dodgePlayerIgnoreAngleMin || _angle > _dodgePlayerIgnoreAngleMax)
                        {
                            dodging = true;
                            // Unit vector pointing from the player toward the bird.
                            _dodgeVect = new Vector2((float)(-Math.Cos(_angle)), (float)(-Math.Sin(_angle)));
                            _dodgeVect *= _dodgePlayerForce;
                            body.Body.ApplyForce(_dodgeVect);
                        }
                    }
                }
            }

            float resetHeight, cameraRise;
            // When the bird is more than 14 greater in Y than the camera centre, the reference
            // height is re-based to the bird's current Y and the target height becomes 0.
            if (position.Y - Camera._cameraCenter.Y > _targetDistMax)
            {
                startHeight = position.Y;
                resetHeight = 0f;
            }
            else
            {
                // Example: startHeight 10 and a camera 3 higher than where it started give 13; at
                // Y 11 the gap of 2 exceeds 1.5, so +15.2 is applied. A camera below its start
                // adds nothing.
                resetHeight = startHeight;
                cameraRise = Camera.position.Y - Camera.startedPosition.Y;
                if (cameraRise > 0f)
                    resetHeight += cameraRise;
            }

            // Skipped on frames where a dodge force was applied.
            if (!dodging && Math.Abs(position.Y - resetHeight) > _heightResetMaxOffset)
            {
                if (position.Y < resetHeight) body.Body.ApplyForce(_heightResetForce);
                else body.Body.ApplyForce(-_heightResetForce); 
            }

            dodging = false;
        }

        /// <summary>
        /// Steers toward targetPos for up to 75 frames, then returns to patrol; it is reached only
        /// while state is DIVING.
        /// </summary>
        private void UpdateMoveDive()
        {
            if (canAttack)
            {
                // Cleared here so another dive has to wait for an edge visit.
                canAttack = false;
            }
            // Returns without counting down when no target is set.
            if (target == null) return;
            diveTimer--;
            // first, reset after diving and cooling down
            if (diveTimer == 0)
            {
                state = State.PATROL;
                targetTimer = _targetCooldown;
                body.Body.ApplyForce(_diveReturnYForce);
            }
            else
            {
                // Horizontal force is applied only while the target is still ahead; once passed,
                // only damping slows the bird.
                if (facing == Facing.RIGHT && targetPos.X > position.X)
                {
                    body.Body.ApplyForce(_diveXForce);
                }
                else if (facing == Facing.LEFT && targetPos.X < position.X)
                {
                    body.Body.ApplyForce(-_diveXForce);
                }

                // Vertical force always points toward the target's Y.
                if (targetPos.Y < position.Y)
                {
                    body.Body.ApplyForce(_diveYForce);
                }
                else
                    body.Body.ApplyForce(-_diveYForce);
                // Example: velocity (60, 80) has magnitude 100, above 60, so it becomes (36, 48)
                // with the same direction.
                if (Math.Abs(Util.Distance(body.Body.LinearVelocity, Vector2.Zero)) > _maxDiveVelocity)
                {
                    float angle = (float)Math.Atan2(body.Body.LinearVelocity.Y, body.Body.LinearVelocity.X);
                    body.Body.LinearVelocity = new Vector2((float)(Math.Cos(angle) * _maxDiveVelocity), (float)(Math.Sin(angle) * _maxDiveVelocity));
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (body.Body.Enabled)
            {
                // Sync first, so targeting and movement use this frame's physics position.
                position = body.Body.Position;

                // Targeting runs before movement so a state change applies to the same frame's
                // forces.
                UpdateTarget();
                if (state == State.PATROL)
                    UpdateMovePatrol();
                else
                    UpdateMoveDive();

                wasFacing = facing;

                base.Update(gameTime);
            }
        }

        public override void Reset(Vector2 _position)
        {
            // startHeight is read after base.Reset so it uses whatever position that call leaves.
            base.Reset(_position);
            startHeight = position.Y;
        }

        public override void Die()
        {
            // The particle burst is started before base.Die, at the current position.
            DebrisManager.NewEmitter(ParticleType.POLLUTIONBURST, position, 3, 5f);
            base.Die();
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 pos)
        {
            if (body.Body.Enabled)
            {
                SpriteEffects flipped = SpriteEffects.None;
                // Flips when facing anything other than LEFT, so the unflipped art faces left.
                if (facing != Facing.LEFT)
                    flipped = SpriteEffects.FlipHorizontally;
                // After a dive, the flap animation restarts from its first frame.
                if (oldState == State.DIVING && state == State.PATROL)
                    animFrame = 0;
                if (state == State.DIVING)
                {
                    spriteBatch.Draw(Graphics.squawkerAttack.texture, pos, null, Color.White, 0, Graphics.squawkerAttack.origin, 1f, flipped, 0f);
                }

                else
                {
                    // The flap frame advances only while the game state is INGAME; otherwise the
                    // current frame is redrawn.
                    if (Tetramayhem.currentGameState == GameState.INGAME) animFrame = Graphics.NextFrameNum(Graphics.squawkerFlap, animFrame);

                    spriteBatch.Draw(Graphics.squawkerFlap.textures[0], pos, Graphics.GetFrameRect(Graphics.squawkerFlap, animFrame),
                        Color.White, 0, Graphics.squawkerFlap.origin, 1f, flipped, 0f);
                }
                // Recorded here rather than in Update, so the dive-end check compares against the
                // last drawn state.
                oldState = state;
            }
        }

    }
}
