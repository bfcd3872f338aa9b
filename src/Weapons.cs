/*
 * Fires the game's weapons as physics ray casts and applies their results. Hits go to blocks,
 * enemies, bombs and other bodies, along with sounds, particle emitters, controller rumble and
 * explosions. Per-weapon tables are indexed by the Weapon enum cast to int. FireBullet, FireLaser
 * and MeleeAttack each cast rays through LevelManager.world, whose callbacks record each fixture
 * and hit point in the shared _fixturesHit dictionary. Each of these methods then applies damage
 * and force to the recorded fixtures and clears the dictionary, so these calls must not be nested
 * or interleaved.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;

namespace Tetramayhem
{
    public static class Weapons
    {

        /// <summary>
        /// Number of entries every per-weapon table below must hold; the tables are read with
        /// (int)Weapon as the index.
        /// </summary>
        public const int numOfWeapons = 6;

        //individual weapon properties
        public static int[] _ammo = new int[] { int.MaxValue, 200, 16, 20, 10, 10000 };
        public static int[] _fireTimes = new int[] { 15, 6, 30, 40, 60, 660 };
        public static float[] _gunForces = new float[] { 500, 450, 1000, 300, 700, 0 };
        /// <summary>
        /// FireBullet affects at most this many of the nearest hit fixtures; int.MaxValue removes
        /// the limit.
        /// </summary>
        public static int[] _gunPenetrations = new int[] { 1, 1, 5, 1, 1, int.MaxValue };

        /// <summary>
        /// Distance from the firing origin to the muzzle along the aim vector, used to place muzzle
        /// effects.
        /// </summary>
        public static float[] _gunLengths = new float[] {1.6f, 1.8f, 1.8f, 1.8f, 1.9f, 1.5f};
        public static float[] _gunBreachLengths = new float[] {1, 1, 0, 0.6f, 0, 0 };

        public static int[] _gunProbs = new int[] { 0, 20, 20, 20, 20, 5 };
        /// <summary>
        /// Length of every bullet and laser ray cast.
        /// </summary>
        private static float _bulletRange = 300.0f;
        /// <summary>
        /// Gates the explosion sound in Explode: the sound plays only while this is 1.
        /// </summary>
        public static int explodeFlag=1;
        public static int explodeFlagTimer = 0;
        public static int _EXPLODEFLAGTIMERMAX = 100;

        //used for storing firing results to avoid garbage
        private static Dictionary<Fixture, Vector2> _fixturesHit = new Dictionary<Fixture, Vector2>();
        /// <summary>
        /// Keeping each method group in a static field means a new delegate is not allocated on
        /// every ray cast.
        /// </summary>
        internal static RayCastCallback _bulletHitCallback = bulletHitRayTest;
        internal static RayCastCallback _laserHitCallback = laserHitRayTest;
        internal static RayCastCallback _meleeHitCallback = meleeHitRayTest;
        /// <summary>
        /// The SMG spread is 15 degrees in radians; adding the offset of minus half that centres
        /// it, giving a random deviation of -7.5 to +7.5 degrees.
        /// </summary>
        private const float _SMGAccuracyRange = (15.0f / 180.0f) * (float)Math.PI;
        private const float _SMGAccuracyOffset = -_SMGAccuracyRange / 2.0f;

        private const int _shotgunPellets = 20;
        private const float _shotgunAngleRange = (40.0f / 180.0f) * (float)Math.PI;
        /// <summary>
        /// Dividing 40 degrees by 19 gaps (about 2.1 degrees each) puts the first pellet at -20
        /// degrees and the twentieth at exactly +20.
        /// </summary>
        private const float shotgunAngleVariance = _shotgunAngleRange / (_shotgunPellets - 1);
        private const float shotgunAngleOffset = -(_shotgunAngleRange / 2.0f);

        private const float _meleeRange = 2.5f;
        private const float _meleeForce = 750;
        private const float _meleeBlockForce = 1000;

        private const int _meleeRays = 5;
        private const float _meleeAngleRange = (50.0f / 180.0f) * (float)Math.PI;
        /// <summary>
        /// Five rays with 4 gaps over 50 degrees step 12.5 degrees, covering -25 to +25 around the
        /// aim.
        /// </summary>
        private const float meleeAngleVariance = _meleeAngleRange / (_meleeRays - 1);
        private const float meleeAngleOffset = -(_meleeAngleRange / 2.0f);

        private const int _explosionShakeTimer = 30;


        /// <summary>
        /// The rumble duration scales with the level: level 0.5 gives a timer of 100 and level 0.8
        /// gives 160.
        /// </summary>
        public static void Rumble(Player _player, float level)
        {
            _player.shotRumbleTimer = 200.0f * level;
            _player.shotRumbleLevel = level;
        }


        /// <summary>
        /// Handles each weapon fired by ray: bullets, sound, muzzle effect and rumble. The grenade
        /// launches a Grenade object instead.
        /// </summary>
        public static void FireGun(Vector2 origin, Vector2 _aimVector, Weapon _weapon, Player _player)
        {
            // The muzzle point where the flash particles appear, computed from the unmodified aim
            // before any spread is applied.
            Vector2 _dest = origin + _aimVector * _gunLengths[(int)_weapon];
            float angleForMuzzleLine;

            if (_weapon == Weapon.PISTOL)
            {
                FireBullet(origin, _aimVector, _weapon, _player);
                Tetramayhem.soundBank.PlayCue("Pistol");
                // Atan2 of the negated Y gives the opposite-sign angle of the aim, the same value
                // the SMG branch gets as -_aimAngle.
                angleForMuzzleLine = (float)Math.Atan2(-_aimVector.Y, _aimVector.X);
                DebrisManager.NewEmitter(ParticleType.MUZZLELINE, _dest, 1, 1, Vector2.Zero, angleForMuzzleLine, new Vector2(0.2f, 0.35f));
                Rumble(_player, 0.5f);
            }

            if (_weapon == Weapon.MAGNUM)
            {
                FireBullet(origin, _aimVector, _weapon, _player);
                Tetramayhem.soundBank.PlayCue("Magnum");
                angleForMuzzleLine = (float)Math.Atan2(-_aimVector.Y, _aimVector.X);
                DebrisManager.NewEmitter(ParticleType.MUZZLELINE, _dest, 1, 1, Vector2.Zero, angleForMuzzleLine, new Vector2(0.3f, 0.45f));
                Rumble(_player, 0.8f);
            }


            else if (_weapon == Weapon.SMG)
            {
                // A random angle between -7.5 and +7.5 degrees is added to the aim, and the aim
                // vector is rebuilt as a unit vector.
                float _angle = _SMGAccuracyOffset + (float)Util.randy.NextDouble() * _SMGAccuracyRange;
                float _aimAngle = (float)Math.Atan2(_aimVector.Y,_aimVector.X) + _angle;
                _aimVector.X = (float)Math.Cos(_aimAngle);
                _aimVector.Y = (float)Math.Sin(_aimAngle);
                FireBullet(origin, _aimVector, _weapon, _player);
                Tetramayhem.soundBank.PlayCue("SMG");
                angleForMuzzleLine = -_aimAngle;
                DebrisManager.NewEmitter(ParticleType.MUZZLELINE, _dest, 1, 1, Vector2.Zero, angleForMuzzleLine, new Vector2(0.3f, 0.4f));
                Rumble(_player, 0.5f);
            }

            else if (_weapon == Weapon.SHOTGUN)
            {
                // Starts at the left edge of the cone and steps right after every pellet, so the
                // 20 rays fan evenly across the aim.
                float _angle = (float)Math.Atan2(_aimVector.Y, _aimVector.X) + shotgunAngleOffset;
                for (int i = 0; i < _shotgunPellets; i++)
                {
                    _aimVector.X = (float)Math.Cos(_angle);
                    _aimVector.Y = (float)Math.Sin(_angle);
                    FireBullet(origin, _aimVector, _weapon, _player);
                    // Both CoinFlip calls must pass for a pellet to get its own muzzle line, which
                    // keeps the count of line emitters per blast down.
                    if (Util.CoinFlip())
                        if (Util.CoinFlip())
                        {
                            angleForMuzzleLine = (float)Math.Atan2(-_aimVector.Y, _aimVector.X);
                            DebrisManager.NewEmitter(ParticleType.MUZZLELINE, _dest, 1, 1, Vector2.Zero, angleForMuzzleLine, new Vector2(0.2f, 0.2f));
                        }
                    _angle += shotgunAngleVariance;
                }

                Tetramayhem.soundBank.PlayCue("Shotgun");
                Rumble(_player, 0.8f);
            }

            else if (_weapon == Weapon.GRENADE)
            {
                // The grenade is a physics object that is given the aim angle and an initial force
                // of aim × Grenade._fireForce; it does not use a ray.
                new Grenade(origin, (float)Math.Atan2(_aimVector.Y, _aimVector.X), _aimVector * Grenade._fireForce, _player);
                Tetramayhem.soundBank.PlayCue("GrenadeLauncherFire");
                DebrisManager.NewEmitter(ParticleType.GRENADESMOKE, _dest, 3, 2, _aimVector);
                Rumble(_player, 0.6f);
            }

        }

        /// <summary>
        /// Casts one ray of _bulletRange. It keeps the nearest hits up to the weapon's penetration
        /// count, then pushes each kept fixture and applies the effect for its category.
        /// </summary>
        public static void FireBullet(Vector2 origin, Vector2 _aimVector, Weapon _weapon, Player _player)
        {
            int _penetrations = _gunPenetrations[(int)_weapon];
            // The callback continues the ray past every hit, so _fixturesHit ends up holding every
            // Cat11 fixture along the line.
            LevelManager.world.RayCast(_bulletHitCallback, origin, origin + _aimVector * _bulletRange);
            if (_fixturesHit.Count != 0)
            {
                // With a single hit no sorting is needed and that fixture is used as it is.
                if (_fixturesHit.Count > 1)
                {
                    List<Fixture> orderedFixtures = new List<Fixture>();
                    List<float> orderedDistances = new List<float>();
                    List<Vector2> orderedPoints = new List<Vector2>();
                    float _fixtureDistance;
                    foreach (Fixture _fixture in _fixturesHit.Keys)
                    {
                        // Cat9 fixtures are dropped when there is more than one hit, so the Cat9
                        // dirt branch below runs only when that fixture was the only thing hit.
                        if ((_fixture.CollisionFilter.CollisionCategories & Category.Cat9) == Category.Cat9)
                        {
                            continue;
                        }
                        else
                        {
                            _fixtureDistance = Util.Distance(origin, _fixturesHit[_fixture]);
                            // This is an insertion sort by distance. For distances 5 and 2 already
                            // stored, a new hit at 3 stops at index 1, giving 2, 3, 5. An equal
                            // distance goes after the existing one.
                            int i = 0;
                            for (; i < orderedFixtures.Count; i++)
                            {
                                if (_fixtureDistance < orderedDistances[i])
                                {
                                    break;
                                }
                            }
                            orderedFixtures.Insert(i, _fixture);
                            orderedDistances.Insert(i, _fixtureDistance);
                            orderedPoints.Insert(i, _fixturesHit[_fixture]);
                        }
                    }
                    // The dictionary is refilled with only the first _penetrations sorted hits.
                    // For example, a penetration of 5 with 8 hits keeps the 5 nearest.
                    _fixturesHit.Clear();

                    int end;
                    for (end = 0; end < _penetrations; end++)
                    {
                        if (end >= orderedFixtures.Count) break;
                        _fixturesHit.Add(orderedFixtures[end], orderedPoints[end]);
                    }
                }

                Block _block;
                Enemy _enemy;
                float spatterPerStep;
                Bomb _bomb;
                foreach (Fixture _fix in _fixturesHit.Keys)
                {
                    // Every kept fixture is pushed along the aim at its hit point, whatever its
                    // category, before the category checks.
                    _fix.Body.ApplyForce(_aimVector * _gunForces[(int)_weapon] * Tetramayhem.SCALE, _fixturesHit[_fix]);
                    if ((_fix.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
                    {
                        _block = (Block)_fix.UserData;
                        _block.TakeBulletDamage(_weapon);
                        DebrisManager.NewEmitter(ParticleType.SPARKLINE, _fixturesHit[_fix], 4, 2, -_aimVector);
                        DebrisManager.NewEmitter(ParticleType.SPARKDOT, _fixturesHit[_fix], 3, 2, -_aimVector);
                    }
                    else if ((_fix.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
                    {
                        _enemy = (Enemy)_fix.UserData;
                        _enemy.lastHurtBy = _player;
                        _enemy.TakeBulletDamage(_weapon);
                        // The amount of spatter depends on the weapon; a weapon not listed passes
                        // 0.
                        spatterPerStep = 0;
                        if (_weapon == Weapon.PISTOL)
                            spatterPerStep = 6;
                        else if (_weapon == Weapon.SHOTGUN)
                            spatterPerStep = 1;
                        else if (_weapon == Weapon.SMG)
                            spatterPerStep = 4;
                        else if (_weapon == Weapon.MAGNUM)
                            spatterPerStep = 8;
                        DebrisManager.NewEmitter(ParticleType.POLLUTIONSPATTER, _enemy.position, 2, spatterPerStep, -_aimVector);
                    }
                    else if ((_fix.CollisionFilter.CollisionCategories & Category.Cat8) == Category.Cat8)
                    {
                        _bomb = (Bomb)_fix.UserData;
                        _bomb.Explode();
                    }
                    else if ((_fix.CollisionFilter.CollisionCategories & Category.Cat9) == Category.Cat9)
                    {
                        DebrisManager.NewEmitter(ParticleType.DIRT, _fixturesHit[_fix], 3, 2, -_aimVector);
                    }
                }
            }
            // Runs on both paths, so the next ray cast starts with an empty dictionary.
            _fixturesHit.Clear();
        }

        /// <summary>
        /// The laser affects every Cat11 fixture along the ray, with no penetration limit and no
        /// applied force. It only damages enemies and explodes bombs.
        /// </summary>
        public static void FireLaser(Vector2 origin, Vector2 _aimVector, Player _player)
        {
            Camera.AddShake(1);
            DebrisManager.NewEmitter(ParticleType.IRLGLOW, origin + _aimVector * _gunLengths[(int)Weapon.IRL], 1, 1);
            DebrisManager.NewEmitter(ParticleType.IRLBLAST, origin + _aimVector * _gunLengths[(int)Weapon.IRL], 1, 1, _aimVector);

            LevelManager.world.RayCast(_laserHitCallback, origin, origin + _aimVector * _bulletRange);
            if (_fixturesHit.Count != 0)
            {
                Enemy _enemy;
                Bomb _bomb;
                foreach (Fixture _fixture in _fixturesHit.Keys)
                {
                    if ((_fixture.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
                    {
                        _enemy = (Enemy)_fixture.UserData;
                        _enemy.lastHurtBy = _player;
                        _enemy.TakeBulletDamage(Weapon.IRL);
                    }
                    else if ((_fixture.CollisionFilter.CollisionCategories & Category.Cat8) == Category.Cat8)
                    {
                        _bomb = (Bomb)_fixture.UserData;
                        _bomb.Explode();
                    }
                }
            }
            _fixturesHit.Clear();
            
            _player.lightRumbleTimer = 100.0;
        }

        /// <summary>
        /// Casts five short rays across a 50-degree arc, then pushes and damages everything they
        /// touched. Returns true only if at least one Cat1 block was hit.
        /// </summary>
        public static bool MeleeAttack(Vector2 origin, Vector2 _aimVector, Player _player)
        {
            bool hit = false;
            float _angle = (float)Math.Atan2(_aimVector.Y, _aimVector.X) + meleeAngleOffset;
            Vector2 _rayVector;
            for (int i = 0; i < _meleeRays; i++)
            {
                _rayVector.X = (float)Math.Cos(_angle);
                _rayVector.Y = (float)Math.Sin(_angle);
                // The callback skips fixtures already recorded, so a body crossed by several rays
                // is handled once.
                LevelManager.world.RayCast(_meleeHitCallback, origin, origin + _rayVector * _meleeRange);
                _angle += meleeAngleVariance;
            }

            Block _block;
            Enemy _enemy;
            foreach (Fixture _fix in _fixturesHit.Keys)
            {
                if ((_fix.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
                {
                    // Blocks are pushed with _meleeBlockForce (1000), harder than enemies and
                    // other bodies (750).
                    _fix.Body.ApplyForce(_aimVector * _meleeBlockForce, _fixturesHit[_fix]);
                    _block = (Block)_fix.UserData;
                    _block.TakeMeleeDamage();
                    _block.isBeingSmashed = true;
                    hit = true;
                    DebrisManager.NewEmitter(ParticleType.SPARKLINE, _fixturesHit[_fix], 6, 2, -_aimVector);
                    DebrisManager.NewEmitter(ParticleType.SPARKDOT, _fixturesHit[_fix], 4, 2, -_aimVector);
                }
                else if ((_fix.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
                {
                    _fix.Body.ApplyForce(_aimVector * _meleeForce, _fixturesHit[_fix]);
                    _enemy = (Enemy)_fix.UserData;
                    DebrisManager.NewEmitter(ParticleType.POLLUTIONSPATTER, _enemy.position, 3, 2, -_aimVector);
                    _enemy.lastHurtBy = _player;
                    _enemy.TakeMeleeDamage();
                }
                else
                {
                    _fix.Body.ApplyForce(_aimVector * _meleeForce, _fixturesHit[_fix]);
                }
            }

            _fixturesHit.Clear();
            return hit;
        }

        /// <summary>
        /// In the ray-cast callback, returning -1 ignores a fixture and returning 1 lets the ray go
        /// on unclipped, so every matching fixture along the ray is collected. Only unrecorded
        /// Cat11 fixtures are added.
        /// </summary>
        public static float bulletHitRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture != null)
                if ((!_fixturesHit.ContainsKey(fixture)) && ((fixture.CollisionFilter.CollisionCategories & Category.Cat11) == Category.Cat11))
                {
                    _fixturesHit.Add(fixture, point);
                    return 1;
                }
            return -1;
        }

        public static float laserHitRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture != null)
                if ((!_fixturesHit.ContainsKey(fixture)) && ((fixture.CollisionFilter.CollisionCategories & Category.Cat11) == Category.Cat11))
                {
                    _fixturesHit.Add(fixture, point);
                    return 1;
                }
            return -1;
        }

        /// <summary>
        /// Same as the bullet test except that it selects Cat13 fixtures.
        /// </summary>
        public static float meleeHitRayTest(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture != null)
                if ((!_fixturesHit.ContainsKey(fixture)) && ((fixture.CollisionFilter.CollisionCategories & Category.Cat13) == Category.Cat13))
                {
                    _fixturesHit.Add(fixture, point);
                    return 1;
                }
            return -1;
        }

        /// <summary>
        /// Shakes the camera, applies the radial force through LevelManager.explode and creates an
        /// ExplosionRadius to apply player damage.
        /// </summary>
        public static void Explode(Vector2 position, float radius, float force, float playerDamage, Player _player, bool _fromSplodo)
        {
            Camera.AddShake(_explosionShakeTimer);
            LevelManager.explode.Activate(position, radius, force);
            new ExplosionRadius(radius, position, playerDamage, _player, _fromSplodo);
            // The sound plays only while explodeFlag is 1. Clearing it here silences later
            // explosions until something sets the flag back to 1.
            if (explodeFlag == 1)
            {
                Tetramayhem.soundBank.PlayCue("GrenadeExplode");
                explodeFlag = 0;
            }
        }


        /// <summary>
        /// Damage falls off linearly with distance: distance 1, range 4 and ratio 20 give (3/4) ×
        /// 20 = 15. Distance 0 gives the full ratio, and a distance beyond the range gives a
        /// negative result.
        /// </summary>
        public static float rangeDamageCalc(float distance, float range, float damageRatio)
        {
            return ((range - distance) / range) * damageRatio;
        }

        /// <summary>
        /// Only particle emitters are created here, with no physics or damage; Explode handles
        /// those.
        /// </summary>
        public static void DrawLargeExplosion(Vector2 position)
        {
            DebrisManager.NewEmitter(ParticleType.LIGHTEXPLOSION, position, 5, 1);
            DebrisManager.NewEmitter(ParticleType.DARKEXPLOSION, position, 5, 1);
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVETOP, position, 1, 1, Vector2.Zero, new Vector2(0.2f,0.2f));
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVEBOTTOM, position, 1, 1, Vector2.Zero, new Vector2(0.2f, 0.2f));
        }
        /// <summary>
        /// Same emitter pattern as the large version, with two light bursts set with a fixed (0.6,
        /// 0) extra argument instead of one light and one dark burst.
        /// </summary>
        public static void DrawSmallExplosion(Vector2 position)
        {
            DebrisManager.NewEmitter(ParticleType.LIGHTEXPLOSION, position, 4, 1, Vector2.Zero, new Vector2(0.6f,0));
            DebrisManager.NewEmitter(ParticleType.LIGHTEXPLOSION, position, 4, 1, Vector2.Zero, new Vector2(0.6f,0));
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVETOP, position, 1, 1);
            DebrisManager.NewEmitter(ParticleType.SHOCKWAVEBOTTOM, position, 1, 1);
        }

    }
}
