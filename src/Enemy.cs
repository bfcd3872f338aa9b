/*
 * Abstract base for enemies that holds a physics fixture, a health pool and ground-contact flags
 * for subclasses. The damage methods only lower health; Update notices health at or below zero and
 * calls Die, which queues the enemy on EnemyManager.deadList, credits the player in lastHurtBy and
 * spawns gibs. Reset re-enables the body so an enemy can be reused, and re-adds it to
 * EnemyManager.allEnemyList.
 */
using System;
using System.Linq;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tetramayhem
{
    public abstract class Enemy
    {
        protected internal Vector2 position;
        protected internal Fixture body;
        protected internal RayCastCallback _onGroundRayCallback;
        protected internal Facing facing;
        protected internal double points;
        protected internal int maxGibs;

        protected internal bool onGround;
        protected internal bool _onGeom;

        protected float health = 100;
        protected float maxHealth = 100;

        /// <summary>
        /// Player credited in Die; while null, a death awards no score.
        /// </summary>
        protected internal Player lastHurtBy = null;

        /// <summary>
        /// Indexed by casting a Weapon value to int, so each subclass array needs an entry at every
        /// weapon index used, GRENADE included.
        /// </summary>
        public abstract float[] weaponDamage
        {
            get;
        }
        public abstract float meleeDamage
        {
            get;
        }

        public abstract float smashDamage
        {
            get;
        }

        public Enemy()
        {
        }

        /// <summary>
        /// Enables the body and clears its motion before moving it, then copies the body position
        /// back so position matches the physics from the first frame.
        /// </summary>
        public virtual void Reset(Vector2 _position)
        {
            body.Body.Enabled = true;
            body.Body.ResetDynamics();
            body.Body.Position = _position;
            position = body.Body.Position;
            health = maxHealth;
            EnemyManager.allEnemyList.Add(this);
        }

        public virtual void TakeDamage(float damage)
        {
            health -= damage;
        }

        public virtual void TakeMeleeDamage()
        {
            health -= meleeDamage;
            Tetramayhem.soundBank.PlayCue("MeleeHit");
        }

        public virtual void TakeBulletDamage(Weapon weapon)
        {
            health -= weaponDamage[(int)weapon];
        }

        public virtual void TakeExplosionDamage(float distance, float range)
        {
            health -= Weapons.rangeDamageCalc(distance, range, weaponDamage[(int)Weapon.GRENADE]);
        }

        public virtual void TakeSmashDamage()
        {
            health -= smashDamage;
            Tetramayhem.soundBank.PlayCue("MeleeHit");
        }

        public virtual void Die()
        {
            if (!EnemyManager.deadList.Contains(this))
            {
                EnemyManager.deadList.Add(this);
            }
            if (lastHurtBy != null)
            {
                // Example with points 100 and combo 2: score gains 100 × 2 = 200 and levelScore
                // gains 100 × 1.5 = 150, then the post-increment raises combo to 3 and the combo
                // timer restarts.
                lastHurtBy.score += points * (1 + 0.5 * (lastHurtBy.combo));
                LevelManager.levelScore += (points * (1.0 + 0.25 * (lastHurtBy.combo++)));
                
                lastHurtBy.comboTimer = lastHurtBy.comboReset;
            }
            // Random.Next excludes its upper bound, so this spawns 1 to maxGibs − 1 gibs.
            DebrisManager.MakeGibs(position, Util.randy.Next(1,maxGibs));
        }

        

        /// <summary>
        /// Farseer ray-cast callback: returning 0 stops the ray at this fixture, and -1 skips it
        /// and continues. Cat10 or Cat2 fixtures count as ground, and Cat9 also sets _onGeom; this
        /// method only sets the flags to true.
        /// </summary>
        public float onGroundRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if ((fixture != null && ((fixture.CollisionFilter.CollisionCategories & Category.Cat10) == Category.Cat10)) || ((fixture.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2))
            {
                onGround = true;
                if ((fixture.CollisionFilter.CollisionCategories & Category.Cat9) == Category.Cat9)
                {
                    _onGeom = true;
                }
                return 0;
            }
            else
            {
                //ignore this fixture and continue the ray
                return -1;
            }
        }

        public abstract void Draw(SpriteBatch spriteBatch, Vector2 pos);

        public virtual void Update(GameTime gameTime)
        {
            if (health <= 0) Die();
            // Falling below LevelManager.lowestY queues removal without Die, so no score or gibs.
            if (position.Y < LevelManager.lowestY)
            {
                if (!EnemyManager.deadList.Contains(this))
                {
                    EnemyManager.deadList.Add(this);
                }
            }
        }
    }
}
