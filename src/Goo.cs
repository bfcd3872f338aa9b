/*
 * A blob of goo thrown as a small dynamic rectangle that lives for a random number of updates. The
 * constructor builds the body disabled; Reset enables and launches it, so one instance can be
 * thrown again. Each Update, while enabled, reads position, disables the goo below the level floor
 * and casts three short downward rays to detect ground. It then points the sprite along its
 * velocity in flight or levels it on the ground, may puff smoke, and counts lifetime down to
 * Evaporate. Draw chooses the ground or flight sprite from the onGround result of the last Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace Tetramayhem
{
    public class Goo
    {
        private const float _BODYXRADIUS = 0.75f;
        private const float _BODYYRADIUS = 0.25f;
        
        public const float _DENSITY = 0.02f;

        /// <summary>
        /// Very high friction, so goo on the ground barely slides.
        /// </summary>
        private const float _FRICTION = 5000;

        private const float _staticAnimSpeedCutoff = 0.1f;

        /// <summary>
        /// Chance per call that SpawnGooSmoke emits anything.
        /// </summary>
        public const float _smokeSpawnChance = 0.1f;

        public const float _basePlayerDamage = 0.075f;
        public const float _hardPlayerDamage = 0.15f;

        /// <summary>
        /// Lifetime is 480 − 60 plus 0 to 119 updates, giving 420 to 539.
        /// </summary>
        private const int _lifetimeBase = 480;
        private const int _lifetimeRange = 120;
        private const int lifetimeOffset = -60;

        /// <summary>
        /// The side rays reach 0.6 down and 0.65 to each side; the middle one reaches 0.3 straight
        /// down.
        /// </summary>
        private static Vector2 _rayLeftOffset = new Vector2(-0.65f, -_BODYYRADIUS * 2.4f);
        private static Vector2 _rayMidOffset = new Vector2(0, -_BODYYRADIUS * 1.2f);
        private static Vector2 _rayRightOffset = new Vector2(0.65f, -_BODYYRADIUS * 2.4f);

        private Category _COLLCAT = Category.Cat4;
        private Category _COLLWITH = Category.Cat1 | Category.Cat2 | Category.Cat9;

        public Fixture fixture;
        public Vector2 pos;
        private float rot;
        protected internal RayCastCallback _onGroundRayCallback;
        bool onGround = false;
        bool drawFlipped = false;

        int lifetime;

        public Goo(Vector2 _pos, Vector2 _force)
        {
            // set goo stuff
            fixture = FixtureFactory.CreateRectangle(LevelManager.world, _BODYXRADIUS, _BODYYRADIUS, _DENSITY, _pos, this);
            fixture.CollisionFilter.CollisionCategories = _COLLCAT;
            fixture.CollisionFilter.CollidesWith = _COLLWITH;
            fixture.Body.BodyType = BodyType.Dynamic;
            // Starts tilted to the launch direction, with the angle negated as in the flight
            // rotation in Update.
            fixture.Body.Rotation = -(float)Math.Atan2(_force.Y, _force.X);
            fixture.Friction = _FRICTION;
            fixture.Body.ApplyForce(_force);

            // A random mirror, used only by the on-ground sprite.
            if (Util.CoinFlip()) drawFlipped = true;
            else drawFlipped = false;

            _onGroundRayCallback = new RayCastCallback(onGroundRayTest);

            // Created disabled; nothing updates or draws until Reset enables it.
            fixture.Body.Enabled = false;

            lifetime = _lifetimeBase + lifetimeOffset + (int)(Util.randy.NextDouble() * _lifetimeRange);

        }

        public void Reset(Vector2 _pos, Vector2 _force)
        {
            fixture.Body.Enabled = true;
            fixture.Body.Rotation = -(float)Math.Atan2(_force.Y, _force.X);
            fixture.Friction = _FRICTION;
            fixture.Body.Position = _pos;
            // Clears velocity left from the previous use before the new launch force is applied.
            fixture.Body.ResetDynamics();
            fixture.Body.ApplyForce(_force);

            if (Util.CoinFlip()) drawFlipped = true;
            else drawFlipped = false;

            lifetime = _lifetimeBase + lifetimeOffset + (int)(Util.randy.NextDouble() * _lifetimeRange);
        }

        public float onGroundRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            // Ends the ray (returns 0) at the first other goo (Cat4), Cat9 or Cat1 fixture and
            // marks the goo grounded; returning -1 skips any other fixture and lets the ray
            // continue.
            if ((fixture != null &&
                ((fixture.CollisionFilter.CollisionCategories & Category.Cat4) == Category.Cat4 ||
                (fixture.CollisionFilter.CollisionCategories & Category.Cat9) == Category.Cat9)) ||
                (fixture.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1 )
            {
                onGround = true;
                return 0;
            }
            return -1;
        }

        public void Update()
        {
            if (fixture.Body.Enabled)
            {
                pos = fixture.Body.Position;
                rot = fixture.Body.Rotation;
                // Cleared every update, so only this update's ray hits can set it again.
                onGround = false;

                // Falling below the level's lowest Y disables the body; the rest of this update
                // still runs.
                if (pos.Y < LevelManager.lowestY) Die();
                
                LevelManager.world.RayCast(_onGroundRayCallback, pos, pos + _rayLeftOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, pos, pos + _rayMidOffset);
                LevelManager.world.RayCast(_onGroundRayCallback, pos, pos + _rayRightOffset);

                if (!onGround)
                {
                    // In flight the sprite points along its velocity; velocity (3, -3) gives
                    // atan2(3, 3) = π/4.
                    rot = (float)Math.Atan2(-fixture.Body.LinearVelocity.Y, fixture.Body.LinearVelocity.X);
                }
                else
                {
                    rot = 0;
                }

                SpawnGooSmoke(pos);

                lifetime--;
                if (lifetime <= 0) Evaporate();
            }
        }

        public static void SpawnGooSmoke(Vector2 _pos)
        {
            // A 10% chance, then one of three smoke types with equal odds, since Next(3) returns 0
            // to 2.
            if ((Util.randy.NextDouble() < _smokeSpawnChance))
            {
                int smokeNum = Util.randy.Next(3);
                if (smokeNum == 0) DebrisManager.NewEmitter(ParticleType.ACIDSMOKE1, _pos, 1, 1);
                else if (smokeNum == 1) DebrisManager.NewEmitter(ParticleType.ACIDSMOKE2, _pos, 1, 1);
                else DebrisManager.NewEmitter(ParticleType.ACIDSMOKE3, _pos, 1, 1);
            }
        }

        public void Evaporate()
        {
            // A ten-particle splatter marks the evaporation before the body is disabled.
            DebrisManager.NewEmitter(ParticleType.GOOSPATTER, pos, 10, 0.5f);
            Die();
        }

        public void Die()
        {
            // Dying only disables the body; Reset revives the same one.
            fixture.Body.Enabled = false;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            if (fixture.Body.Enabled)
            {
                SpriteEffects effect = SpriteEffects.None;
                if (drawFlipped) effect = SpriteEffects.FlipHorizontally;
                if (onGround)
                {
                    spriteBatch.Draw(Graphics.gooOnGround.texture, drawPos, null, Color.White, rot, Graphics.gooOnGround.origin,
                        Graphics.gooOnGround.scale * Tetramayhem.SCALE, effect, 0);
                }
                else
                {
                    // The flight sprite ignores drawFlipped and rotates with velocity.
                    spriteBatch.Draw(Graphics.gooInFlight.texture, drawPos, null, Color.White, rot, Graphics.gooInFlight.origin,
                        Graphics.gooInFlight.scale * Tetramayhem.SCALE, SpriteEffects.None, 0);
                }
            }
        }
    }
}
