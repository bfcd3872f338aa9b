/*
 * Defines particle type presets. Each constructor fills fields inherited from ParticleTypeInfo: a
 * texture and its origin, tint, draw layer, an instance cap, and base-plus-offset settings for
 * lifetime, position, velocity, rotation, scale and alpha. Variants derive from a complete preset
 * and reassign only a few fields. Because C# runs the base constructor first, every field a
 * variant does not touch keeps the parent preset's value, and fields no constructor in the chain
 * assigns keep ParticleTypeInfo's own defaults. The constructors read textures from Graphics, and
 * several read Width or Height, so those textures must be loaded before any preset is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tetramayhem
{
    #region Grenade Smoke Info

    /// <summary>
    /// Sets nearly every tuning field itself rather than leaning on ParticleTypeInfo defaults; its
    /// start velocity and all rotation values are zero, and _addVelMag is assigned only here in
    /// this file.
    /// </summary>
    public class GrenadeSmoke : ParticleTypeInfo
    {
        public GrenadeSmoke()
        {
            type = ParticleType.GRENADESMOKE;

            _MAXINSTANCES = 10;
            _texture = Graphics.smoke1;
            // The origin is the texture centre, computed with integer division, so a 65-pixel-wide
            // texture gives x = 32.
            _origin = new Vector2(Graphics.smoke1.Width / 2, Graphics.smoke1.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 20;
            _lifetimeOffsetMax = 10;
            _startPosOffsetMax = new Vector2(0.2f, 0.2f);
            _startVelBase = new Vector2(0, 0);
            _startVelOffsetMax = new Vector2(0, 0);
            _addVelMag = 0.125f;
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 1f;
            _wind = Vector2.Zero;
            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;
            _startScaleBase = new Vector2(0.1f, 0.1f);
            _startScaleOffsetMax = new Vector2(0.1f, 0.1f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1f;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;
            _startAlphaBase = 0.8f;
            _startAlphaOffsetMax = 0.2f;
            _startFadeRateBase = -0.03f;
            _startFadeRateOffsetMax = 0.005f;
            _fadeAccel = 0f;
        }
    }

    #endregion

    #region Acid Smoke Info

    /// <summary>
    /// Root of both the acid and burn smoke families, and it assigns only part of the fields. The
    /// flip flags, wind, rotation base, speed and acceleration, _keepScaleRatio, scale velocity and
    /// acceleration, fade offset and fade acceleration all keep ParticleTypeInfo's starting values.
    /// </summary>
    public class AcidSmoke1 : ParticleTypeInfo
    {
        public AcidSmoke1()
        {
            _MAXINSTANCES = 40;
            type = ParticleType.ACIDSMOKE1;
            _texture = Graphics.smoke1;
            _origin = new Vector2(Graphics.smoke1.Width / 2, Graphics.smoke1.Height / 2);
            _spriteFlip = true;
            _tint = Color.GreenYellow;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 65;
            _lifetimeOffsetMax = 15;
            _startPosOffsetMax = new Vector2(0.5f, 0f);
            _startVelBase = new Vector2(0f, 0.02f);
            _startVelOffsetMax = new Vector2(0f, 0.005f);
            _acceleration = 1f;
            // The starting angle may vary by up to a full turn, 2π radians, while the
            // rotation-speed offset is zero.
            _startRotOffsetMax = MathHelper.TwoPi;
            _startRotVelOffsetMax = 0f;
            _startScaleBase = new Vector2(0.07f, 0.07f);
            _startScaleOffsetMax = new Vector2(0.02f, 0.02f);
            _startAlphaBase = 0.9f;
            _startAlphaOffsetMax = 0.1f;
            // Unlike the other presets in this file, this fade-rate base is positive.
            _startFadeRateBase = 0.0013f;
        }

    }
    /// <summary>
    /// AcidSmoke1's constructor runs first, then this one swaps the type and texture. _origin stays
    /// the centre of smoke1, as the parent computed it.
    /// </summary>
    public class AcidSmoke2 : AcidSmoke1
    {
        public AcidSmoke2()
        {
            type = ParticleType.ACIDSMOKE2;
            _texture = Graphics.smoke2;
        }
    }

    /// <summary>
    /// Same pattern as AcidSmoke2, using the third smoke texture; the origin is still smoke1's
    /// centre.
    /// </summary>
    public class AcidSmoke3 : AcidSmoke1
    {
        public AcidSmoke3()
        {
            type = ParticleType.ACIDSMOKE3;
            _texture = Graphics.smoke3;
        }
    }

    #endregion

    #region Burn Smoke Info

    /// <summary>
    /// Reuses the green-yellow acid smoke preset and only widens the random start position to the
    /// avatar's body size.
    /// </summary>
    public class BurnSmoke1 : AcidSmoke1
    {
        public BurnSmoke1()
        {
            type = ParticleType.BURNSMOKE1;
            // Vector2 is a struct, so the body size is copied when the preset is built; a later
            // change to Avatar._bodySize does not reach an existing preset.
            _startPosOffsetMax = new Vector2(Avatar._bodySize.X, Avatar._bodySize.Y);
        }
    }
    /// <summary>
    /// Constructors run ParticleTypeInfo, AcidSmoke1, AcidSmoke2, then BurnSmoke2, so type is
    /// written three times and ends as BURNSMOKE2, with smoke2 inherited as the texture.
    /// </summary>
    public class BurnSmoke2 : AcidSmoke2
    {
        public BurnSmoke2()
        {
            type = ParticleType.BURNSMOKE2;
            _startPosOffsetMax = new Vector2(Avatar._bodySize.X, Avatar._bodySize.Y);
        }
    }

    /// <summary>
    /// Same as BurnSmoke2, but built on AcidSmoke3, so it inherits smoke3.
    /// </summary>
    public class BurnSmoke3 : AcidSmoke3
    {
        public BurnSmoke3()
        {
            type = ParticleType.BURNSMOKE3;
            _startPosOffsetMax = new Vector2(Avatar._bodySize.X, Avatar._bodySize.Y);
        }
    }

    #endregion

    #region Dust1 Info

    /// <summary>
    /// Dust is drawn on the BACK layer. Both velocity components and the rotation direction may be
    /// flipped, and its rotation acceleration of -0.02 is negative.
    /// </summary>
    public class Dust1 : ParticleTypeInfo
    {
        public Dust1()
        {
            type = ParticleType.DUST1;

            _MAXINSTANCES = 15;
            _texture = Graphics.smoke1;
            _origin = new Vector2(Graphics.smoke1.Width / 2, Graphics.smoke1.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.BACK;

            _lifetimeBase = 65;
            _lifetimeOffsetMax = 20;
            _startPosOffsetMax = new Vector2(2f, 2f);
            _startVelBase = new Vector2(0.1f, 0.1f);
            _startVelOffsetMax = new Vector2(0.5f, 0.5f);
            _velXCanFlip = true;
            _velYCanFlip = true;
            _acceleration = 0.5f;
            _wind = Vector2.Zero;
            _startRotBase = 0;
            _startRotOffsetMax = MathHelper.TwoPi;
            _rotBasedOnVel = false;
            _startRotVelBase = 0.3f;
            _startRotVelOffsetMax = 0.1f;
            _rotDirCanFlip = true;
            _rotAccel = -0.02f;
            _startScaleBase = new Vector2(0.45f, 0.45f);
            // The scale offset has an X part only, while _keepScaleRatio is set.
            _startScaleOffsetMax = new Vector2(0.15f, 0f);
            _keepScaleRatio = true;
            _startScaleVelBase = 0.9f;
            _startScaleVelOffsetMax = 0.05f;
            _scaleAccel = 0.0001f;
            _startAlphaBase = 0.6f;
            _startAlphaOffsetMax = 0.2f;
            _startFadeRateBase = -0.015f;
            _startFadeRateOffsetMax = 0.005f;
            _fadeAccel = 0f;
        }
    }

    /// <summary>
    /// Unlike the acid, shrapnel, combo and background variants, the dust variants recompute
    /// _origin for their own texture.
    /// </summary>
    public class Dust2 : Dust1
    {
        public Dust2()
        {
            type = ParticleType.DUST2;
            _texture = Graphics.smoke2;
            _origin = new Vector2(Graphics.smoke2.Width / 2, Graphics.smoke2.Height / 2);
        }
    }

    /// <summary>
    /// Third dust texture, with its origin recomputed the same way.
    /// </summary>
    public class Dust3 : Dust1
    {
        public Dust3()
        {
            type = ParticleType.DUST3;
            _texture = Graphics.smoke3;
            _origin = new Vector2(Graphics.smoke3.Width / 2, Graphics.smoke3.Height / 2);
        }
    }

    #endregion

    #region Beige Shrapnel Info

    /// <summary>
    /// Base preset for all shrapnel. Pieces start at full alpha with zero fade, start at a random
    /// full-turn angle, and may flip X velocity but not Y. Wind is -0.02 on Y, and _minVelVals is
    /// set, which no other preset in this file assigns.
    /// </summary>
    public class BeigeShrapnel1 : ParticleTypeInfo
    {
        public BeigeShrapnel1()
        {
            type = ParticleType.BEIGESHRAPNEL1;

            _MAXINSTANCES = 10;
            _texture = Graphics.beigeShrapnel1;
            _origin = new Vector2(Graphics.beigeShrapnel1.Width / 2, Graphics.beigeShrapnel1.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.MIDDLE;

            _lifetimeBase = 55;
            _lifetimeOffsetMax = 20;
            _startPosOffsetMax = new Vector2(2f, 2f);
            _startVelBase = new Vector2(0.2f, 0.3f);
            _startVelOffsetMax = new Vector2(0.1f, 0.1f);
            _velXCanFlip = true;
            _velYCanFlip = false;
            _acceleration = 0.98f;
            _wind = new Vector2(0, -0.02f);
            _minVelVals = new Vector2(0, -0.15f);
            _startRotBase = 0;
            _startRotOffsetMax = MathHelper.TwoPi;
            _rotBasedOnVel = false;
            _startRotVelBase = 0.3f;
            _startRotVelOffsetMax = 0.2f;
            _rotDirCanFlip = true;
            _rotAccel = -0.02f;
            _startScaleBase = new Vector2(1f, 1f);
            _startScaleOffsetMax = new Vector2(0, 0);
            _keepScaleRatio = true;
            _startScaleVelBase = 1f;
            _startScaleVelOffsetMax = 0f;
            _scaleAccel = 0f;
            _startAlphaBase = 1f;
            _startAlphaOffsetMax = 0f;
            _startFadeRateBase = 0f;
            _startFadeRateOffsetMax = 0f;
            _fadeAccel = 0f;
        }
    }

    /// <summary>
    /// Beige 2 and 3 change the texture and recompute the origin. Each coloured variant below
    /// derives from the beige preset with the same number.
    /// </summary>
    public class BeigeShrapnel2 : BeigeShrapnel1
    {
        public BeigeShrapnel2()
        {
            type = ParticleType.BEIGESHRAPNEL2;
            _texture = Graphics.beigeShrapnel2;
            _origin = new Vector2(Graphics.beigeShrapnel2.Width / 2, Graphics.beigeShrapnel2.Height / 2);
        }
    }

    public class BeigeShrapnel3 : BeigeShrapnel1
    {
        public BeigeShrapnel3()
        {
            type = ParticleType.BEIGESHRAPNEL3;
            _texture = Graphics.beigeShrapnel3;
            _origin = new Vector2(Graphics.beigeShrapnel3.Width / 2, Graphics.beigeShrapnel3.Height / 2);
        }
    }

    /// <summary>
    /// Coloured shrapnel swaps only the type and texture. _origin stays the centre of the matching
    /// beige texture; for example, BlueShrapnel2 keeps beigeShrapnel2's centre.
    /// </summary>
    public class BlueShrapnel1 : BeigeShrapnel1
    {
        public BlueShrapnel1()
        {
            type = ParticleType.BLUESHRAPNEL1;
            _texture = Graphics.blueShrapnel1;
        }
    }

    public class BlueShrapnel2 : BeigeShrapnel2
    {
        public BlueShrapnel2()
        {
            type = ParticleType.BLUESHRAPNEL2;
            _texture = Graphics.blueShrapnel2;
        }
    }

    public class BlueShrapnel3 : BeigeShrapnel3
    {
        public BlueShrapnel3()
        {
            type = ParticleType.BLUESHRAPNEL3;
            _texture = Graphics.blueShrapnel3;
        }
    }

    /// <summary>
    /// Green set: same inheritance as the blue set, green N built on beige N.
    /// </summary>
    public class GreenShrapnel1 : BeigeShrapnel1
    {
        public GreenShrapnel1()
        {
            type = ParticleType.GREENSHRAPNEL1;
            _texture = Graphics.greenShrapnel1;
        }
    }

    public class GreenShrapnel2 : BeigeShrapnel2
    {
        public GreenShrapnel2()
        {
            type = ParticleType.GREENSHRAPNEL2;
            _texture = Graphics.greenShrapnel2;
        }
    }

    public class GreenShrapnel3 : BeigeShrapnel3
    {
        public GreenShrapnel3()
        {
            type = ParticleType.GREENSHRAPNEL3;
            _texture = Graphics.greenShrapnel3;
        }
    }

    /// <summary>
    /// Grey set: same inheritance, grey N built on beige N.
    /// </summary>
    public class GreyShrapnel1 : BeigeShrapnel1
    {
        public GreyShrapnel1()
        {
            type = ParticleType.GREYSHRAPNEL1;
            _texture = Graphics.greyShrapnel1;
        }
    }

    public class GreyShrapnel2 : BeigeShrapnel2
    {
        public GreyShrapnel2()
        {
            type = ParticleType.GREYSHRAPNEL2;
            _texture = Graphics.greyShrapnel2;
        }
    }

    public class GreyShrapnel3 : BeigeShrapnel3
    {
        public GreyShrapnel3()
        {
            type = ParticleType.GREYSHRAPNEL3;
            _texture = Graphics.greyShrapnel3;
        }
    }

    /// <summary>
    /// Red set: same inheritance, red N built on beige N.
    /// </summary>
    public class RedShrapnel1 : BeigeShrapnel1
    {
        public RedShrapnel1()
        {
            type = ParticleType.REDSHRAPNEL1;
            _texture = Graphics.redShrapnel1;
        }
    }

    public class RedShrapnel2 : BeigeShrapnel2
    {
        public RedShrapnel2()
        {
            type = ParticleType.REDSHRAPNEL2;
            _texture = Graphics.redShrapnel2;
        }
    }

    public class RedShrapnel3 : BeigeShrapnel3
    {
        public RedShrapnel3()
        {
            type = ParticleType.REDSHRAPNEL3;
            _texture = Graphics.redShrapnel3;
        }
    }

    /// <summary>
    /// Yellow set: same inheritance, yellow N built on beige N.
    /// </summary>
    public class YellowShrapnel1 : BeigeShrapnel1
    {
        public YellowShrapnel1()
        {
            type = ParticleType.YELLOWSHRAPNEL1;
            _texture = Graphics.yellowShrapnel1;
        }
    }

    public class YellowShrapnel2 : BeigeShrapnel2
    {
        public YellowShrapnel2()
        {
            type = ParticleType.YELLOWSHRAPNEL2;
            _texture = Graphics.yellowShrapnel2;
        }
    }

    public class YellowShrapnel3 : BeigeShrapnel3
    {
        public YellowShrapnel3()
        {
            type = ParticleType.YELLOWSHRAPNEL3;
            _texture = Graphics.yellowShrapnel3;
        }
    }

    #endregion

    #region Other Info

    /// <summary>
    /// Drawn on the ADDITIVE layer with up to 30 instances. It has start velocity on Y only and no
    /// rotation settings above zero.
    /// </summary>
    public class HealthSpark : ParticleTypeInfo
    {
        public HealthSpark()
        {
            type = ParticleType.HEALTHSPARK;

            _MAXINSTANCES = 30;
            _texture = Graphics.healthSpark;
            _origin = new Vector2(Graphics.healthSpark.Width / 2, Graphics.healthSpark.Height / 2);
            _spriteFlip = true;
            _tint = Color.White;
            _layer = ParticleLayer.ADDITIVE;

            _lifetimeBase = 45;
            _lifetimeOffsetMax = 10;
            _startPosOffsetMax = new Vector2(0.25f, 0.25f);
            _startVelBase = new Vector2(0, 0.1f);
            _startVelOffsetMax = new Vector2(0, 0.03f);
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 1f;
            _wind = Vector2.Zero;
            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;
            _startScaleBase = new Vector2(0.1f, 0.1f);
            _startScaleOffsetMax = new Vector2(0.03f, 0.03f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 0.9f;
            _startAlphaOffsetMax = 0.1f;
            _startFadeRateBase = -0.02f;
            _startFadeRateOffsetMax = 0.005f;
            _fadeAccel = 0f;
        }
    }

    /// <summary>
    /// Base for the combo presets. It uses one unflipped sprite, every offset range is zero, and
    /// the only non-neutral rates are scale velocity 1.01 and fade -0.01.
    /// </summary>
    public class Combo2 : ParticleTypeInfo
    {
        public Combo2()
        {
            type = ParticleType.COMBO2;

            _MAXINSTANCES = 4;
            _texture = Graphics.combos[0];
            // The origin comes from combos[0]; Combo3 to Combo10 swap only the texture, so they
            // keep this centre.
            _origin = new Vector2(Graphics.combos[0].Width / 2, Graphics.combos[0].Height / 2);
            _spriteFlip = false;
            _tint = Color.White;
            _layer = ParticleLayer.ADDITIVE;

            _lifetimeBase = 100;
            _lifetimeOffsetMax = 0;
            _startPosOffsetMax = new Vector2(0, 0);
            _startVelBase = new Vector2(0, 0.1f);
            _startVelOffsetMax = new Vector2(0, 0);
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 1f;
            _wind = Vector2.Zero;
            _startRotBase = 0;
            _startRotOffsetMax = 0;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = false;
            _rotAccel = 0;
            _startScaleBase = new Vector2(0.12f, 0.12f);
            _startScaleOffsetMax = new Vector2(0, 0);
            _keepScaleRatio = true;
            _startScaleVelBase = 1.01f;
            _startScaleVelOffsetMax = 0;
            _scaleAccel = 0;

            _startAlphaBase = 1f;
            _startAlphaOffsetMax = 0f;
            _startFadeRateBase = -0.01f;
            _startFadeRateOffsetMax = 0f;
            _fadeAccel = 0f;
        }
    }

    /// <summary>
    /// ComboN uses Graphics.combos[N - 2]: Combo3 takes index 1 and Combo10 takes index 8, so
    /// combos needs at least 9 entries before Combo10 is built.
    /// </summary>
    public class Combo3 : Combo2
    {
        public Combo3()
        {
            type = ParticleType.COMBO3;
            _texture = Graphics.combos[1];
        }
    }
    public class Combo4 : Combo2
    {
        public Combo4()
        {
            type = ParticleType.COMBO4;
            _texture = Graphics.combos[2];
        }
    }
    public class Combo5 : Combo2
    {
        public Combo5()
        {
            type = ParticleType.COMBO5;
            _texture = Graphics.combos[3];
        }
    }
    public class Combo6 : Combo2
    {
        public Combo6()
        {
            type = ParticleType.COMBO6;
            _texture = Graphics.combos[4];
        }
    }
    public class Combo7 : Combo2
    {
        public Combo7()
        {
            type = ParticleType.COMBO7;
            _texture = Graphics.combos[5];
        }
    }
    public class Combo8 : Combo2
    {
        public Combo8()
        {
            type = ParticleType.COMBO8;
            _texture = Graphics.combos[6];
        }
    }
    public class Combo9 : Combo2
    {
        public Combo9()
        {
            type = ParticleType.COMBO9;
            _texture = Graphics.combos[7];
        }
    }
    public class Combo10 : Combo2
    {
        public Combo10()
        {
            type = ParticleType.COMBO10;
            _texture = Graphics.combos[8];
        }
    }
    #endregion

    #region Smoke Background Particles

    /// <summary>
    /// Base for the background smoke, on the BGFORE layer with an olive tint. Its lifetime base is
    /// 1200 with a zero lifetime offset, and its fade rate is -0.00085. Every other background
    /// preset derives from it.
    /// </summary>
    public class BGForeSmoke1 : ParticleTypeInfo
    {
        public BGForeSmoke1()
        {
            type = ParticleType.BGFORESMOKE1;

            _MAXINSTANCES = 30;
            _texture = Graphics.smoke1;
            _origin = new Vector2(Graphics.smoke1.Width / 2, Graphics.smoke1.Height / 2);
            _spriteFlip = true;
            _tint = Color.Olive;
            _layer = ParticleLayer.BGFORE;

            // The lifetime offset is zero here, unlike the gameplay smokes above.
            _lifetimeBase = 1200;
            _lifetimeOffsetMax = 0;
            _startPosOffsetMax = new Vector2(0, 0);
            _startVelBase = new Vector2(0f, 0.012f);
            _startVelOffsetMax = new Vector2(0.02f, 0.005f);
            _velXCanFlip = false;
            _velYCanFlip = false;
            _acceleration = 1f;
            _wind = Vector2.Zero;
            _startRotBase = 0;
            _startRotOffsetMax = MathHelper.TwoPi;
            _rotBasedOnVel = false;
            _startRotVelBase = 0;
            _startRotVelOffsetMax = 0;
            _rotDirCanFlip = true;
            _rotAccel = 0;
            _startScaleBase = new Vector2(0.9f, 0.9f);
            _startScaleOffsetMax = new Vector2(0.2f, 0.2f);
            _keepScaleRatio = true;
            _startScaleVelBase = 1f;
            _startScaleVelOffsetMax = 0.00005f;
            _scaleAccel = 0;

            _startAlphaBase = 0.7f;
            _startAlphaOffsetMax = 0.2f;
            _startFadeRateBase = -0.00085f;
            _startFadeRateOffsetMax = 0f;
            _fadeAccel = 0f;
        }
    }

    /// <summary>
    /// The texture changes, but _origin stays smoke1's centre from BGForeSmoke1.
    /// </summary>
    public class BGForeSmoke2 : BGForeSmoke1
    {
        public BGForeSmoke2()
        {
            type = ParticleType.BGFORESMOKE2;
            _texture = Graphics.smoke2;
        }
    }

    public class BGForeSmoke3 : BGForeSmoke1
    {
        public BGForeSmoke3()
        {
            type = ParticleType.BGFORESMOKE3;
            _texture = Graphics.smoke3;
        }
    }

    /// <summary>
    /// The Mid1, Mid2 and Back sets each derive from the Fore preset with the same number and
    /// change only the type and layer; for example, BGBackSmoke2 gets smoke2 from BGForeSmoke2.
    /// </summary>
    public class BGMid1Smoke1 : BGForeSmoke1
    {
        public BGMid1Smoke1()
        {
            type = ParticleType.BGMID1SMOKE1;
            _layer = ParticleLayer.BGMID1;
        }
    }

    public class BGMid1Smoke2 : BGForeSmoke2
    {
        public BGMid1Smoke2()
        {
            type = ParticleType.BGMID1SMOKE2;
            _layer = ParticleLayer.BGMID1;
        }
    }

    public class BGMid1Smoke3 : BGForeSmoke3
    {
        public BGMid1Smoke3()
        {
            type = ParticleType.BGMID1SMOKE3;
            _layer = ParticleLayer.BGMID1;
        }
    }

    /// <summary>
    /// Same as the Mid1 set but on BGMID2.
    /// </summary>
    public class BGMid2Smoke1 : BGForeSmoke1
    {
        public BGMid2Smoke1()
        {
            type = ParticleType.BGMID2SMOKE1;
            _layer = ParticleLayer.BGMID2;
        }
    }

    public class BGMid2Smoke2 : BGForeSmoke2
    {
        public BGMid2Smoke2()
        {
            type = ParticleType.BGMID2SMOKE2;
            _layer = ParticleLayer.BGMID2;
        }
    }

    public class BGMid2Smoke3 : BGForeSmoke3
    {
        public BGMid2Smoke3()
        {
            type = ParticleType.BGMID2SMOKE3;
            _layer = ParticleLayer.BGMID2;
        }
    }

    /// <summary>
    /// Same as the Mid1 set but on BGBACK.
    /// </summary>
    public class BGBackSmoke1 : BGForeSmoke1
    {
        public BGBackSmoke1()
        {
            type = ParticleType.BGBACKSMOKE1;
            _layer = ParticleLayer.BGBACK;
        }
    }

    public class BGBackSmoke2 : BGForeSmoke2
    {
        public BGBackSmoke2()
        {
            type = ParticleType.BGBACKSMOKE2;
            _layer = ParticleLayer.BGBACK;
        }
    }

    public class BGBackSmoke3 : BGForeSmoke3
    {
        public BGBackSmoke3()
        {
            type = ParticleType.BGBACKSMOKE3;
            _layer = ParticleLayer.BGBACK;
        }
    }

    #endregion
}
