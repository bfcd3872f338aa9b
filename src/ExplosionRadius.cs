/*
 * Models one explosion as a short-lived circular fixture that damages whatever it overlaps. The
 * constructor adds the circle to the physics world and registers it in
 * DebrisManager.explosionList. During the physics step, OnCollision routes damage by the other
 * fixture's category to blocks, avatars, enemies or bombs, and always rejects the contact. Update,
 * driven once per frame from outside, retires the explosion after three calls or on the first call
 * after a hit, queueing it in DebrisManager._explosionDeadList and removing its body.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FarseerPhysics;
using FarseerPhysics.Collision;
using FarseerPhysics.Controllers;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using FarseerPhysics.Common.PhysicsLogic;

using Tetramayhem;

namespace Tetramayhem
{
    public class ExplosionRadius
    {
        Fixture fixture;
        int lifeTimer;
        Boolean hitSomething;
        /// <summary>
        /// Explosions sit in Cat20 and only test Cat1, Cat2, Cat3 and Cat8, the categories
        /// OnCollision casts to Block, Avatar, Enemy and Bomb.
        /// </summary>
        FarseerPhysics.Dynamics.Category _COLLCAT = FarseerPhysics.Dynamics.Category.Cat20;
        FarseerPhysics.Dynamics.Category _COLLWITH = FarseerPhysics.Dynamics.Category.Cat1 | FarseerPhysics.Dynamics.Category.Cat2 | 
                                            FarseerPhysics.Dynamics.Category.Cat3 | FarseerPhysics.Dynamics.Category.Cat8;
        /// <summary>
        /// Number of Update calls the explosion lives; with 3, removal happens on the third call.
        /// </summary>
        int _lifeTiming = 3;
        Boolean fromSplodo;
        float playerDamage;
        Player playerTriggeredBy;

        float radius;
        Vector2 position;

        /// <summary>
        /// radius and position are kept for the distance falloff in OnCollision; the circle has
        /// density 0.
        /// </summary>
        public ExplosionRadius(float _radius, Vector2 _position, float _playerDamage, Player _playerTriggeredBy, Boolean _fromSplodo)
        {
            fixture = FixtureFactory.CreateCircle(LevelManager.world, _radius, 0f, _position, this);

            fixture.CollisionFilter.CollisionCategories = _COLLCAT;
            fixture.CollisionFilter.CollidesWith = _COLLWITH;
            fixture.Body.BodyType = BodyType.Kinematic; // ensures no affect from forces on our bullets
            fixture.OnCollision += new OnCollisionEventHandler(OnCollision);
            playerDamage = _playerDamage;
            playerTriggeredBy = _playerTriggeredBy;
            lifeTimer = _lifeTiming;
            hitSomething = false;
            fromSplodo = _fromSplodo;
            
            radius = _radius;
            position = _position;

            DebrisManager.explosionList.Add(this);
        }

        public Boolean OnCollision(Fixture me, Fixture other, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // Both filters must agree: the other fixture has to list Cat20 among the categories it
            // collides with.
            if ((other.CollisionFilter.CollidesWith & _COLLCAT) == _COLLCAT)
            {
                // Distance is measured to the other body's origin, not to its nearest point.
                float dist = Util.Distance(position, other.Body.Position);
                if ((other.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
                {
                    Block block = (Block)other.UserData;
                    block.TakeExplosionDamage(dist, radius, fromSplodo);
                }
                else if ((other.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2) 
                {
                    Avatar player = (Avatar)other.UserData;
                    player.TakeExplosionDamage(dist, radius, playerDamage);
                }
                else if ((other.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
                {
                    Enemy enemy = (Enemy)other.UserData;
                    enemy.lastHurtBy = playerTriggeredBy;
                    // Smashers take the flat grenade value from their own damage table, ignoring
                    // distance.
                    if (enemy is Smasher)
                    {
                        enemy.TakeDamage(enemy.weaponDamage[(int)Weapon.GRENADE]);
                    }
                    else enemy.TakeExplosionDamage(dist, radius);
                }
                else if ((other.CollisionFilter.CollisionCategories & Category.Cat8) == Category.Cat8)
                {
                    Bomb bomb = (Bomb)other.UserData;
                    bomb.triggeredBy = playerTriggeredBy;
                    // Every bomb in reach records who set it off, but only one nearer than
                    // Bomb._explodeDist gets explodeTimer set to 1.
                    if (dist < Bomb._explodeDist) 
                        bomb.explodeTimer = 1;
                }
                // Any accepted contact flags a hit so the next Update removes the explosion;
                // contacts reported before that Update are still damaged.
                hitSomething = true;
            }

            // Returning false disables the contact, so the explosion never pushes bodies.
            return false;
        }

        public void Update()
        {
            lifeTimer--;
            if (lifeTimer == 0 || hitSomething)
            {
                DebrisManager._explosionDeadList.Add(this);
                LevelManager.world.RemoveBody(fixture.Body);
            }
        }
    }
}
