/*
 * A physics grenade: the constructor creates a small dynamic circle in LevelManager.world, applies
 * the launch force once and registers the grenade in DebrisManager.grenadeList. Its first
 * collision triggers Explode, which deals damage through Weapons.Explode and then calls Die;
 * falling below LevelManager.lowestY also calls Die. Die removes the body from the world and
 * queues the grenade in DebrisManager's dead list.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision;

namespace Tetramayhem
{
    public class Grenade
    {
        #region Fields

        private const float _BODYRADIUS = 0.25f;
        private const float _DENSITY = 0.05f;

        public Fixture fixture;
        public Vector2 pos;
        private float rot;
        public const float _fireForce = 18.0f;

        //Explosion values
        private const float _radius = 4.5f;
        private const float _force = 0.045f;
        private const float _playerDamage = 20.0f;

        //Collisions
        private Category _COLLCAT = Category.Cat6;
        /// <summary>
        /// Only fixtures in these categories produce contacts, so only they can set the grenade
        /// off.
        /// </summary>
        private Category _COLLWITH = Category.Cat1 | Category.Cat3 | Category.Cat8 | Category.Cat9;

        /// <summary>
        /// The player that fired the grenade.
        /// </summary>
        public Player firedBy = null;

        /// <summary>
        /// Guards Explode so several contacts in one physics step cause a single explosion.
        /// </summary>
        private bool exploded = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates this grenade at the specified position with the given rotation and launch force.
        /// </summary>
        public Grenade(Vector2 _pos, float _rot, Vector2 _launchForce, Player _firedBy)
        {
            //Build body
            fixture = FixtureFactory.CreateCircle(LevelManager.world, _BODYRADIUS, _DENSITY, _pos, this);
            fixture.CollisionFilter.CollisionCategories = _COLLCAT;
            fixture.CollisionFilter.CollidesWith = _COLLWITH;
            rot = _rot;
            fixture.Body.Rotation = rot;
            fixture.Body.BodyType = BodyType.Dynamic;
            fixture.OnCollision += OnCollision;

            //Apply force
            fixture.Body.ApplyForce(_launchForce);

            firedBy = _firedBy;

            DebrisManager.grenadeList.Add(this);
        }

        #endregion

        #region Collision

        /// <summary>
        /// Any contact explodes the grenade; returning true keeps the contact.
        /// </summary>
        public bool OnCollision(Fixture me, Fixture other, Contact contact)
        {
            Explode();

            return true;
        }

        #endregion

        #region Update

        /// <summary>
        /// Runs all update logics for this grenade.
        /// </summary>
        public void Update()
        {
            pos = fixture.Body.Position;
            // Points the sprite along its flight: velocity (1, 0) gives 0 + π/2, and (0, -1) gives
            // π/2 + π/2 = π. After the first Update this replaces the rotation passed to the
            // constructor.
            rot = (float)Math.Atan2(-fixture.Body.LinearVelocity.Y, fixture.Body.LinearVelocity.X) + MathHelper.PiOver2;

            if (pos.Y < LevelManager.lowestY) Die();
        }

        /// <summary>
        /// Creates the grenade explosion
        /// </summary>
        public void Explode()
        {
            if (!exploded)
            {
                exploded = true;
                // Read from the body, because pos is only refreshed in Update.
                pos = fixture.Body.Position;
                Weapons.Explode(pos, _radius, _force, _playerDamage, firedBy, false);
                Weapons.DrawSmallExplosion(pos);
                Die();
            }
            
        }

        /// <summary>
        /// Removes this grenade from the game.
        /// </summary>
        public void Die()
        {
            LevelManager.world.RemoveBody(fixture.Body);
            DebrisManager._grenadeDeadList.Add(this);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws this grenade.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            // Uses the rotation from Update and scales the grenade graphic by the global SCALE.
            spriteBatch.Draw(Graphics.grenade.texture, drawPos, null, Color.White, rot, Graphics.grenade.origin, Graphics.grenade.scale * Tetramayhem.SCALE, SpriteEffects.None, 0.0f);

        }

        #endregion

    }
}
