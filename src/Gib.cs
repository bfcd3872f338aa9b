/*
 * Pooled debris pieces: the constructor builds a small dynamic circle in LevelManager.debrisWorld
 * and leaves it disabled. Reset enables it and throws it from a position, and Update copies the
 * body's pose each frame, disabling it once it falls below LevelManager.lowestY. Draw shows only
 * enabled gibs, and a disabled gib keeps its fixture, so a later Reset can throw it again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace Tetramayhem
{
    /// <summary>
    /// A piece of trash dropped by a killed enemy. Gibs are pooled in the debris world.
    /// </summary>
    public class Gib
    {
        #region Fields

        private const float _BODYRADIUS = 0.25f;
        private const float _DENSITY = 1f;
        private const float _FRICTION = 0.8f;

        private static Vector2 _launchVelocity = new Vector2(0, 6f);
        private const float _launchSpread = 4f;

        public Fixture fixture;
        public Vector2 pos;
        private float rot;
        private GibType type;

        #endregion

        #region Constructors

        public Gib(Vector2 _pos)
        {
            fixture = FixtureFactory.CreateCircle(LevelManager.debrisWorld, _BODYRADIUS, _DENSITY, _pos, this);
            fixture.Body.BodyType = BodyType.Dynamic;
            fixture.Friction = _FRICTION;
            // The gib starts out of the simulation; it only moves and draws after Reset.
            fixture.Body.Enabled = false;
        }

        #endregion

        #region Update

        /// <summary>
        /// Throws this gib out at the given position.
        /// </summary>
        public void Reset(Vector2 _pos, Vector2 _vel)
        {
            // The random type indexes Graphics.gibImages in Draw, so it is drawn from that array's
            // length.
            type = (GibType)Util.randy.Next(Graphics.gibImages.Length);
            fixture.Body.Enabled = true;
            fixture.Body.Position = _pos;
            fixture.Body.Rotation = Util.getRandomFloat(0, MathHelper.Pi);
            // Sums the caller's velocity, the fixed (0, 6) launch and a random offset with bounds
            // 0 to 4 on X and 0 to 2 on Y. For example, a caller velocity of (1, 0) gives between
            // (1, 6) and (5, 8).
            fixture.Body.LinearVelocity = _vel + _launchVelocity + new Vector2(Util.getRandomFloat(0, _launchSpread), Util.getRandomFloat(0, _launchSpread / 2));
            pos = _pos;
        }

        public void Update()
        {
            if (fixture.Body.Enabled)
            {
                pos = fixture.Body.Position;
                rot = -fixture.Body.Rotation;

                if (pos.Y < LevelManager.lowestY) Clean();
            }
        }

        /// <summary>
        /// Takes the gib out of the world.
        /// </summary>
        public void Clean()
        {
            fixture.Body.Enabled = false;
        }

        #endregion

        #region Drawing

        public void Draw(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            if (fixture.Body.Enabled)
            {
                Image image = Graphics.gibImages[(int)type];
                spriteBatch.Draw(image.texture, drawPos, null, Color.White, rot, image.origin, image.scale, SpriteEffects.None, 0);
            }
        }

        #endregion
    }
}
