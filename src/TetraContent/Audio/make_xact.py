#!/usr/bin/env python3
# Writes the placeholder XACT files (TetraMayhemAudio.xgs, Wave Bank.xwb,
# Sound Bank.xsb) next to this script: categories Default and Music, one
# silent 16-bit mono PCM wave, and every cue the game plays, all on that wave.
import os
import struct

MUSIC = ["GameOverBGM", "GameWinBGM", "GameplayBGM1", "IRL Theme", "LevelWinRiff", "MainMenuBGM"]
SFX = ["AcidSizzle", "BlockCrunch", "BlockDissolve", "BlockWeakFire", "DropperChargeFire",
       "GlueBlock", "GrenadeExplode", "GrenadeLauncherFire", "Health Pickup", "Magnum",
       "MeleeBlock", "MeleeHit", "MeleeSwing", "OptionBack", "OptionSelect", "OptionTick",
       "Pistol", "PlayerHurt", "SMG", "Shotgun", "SmasherDeath", "SmasherGrunt", "SplodoDeath",
       "SquawkerDeath", "SquawkerDive", "SquibbletBite", "SquibbletDeath", "SquibbletJump",
       "Weapon Pickup"]
CATEGORIES = ["Default", "Music"]
WAVE_BANK = b"Wave Bank"
RATE = 22050
SAMPLES = RATE // 10  # 0.1 s of silence
VOLUME_0DB = 0xB4


def header(magic, version):
    # magic, tool version, format version, crc, last modified (low, high), platform
    return struct.pack("<IHHHIIB", magic, 46, version, 0, 0, 0, 1)


def settings():
    names = b"".join(n.encode() + b"\0" for n in CATEGORIES)
    cats_offset = 19 + 14 + 44
    names_offset = cats_offset + 10 * len(CATEGORIES)
    end = names_offset + len(names)
    data = header(0x46534758, 42)
    # categories, variables, 2 unknown, rpc curves, dsp presets, dsp parameters
    data += struct.pack("<7H", len(CATEGORIES), 0, 0, 0, 0, 0, 0)
    # categories, variables, unknown, category name index, unknown, variable name index,
    # category names, variable names, rpc curves, dsp presets, dsp parameters
    data += struct.pack("<11I", cats_offset, end, 0, 0, 0, 0, names_offset, end, 0, 0, 0)
    for name in CATEGORIES:
        visibility = 3 if name == "Music" else 2  # 1 = background music, 2 = public
        # max instances (0xff = no limit), fade in, fade out, instance flags, unknown, volume
        data += struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, VOLUME_0DB, visibility)
    return data + names


def wave_bank():
    wave = bytes(SAMPLES * 2)
    bank_data = struct.pack("<ii64siiiiQ", 0, 1, WAVE_BANK, 24, 0, 4, 0, 0)
    meta_offset = 52 + len(bank_data)
    play_offset = meta_offset + 24
    # codec PCM (0), 1 channel, sample rate, block align 2, 16-bit
    fmt = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    meta = struct.pack("<IIIIII", SAMPLES << 4, fmt, 0, len(wave), 0, 0)
    data = b"WBND" + struct.pack("<ii", 46, 44)
    segments = [(52, len(bank_data)), (meta_offset, 24), (0, 0), (0, 0), (play_offset, len(wave))]
    for offset, length in segments:
        data += struct.pack("<ii", offset, length)
    return data + bank_data + meta + wave


def sound_bank():
    cues = SFX + MUSIC
    names = b"".join(n.encode() + b"\0" for n in cues)
    bank_names_offset = 74
    sounds_offset = bank_names_offset + 64
    cues_offset = sounds_offset + 12 * len(CATEGORIES)
    names_offset = cues_offset + 5 * len(cues)
    data = header(0x4B424453, 43)
    # simple cues, complex cues, unknown, total cues, wave banks, sounds, cue name length, unknown
    data += struct.pack("<HHHHBHHH", len(cues), 0, 0, len(cues), 1, len(CATEGORIES), len(names), 0)
    # simple cues, complex cues, cue names, unknown, variations, unknown,
    # wave bank names, cue name hash table, cue name hash values, sounds
    data += struct.pack("<10I", cues_offset, 0, names_offset, 0, 0, 0, bank_names_offset, 0, 0, sounds_offset)
    data += struct.pack("<64s", WAVE_BANK)
    for category in range(len(CATEGORIES)):
        # simple sound: flags, category, volume, pitch, priority, filter, track, wave bank
        data += struct.pack("<BHBhBHHB", 0, category, VOLUME_0DB, 0, 0, 0, 0, 0)
    for cue in cues:
        sound = sounds_offset + 12 * (1 if cue in MUSIC else 0)
        data += struct.pack("<BI", 0, sound)
    return data + names


here = os.path.dirname(os.path.abspath(__file__))
for file_name, content in [("TetraMayhemAudio.xgs", settings()), ("Wave Bank.xwb", wave_bank()),
                           ("Sound Bank.xsb", sound_bank())]:
    with open(os.path.join(here, file_name), "wb") as f:
        f.write(content)
