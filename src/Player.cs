/*
 * Tracks one participant's health, score, combo and controller rumble, and owns at most one Avatar
 * in the physics world. Each frame Update counts rumble timers down, updates the avatar, applies
 * fall damage when the avatar drops below the level or stays off camera too long, sends a living
 * player without an avatar back toward the block dropper, marks death, and emits a combo particle
 * when the combo timer runs out. Camera.Draw feeds offCameraTimer, and MoveToDropper is the path
 * back into play through BlockManager.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Tetramayhem
{
    public class Player : Droppable
    {
        public const float maxHealth = 100;
        /// <summary>
        /// Each fall costs 20 of the 100 health, so the fifth fall leaves 0 and the player is
        /// marked dead.
        /// </summary>
        const float _fallDamage = 20;

        /// <summary>
        /// Scales the combo count into the particle tier chosen in Update.
        /// </summary>
        public const float _comboDecimal = 0.5f;

        public const float owTiming = 30;
        public const float owTimerFadeCutoff = 20;

        ///////////

        public string name;
        public PlayerIndex index;

        public Avatar _avatar;

        public float health = maxHealth;
        public bool dead = false;

        public double score = 0;

        public Texture2D dropSprite { get; set; }

        // GenericTimers
        public double heavyRumbleTimer = 0, lightRumbleTimer = 0, meleeRumbleTimer = 0, shotRumbleTimer = 0;
        public float shotRumbleLevel = 0.5f;

        //Combos
        public int combo = 0;
        public double comboTimer = 0, comboReset = 2000;

        public float owTimer = 0;

        /// <summary>
        /// Raised by Camera.Draw on each frame the avatar is outside the view margin and cleared
        /// when it is back in view.
        /// </summary>
        public int offCameraTimer = 0;
        /// <summary>
        /// Once the count passes this, 181 frames off camera, Update applies fall damage.
        /// </summary>
        static int _offCameraTimerMax = 180;

        public Player(string _name, PlayerIndex _index)
        {
            name = _name;
            index = _index;
        }

        /// <summary>
        /// Creates an avatar only when none exists; a call while one is alive is ignored.
        /// </summary>
        public void newAvatar(Vector2 pos)
        {
            if (_avatar == null)
            {
                _avatar = new Avatar(this, pos);
            }
        }

        /// <summary>
        /// Timers are in milliseconds. Each running timer sets the vibration, and later calls in
        /// the same frame replace earlier ones, so heavy overrides light, light overrides melee and
        /// melee overrides shot. Once the timers sum to zero or less the motors are switched off.
        /// </summary>
        void updateRumble(GameTime gameTime)
        {
            if (shotRumbleTimer + lightRumbleTimer + heavyRumbleTimer + meleeRumbleTimer > 0)
            {
                if (shotRumbleTimer > 0)
                {
                    shotRumbleTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                    GamePad.SetVibration(index, 0, shotRumbleLevel);
                }
                if (meleeRumbleTimer > 0)
                {
                    meleeRumbleTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                    GamePad.SetVibration(index, 0.8f, 0);
                }
                if (lightRumbleTimer > 0)
                {
                    lightRumbleTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                    GamePad.SetVibration(index, 0.5f, 0.5f);
                }
                if (heavyRumbleTimer > 0)
                {
                    heavyRumbleTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                    GamePad.SetVibration(index, 1, 1);
                }
            }
            else
            {
                GamePad.SetVibration(index, 0, 0);
            }
        }

        public void Update(GameTime gameTime)
        {
            updateRumble(gameTime);

            if (_avatar != null)
            {
                _avatar.Update(gameTime);
                // Dropping below the level's lowest Y counts as a fall.
                if (_avatar.position.Y < LevelManager.lowestY)
                {
                    TakeFallDamage();
                }
            }
            else if (!BlockManager._dropQueue.Contains(this) && health > 0)
            {
            // If not in the drop queue, move towards drop queue:
                MoveToDropper();
            }

            if (offCameraTimer > _offCameraTimerMax)
            {
                TakeFallDamage();
            }

            // Health at or below zero marks the player dead; DropOut sets the same flag directly.
            if (health <= 0)
                dead = true;

            if (dead)
            {
                if (_avatar != null)
                {
                    _avatar.DeathParticles();
                    RemoveAvatar();
                }
            }

            ParticleType _particleType;
            if (comboTimer > 0)
            {
                comboTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            else
            {
                // A combo above one picks tier combo × 0.5 rounded down, plus one: 2 or 3 give
                // COMBO2, 5 gives COMBO3, 18 gives COMBO10, and 20 or more give NONE, which emits
                // nothing. The combo is reset to zero either way.
                if (combo > 1)
                {
                    if (_avatar != null)
                    {
                        switch ((int)(combo * _comboDecimal) + 1)
                        {
                            case 2: _particleType = ParticleType.COMBO2; break;
                            case 3: _particleType = ParticleType.COMBO3; break;
                            case 4: _particleType = ParticleType.COMBO4; break;
                            case 5: _particleType = ParticleType.COMBO5; break;
                            case 6: _particleType = ParticleType.COMBO6; break;
                            case 7: _particleType = ParticleType.COMBO7; break;
                            case 8: _particleType = ParticleType.COMBO8; break;
                            case 9: _particleType = ParticleType.COMBO9; break;
                            case 10: _particleType = ParticleType.COMBO10; break;
                            default: _particleType = ParticleType.NONE; break;
                        }
                        if (_particleType != ParticleType.NONE)
                        {
                            // Emitted just above the avatar and tinted with the player's colour.
                            DebrisManager.NewEmitter(_particleType, _avatar.position + new Vector2(0, 0.75f), 1, 1f, Vector2.Zero, float.NaN, Vector2.Zero, PlayerManager.playerTints[index]);
                        }
                    }
                }
                combo = 0;
            }

            // Counts down once per Update call, not in milliseconds.
            if (owTimer > 0) owTimer--;
        }

        /// <summary>
        /// Marks the player dead, queues them in PlayerManager for removal and stops vibration.
        /// </summary>
        public void DropOut()
        {
            dead = true;
            PlayerManager.playersToDrop.Add(this);
            GamePad.SetVibration(index, 0, 0);
        }

        /// <summary>
        /// Resumes the gameplay music if the avatar's laser was active, then takes the torso and
        /// wheel bodies out of the physics world, checked by the torso alone, before dropping the
        /// reference.
        /// </summary>
        public void RemoveAvatar()
        {
            if (_avatar != null)
            {
                if (_avatar.laserFlag > 0) Tetramayhem.gameplayBgmCue.Resume(); //its beam stops here
                if (LevelManager.world.BodyList.Contains(_avatar.torso.Body))
                {
                    LevelManager.world.RemoveBody(_avatar.torso.Body);
                    LevelManager.world.RemoveBody(_avatar.wheel.Body);
                }
                _avatar = null;
            }
        }

        /// <summary>
        /// If the player survives they return to the dropper; a killing fall leaves the avatar for
        /// Update's death handling to remove with death particles.
        /// </summary>
        public void TakeFallDamage()
        {
            health -= _fallDamage;
            if (health > 0)
            {
                MoveToDropper();
            }
        }

        public void MoveToDropper()
        {
            RemoveAvatar();
            offCameraTimer = 0; // reset offCameraTimer since we just removed the avatar
            BlockManager.insertPlayer(this);
        }

        /// <summary>
        /// Draws the face centred on pos and mirrored, full size for the first in the queue and at
        /// 0.4 scale otherwise.
        /// </summary>
        public void Draw(SpriteBatch sp, Vector2 pos, bool firstInQ)
        {
            Texture2D _playerFace = Graphics.faces[index];
            if (firstInQ)
            {
                sp.Draw(
                    _playerFace,
                    pos,
                    null,
                    Color.White, 0,
                    new Vector2(_playerFace.Width / 2, _playerFace.Height / 2),
                    1,
                    SpriteEffects.FlipHorizontally,
                    0
                    );
            }
            else
            {
                sp.Draw(
                    _playerFace,
                    pos,
                    null,
                    Color.White, 0,
                    new Vector2(_playerFace.Width / 2, _playerFace.Height / 2),
                    0.4f,
                    SpriteEffects.FlipHorizontally,
                    0
                    );
            }
        }

    }
}
