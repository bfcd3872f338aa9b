/*
 * Wraps a square dynamic physics fixture in the shared physics world that can explode after a
 * countdown of Update calls. The constructor registers the bomb in a capped shared list, evicting
 * the oldest bomb once the cap is reached. Update copies the body's position and rotation for
 * drawing, kills bombs that fall below the level floor, and runs the countdown. Explode applies
 * the blast once and then calls Die, which removes the body and queues the bomb on the debris
 * manager's dead list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace Tetramayhem
{
    public class Bomb
    {

        private const float _BODYWIDTH = 1.25f;
        private const float _DENSITY = 0.5f;
        private const float _FRICTION = 0.5f;
        /// <summary>
        /// Blast radius, passed to Weapons.Explode along with _force and _playerDamage.
        /// </summary>
        private const float _radius = 4f;
        private const float _force = 0.07f;
        private const float _playerDamage = 30f;

        public const float _explodeDist = 2.5f;

        public Fixture fixture;
        public Vector2 pos;
        float rot;

        /// <summary>
        /// Categories this fixture reports itself as; Farseer only makes a contact when each side's
        /// category is in the other side's CollidesWith mask.
        /// </summary>
        private Category _COLLCAT = Category.Cat8 | Category.Cat11 | Category.Cat12 | Category.Cat13;
        private Category _COLLWITH = Category.Cat1 | Category.Cat5 | Category.Cat6 | Category.Cat8 |
                                            Category.Cat9 | Category.Cat20;

        /// <summary>
        /// Counts Update calls until the blast, and zero means not armed; setting it to 60 makes
        /// the 60th following Update call Explode.
        /// </summary>
        public int explodeTimer = 0;
        /// <summary>
        /// Makes Explode act once, even if both the countdown and a direct call reach it.
        /// </summary>
        private bool exploded = false;

        /// <summary>
        /// Player credited with the blast and passed to Weapons.Explode; it stays null unless a
        /// caller sets it.
        /// </summary>
        public Player triggeredBy = null;

        public Bomb(Vector2 _pos)
        {
            // The final argument attaches this Bomb as the fixture's user data, so collision code
            // can get from the fixture back to the bomb.
            fixture = FixtureFactory.CreateRectangle(LevelManager.world, _BODYWIDTH, _BODYWIDTH, _DENSITY, Vector2.Zero, this);

            fixture.CollisionFilter.CollisionCategories = _COLLCAT;
            fixture.CollisionFilter.CollidesWith = _COLLWITH;

            fixture.Body.Position = _pos;

            fixture.Body.BodyType = BodyType.Dynamic;
            fixture.Friction = _FRICTION;

            // At the cap, the oldest bomb at index 0 is killed and dropped before this one is
            // added, so the count stays at the cap.
            if (DebrisManager.bombList.Count == DebrisManager._MAXBOMBS)
            {
                DebrisManager.bombList[0].Die();
                DebrisManager.bombList.RemoveAt(0);
            }

            DebrisManager.bombList.Add(this);
        }

        public void Update()
        {
            pos = fixture.Body.Position;
            // Stored negated and passed unchanged to the sprite draw.
            rot = -fixture.Body.Rotation;

            // A bomb that falls below the floor is removed without exploding.
            if (pos.Y < LevelManager.lowestY)
                Die();

            if (explodeTimer > 0)
            {
                explodeTimer--;
                if (explodeTimer == 0)
                    Explode();
            }
        }

        public void Explode()
        {
            if (!exploded)
            {
                exploded = true;
                Weapons.Explode(pos, _radius, _force, _playerDamage, triggeredBy, false);
                Weapons.DrawLargeExplosion(pos);
                Die();
            }
        }

        public void Die()
        {
            LevelManager.world.RemoveBody(fixture.Body);
            DebrisManager._bombDeadList.Add(this);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            // Draws at the caller's drawPos, not at pos, with layer depth 0.9.
            spriteBatch.Draw(Graphics.bomb.texture, drawPos, null, Color.White, rot, Graphics.bomb.origin, Graphics.bomb.scale * Tetramayhem.SCALE, SpriteEffects.None, 0.9f);
        }
    }
}
