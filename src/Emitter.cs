/*
 * Spawns particles of one type at a stored position for a limited number of Update calls, at a
 * rate that may be fractional, then marks itself dead. A new instance starts dead, so Update does
 * nothing until an InitializeEmitter overload arms it; each overload returns the same object so
 * setup and use fit in one expression. Per-particle overrides use sentinels (zero vectors, NaN
 * rotation, white tint) to mean that the particle keeps what its type gave it.
 */
using Microsoft.Xna.Framework;

namespace Tetramayhem
{
    public class Emitter
    {
        public bool dead;
        ParticleType type;
        public Vector2 pos;
        int lifetime;
        float partsPerStep;
        Vector2 partVel = Vector2.Zero;
        float partRot = float.NaN;
        Vector2 partScale = Vector2.Zero;
        Color partTint = Color.White;
        /// <summary>
        /// InitializeEmitter never resets this, so a reused emitter keeps any leftover fraction
        /// from its previous run.
        /// </summary>
        float currParts = 0;

        public Emitter() : base() {
            dead = true;
        }

        /// <summary>
        /// Because the sentinels double as "not given", a caller cannot request an exact zero scale
        /// or a white tint override here.
        /// </summary>
        public Emitter InitializeEmitter(ParticleType _type, Vector2 _pos, int _lifetime, 
            float _perStep, Vector2 _velDir, float _rot, Vector2 _scale, Color _tint) {
            dead = false;
            type = _type;
            pos = _pos;
            lifetime = _lifetime;
            partsPerStep = _perStep;
            partVel = _velDir;
            partRot = _rot;
            partScale = _scale;
            partTint = _tint;
            return this;
        }
        /// <summary>
        /// Shorter overloads fill the omitted settings with the sentinels; the one ending in a
        /// float sets rotation, the one ending in a Vector2 sets velocity.
        /// </summary>
        public Emitter InitializeEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep) {
            return InitializeEmitter(_type, _pos, _lifetime, _perStep, Vector2.Zero, float.NaN, Vector2.Zero, Color.White);
        }
        public Emitter InitializeEmitter(ParticleType _type, Vector2 _pos, int _lifetime, 
            float _perStep, Vector2 _velDir) {
            return InitializeEmitter(_type, _pos, _lifetime, _perStep, _velDir, float.NaN, Vector2.Zero, Color.White);
        }
        public Emitter InitializeEmitter(ParticleType _type, Vector2 _pos, int _lifetime,
            float _perStep, float _rot) {
            return InitializeEmitter(_type, _pos, _lifetime, _perStep, Vector2.Zero, _rot, Vector2.Zero, Color.White);
        }
        public Emitter InitializeEmitter(ParticleType _type, Vector2 _pos, int _lifetime,
            float _perStep, Vector2 _velDir, float _rot) {
            return InitializeEmitter(_type, _pos, _lifetime, _perStep, _velDir, _rot, Vector2.Zero, Color.White);
        }
        public Emitter InitializeEmitter(ParticleType _type, Vector2 _pos, int _lifetime,
            float _perStep, Vector2 _velDir, Vector2 _scale) {
            return InitializeEmitter(_type, _pos, _lifetime, _perStep, _velDir, float.NaN, _scale, Color.White);
        }
        public Emitter InitializeEmitter(ParticleType _type, Vector2 _pos, int _lifetime,
            float _perStep, Vector2 _velDir, float _rot, Vector2 _scale) {
            return InitializeEmitter(_type, _pos, _lifetime, _perStep, _velDir, _rot, _scale, Color.White);
        }

        public void Update() {
            if (dead) return;

            // With a rate of 0.4 the count goes 0.4, 0.8, then 1.2 on the third call, which spawns
            // one particle and leaves 0.2.
            currParts += partsPerStep;
            while (currParts >= 1) {
                currParts--;
                Particle part = Particle.NewInitializedParticle(type);
                part.SetPosition(pos);
                if (partVel != Vector2.Zero) part.AddVelocity(partVel);
                if (!float.IsNaN(partRot)) part.SetRotation(partRot);
                if (partScale != Vector2.Zero) part.SetScale(partScale);
                if (partTint != Color.White) part.SetTint(partTint);
            }

            // Counted after spawning, so a lifetime of 1 gives one spawning call, and a lifetime
            // of zero or less still spawns once before the emitter dies.
            lifetime--;
            if (lifetime <= 0) {
                dead = true;
            }
        }

    }
}
