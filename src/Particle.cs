/*
 * Pooled visual particles: BuildAllParticlesInMemory registers one ParticleTypeInfo template per
 * ParticleType and preallocates _MAXINSTANCES dead Particles for each. NewInitializedParticle
 * takes a dead instance, or the oldest one when none is free, and moves it to the end of its pool.
 * It then randomizes lifetime, velocity, rotation, scale and alpha from the template and adds the
 * particle to a render list chosen by the template's layer. SetPosition and the other setters
 * override these spawn values afterwards. Each Update call ages and moves the particle by one
 * frame; when its life runs out it is flagged dead and added to the matching dead list in
 * DebrisManager or Camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace Tetramayhem
{
    /// <summary>
    /// A generic particle type.
    /// </summary>
    public class Particle
    {
        #region Fields

        #region Storage
        /// <summary>
        /// Stores all prebuilt particle type data.
        /// </summary>
        private static Dictionary<ParticleType, ParticleTypeInfo> particleTypes;
        #endregion

        /// <summary>
        /// Key into the shared template table; every per-type setting is looked up through it.
        /// </summary>
        public ParticleType type;
        public Color tint;

        /// <summary>
        /// Frames left to live; Update subtracts one per call.
        /// </summary>
        protected int lifeLeft;
        protected internal Vector2 pos;
        /// <summary>
        /// Units per Update call, not per second, so motion speed follows the update rate.
        /// </summary>
        protected Vector2 velocity;
        protected internal float rot;
        /// <summary>
        /// Added to rot every frame when rotation is not taken from velocity.
        /// </summary>
        protected float rotVel;
        protected Vector2 scale;
        /// <summary>
        /// Multiplier applied to scale each frame; 1 keeps the size, above 1 grows it.
        /// </summary>
        protected float scaleVel;
        protected float alpha;
        /// <summary>
        /// Added to alpha each frame; negative values fade the particle out.
        /// </summary>
        protected float fadeRate;

        /// <summary>
        /// Determines if this particle has completed its lifetime and needs to be removed from the pool.
        /// </summary>
        public bool dead = true;

        /// <summary>
        /// Determines if this particle is drawn normal or horizontally flipped.
        /// </summary>
        private bool spriteFlipped = false;
        /// <summary>
        /// Records that rotVel's sign was flipped, so Update can accelerate the spin in the same
        /// direction.
        /// </summary>
        protected bool rotFlipped = false;

        #endregion

        #region Initialization

        /// <summary>
        /// Serves only a constructor for Particle specific particles.
        /// </summary>
        public Particle(ParticleType _type) { type = _type; }

        /// <summary>
        /// When a particle is drawn from the pool, its fields are activated in this method.
        /// Same as spawning.
        /// </summary>
        public void InitializePart()
        {
            // Flags are reset because instances are reused and would otherwise keep their last
            // values. pos is not set here, so a recycled particle keeps its old position until
            // SetPosition is called.
            dead = false;
            spriteFlipped = false;
            rotFlipped = false;

            // Horizontal flip is a coin flip, and only for templates that allow it.
            if (particleTypes[type]._spriteFlip)
            {
                if (Util.CoinFlip())
                {
                    spriteFlipped = true;
                }
            }

            // The random lifetime is truncated to whole frames.
            lifeLeft = (int)Util.getRandomFloat(particleTypes[type]._lifetimeBase, particleTypes[type]._lifetimeOffsetMax);

            tint = particleTypes[type]._tint;

            velocity.X = Util.getRandomFloat(particleTypes[type]._startVelBase.X, particleTypes[type]._startVelOffsetMax.X);
            // Flipping after the draw mirrors the drawn speed, so a draw of 2.5 becomes either 2.5
            // or -2.5.
            if (particleTypes[type]._velXCanFlip)
            {
                if (Util.CoinFlip())
                {
                    velocity.X *= -1;
                }
            }
            velocity.Y = Util.getRandomFloat(particleTypes[type]._startVelBase.Y, particleTypes[type]._startVelOffsetMax.Y);
            if (particleTypes[type]._velYCanFlip)
            {
                if (Util.CoinFlip())
                {
                    velocity.Y *= -1;
                }
            }

            // Y is negated for the angle, so a velocity of (0, -1) gives atan2(1, 0) = π/2. This
            // branch leaves rotVel and rotFlipped unset, but Update then recomputes rot from
            // velocity instead of using them.
            if (particleTypes[type]._rotBasedOnVel)
            {
                rot = (float)Math.Atan2(-velocity.Y, velocity.X);
            }
            else
            {
                // Angle and spin speed are drawn separately; a coin flip may reverse the spin, and
                // rotFlipped records it.
                rot = Util.getRandomFloat(particleTypes[type]._startRotBase, particleTypes[type]._startRotOffsetMax);
                rotVel = Util.getRandomFloat(particleTypes[type]._startRotVelBase, particleTypes[type]._startRotVelOffsetMax);
                if (particleTypes[type]._rotDirCanFlip)
                {
                    if (Util.CoinFlip())
                    {
                        rotVel = -rotVel;
                        rotFlipped = true;
                    }
                }
            }

            scale.X = Util.getRandomFloat(particleTypes[type]._startScaleBase.X, particleTypes[type]._startScaleOffsetMax.X);
            if (particleTypes[type]._keepScaleRatio)
            {
                // Keeps the base aspect ratio: base scale (2, 1) with a drawn X of 3 gives Y = 3 *
                // 1 / 2 = 1.5.
                scale.Y = scale.X * particleTypes[type]._startScaleBase.Y / particleTypes[type]._startScaleBase.X;
            }
            else
            {
                scale.Y = Util.getRandomFloat(particleTypes[type]._startScaleBase.Y, particleTypes[type]._startScaleOffsetMax.Y);
            }
            scaleVel = Util.getRandomFloat(particleTypes[type]._startScaleVelBase, particleTypes[type]._startScaleVelOffsetMax);

            // Starting alpha and fade rate are drawn per spawn, so particles of one type fade at
            // different speeds.
            alpha = Util.getRandomFloat(particleTypes[type]._startAlphaBase, particleTypes[type]._startAlphaOffsetMax);
            fadeRate = Util.getRandomFloat(particleTypes[type]._startFadeRateBase, particleTypes[type]._startFadeRateOffsetMax);

            // Each spawned particle goes to exactly one render list; any layer not matched above,
            // BGBACK included, falls through to Camera.partBackList.
            if (particleTypes[type]._layer == ParticleLayer.FRONT)
                DebrisManager.frontParticleList.Add(this);
            else if (particleTypes[type]._layer == ParticleLayer.MIDDLE)
                DebrisManager.middleParticleList.Add(this);
            else if (particleTypes[type]._layer == ParticleLayer.ADDITIVE)
                DebrisManager.additiveParticleList.Add(this);
            else if (particleTypes[type]._layer == ParticleLayer.BACK)
                DebrisManager.backParticleList.Add(this);

            else if (particleTypes[type]._layer == ParticleLayer.BGFORE)
                Camera.partForeList.Add(this);
            else if (particleTypes[type]._layer == ParticleLayer.BGMID1)
                Camera.partMid1List.Add(this);
            else if (particleTypes[type]._layer == ParticleLayer.BGMID2)
                Camera.partMid2List.Add(this);
            else
                Camera.partBackList.Add(this);
        }

        /// <summary>
        /// Sets the position of the specified particle.
        /// </summary>
        public void SetPosition(Vector2 _pos)
        {
            // Each axis is drawn separately from the given point with the template's position
            // offset, so the spread of a burst follows the template.
            pos.X = Util.getRandomFloat(_pos.X, particleTypes[type]._startPosOffsetMax.X);
            pos.Y = Util.getRandomFloat(_pos.Y, particleTypes[type]._startPosOffsetMax.Y);
        }

        /// <summary>
        /// Adds velocity to this particle in the given direction plus its own.
        /// </summary>
        public void AddVelocity(Vector2 _vel)
        {
            // Only the direction of _vel is used; its length is ignored. The result overwrites the
            // velocity from InitializePart: with _vel (0, 5), _addVelMag 3 and a zero base, the
            // new base is about (0, 3) before the random offset. The flip options are not applied
            // here.
            float theta = (float)Math.Atan2(_vel.Y, _vel.X);
            velocity.X = Util.getRandomFloat((float)Math.Cos(theta) * particleTypes[type]._addVelMag + particleTypes[type]._startVelBase.X, particleTypes[type]._startVelOffsetMax.X);
            velocity.Y = Util.getRandomFloat((float)Math.Sin(theta) * particleTypes[type]._addVelMag + particleTypes[type]._startVelBase.Y, particleTypes[type]._startVelOffsetMax.Y);
        }

        /// <summary>
        /// Sets the rotation of this particle.
        /// </summary>
        public void SetRotation(float _rot)
        {
            // Replaces the rotation from InitializePart, drawn from the given angle with the
            // template's rotation offset.
            rot = Util.getRandomFloat(_rot, particleTypes[type]._startRotOffsetMax);
        }

        /// <summary>
        /// Sets the size of this particle.
        /// </summary>
        public void SetScale(Vector2 _scale)
        {
            // The offset is scaled by the same factor as the requested size: with base X 2, offset
            // 0.5 and requested X 4, the offset becomes 0.5 * 4 / 2 = 1. A base of zero leaves
            // that factor undefined.
            scale.X = Util.getRandomFloat(_scale.X, particleTypes[type]._startScaleOffsetMax.X * (_scale.X / particleTypes[type]._startScaleBase.X));
            if (particleTypes[type]._keepScaleRatio)
            {
                scale.Y = scale.X * particleTypes[type]._startScaleBase.Y / particleTypes[type]._startScaleBase.X;
            }
            else
            {
                scale.Y = Util.getRandomFloat(_scale.Y, particleTypes[type]._startScaleOffsetMax.Y * (_scale.Y / particleTypes[type]._startScaleBase.Y));
            }
        }

        /// <summary>
        /// Sets the tint of this particle.
        /// </summary>
        public void SetTint(Color _tint)
        {
            // Replaces the template tint chosen in InitializePart, for this spawn only.
            tint = _tint;
        }

        /// <summary>
        /// Builds all particles known to tetramayhem.
        /// </summary>
        public static void BuildAllParticlesInMemory()
        {
            // A new table is created on every call, which discards existing pools; particles
            // handed out earlier no longer belong to any pool.
            particleTypes = new Dictionary<ParticleType, ParticleTypeInfo>();

            ParticleTypeInfo part;

            part = new LightExplosion();
            // Dictionary.Add throws if two templates report the same type, so each template class
            // must map to its own ParticleType.
            particleTypes.Add(part.type, part);
            part = new DarkExplosion();
            particleTypes.Add(part.type, part);
            part = new LightToxicExplosion();
            particleTypes.Add(part.type, part);
            part = new DarkToxicExplosion();
            particleTypes.Add(part.type, part);
            part = new ShockwaveBottom();
            particleTypes.Add(part.type, part);
            part = new ShockwaveTop();
            particleTypes.Add(part.type, part);
            part = new PollutionSpatter();
            particleTypes.Add(part.type, part);
            part = new PollutionBurst();
            particleTypes.Add(part.type, part);
            part = new GooSpatter();
            particleTypes.Add(part.type, part);
            part = new GlueSpatter();
            particleTypes.Add(part.type, part);
            part = new MuzzleLine();
            particleTypes.Add(part.type, part);
            part = new SparkLine();
            particleTypes.Add(part.type, part);
            part = new SparkDot();
            particleTypes.Add(part.type, part);
            part = new Dirt();
            particleTypes.Add(part.type, part);
            part = new CartridgeLeft();
            particleTypes.Add(part.type, part);
            part = new CartridgeRight();
            particleTypes.Add(part.type, part);
            part = new ShellLeft();
            particleTypes.Add(part.type, part);
            part = new ShellRight();
            particleTypes.Add(part.type, part);
            part = new Flower();
            particleTypes.Add(part.type, part);
            part = new Leaf();
            particleTypes.Add(part.type, part);
            part = new WhiteGlow();
            particleTypes.Add(part.type, part);
            part = new RedGlow();
            particleTypes.Add(part.type, part);
            part = new GreenGlow();
            particleTypes.Add(part.type, part);
            part = new BlueGlow();
            particleTypes.Add(part.type, part);
            part = new YellowGlow();
            particleTypes.Add(part.type, part);
            part = new IRLGlow();
            particleTypes.Add(part.type, part);
            part = new IRLBlast();
            particleTypes.Add(part.type, part);
            part = new GrenadeSmoke();
            particleTypes.Add(part.type, part);
            part = new AcidSmoke1();
            particleTypes.Add(part.type, part);
            part = new AcidSmoke2();
            particleTypes.Add(part.type, part);
            part = new AcidSmoke3();
            particleTypes.Add(part.type, part);
            part = new BurnSmoke1();
            particleTypes.Add(part.type, part);
            part = new BurnSmoke2();
            particleTypes.Add(part.type, part);
            part = new BurnSmoke3();
            particleTypes.Add(part.type, part);
            part = new Dust1();
            particleTypes.Add(part.type, part);
            part = new Dust2();
            particleTypes.Add(part.type, part);
            part = new Dust3();
            particleTypes.Add(part.type, part);
            part = new BeigeShrapnel1();
            particleTypes.Add(part.type, part);
            part = new BeigeShrapnel2();
            particleTypes.Add(part.type, part);
            part = new BeigeShrapnel3();
            particleTypes.Add(part.type, part);
            part = new BlueShrapnel1();
            particleTypes.Add(part.type, part);
            part = new BlueShrapnel2();
            particleTypes.Add(part.type, part);
            part = new BlueShrapnel3();
            particleTypes.Add(part.type, part);
            part = new GreenShrapnel1();
            particleTypes.Add(part.type, part);
            part = new GreenShrapnel2();
            particleTypes.Add(part.type, part);
            part = new GreenShrapnel3();
            particleTypes.Add(part.type, part);
            part = new GreyShrapnel1();
            particleTypes.Add(part.type, part);
            part = new GreyShrapnel2();
            particleTypes.Add(part.type, part);
            part = new GreyShrapnel3();
            particleTypes.Add(part.type, part);
            part = new RedShrapnel1();
            particleTypes.Add(part.type, part);
            part = new RedShrapnel2();
            particleTypes.Add(part.type, part);
            part = new RedShrapnel3();
            particleTypes.Add(part.type, part);
            part = new YellowShrapnel1();
            particleTypes.Add(part.type, part);
            part = new YellowShrapnel2();
            particleTypes.Add(part.type, part);
            part = new YellowShrapnel3();
            particleTypes.Add(part.type, part);
            part = new HealthSpark();
            particleTypes.Add(part.type, part);
            part = new Combo2();
            particleTypes.Add(part.type, part);
            part = new Combo3();
            particleTypes.Add(part.type, part);
            part = new Combo4();
            particleTypes.Add(part.type, part);
            part = new Combo5();
            particleTypes.Add(part.type, part);
            part = new Combo6();
            particleTypes.Add(part.type, part);
            part = new Combo7();
            particleTypes.Add(part.type, part);
            part = new Combo8();
            particleTypes.Add(part.type, part);
            part = new Combo9();
            particleTypes.Add(part.type, part);
            part = new Combo10();
            particleTypes.Add(part.type, part);
            part = new BGForeSmoke1();
            particleTypes.Add(part.type, part);
            part = new BGForeSmoke2();
            particleTypes.Add(part.type, part);
            part = new BGForeSmoke3();
            particleTypes.Add(part.type, part);
            part = new BGMid1Smoke1();
            particleTypes.Add(part.type, part);
            part = new BGMid1Smoke2();
            particleTypes.Add(part.type, part);
            part = new BGMid1Smoke3();
            particleTypes.Add(part.type, part);
            part = new BGMid2Smoke1();
            particleTypes.Add(part.type, part);
            part = new BGMid2Smoke2();
            particleTypes.Add(part.type, part);
            part = new BGMid2Smoke3();
            particleTypes.Add(part.type, part);
            part = new BGBackSmoke1();
            particleTypes.Add(part.type, part);
            part = new BGBackSmoke2();
            particleTypes.Add(part.type, part);
            part = new BGBackSmoke3();
            particleTypes.Add(part.type, part);

            // Each pool is filled once with new instances that start dead, so all of them are free
            // for NewInitializedParticle.
            foreach (ParticleTypeInfo item in particleTypes.Values)
            {
                item.instances = new List<Particle>();
                item.instances.Capacity = item._MAXINSTANCES;

                for (int i = 0; i < item._MAXINSTANCES; i++)
                {
                    item.instances.Add(new Particle(item.type));
                }
            }

        }

        /// <summary>
        /// Kills all particles known to tetramayhem in memory to prep for level switch.
        /// </summary>
        public static void KillAllParticlesInMemory()
        {
            // Nothing to do before BuildAllParticlesInMemory has run.
            if (particleTypes == null) return;

            foreach (ParticleTypeInfo item in particleTypes.Values)
            {
                for (int i = 0; i < item._MAXINSTANCES; i++)
                {
                    // Background-layer particles are left alive so they carry over a level switch.
                    // Only the dead flag is set; the render lists are not touched.
                    if (item._layer != ParticleLayer.BGFORE && item._layer != ParticleLayer.BGMID1 && item._layer != ParticleLayer.BGMID2 && item._layer != ParticleLayer.BGBACK)
                    {
                        item.instances[i].dead = true;
                    }
                }
            }
        }

        #endregion

        #region Instantiation

        /// <summary>
        /// Searches the unlimited size pool for a particle that isn't being updated.  Initializes it then gives it back.
        /// </summary>
        public static Particle NewInitializedParticle(ParticleType type)
        {
            Particle part = null;
            // Stops at the first dead instance; if none is dead, part ends as the last one in the
            // list.
            for (int i = 0; i < particleTypes[type].instances.Count; i++)
            {
                part = particleTypes[type].instances[i];
                if (particleTypes[type].instances[i].dead)
                {
                    break;
                }
            }
            // When every instance is in use, the one at index 0 is taken instead. Because used
            // instances are moved to the end, index 0 is the one handed out longest ago. An empty
            // pool leaves part null, and this line throws.
            if (!part.dead) part = particleTypes[type].instances[0];

            // Moving the chosen instance to the end keeps the pool ordered by last use.
            particleTypes[type].instances.Remove(part);
            part.InitializePart();
            // Re-adding keeps the pool count at _MAXINSTANCES, which KillAllParticlesInMemory
            // relies on when indexing.
            particleTypes[type].instances.Add(part);

            return part;
        }

        #endregion

        #region Logic

        /// <summary>
        /// Runs all logic for an individual particle.
        /// </summary>
        public virtual void Update()
        {
            lifeLeft--;
            // Dying only queues the particle in its layer's dead list; the rest of this call still
            // moves and ages it.
            if (lifeLeft <= 0)
            {
                dead = true;
                // The dead list is picked by the same layer test as in InitializePart, so the
                // particle is queued for removal from the list it was added to.
                if (particleTypes[type]._layer == ParticleLayer.FRONT)
                    DebrisManager._frontParticleDeadList.Add(this);
                else if (particleTypes[type]._layer == ParticleLayer.MIDDLE)
                    DebrisManager._middleParticleDeadList.Add(this);
                else if (particleTypes[type]._layer == ParticleLayer.ADDITIVE)
                    DebrisManager._additiveParticleDeadList.Add(this);
                else if (particleTypes[type]._layer == ParticleLayer.BACK)
                    DebrisManager._backParticleDeadList.Add(this);
                else if (particleTypes[type]._layer == ParticleLayer.BGFORE)
                    Camera._partForeDeadList.Add(this);
                else if (particleTypes[type]._layer == ParticleLayer.BGMID1)
                    Camera._partMid1DeadList.Add(this);
                else if (particleTypes[type]._layer == ParticleLayer.BGMID2)
                    Camera._partMid2DeadList.Add(this);
                else
                    Camera._partBackDeadList.Add(this);
            }

            pos += velocity;
            // _acceleration multiplies velocity, so 0.9 removes a tenth of it each frame; _wind is
            // then added as a constant push.
            velocity *= particleTypes[type]._acceleration;
            velocity += particleTypes[type]._wind;

            //If velocity is outside the range, put it there.
            if (velocity.X > particleTypes[type]._maxVelVals.X && particleTypes[type]._maxVelVals.X != 0)
            {
                // A limit of zero means no limit on that side, so a velocity can't be clamped to
                // exactly zero.
                velocity.X = particleTypes[type]._maxVelVals.X;
            }
            if (velocity.Y > particleTypes[type]._maxVelVals.Y && particleTypes[type]._maxVelVals.Y != 0)
            {
                velocity.Y = particleTypes[type]._maxVelVals.Y;
            }
            if (velocity.X < particleTypes[type]._minVelVals.X && particleTypes[type]._minVelVals.X != 0)
            {
                velocity.X = particleTypes[type]._minVelVals.X;
            }
            if (velocity.Y < particleTypes[type]._minVelVals.Y && particleTypes[type]._minVelVals.Y != 0)
            {
                velocity.Y = particleTypes[type]._minVelVals.Y;
            }

            // Velocity-based rotation is recomputed each frame, so the sprite keeps pointing along
            // its path as wind and damping bend it.
            if (particleTypes[type]._rotBasedOnVel)
            {
                rot = (float)Math.Atan2(-velocity.Y, velocity.X);
            }
            else
            {
                rot += rotVel;
                //if CW, add a positive offset.  If CCW add a negative.  This should mean they are ADDING to the current spin rather than just DECREASING it all the time.
                if (!rotFlipped)
                    rotVel += particleTypes[type]._rotAccel;
                else
                    rotVel -= particleTypes[type]._rotAccel;
            }

            // Growth compounds: with scaleVel 1.05, a scale of 1 becomes 1.05, then about 1.10,
            // while _scaleAccel shifts the rate itself.
            scale *= scaleVel;
            scaleVel += particleTypes[type]._scaleAccel;

            alpha += fadeRate;
            // Alpha is kept from going below zero but is not capped above.
            if (alpha < 0) alpha = 0;
            // fadeAccel changes the fade rate itself, so a fade can speed up or reverse over a
            // lifetime.
            fadeRate += particleTypes[type]._fadeAccel;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws this particle.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, Vector2 drawPos)
        {
            // Only the flip chosen in InitializePart mirrors the sprite; rotation is applied
            // separately.
            SpriteEffects effects = SpriteEffects.None;
            if (spriteFlipped) effects = SpriteEffects.FlipHorizontally;
            // tint * alpha scales all four color channels, fading the particle by alpha.
            spriteBatch.Draw(particleTypes[type]._texture, drawPos, null, tint * alpha, rot, particleTypes[type]._origin, scale, effects, 0.0f);

        }

        #endregion

        /// <summary>
        /// The twelve background smoke types, three per background layer, listed from the
        /// foreground layer to the back layer.
        /// </summary>
        public static ParticleType[] bgSmokeTypes =
            new ParticleType[]{
            ParticleType.BGFORESMOKE1, 
            ParticleType.BGFORESMOKE2, 
            ParticleType.BGFORESMOKE3, 

            ParticleType.BGMID1SMOKE1, 
            ParticleType.BGMID1SMOKE2, 
            ParticleType.BGMID1SMOKE3,

            ParticleType.BGMID2SMOKE1, 
            ParticleType.BGMID2SMOKE2, 
            ParticleType.BGMID2SMOKE3, 

            ParticleType.BGBACKSMOKE1, 
            ParticleType.BGBACKSMOKE2, 
            ParticleType.BGBACKSMOKE3
            };

        
    }
}
