/*
 * A pickup dropped at a given spot, holding either a health boost or a random weapon, as a dynamic
 * rectangle in LevelManager.world. The constructor registers it in DebrisManager.powerUpList,
 * evicting the oldest entry when the list is full. Update follows the body and kills the power up
 * when it falls below LevelManager.lowestY, and both Collect and Die move it into
 * DebrisManager._powerUpDeadList.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace Tetramayhem
{
    public class PowerUp
    {
        #region Fields

        private const float _BODYWIDTH = 1.5f;
        private const float _BODYHEIGHT = 1f;
        private const float _DENSITY = 0.5f;
        private const float _FRICTION = 0.5f;
        private const float _HEALTHBOOST = 25f;

        public Fixture fixture;
        public Vector2 pos;
        private float rot;

        public PowerUpType type;
        public float healthBoost = 0;
        public Weapon weaponGive;

        //Collisions: sits on blocks and ground, touched by players
        private Category _COLLCAT = Category.Cat5;
        private Category _COLLWITH = Category.Cat1 | Category.Cat2 | Category.Cat9;

        #endregion

        #region Constructors

        /// <summary>
        /// Drops a power up of the given type at the position of a powered up block.
        /// </summary>
        public PowerUp(Vector2 _pos, PowerUpType _type)
        {
            type = _type;
            // Health power ups keep the level's default weapon and a boost of 25. Others get no
            // boost and a weapon chosen by Util.Randomer over Weapons._gunProbs.
            weaponGive = LevelManager.currLevel.defaultWeapon;
            if (type == PowerUpType.HEALTH)
                healthBoost = _HEALTHBOOST;
            else
                weaponGive = (Weapon)Util.Randomer(Weapons._gunProbs);

            // The 1.5 by 1 box is created at the origin, then moved to _pos once its collision
            // filter is set.
            fixture = FixtureFactory.CreateRectangle(LevelManager.world, _BODYWIDTH, _BODYHEIGHT, _DENSITY, Vector2.Zero, this);
            fixture.CollisionFilter.CollisionCategories = _COLLCAT;
            fixture.CollisionFilter.CollidesWith = _COLLWITH;
            fixture.Friction = _FRICTION;
            fixture.Body.Position = _pos;
            fixture.Body.BodyType = BodyType.Dynamic;
            pos = _pos;

            // When the list is full, the oldest entry, at index 0, is killed and dropped before
            // this one is appended at the end.
            if (DebrisManager.powerUpList.Count == DebrisManager._MAXPOWERUPS)
            {
                DebrisManager.powerUpList[0].Die();
                DebrisManager.powerUpList.RemoveAt(0);
            }

            DebrisManager.powerUpList.Add(this);
        }

        #endregion

        #region Update

        public void Update()
        {
            pos = fixture.Body.Position;
            rot = -fixture.Body.Rotation;

            if (pos.Y < LevelManager.lowestY)
                Die();
        }

        /// <summary>
        /// Taken by a player: the power up goes away.
        /// </summary>
        public void Collect()
        {
            Die();
        }

        public void Die()
        {
            // A second call, such as Collect after the power up has fallen out, returns here. This
            // way the body is removed and the power up listed dead only once; the entry stays in
            // powerUpList.
            if (DebrisManager._powerUpDeadList.Contains(this)) return;
            LevelManager.world.RemoveBody(fixture.Body);
            DebrisManager._powerUpDeadList.Add(this);
        }

        #endregion

        #region Drawing

        public void Draw(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            //texture 0 is health, the rest follow the weapons from the SMG on
            int texture = (type == PowerUpType.HEALTH) ? 0 : (int)weaponGive;
            spriteBatch.Draw(Graphics.powerUps.textures[texture], drawPos, null, Color.White, rot, Graphics.powerUps.origin,
                Graphics.powerUps.scale, SpriteEffects.None, Graphics._powerUpsDepth);
        }

        #endregion
    }
}
