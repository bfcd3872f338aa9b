/*
 * Defines one settings object per particle kind: an abstract base that holds only public tuning
 * fields, plus subclasses whose constructors fill them in. Several constructors read the Width and
 * Height of textures on Graphics, so those textures must already be assigned before a type object
 * is built. Many kinds derive from another kind and overwrite only a few fields. A base
 * constructor body runs before the derived one, so the derived assignments win and every other
 * value is inherited. Fields that no constructor in the chain assigns keep their initializer or
 * the C# default of zero, false or null.
 */
using System;
using System.Collections.Generic;

using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Tetramayhem
{
    /// <summary>
    /// Holds data only and has no behavior; most settings come as a base field paired with an
    /// OffsetMax field, and the CanFlip flags sit beside the velocity and rotation settings.
    /// </summary>
    public abstract class ParticleTypeInfo
    {
        public ParticleType type;
        /// <summary>
        /// No list is created here, so in every class shown it stays null until other code assigns
        /// one.
        /// </summary>
        public List<Particle> instances;

        /// <summary>
        /// Values set in this file range from 5 for the two shockwave kinds to 200 for IRLBlast.
        /// </summary>
        public int _MAXINSTANCES;

        public Texture2D _texture;
        /// <summary>
        /// Most constructors set this to half the texture size using integer division, so a 33 by
        /// 17 texture gives (16, 8); MuzzleLine copies a ready origin from Graphics.muzzleLine
        /// instead.
        /// </summary>
        public Vector2 _origin;
        public bool _spriteFlip;
        public Color _tint;
        public ParticleLayer _layer;

        public int _lifetimeBase;
        public int _lifetimeOffsetMax;

        public Vector2 _startPosOffsetMax;
        public Vector2 _startVelBase;
        public Vector2 _startVelOffsetMax;

        /// <summary>
        /// Non-zero only for PollutionSpatter, SparkLine and its descendants, the cartridge and
        /// shell kinds, and IRLBlast; IRLGlow sets it to 0 explicitly.
        /// </summary>
        public float _addVelMag;
        /// <summary>
        /// No constructor here assigns _maxVelVals, so it stays (0, 0); _minVelVals is set only by
        /// CartridgeLeft and inherited by its three descendants.
        /// </summary>
        public Vector2 _maxVelVals;
        public Vector2 _minVelVals;
        public bool _velXCanFlip;
        public bool _velYCanFlip;
        public float _acceleration;
        public Vector2 _wind;

        public float _startRotBase;
        public float _startRotOffsetMax;
        public bool _rotBasedOnVel;
        public float _startRotVelBase;
        public float _startRotVelOffsetMax;
        public bool _rotDirCanFlip;
        public float _rotAccel;

        /// <summary>
        /// These three initializers (scale 1,1, scale velocity 1, alpha 1) are the only non-zero
        /// defaults, so a constructor that skips them inherits these values rather than zero.
        /// </summary>
        public Vector2 _startScaleBase = new Vector2(1, 1);
        public Vector2 _startScaleOffsetMax;
        public bool _keepScaleRatio;
        public float _startScaleVelBase = 1;
        public float _startScaleVelOffsetMax;
        public float _scaleAccel;

        public float _startAlphaBase = 1;
        public float _startAlphaOffsetMax;

        public float _startFadeRateBase;
        public float _startFadeRateOffsetMax;
        public float _fadeAccel;
    }

    /// <summary>
    /// Base for the dark, toxic and dark toxic explosions, which change only type and texture and
    /// keep every other value set here.
    /// </summary>
    public class LightExplosion : ParticleTypeInfo {
        public LightExplosion() {
            type = ParticleType.LIGHTEXPLOSION;
            _MAXINSTANCES = 15;

            _texture = Graphics.lightExplosion;
            // Computed from the light texture; subclasses that swap _texture keep this origin
            // unless they assign their own.
            _origin = new Vector2(Graphics.lightExplosion.Width/2, Graphics.lightExplosion.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 55;
            _lifetimeOffsetMax = 20;

            _startPosOffsetMax = new Vector2(2.5f, 2.5f);
            _startVelBase = new Vector2(0.3f, 0.3f);
            _startVelOffsetMax = new Vector2(0.1f, 0.1f);
            _velXCanFlip = true;
            _velYCanFlip = true;
            _acceleration = 0.5f;
            _wind = new Vector2(0, 0);

            _startRotBase = 0;
            // 2π is one full turn.
            _startRotOffsetMax = (float)Math.PI * 2;
            _rotBasedOnVel = false;
            _startRotVelBase = 0.6f;
            _startRotVelOffsetMax = 0.2f;
            _rotDirCanFlip = true;
            _rotAccel = -0.05f;

            _startScaleBase = new Vector2(0.8f, 0.8f);
            _startScaleOffsetMax = new Vector2(0.2f, 0f);
            _keepScaleRatio = true;
            _startScaleVelBase = 0.9f;
            _startScaleVelOffsetMax = 0.05f;
            _scaleAccel = 0.0001f;

            _startAlphaBase = 0.8f;
            _startAlphaOffsetMax = 0.2f;

            _startFadeRateBase = -0.03f;
            _startFadeRateOffsetMax = 0.005f;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Only type and texture change; _origin and all motion, scale and fade values are those
    /// LightExplosion set.
    /// </summary>
    public class DarkExplosion : LightExplosion {
        public DarkExplosion() {
            type = ParticleType.DARKEXPLOSION;
            _texture = Graphics.darkExplosion;
        }
    }
    /// <summary>
    /// Same pattern as DarkExplosion: LightExplosion values under its own type and texture.
    /// </summary>
    public class LightToxicExplosion : LightExplosion
    {
        public LightToxicExplosion()
        {
            type = ParticleType.LIGHTTOXICEXPLOSION;
            _texture = Graphics.lightToxicExplosion;
        }
    }
    /// <summary>
    /// Also LightExplosion values with only type and texture replaced.
    /// </summary>
    public class DarkToxicExplosion : LightExplosion
    {
        public DarkToxicExplosion()
        {
            type = ParticleType.DARKTOXICEXPLOSION;
            _texture = Graphics.darkToxicExplosion;
        }
    }

    /// <summary>
    /// Every OffsetMax here is zero and no velocity or spin is set, so all settings are the fixed
    /// bases below.
    /// </summary>
    public class ShockwaveTop : ParticleTypeInfo {
        public ShockwaveTop() {
            type = ParticleType.SHOCKWAVETOP;
            _MAXINSTANCES = 5;

            _texture = Graphics.shockwaveTop;
            _origin = new Vector2(Graphics.shockwaveTop.Width / 2, Graphics.shockwaveTop.Height / 2);
            _spriteFlip = false;
            _tint = Color.White;
            _layer = ParticleLayer.BACK;

            _lifetimeBase = 20;
            _lifetimeOffsetMax = 0;

            _startPosOffsetMax = new Vector2(0, 0);
            _startVelBase = new Vector2(0, 0);
            _startVelOffsetMax = new Vector2(0, 0);
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 0f;
            _wind = new Vector2(0, 0);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;

            _startScaleBase = new Vector2(0.1f, 0.1f);
            _startScaleOffsetMax = new Vector2(0, 0);
            _keepScaleRatio = true;
            _startScaleVelBase = 1.12f;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0f;

            _startAlphaBase = 1;
            _startAlphaOffsetMax = 0;

            _startFadeRateBase = -0.045f;
            _startFadeRateOffsetMax = 0;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Shares all of ShockwaveTop's values but uses the bottom texture and the FRONT layer instead
    /// of BACK; its origin is still the one computed from the top texture.
    /// </summary>
    public class ShockwaveBottom : ShockwaveTop {
        public ShockwaveBottom() {
            _texture = Graphics.shockwaveBottom;
            type = ParticleType.SHOCKWAVEBOTTOM;
            _layer = ParticleLayer.FRONT;
        }
    }

    /// <summary>
    /// Base for PollutionSpatter; both velocity components may flip and the start position offset
    /// is 1 on each axis.
    /// </summary>
    public class PollutionBurst : ParticleTypeInfo {
        public PollutionBurst()
            : base()
        {
            type = ParticleType.POLLUTIONBURST;
            _MAXINSTANCES = 60;
            _texture = Graphics.pollutionSpatter;
            _origin = new Vector2(Graphics.pollutionSpatter.Width / 2,
                Graphics.pollutionSpatter.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 20;
            _lifetimeOffsetMax = 5;

            _startPosOffsetMax = new Vector2(1f, 1f);

            _startVelBase = new Vector2(0.25f, 0.25f);
            _startVelOffsetMax = new Vector2(0.1f, 0.1f);
            _velXCanFlip = true;
            _velYCanFlip = true;
            _acceleration = 0.98f;
            _wind = new Vector2(0, 0);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;
            
            _startScaleBase = new Vector2(0.05f,0.05f);
            _startScaleOffsetMax = new Vector2(0.02f,0.02f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 1;
            _startAlphaOffsetMax = 0;

            _startFadeRateBase = 0;
            _startFadeRateOffsetMax = 0;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Starts from every PollutionBurst value, then removes the position offset and base velocity,
    /// turns both flips off and sets _addVelMag to 0.35; texture, scale, lifetime and layer stay
    /// PollutionBurst's.
    /// </summary>
    public class PollutionSpatter : PollutionBurst
    {
        public PollutionSpatter()
            : base()
        {
            type = ParticleType.POLLUTIONSPATTER;
            _MAXINSTANCES = 60;
            _startPosOffsetMax = new Vector2(0, 0);

            _startVelBase = new Vector2(0, 0);
            _startVelOffsetMax = new Vector2(0.2f, 0.1f);
            _addVelMag = 0.35f;
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 0.98f;
            _wind = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// Not derived from the pollution classes despite similar numbers, so edits to PollutionBurst
    /// do not reach it; only X velocity may flip and wind is (0, -0.02).
    /// </summary>
    public class GooSpatter : ParticleTypeInfo {
        public GooSpatter() : base() {
            type = ParticleType.GOOSPATTER;
            _MAXINSTANCES = 50;
            _texture = Graphics.gooSpatter;
            _origin = new Vector2(Graphics.gooSpatter.Width/2, Graphics.gooSpatter.Height/2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 20;
            _lifetimeOffsetMax = 5;

            _startPosOffsetMax = new Vector2(0.3f, 0f);

            _startVelBase = new Vector2(0f, 0.2f);
            _startVelOffsetMax = new Vector2(0.1f, 0.1f);
            _velXCanFlip = true;
            _velYCanFlip = false;
            _acceleration = 0.98f;
            _wind = new Vector2(0, -0.02f);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;

            _startScaleBase = new Vector2(0.05f, 0.05f);
            _startScaleOffsetMax = new Vector2(0.02f, 0.02f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 1;
            _startAlphaOffsetMax = 0;

            _startFadeRateBase = 0;
            _startFadeRateOffsetMax = 0;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Also independent, with a cap of 15, a lifetime base of 35 and a larger X velocity offset
    /// than GooSpatter.
    /// </summary>
    public class GlueSpatter : ParticleTypeInfo
    {
        public GlueSpatter()
            : base()
        {
            type = ParticleType.GLUESPATTER;
            _MAXINSTANCES = 15;
            _texture = Graphics.glue;
            _origin = new Vector2(Graphics.glue.Width / 2, Graphics.glue.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 35;
            _lifetimeOffsetMax = 5;

            _startPosOffsetMax = new Vector2(1f, 1f);

            _startVelBase = new Vector2(0f, 0.3f);
            _startVelOffsetMax = new Vector2(0.3f, 0.1f);
            _velXCanFlip = true;
            _velYCanFlip = false;
            _acceleration = 0.99f;
            _wind = new Vector2(0, -0.02f);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;

            _startScaleBase = new Vector2(0.06f, 0.06f);
            _startScaleOffsetMax = new Vector2(0.02f, 0.02f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 1;
            _startAlphaOffsetMax = 0;

            _startFadeRateBase = 0;
            _startFadeRateOffsetMax = 0;
            _fadeAccel = 0f;
        }
    }

    /// <summary>
    /// Takes both texture and origin from the Graphics.muzzleLine object rather than computing the
    /// origin from half the texture size as the other constructors do.
    /// </summary>
    public class MuzzleLine : ParticleTypeInfo {
        public MuzzleLine() : base() {
            type = ParticleType.MUZZLELINE;
            _MAXINSTANCES = 30;
            _texture = Graphics.muzzleLine.texture;
            _origin = Graphics.muzzleLine.origin;
            _spriteFlip = false;
            _tint = Color.White;
            _layer = ParticleLayer.ADDITIVE;

            _lifetimeBase = 6;
            _lifetimeOffsetMax = 0;

            _startPosOffsetMax = new Vector2(0, 0);

            _startVelBase = new Vector2(0, 0);
            _startVelOffsetMax = new Vector2(0, 0);
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 0;
            _wind = new Vector2(0, 0);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;

            _startScaleBase = new Vector2(0.1f, 0.2f);
            _startScaleOffsetMax = new Vector2(0.05f, 0.01f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 1;
            _startAlphaOffsetMax = 0;

            _startFadeRateBase = -0.1f;
            _startFadeRateOffsetMax = 0f;
            _fadeAccel = 0f;
        }
    }

    /// <summary>
    /// Base for SparkDot and, through it, Dirt; its ADDITIVE layer, _rotBasedOnVel set to true and
    /// _keepScaleRatio set to false pass down to both unless overwritten.
    /// </summary>
    public class SparkLine : ParticleTypeInfo {
        public SparkLine() : base() {
            type = ParticleType.SPARKLINE;
            _MAXINSTANCES = 45;
            _texture = Graphics.sparkLine;
            _origin = new Vector2(Graphics.sparkLine.Width / 2, Graphics.sparkLine.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.ADDITIVE;

            _lifetimeBase = 12;
            _lifetimeOffsetMax = 3;

            _startPosOffsetMax = new Vector2(0, 0);

            _startVelBase = new Vector2(0, 0);
            _startVelOffsetMax = new Vector2(0.3f, 0.1f);
            _addVelMag = 0.5f;
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 0.98f;
            _wind = new Vector2(0, 0);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = true;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;

            _startScaleBase = new Vector2(0.2f, 0.2f);
            _startScaleOffsetMax = new Vector2(0.07f, 0.07f);
            _keepScaleRatio = false;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 0.8f;
            _startAlphaOffsetMax = 0.2f;

            _startFadeRateBase = -0.02f;
            _startFadeRateOffsetMax = 0.01f;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Changes type, texture, origin, lifetime base and _addVelMag; the lifetime offset max of 3,
    /// the layer and all scale and fade values still come from SparkLine.
    /// </summary>
    public class SparkDot : SparkLine {
        public SparkDot() : base() {
            type = ParticleType.SPARKDOT;
            _texture = Graphics.sparkDot;
            _origin = new Vector2(Graphics.sparkDot.Width/2, Graphics.sparkDot.Height/2);
            _lifetimeBase = 8;
            _addVelMag = 0.15f;
        }
    }
    /// <summary>
    /// Inherits through SparkDot and SparkLine, then moves to the MIDDLE layer, fixes alpha at 1
    /// with no fade and uses scale 0.17; the scale offset of 0.07 and _rotBasedOnVel still come
    /// from SparkLine.
    /// </summary>
    public class Dirt : SparkDot
    {
        public Dirt() : base()
        {
            type = ParticleType.DIRT;
            _texture = Graphics.dirt;
            _origin = new Vector2(Graphics.dirt.Width / 2, Graphics.dirt.Height / 2);
            _layer = ParticleLayer.MIDDLE;
            _lifetimeBase = 12;
            _addVelMag = 0.18f;
            _startAlphaBase = 1;
            _startAlphaOffsetMax = 0;

            _startFadeRateBase = 0;
            _startFadeRateOffsetMax = 0;

            _startScaleBase = new Vector2(0.17f, 0.17f);
        }
    }

    /// <summary>
    /// Assigns only some fields, so lifetime offset, start position offset, rotation offset,
    /// rotation acceleration, scale offset and scale acceleration stay zero, while _keepScaleRatio
    /// and _rotDirCanFlip stay false.
    /// </summary>
    public class CartridgeLeft : ParticleTypeInfo {
        public CartridgeLeft() : base() {
            type = ParticleType.CARTRIDGELEFT;
            _MAXINSTANCES = 30;
            _texture = Graphics.cartridge;
            _origin = new Vector2(Graphics.cartridge.Width/2, Graphics.cartridge.Height/2);
            _spriteFlip = false;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 110;

            _startVelBase = new Vector2(0,0);
            _startVelOffsetMax = new Vector2(0,0);
            _addVelMag = 0.4f;
            // The only _minVelVals in the file; the left and right cartridge and shell kinds all
            // share it through inheritance.
            _minVelVals = new Vector2(0, -0.15f);
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 0.975f;
            _wind = new Vector2(0, -0.02f);

            _startRotBase = MathHelper.PiOver2;
            _startRotVelBase = -0.3f;
            // This negative offset max is inherited unchanged by CartridgeRight and ShellRight,
            // which reverse only the base rotation and base spin.
            _startRotVelOffsetMax = -0.05f;
            
            _startScaleBase = new Vector2(0.5f,0.5f);
            _startScaleVelBase = 1;

            _startAlphaBase = 1;
            _startFadeRateBase = 0;
        }
    }
    /// <summary>
    /// Mirrors CartridgeLeft's start rotation (−π/2 instead of π/2) and spin base (0.3 instead of
    /// −0.3); texture, motion and wind are inherited.
    /// </summary>
    public class CartridgeRight : CartridgeLeft {
        public CartridgeRight() {
            type = ParticleType.CARTRIDGERIGHT;
            _startRotBase = -MathHelper.PiOver2;
            _startRotVelBase = 0.3f;
        }
    }
    /// <summary>
    /// Swaps in the shell texture and recomputes the origin for it; rotation values stay those of
    /// CartridgeLeft.
    /// </summary>
    public class ShellLeft : CartridgeLeft {
        public ShellLeft() {
            type = ParticleType.SHELLLEFT;
            _texture = Graphics.shell;
            _origin = new Vector2(Graphics.shell.Width / 2, Graphics.shell.Height / 2);
        }
    }
    /// <summary>
    /// Derives from ShellLeft rather than CartridgeRight, so it repeats the mirrored rotation
    /// values itself to keep the shell texture.
    /// </summary>
    public class ShellRight : ShellLeft {
        public ShellRight() {
            type = ParticleType.SHELLRIGHT;
            _startRotBase = -MathHelper.PiOver2;
            _startRotVelBase = 0.3f;
        }
    }

    public class Flower : ParticleTypeInfo {
        public Flower() : base() {
            type = ParticleType.FLOWER;
            _MAXINSTANCES = 45;
            _texture = Graphics.flower;
            _origin = new Vector2(Graphics.flower.Width/2, Graphics.flower.Height/2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 85;
            _lifetimeOffsetMax = 10;

            // 1f/8f keeps float division; with integer literals 1/8 would be 0.
            _startPosOffsetMax = new Vector2(1f/8f, 1f/8f);

            _startVelBase = new Vector2(0.1f, 0.1f);
            _startVelOffsetMax = new Vector2(0.025f, 0.025f);
            _velXCanFlip = true;
            _velYCanFlip = true;
            _acceleration = 0.98f;
            _wind = new Vector2(0f, -0.002f);

            _startRotBase = 0f;
            _startRotOffsetMax = (float)Math.PI*2;
            _rotBasedOnVel = false;
            _startRotVelBase = 0.09f;
            _startRotVelOffsetMax = 0.05f;
            _rotDirCanFlip = true;
            _rotAccel = -0.005f;

            _startScaleBase = new Vector2(0.2f, 0.2f);
            _startScaleOffsetMax = new Vector2(0.05f, 0.05f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 1;
            _startAlphaOffsetMax = 0;

            _startFadeRateBase = 0;
            _startFadeRateOffsetMax = 0;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Keeps Flower's 2π rotation offset and _rotDirCanFlip but zeroes spin base, spin offset and
    /// rotation acceleration, along with a new texture and origin.
    /// </summary>
    public class Leaf : Flower {
        public Leaf() {
            type = ParticleType.LEAF;
            _texture = Graphics.leaf;
            _origin = new Vector2(Graphics.leaf.Width / 2, Graphics.leaf.Height / 2);
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotAccel = 0;
        }
    }

    /// <summary>
    /// Base for the red, yellow, green and blue glows; the glowSpark texture is also used by
    /// IRLGlow.
    /// </summary>
    public class WhiteGlow : ParticleTypeInfo {
        public WhiteGlow() : base() {
            type = ParticleType.WHITEGLOW;
            _MAXINSTANCES = 50;
            _texture = Graphics.glowSpark;
            _origin = new Vector2(Graphics.glowSpark.Width/2, Graphics.glowSpark.Height/2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.ADDITIVE;

            _lifetimeBase = 60;
            _lifetimeOffsetMax = 10;

            _startPosOffsetMax = new Vector2(1.5f, 1.5f);
            _startVelBase = new Vector2(0f, 0.2f);
            _startVelOffsetMax = new Vector2(0f, 0.1f);
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 1;
            _wind = new Vector2(0, 0);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;

            _startScaleBase = new Vector2(0.3f,0.3f);
            _startScaleOffsetMax = new Vector2(0.1f,0.1f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 0.9f;
            _startAlphaOffsetMax = 0.1f;

            _startFadeRateBase = -0.01f;
            _startFadeRateOffsetMax = 0.005f;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Each reuses every WhiteGlow setting and changes only type and tint.
    /// </summary>
    public class RedGlow : WhiteGlow { public RedGlow() { type = ParticleType.REDGLOW; _tint = Color.Red; } }
    public class YellowGlow : WhiteGlow { public YellowGlow() { type = ParticleType.YELLOWGLOW; _tint = Color.Yellow; } }
    public class GreenGlow : WhiteGlow { public GreenGlow() { type = ParticleType.GREENGLOW; _tint = Color.Green; } }
    public class BlueGlow : WhiteGlow { public BlueGlow() { type = ParticleType.BLUEGLOW; _tint = Color.Blue; } }

    /// <summary>
    /// Not derived from WhiteGlow although it shares its texture; it has a cap of 20, a shorter
    /// lifetime base of 30 and a smaller position offset of 0.45.
    /// </summary>
    public class IRLGlow : ParticleTypeInfo {
        public IRLGlow() : base() {
            type = ParticleType.IRLGLOW;
            _MAXINSTANCES = 20;
            _texture = Graphics.glowSpark;
            _origin = new Vector2(Graphics.glowSpark.Width/2, Graphics.glowSpark.Height/2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.ADDITIVE;

            _lifetimeBase = 30;
            _lifetimeOffsetMax = 10;

            _startPosOffsetMax = new Vector2(0.45f, 0.45f);

            _startVelBase = new Vector2(0f, 0f);
            _startVelOffsetMax = new Vector2(0f, 0f);
            _addVelMag = 0f;
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 1;
            _wind = new Vector2(0, 0);

            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;

            _startScaleBase = new Vector2(0.3f, 0.3f);
            _startScaleOffsetMax = new Vector2(0.1f,0.1f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 0.8f;
            _startAlphaOffsetMax = 0.2f;

            _startFadeRateBase = -0.01f;
            _startFadeRateOffsetMax = 0.005f;
            _fadeAccel = 0f;
        }
    }
    /// <summary>
    /// Raises the cap to 200 and sets lifetime base 100 (the offset max of 10 is inherited), a
    /// RoyalBlue tint, a non-uniform scale of (1.5, 0.5) with no offset, full alpha and no fade;
    /// the position offset and ADDITIVE layer remain IRLGlow's.
    /// </summary>
    public class IRLBlast : IRLGlow {
        public IRLBlast() {
            _MAXINSTANCES = 200;
            type = ParticleType.IRLBLAST;
            _tint = Color.RoyalBlue;
            _lifetimeBase = 100;
            _startVelOffsetMax = Vector2.Zero;
            _addVelMag = 0.6f;
            _startScaleBase = new Vector2(1.5f, 0.5f);
            _startScaleOffsetMax = new Vector2(0f, 0f);
            _startAlphaBase = 1f;
            _startAlphaOffsetMax = 0f;
            _startFadeRateBase = 0f;
            _startFadeRateOffsetMax = 0f;
        }
    }
}
