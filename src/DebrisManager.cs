/*
 * Keeps all of the game's short-lived debris in shared static pools and lists. Gibs and goo sit in
 * fixed queues, and emitters in a fixed pool. Power-ups, four layers of particles, bombs, grenades
 * and explosion radii sit in growable lists. Reset replaces these collections and marks the
 * emitters dead, and BuildEmitters must fill emitterList before Update or NewEmitter run. Each
 * Update advances the emitters first, then every other collection. Only then does it remove the
 * objects queued on the matching dead lists. Gibs and goo have no dead list; MakeGibs reuses gibs
 * by resetting the oldest entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tetramayhem
{
    public static class DebrisManager
    {
        /// <summary>
        /// Size of the emitter pool built by BuildEmitters; NewEmitter recycles an entry instead of
        /// adding one, so the count stays at this size.
        /// </summary>
        public const int _MAXEMITTERS = 30;

        /// <summary>
        /// Number of gibs preallocated by Reset; MakeGibs cycles through this fixed set rather than
        /// creating new gibs.
        /// </summary>
        public const int _MAXGIBS = 50;
        public const int _MAXBOMBS = 10;
        public const int _MAXPOWERUPS = 8;

        /// <summary>
        /// Number of goo objects preallocated by Reset.
        /// </summary>
        public const int _MAXGOO = 30;

        /// <summary>
        /// Used as a ring: the front is the gib reset longest ago and the back the one reset most
        /// recently.
        /// </summary>
        public static Queue<Gib> gibList;
        public static List<PowerUp> powerUpList;
        /// <summary>
        /// Power-ups placed here are taken out of powerUpList at the end of the next Update, after
        /// all update loops have finished.
        /// </summary>
        public static List<PowerUp> _powerUpDeadList;

        public static List<Emitter> emitterList;

        /// <summary>
        /// Each particle layer has its own dead list, drained at the end of Update in the same way
        /// as the other dead lists.
        /// </summary>
        public static List<Particle> frontParticleList;
        public static List<Particle> _frontParticleDeadList;
        public static List<Particle> middleParticleList;
        public static List<Particle> _middleParticleDeadList;
        public static List<Particle> additiveParticleList;
        public static List<Particle> _additiveParticleDeadList;
        public static List<Particle> backParticleList;
        public static List<Particle> _backParticleDeadList;

        public static List<Bomb> bombList;
        public static List<Bomb> _bombDeadList;

        public static List<Grenade> grenadeList;
        public static List<Grenade> _grenadeDeadList;

        public static Queue<Goo> gooList;

        public static List<ExplosionRadius> explosionList;
        public static List<ExplosionRadius> _explosionDeadList;

        /// <summary>
        /// Emitters are only marked dead, so the pool from BuildEmitters survives a reset and can
        /// be handed out again. Every other collection is replaced, dropping whatever it held. The
        /// gib and goo queues are refilled with fresh objects at the origin so that MakeGibs always
        /// has _MAXGIBS entries to dequeue.
        /// </summary>
        public static void Reset()
        {
            Particle.KillAllParticlesInMemory();
            KillAllEmitters();

            gibList = new Queue<Gib>(_MAXGIBS);
            for (int i = 0; i < _MAXGIBS; i++)
            {
                gibList.Enqueue(new Gib(Vector2.Zero));
            }

            powerUpList = new List<PowerUp>();
            _powerUpDeadList = new List<PowerUp>();

            frontParticleList = new List<Particle>();
            _frontParticleDeadList = new List<Particle>();

            middleParticleList = new List<Particle>();
            _middleParticleDeadList = new List<Particle>();

            additiveParticleList = new List<Particle>();
            _additiveParticleDeadList = new List<Particle>();

            backParticleList = new List<Particle>();
            _backParticleDeadList = new List<Particle>();

            bombList = new List<Bomb>();
            _bombDeadList = new List<Bomb>();

            grenadeList = new List<Grenade>();
            _grenadeDeadList = new List<Grenade>();

            gooList = new Queue<Goo>(_MAXGOO);
            for (int i = 0; i < _MAXGOO; i++)
            {
                gooList.Enqueue(new Goo(Vector2.Zero, Vector2.Zero));
            }

            explosionList = new List<ExplosionRadius>();
            _explosionDeadList = new List<ExplosionRadius>();
        }

        /// <summary>
        /// Reset a number of gibs at a certain location
        /// </summary>
        /// <param name="pos">Position to reset gibs to</param>
        /// <param name="num">Amount of gibs to reset</param>
        public static void MakeGibs(Vector2 pos, int num)
        {
            // Each pass resets the front gib and moves it to the back, so the queue length stays
            // at _MAXGIBS. With num 3 the three least recently used gibs are reused. With num 60
            // the first 10 come round again and are reset twice at the same position. A num of
            // zero or less does nothing.
            for (int i = 0; i < num; i++)
            {
                Gib _nextGib = gibList.Dequeue();
                _nextGib.Reset(pos, Vector2.Zero);
                gibList.Enqueue(_nextGib);
            }
        }

        public static void KillAllEmitters()
        {
            // Lets Reset run before BuildEmitters has created the pool.
            if (emitterList == null) return;

            foreach (Emitter _emit in emitterList)
            {
                // The emitters stay in the list, and NewEmitter picks dead ones before any live
                // one.
                _emit.dead = true;
            }
        }

        /// <summary>
        /// Updates all debris emitters in play
        /// </summary>
        public static void Update()
        {
            UpdateEmitters();

            // Gibs and goo are pooled, so every entry in both queues is updated each frame whether
            // or not it was recently reset.
            foreach (Gib _gib in gibList)
            {
                _gib.Update();
            }

            foreach (PowerUp _power in powerUpList)
            {
                _power.Update();
            }

            foreach (Particle _part in frontParticleList)
            {
                _part.Update();
            }

            foreach (Particle _part in additiveParticleList)
            {
                _part.Update();
            }

            foreach (Particle _part in middleParticleList)
            {
                _part.Update();
            }

            foreach (Particle _part in backParticleList)
            {
                _part.Update();
            }

            foreach (Bomb _bomb in bombList)
            {
                _bomb.Update();
            }

            foreach (Grenade _grenade in grenadeList)
            {
                _grenade.Update();
            }

            foreach (Goo _goo in gooList)
            {
                _goo.Update();
            }

            foreach (ExplosionRadius _radius in explosionList)
            {
                _radius.Update();
            }

            // Removal waits until here because removing from a List inside a foreach over that
            // list throws InvalidOperationException. Clearing each dead list afterwards keeps the
            // next frame from repeating the same removals.
            foreach (PowerUp _powerDeath in _powerUpDeadList)
            {
                powerUpList.Remove(_powerDeath);
            }
            _powerUpDeadList.Clear();


            foreach (Particle _partDeath in _frontParticleDeadList)
            {
                frontParticleList.Remove(_partDeath);
            }
            _frontParticleDeadList.Clear();

            foreach (Particle _partDeath in _additiveParticleDeadList)
            {
                additiveParticleList.Remove(_partDeath);
            }
            _additiveParticleDeadList.Clear();

            foreach (Particle _partDeath in _middleParticleDeadList)
            {
                middleParticleList.Remove(_partDeath);
            }
            _middleParticleDeadList.Clear();

            foreach (Particle _partDeath in _backParticleDeadList)
            {
                backParticleList.Remove(_partDeath);
            }
            _backParticleDeadList.Clear();

            foreach (Bomb _bombDeath in _bombDeadList)
            {
                bombList.Remove(_bombDeath);
            }
            _bombDeadList.Clear();

            foreach (Grenade _grenadeDeath in _grenadeDeadList)
            {
                grenadeList.Remove(_grenadeDeath);
            }
            _grenadeDeadList.Clear();

            foreach (ExplosionRadius _radiusDeath in _explosionDeadList)
            {
                explosionList.Remove(_radiusDeath);
            }
            _explosionDeadList.Clear();

        }

        public static void UpdateEmitters()
        {
            // Requires BuildEmitters to have filled emitterList; dead emitters stay in the pool
            // but are skipped.
            foreach (Emitter _emit in emitterList)
            {
                if (_emit.dead == false) _emit.Update();
            }
        }

        /// <summary>
        /// Populates the emitter list with emitters of the set size
        /// </summary>
        public static void BuildEmitters()
        {
            // Setting the capacity up front means adding the _MAXEMITTERS entries never
            // reallocates the list.
            emitterList = new List<Emitter>();
            emitterList.Capacity = _MAXEMITTERS;
            for (int i = 0; i < _MAXEMITTERS; i++)
            {
                emitterList.Add(new Emitter());
            }
        }

        /// <summary>
        /// Creates a working emitter from the pool
        /// </summary>
        /// <param name="_type">Type of particles to emit</param>
        /// <param name="_pos">Starting position of emitter</param>
        /// <param name="_lifetime">Time to stay alive </param>
        /// <param name="_perStep">Particles per step</param>
        /// <param name="_vel">Velocity to move particles at</param>
        /// <param name="_rot">Starting rotation of particles</param>
        /// <param name="_scale">Scale to use</param>
        /// <param name="_tint">Color added to emitter</param>
        /// <returns>newly created Emitter</returns>
        public static Emitter NewEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep, Vector2 _vel, float _rot, Vector2 _scale, Color _tint)
        {
            // Takes the first dead emitter in list order. When none is dead it takes index 0,
            // which is the emitter handed out longest ago (or never), because each handed-out
            // emitter is moved to the end below. Example: with A, B, C all alive, A is
            // reinitialised and the order becomes B, C, A.
            Emitter _dyingEmitter = null;

            foreach (Emitter _emit in emitterList)
            {
                if (_emit.dead == true)
                {
                    _dyingEmitter = _emit;
                    break;
                }
            }
            if (_dyingEmitter == null) _dyingEmitter = emitterList[0];

            _dyingEmitter.InitializeEmitter(_type, _pos, _lifetime, _perStep, _vel, _rot, _scale, _tint);

            // Moving the reused emitter to the end keeps the list ordered from least to most
            // recently handed out, which the index 0 fallback above relies on.
            emitterList.Remove(_dyingEmitter);
            emitterList.Add(_dyingEmitter);

            return _dyingEmitter;
        }

        /// <summary>
        /// The shorter overloads fill each omitted argument with zero velocity, NaN rotation, zero
        /// scale or a white tint, then call the full NewEmitter.
        /// </summary>
        public static Emitter NewEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep)
        {
            return NewEmitter(_type, _pos, _lifetime, _perStep, Vector2.Zero, float.NaN, Vector2.Zero, Color.White);
        }

        public static Emitter NewEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep, Vector2 _velDir)
        {
            return NewEmitter(_type, _pos, _lifetime, _perStep, _velDir, float.NaN, Vector2.Zero, Color.White);
        }

        public static Emitter NewEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep, float _rot)
        {
            return NewEmitter(_type, _pos, _lifetime, _perStep, Vector2.Zero, _rot, Vector2.Zero, Color.White);
        }

        public static Emitter NewEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep, Vector2 _velDir, float _rot)
        {
            return NewEmitter(_type, _pos, _lifetime, _perStep, _velDir, _rot, Vector2.Zero, Color.White);
        }

        public static Emitter NewEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep, Vector2 _velDir, Vector2 _scale)
        {
            return NewEmitter(_type, _pos, _lifetime, _perStep, _velDir, float.NaN, _scale, Color.White);
        }

        public static Emitter NewEmitter(ParticleType _type, Vector2 _pos, int _lifetime, float _perStep, Vector2 _velDir, float _rot, Vector2 _scale)
        {
            return NewEmitter(_type, _pos, _lifetime, _perStep, _velDir, _rot, _scale, Color.White);
        }
    }


}
