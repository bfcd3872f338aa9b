/*
 * An enemy that alternates between a short targeting pause and a ground charge at a chosen avatar.
 * Each Update, while its body is enabled, takes its position and casts three downward ground rays.
 * UpdateTarget then picks a target once the targeting countdown runs out, and UpdateMove drives
 * toward it until it overshoots or the charge countdown ends. The Take*Damage overrides record how
 * much damage each player index dealt, which UpdateTarget reads and clears on every pick. While
 * charging, touching a block or avatar fires Punch, a fan of six rays that damages and shoves what
 * it hits; Draw picks the sprite from state and punch timer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;


namespace Tetramayhem
{
    public class Smasher : Enemy
    {
        protected internal const float _BODYWIDTH = 2;
        protected internal const float _BODYHEIGHT = 3.5f;

        protected internal const float _DENSITY = 5;
        protected internal const float _FRICTION = 5;
        /// <summary>
        /// Cat3 is shared with Squibblets and other Smashers; OnCollision decides case by case
        /// which Cat3 contacts actually collide.
        /// </summary>
        protected internal const Category _COLLCAT = Category.Cat3 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat13;
        protected internal const Category _COLLWITH = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat6 | Category.Cat9 | Category.Cat10;

        protected internal const double _SMASHSCORE = 500;

        protected internal const int _SMASHGIBS = 6;

        protected internal const int _GROANTIMERMAX = 7000;

        /// <summary>
        /// Milliseconds, compared against _GROANTIMERMAX (7000); starting at 6000 means the first
        /// grunt plays 1000 ms after the body is first enabled.
        /// </summary>
        protected internal int groanTimer = 6000;

        /// <summary>
        /// Both count Update calls, not milliseconds: a punch cooldown lasts 45 updates and a
        /// charge at most 270 grounded updates.
        /// </summary>
        protected const int _punchTiming = 45;
        protected const int _chargeTiming = 270;

        /// <summary>
        /// Punch sweeps rays from straight down (3π/2) in steps of π/6 toward the facing side.
        /// Facing right, the six angles run 3π/2, 5π/3, 11π/6, 2π, 13π/6, 7π/3, that is from
        /// straight down through horizontal to 60° above it. Facing left they mirror, ending at
        /// 2π/3.
        /// </summary>
        protected const float _punchRayStartAngle = (3 * (float)Math.PI / 2);
        protected const float _punchRayEndAngle = ((float)Math.PI / 2);
        protected const int _punchRayNum = 6;

        protected const float _punchRange = 2.5f;

        protected const float punchRayAngleVariance = (float)(Math.PI / _punchRayNum);

        /// <summary>
        /// Not a hard clamp: UpdateMove only stops adding drive force while the horizontal speed is
        /// at or above this.
        /// </summary>
        protected const float _MAXSPEED = 2.5f;

        /// <summary>
        /// How far past the target's X the Smasher must run before UpdateMove ends the charge
        /// early.
        /// </summary>
        protected const float _distancePastPlayerToTarget = 2;

        /// <summary>
        /// A single player's damage since the last pick must exceed this before that player is
        /// preferred over simply the nearest avatar.
        /// </summary>
        protected const float _damageTargetMin = 25;

        /// <summary>
        /// Added to the body origin, which sits at the polygon's base (y = 0), to give a centre
        /// point 1.7 units up; ground and punch rays start from there.
        /// </summary>
        protected static Vector2 _positionOffset = new Vector2(0, 1.7f);

        /// <summary>
        /// The Y component adds a small upward push to every drive force.
        /// </summary>
        protected static Vector2 _moveForce = new Vector2(375, 100) * Tetramayhem.SCALE;

        protected static Vector2 _squibThrowForce = new Vector2(40, 72) * Tetramayhem.SCALE;

        protected internal static float _basePunchDamage = 10;
        protected internal static float _hardPunchDamage = 30;
        protected internal static float _blockDamage = 30;
        protected static Vector2 _punchForce = new Vector2(300, 500) * Tetramayhem.SCALE;
        protected static Vector2 _punchBlockForce = new Vector2(900, 1000) * Tetramayhem.SCALE;

        /// <summary>
        /// Indexed by (int)Weapon in TakeBulletDamage, so it needs an entry for every Weapon value
        /// that can reach it; explosions read the GRENADE entry.
        /// </summary>
        private static float[] _weaponDamage = { 20, 18, 35, 15, 75, 20 };
        public override float[] weaponDamage { get { return _weaponDamage; } }

        private static float _meleeDamage = 30;
        public override float meleeDamage { get { return _meleeDamage; } }

        private static float _smashDamage = 30;
        public override float smashDamage { get { return _smashDamage; } }

        /// <summary>
        /// Rays end 1.8 below the centre point, which with the 1.7 offset is 0.1 below the body
        /// base; the outer two also lean one unit sideways.
        /// </summary>
        protected static Vector2 _rayLeftOffset = new Vector2(-1, -1.8f);
        protected static Vector2 _rayMidOffset = new Vector2(0, -1.8f);
        protected static Vector2 _rayRightOffset = new Vector2(1, -1.8f);

        protected FarseerPhysics.Dynamics.RayCastCallback _punchRayCallback;
        /// <summary>
        /// Filled by punchHitRayTest during Punch and cleared at its end, so it holds fixtures only
        /// for the punch in progress.
        /// </summary>
        protected List<Fixture> fixturesPunched = new List<Fixture>();

        protected Avatar target;
        /// <summary>
        /// Point the charge aims at; keeps its last value while there is no target, and is
        /// Vector2.Zero after a pick that found nobody.
        /// </summary>
        protected Vector2 targetPos;

        enum State { CHARGING, TARGETING }
        /// <summary>
        /// oldState holds the state at the start of the latest Update, so Draw can spot a change
        /// made during that Update and restart the animation.
        /// </summary>
        State state = State.TARGETING;
        State oldState = State.TARGETING;

        protected int punchTimer = 0;

        protected int chargeTimer = 0;

        /// <summary>
        /// Starts at 0, so the first Update decrements it below zero and picks a target at once.
        /// </summary>
        protected int targetingTimer;
        protected int _targetingTimingLong = 120;
        protected int _targetingTimingShort = 60;

        protected internal bool _wasOnGround;


        //tracks how much damage the Smasher has taken from each player, allows us to target 
        //the player who has damaged it the most
        protected float[] playerDamages = new float[4];

        //a cached list of players who might be targets
        protected List<Player> possibleTargets = new List<Player>();

        /// <summary>
        /// Frame index shared by the run and punch animations; reset when a punch starts, when it
        /// ends and when the state changes.
        /// </summary>
        int currFrame = 0;

        public Smasher(Vector2 _position)
        {
            //body stuff
            points = _SMASHSCORE;

            maxGibs = _SMASHGIBS;

            // Seven-point outline with y up from the origin: a base one unit wide (±0.5), widening
            // to two units (±1) between y = 1.5 and y = 3, and a point at the top (y = 3.5).
            Vertices _vertices = new Vertices();
            _vertices.Add(new Vector2((_BODYWIDTH / 4), 0f));
            _vertices.Add(new Vector2((_BODYWIDTH / 2), 1.5f));
            _vertices.Add(new Vector2((_BODYWIDTH / 2), 3f));
            _vertices.Add(new Vector2(0f, _BODYHEIGHT));
            _vertices.Add(new Vector2((-(_BODYWIDTH / 2)), 3f));
            _vertices.Add(new Vector2((-(_BODYWIDTH / 2)), 1.5f));
            _vertices.Add(new Vector2((-(_BODYWIDTH / 4)), 0f));


            // Density 0.2, with this Smasher as user data so other code can identify it, as
            // OnCollision does with `other.UserData is Smasher`.
            body = FixtureFactory.CreatePolygon(LevelManager.world, _vertices, 0.2f, this);
            body.Body.BodyType = BodyType.Dynamic;
            // Fixed rotation keeps the narrow-based shape upright while forces push it.
            body.Body.FixedRotation = true;
            body.Friction = _FRICTION;
            body.CollisionFilter.CollisionCategories = _COLLCAT;
            body.CollisionFilter.CollidesWith = _COLLWITH;
            body.Body.Position = _position;
            position = body.Body.Position;

            facing = Facing.RIGHT;

            body.OnCollision += new OnCollisionEventHandler(OnCollision);
            _onGroundRayCallback = new RayCastCallback(onGroundRayTest);
            _punchRayCallback = new RayCastCallback(punchHitRayTest);

            // Created disabled: Update and Draw do nothing until the body is enabled.
            body.Body.Enabled = false;
        }

        public override void Reset(Vector2 _position)
        {
            base.Reset(_position);

            // Uses the position set by base.Reset and faces toward x = 0; spawned at x = 12 it
            // faces left, at x = -3 it faces right.
            if (position.X >= 0) facing = Facing.LEFT;
            else facing = Facing.RIGHT;
        }

        /// <summary>
        /// Farseer collision callback: returning false cancels this contact, returning true lets it
        /// resolve.
        /// </summary>
        public bool OnCollision(Fixture me, Fixture other, Contact contact)
        {
            if (state == State.CHARGING)
            {
                // While charging, Cat3 bodies other than Smashers are passed through; a Squibblet
                // is also flung forward along the facing direction with a little lift.
                if ((other.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
                {
                    if (other.UserData is Squibblet)
                    {
                        if (facing == Facing.RIGHT) other.Body.ApplyForce(_squibThrowForce);
                        else other.Body.ApplyForce(new Vector2(-_squibThrowForce.X, _squibThrowForce.Y));
                    }
                    else if (other.UserData is Smasher)
                    {
                        return true;
                    }

                    return false;
                }
                else if ((other.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1 ||
                         (other.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2)
                {
                    // A block (Cat1) or avatar (Cat2) touched mid-charge triggers a punch only
                    // once the previous punch's cooldown has run out; the contact itself still
                    // resolves.
                    if (!(punchTimer > 0)) { Punch(); }
                }
            }
            else
            {
                // While targeting, Cat3 contacts are ignored except with other Smashers.
                if ((other.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
                {
                    if (other.UserData is Smasher)
                    {
                        return true;
                    }
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Ray callback for Punch: returning -1 ignores Cat7 fixtures, and returning 1 lets the ray
        /// run its full length, so every other fixture along it is collected.
        /// </summary>
        public float punchHitRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if ((fixture.CollisionFilter.CollisionCategories & Category.Cat7) == Category.Cat7)
            {
                return -1f;
            }
            else
            {
                // The six rays overlap near their start; this check keeps each fixture once, so it
                // is damaged and pushed once per punch.
                if (!fixturesPunched.Contains(fixture))
                    fixturesPunched.Add(fixture);
                return 1f;
            }
        }

        private void Punch()
        {
            // Starts the cooldown: while it runs, UpdateMove stops driving, OnCollision won't
            // punch again and Draw shows the punch animation.
            punchTimer = _punchTiming;

            currFrame = 0;

            float tempAngle = _punchRayStartAngle;
            for (int i = 0; i < _punchRayNum; i++)
            {
                // Each ray runs 2.5 units from the centre point at the current angle.
                LevelManager.world.RayCast(_punchRayCallback, position, position + new Vector2((float)Math.Cos(tempAngle), (float)Math.Sin(tempAngle)) * _punchRange);

                if (facing == Facing.RIGHT) tempAngle += punchRayAngleVariance;
                else tempAngle -= punchRayAngleVariance;
            }

            Block block;
            Avatar avatar;

            // The casts below depend on category: a Cat1 fixture must carry a Block as user data
            // and a Cat2 fixture an Avatar.
            foreach (Fixture fixture in fixturesPunched)
            {
                if ((fixture.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
                {
                    block = (Block)(fixture.UserData);
                    // Blocks take flat damage plus their own shove, on top of the general punch
                    // force applied further down.
                    block.TakeDamage(_blockDamage);
                    if (facing == Facing.RIGHT) block._body.ApplyForce(_punchBlockForce);
                    else block._body.ApplyForce(new Vector2(-_punchBlockForce.X, _punchBlockForce.Y));
                }
                else if ((fixture.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2)
                {
                    avatar = (Avatar)(fixture.UserData);
                    // Hardcore mode triples the punch damage to avatars, 30 instead of 10.
                    avatar.TakeDamage(GameplayComponent.mode != GameMode.HARDCORE ? _basePunchDamage : _hardPunchDamage);
                }

                // Every collected fixture's body gets this force along the facing direction, so
                // blocks are pushed by both forces.
                if (facing == Facing.RIGHT) fixture.Body.ApplyForce(_punchForce);
                else fixture.Body.ApplyForce(new Vector2(-_punchForce.X, _punchForce.Y));
            }

            fixturesPunched.Clear();
        }

        public override void TakeMeleeDamage()
        {
            // Credits the damage to the last attacker before the base class applies it; the other
            // damage overrides follow the same order.
            NotePlayerDamage(meleeDamage);
            base.TakeMeleeDamage();
        }

        public override void TakeBulletDamage(Weapon weapon)
        {
            NotePlayerDamage(weaponDamage[(int)weapon]);
            base.TakeBulletDamage(weapon);
        }

        public override void TakeExplosionDamage(float distance, float range)
        {
            // Explosion damage is scaled by the distance from the blast through the shared helper,
            // based on the grenade entry.
            NotePlayerDamage(Weapons.rangeDamageCalc(distance, range, weaponDamage[(int)Weapon.GRENADE]));
            base.TakeExplosionDamage(distance, range);
        }

        public override void TakeSmashDamage()
        {
            NotePlayerDamage(smashDamage);
            base.TakeSmashDamage();
        }

        public void NotePlayerDamage(float damage)
        {
            // Damage with no known attacker is credited to no one; the slot is the attacker's
            // PlayerIndex as 0 to 3.
            if (lastHurtBy != null)
            {
                playerDamages[(int)lastHurtBy.index] += damage;
            }
        }

        public void ClearPlayerDamage()
        {
            // Called after each target pick, so the next pick counts only the damage dealt since.
            playerDamages[0] = 0;
            playerDamages[1] = 0;
            playerDamages[2] = 0;
            playerDamages[3] = 0;
        }

        public void UpdateTarget()
        {
            // While charging, the aim follows the target's live position each update; with no
            // target it keeps the old targetPos.
            if (state == State.CHARGING && target != null)
            {
                targetPos = target.position;
            }
            else if (state == State.TARGETING)
            {
                targetingTimer--;

                // Pick a target once the countdown runs out. With damages {10, 40, 40, 0} the
                // maximum is 40 > 25, so players Two and Three are candidates and the nearer one
                // wins. With {20, 0, 0, 0} the maximum stays at 25, so every playing player with
                // an avatar is a candidate.
                if (targetingTimer <= 0)
                {
                    target = null;

                    float maxDamage = _damageTargetMin;

                    foreach (float playerDamage in playerDamages)
                    {
                        if (playerDamage > maxDamage) maxDamage = playerDamage;
                    }

                    if (maxDamage > _damageTargetMin)
                    {
                        foreach (Player testPlayer in PlayerManager.playersPlayingList.Values)
                        {
                            // All players tied at the maximum become candidates; exact float
                            // equality holds because maxDamage was copied from this array.
                            if (testPlayer._avatar != null && playerDamages[(int)testPlayer.index] == maxDamage)
                            {
                                possibleTargets.Add(testPlayer);
                            }
                        }
                    }
                    else
                    {
                        foreach (Player testPlayer in PlayerManager.playersPlayingList.Values)
                        {
                            if (testPlayer._avatar != null)
                            {
                                possibleTargets.Add(testPlayer);
                            }
                        }
                    }

                    float minDist = float.MaxValue;

                    // The nearest candidate, measured from the centre point, becomes the target.
                    foreach (Player player in possibleTargets)
                    {
                        float distance = Util.Distance(position, player._avatar.position);
                        if (distance < minDist)
                        {
                            minDist = distance;
                            target = player._avatar;
                        }
                    }

                    // No candidates, for example no avatars on the field: the charge heads toward
                    // x = 0 instead.
                    if (minDist == float.MaxValue)
                    {
                        target = null;
                        targetPos = Vector2.Zero;
                    }
                    else
                    {

                        targetPos = target.position;
                    }

                    // UpdateMove drives along this facing for the rest of the charge.
                    if (targetPos.X > position.X) facing = Facing.RIGHT;
                    else facing = Facing.LEFT;

                    possibleTargets.Clear();
                    ClearPlayerDamage();

                    // Every pick, even one that found nobody, starts a 270-update charge.
                    state = State.CHARGING;
                    chargeTimer = _chargeTiming;
                }
            }
        }

        public void UpdateMove()
        {

            // Nothing here runs in the air, so the charge countdown only advances on grounded
            // updates.
            if (onGround)
            {
                if (state == State.CHARGING)
                {
                    if (punchTimer <= 0 && Math.Abs(body.Body.LinearVelocity.X) < _MAXSPEED)
                    {
                        if (facing == Facing.RIGHT) body.Body.ApplyForce(_moveForce);
                        else body.Body.ApplyForce(new Vector2(-_moveForce.X, _moveForce.Y));
                    }

                    // Overshoot check. Facing right with the target at x = 5 and the Smasher at
                    // 7.5: 7.5 − 2 = 5.5 > 5, so it stops and re-targets after the short 60-update
                    // wait.
                    if (((facing == Facing.RIGHT) && position.X - _distancePastPlayerToTarget > targetPos.X) ||
                        ((facing == Facing.LEFT) && position.X + _distancePastPlayerToTarget < targetPos.X))
                    {
                        state = State.TARGETING;
                        targetingTimer = _targetingTimingShort;
                    }

                    // This runs even on the update an overshoot switched state, so if it reaches 0
                    // then, the long 120-update wait replaces the short one.
                    chargeTimer--;
                    if (chargeTimer == 0)
                    {
                        state = State.TARGETING;
                        targetingTimer = _targetingTimingLong;
                    }
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            oldState = state;

            if (body.Body.Enabled)
            {
                position = body.Body.Position + _positionOffset;

                // Measured in milliseconds, unlike the other timers, which count updates.
                groanTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (groanTimer >= _GROANTIMERMAX)
                {
                    Tetramayhem.soundBank.PlayCue("SmasherGrunt");

                    groanTimer = 0;
                }

                // Cleared before the ground rays, so these flags reflect only this update's casts.
                onGround = false;
                _onGeom = false;

                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayLeftOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, position, position + _rayRightOffset);

                // Targeting runs before movement, so a target picked this update is chased in the
                // same update, and both see this update's onGround.
                UpdateTarget();
                UpdateMove();

                if (punchTimer > 0)
                {
                    punchTimer--;
                    // The punch animation has ended; restart the frame count for the run
                    // animation.
                    if (punchTimer == 0) currFrame = 0;
                }

                base.Update(gameTime);
            }
        }

        public override void Die()
        {
            // Five-particle pollution burst at the centre point, before the base death handling.
            DebrisManager.NewEmitter(ParticleType.POLLUTIONBURST, position, 5, 5);

            base.Die();
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 pos)
        {
            if (body.Body.Enabled)
            {
                if (state != oldState) currFrame = 0;

                SpriteEffects effect = SpriteEffects.None;

                // Mirrored when facing right; unflipped draws are used when facing left.
                if (facing == Facing.RIGHT) effect = SpriteEffects.FlipHorizontally;

                // Frames advance only in-game and while charging; the punch animation plays once,
                // the run animation loops.
                if (Tetramayhem.currentGameState == GameState.INGAME && state == State.CHARGING)
                {
                    if (punchTimer > 0)
                    {
                        currFrame = Graphics.NextFrameNum(Graphics.smasherPunch, currFrame, Graphics.smasherPunch.stepsPerFrame, false);
                    }
                    else
                    {
                        currFrame = Graphics.NextFrameNum(Graphics.smasherRun, currFrame, Graphics.smasherRun.stepsPerFrame, true);
                    }
                }

                // Targeting shows a single static sprite.
                if (state == State.TARGETING)
                {
                    spriteBatch.Draw(Graphics.smasherBase.texture, pos, null, Color.White, 0, Graphics.smasherBase.origin, Graphics.smasherBase.scale * Tetramayhem.SCALE, effect, 0);
                }
                else if (punchTimer > 0)
                {
                    spriteBatch.Draw(Graphics.smasherPunch.textures[0], pos, Graphics.GetFrameRect(Graphics.smasherPunch, currFrame, Graphics.smasherPunch.stepsPerFrame), Color.White, 0, Graphics.smasherPunch.origin, Graphics.smasherPunch.scale * Tetramayhem.SCALE, effect, 0);
                }
                else
                {
                    spriteBatch.Draw(Graphics.smasherRun.textures[0], pos, Graphics.GetFrameRect(Graphics.smasherRun, currFrame, Graphics.smasherRun.stepsPerFrame), Color.White, 0, Graphics.smasherRun.origin, Graphics.smasherRun.scale * Tetramayhem.SCALE, effect, 0);
                }
            }
        }
    }
}
