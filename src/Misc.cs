/*
 * Declares the shared enums for screen state, game mode, menu options, particles and their layers,
 * pickups, gibs, level goals, terrain, facing, pause choices and piece shapes. Order matters
 * wherever a value is cast to int to index an array, as BlockType is in QBlock.Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tetramayhem
{
    /// <summary>
    /// Tetramayhem.currentGameState holds one of these; LogoScreen moves to FADESCREEN with
    /// MAINMENU as the target, and GameplayComponent moves to PAUSEMENU or GAMEOVER.
    /// </summary>
    public enum GameState { LOGOSCREEN, MAINMENU, PAUSEMENU, OPTIONS, INGAME, GAMEOVER, HIGHSCORES, FADESCREEN };
    /// <summary>
    /// SURVIVAL makes GameplayComponent start at level -1; the other modes start at level 0.
    /// </summary>
    public enum GameMode { ARCADE, HARDCORE, SURVIVAL };
    enum Option { SFX, MUSIC };
    enum ModeCompleted { ARCADE, HARDCORE, SURVIVAL };
    public enum CurrentSheet { ARCADE, HARDCORE, SURVIVAL };
    /// <summary>
    /// Most effects come as numbered variants (1 to 3) or as left and right pairs, so each variant
    /// is a separate value.
    /// </summary>
    public enum ParticleType
    {
        NONE,
        LIGHTEXPLOSION,
        DARKEXPLOSION,
        LIGHTTOXICEXPLOSION,
        DARKTOXICEXPLOSION,
        SHOCKWAVETOP,
        SHOCKWAVEBOTTOM,
        POLLUTIONSPATTER,
        POLLUTIONBURST,
        GLUESPATTER,
        GOOSPATTER,
        MUZZLELINE,
        SPARKLINE,
        SPARKDOT,
        DIRT,
        CARTRIDGERIGHT,
        CARTRIDGELEFT,
        SHELLRIGHT,
        SHELLLEFT,
        FLOWER,
        LEAF,
        HEALTHSPARK,
        REDGLOW,
        WHITEGLOW,
        YELLOWGLOW,
        BLUEGLOW,
        GREENGLOW,
        IRLGLOW,
        IRLBLAST,
        GRENADESMOKE,
        ACIDSMOKE1,
        ACIDSMOKE2,
        ACIDSMOKE3,
        BURNSMOKE1,
        BURNSMOKE2,
        BURNSMOKE3,
        DUST1,
        DUST2,
        DUST3,
        BEIGESHRAPNEL1,
        BEIGESHRAPNEL2,
        BEIGESHRAPNEL3,
        BLUESHRAPNEL1,
        BLUESHRAPNEL2,
        BLUESHRAPNEL3,
        GREENSHRAPNEL1,
        GREENSHRAPNEL2,
        GREENSHRAPNEL3,
        GREYSHRAPNEL1,
        GREYSHRAPNEL2,
        GREYSHRAPNEL3,
        REDSHRAPNEL1,
        REDSHRAPNEL2,
        REDSHRAPNEL3,
        YELLOWSHRAPNEL1,
        YELLOWSHRAPNEL2,
        YELLOWSHRAPNEL3,
        COMBO2,
        COMBO3,
        COMBO4,
        COMBO5,
        COMBO6,
        COMBO7,
        COMBO8,
        COMBO9,
        COMBO10,
        BGFORESMOKE1,
        BGFORESMOKE2,
        BGFORESMOKE3,
        BGMID1SMOKE1,
        BGMID1SMOKE2,
        BGMID1SMOKE3,
        BGMID2SMOKE1,
        BGMID2SMOKE2,
        BGMID2SMOKE3,
        BGBACKSMOKE1,
        BGBACKSMOKE2,
        BGBACKSMOKE3
    };

    /// <summary>
    /// The layers a particle can be drawn on.
    /// </summary>
    public enum ParticleLayer { FRONT, MIDDLE, ADDITIVE, BACK,
                          BGFORE, BGMID1, BGMID2, BGBACK};

    public enum PowerUpType { HEALTH, WEAPON }; 

    public enum GibType { BOTTLE, CAN, TINCAN, APPLE, CUP, BONE }

    public enum LevelGoal { CLIMB, SURVIVE, SCORE}

    public enum GroundType { FLAT, VALLEY, HILLY };

    public enum Facing { LEFT, RIGHT };

    public enum PauseOption { RESUME, OPTIONS, DROPOUT, EXIT }

    /// <summary>
    /// QBlock casts a random index from blockTypeProbs to this type and casts it back to index
    /// Block.whereSpritesAre and Block.spriteOrigins, so all of these must stay in this order.
    /// </summary>
    public enum BlockType { I, L, J, S, Z, T, O };

}
