/*
 * Models one falling tetromino as a dynamic Farseer body built from one or two rectangles, tracks
 * its health, and drives the color-matching chain reactions between touching blocks. Collision
 * callbacks link same-colored blocks and record grey-glue contacts, and separation callbacks arm
 * distance checks and weld glued blocks together. Update, called each frame, syncs position and
 * rotation from the body, expires the smash window, culls out-of-bounds blocks, prunes links that
 * drifted apart and breaks the block once health reaches zero. Removal is deferred: Die, Shatter
 * and PowerUp only queue the block in BlockManager._deadBlocks, and PowerUp walks the link graph
 * recursively so that every linked block is rewarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FarseerPhysics;
using FarseerPhysics.Collision;
using FarseerPhysics.Controllers;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using FarseerPhysics.Common.PhysicsLogic;

using Tetramayhem;

namespace Tetramayhem
{
    /// <summary>
    /// Each instance owns one Body and its fixtures; every fixture carries this block as UserData,
    /// which is how the collision handlers and ExplosionRadius recover the Block from a contact.
    /// </summary>
    class Block
    {
        static Double greenPoints = 1500;

        //render
        internal static float spriteWidth = 20;
        /// <summary>
        /// Source rectangles in the block sprite sheets, selected by (int)_type, so entries must
        /// stay in the enum's order; spriteOrigins and whereGlowsAre are indexed the same way.
        /// </summary>
        internal static Rectangle[] whereSpritesAre =
        {
            new Rectangle(32, 35, 45, 168), //block I
        
            new Rectangle(241, 114, 84, 126), // block J
            new Rectangle(232, 254, 84, 126), // block L

            new Rectangle(99, 132, 126, 84), //block T
            new Rectangle(99, 34, 126, 84), //block S
            new Rectangle(59, 232, 126, 84), //block Z
            new Rectangle(241, 13, 84, 84), //block O
        },
        whereGlowsAre = new Rectangle[7];
        /// <summary>
        /// Rotation pivots in sprite pixels, written as multiples of spriteWidth (20); e.g. the O
        /// block pivots at (40, 40), close to the centre of its 84x84 source rectangle.
        /// </summary>
        internal static Vector2[] spriteOrigins =
        {
            
            new Vector2( (spriteWidth ) + 1 , (spriteWidth ) * 4 + 1),

            new Vector2( (spriteWidth ) *1.5f+0  , (spriteWidth ) * 3),
            new Vector2( (spriteWidth ) *2.5f +0 , (spriteWidth ) * 3),
            
            new Vector2( (spriteWidth ) *3 , (spriteWidth ) * 2),
            new Vector2( (spriteWidth ) *3, (spriteWidth) * 2),
            new Vector2( (spriteWidth ) *3 , (spriteWidth) * 2.5f),
            new Vector2( (spriteWidth ) * 2, (spriteWidth) * 2),
        };
        /// <summary>
        /// Additive glow tints, indexed by (int)_color in Draw.
        /// </summary>
        private static Color[] tintColors =
        {
            Color.Black, Color.Red, Color.Blue, Color.Green, Color.Yellow, Color.Gray
        };

        //properties
        internal static float maxHealth = 100;
        /// <summary>
        /// Starts at maxHealth (100); every Take method subtracts from it, UpdateDamage breaks the
        /// block at or below 0, and Draw shows cracks below 66 and heavier cracks below 33.
        /// </summary>
        internal float health;
        internal BlockType _type;
        internal BlockColor _color;
        internal float _rotation;

        //Collision Damage Values
        private static float[] _weaponDamage = { 1, 1, 10, 0.75f, 70, 0 };
        /// <summary>
        /// Flat damage per melee hit, per smash and per splodo explosion; bullet and grenade damage
        /// come from the weapon table above, indexed by (int)Weapon.
        /// </summary>
        private static float _meleeDamage = 35f;
        private static float _smashDamage = 25f;
        private static float _splodoDamage = 10000;
        /// <summary>
        /// Fixtures of other blocks this block struck while smashing when either block is grey;
        /// each entry becomes a weld joint, and is removed, when the two fixtures separate.
        /// </summary>
        internal List<Fixture> glueToBlocks;
        /// <summary>
        /// isSmashing and wasSmashing are set outside this class; any relevant contact while
        /// wasSmashing clears isSmashing, and Update clears wasSmashing once wasSmashingTimer runs
        /// out.
        /// </summary>
        internal Boolean isSmashing = false;
        internal Boolean wasSmashing = false;
        /// <summary>
        /// Set by a smashing block that hits this one and consumed on the next Update, which
        /// shatters this block if it has any links.
        /// </summary>
        internal Boolean isBeingSmashed = false;
        /// <summary>
        /// Same-colored blocks this one has touched; every link is added and removed on both sides
        /// so the graph stays symmetric.
        /// </summary>
        internal List<Block> linkedBlocks;
        /// <summary>
        /// Linked blocks that have separated from this one, mapped to their distance at the moment
        /// of separation; CheckCheckers unlinks a block once it is farther than that distance plus
        /// linkGive.
        /// </summary>
        internal Dictionary<Block, float> checkBlocks = new Dictionary<Block, float>();
        internal float linkRange = 2.2f;
        internal Vector2 _pos;
        internal float linkGive = 1f;
        /// <summary>
        /// Milliseconds that wasSmashing lingers after isSmashing has gone false.
        /// </summary>
        internal Double wasSmashingTimer = 500;
        internal Body _body;
        internal List<Fixture> fixtures;

        /// <summary>
        /// Taken from the shared nextIndex counter, so ids start at 1 and rise with each block
        /// created.
        /// </summary>
        internal int id;
        private static float _dropperLimitPositionBuffer = 3;
        /// <summary>
        /// Blocks whose X leaves [dropperLeftLimit - 9, dropperRightLimit + 9] fade in Update; the
        /// margin is 3 * _dropperLimitPositionBuffer = 9 world units.
        /// </summary>
        private static float minBlockX = BlockManager.dropperLeftLimit - 3 * _dropperLimitPositionBuffer;
        private static float maxBlockX = BlockManager.dropperRightLimit + 3 * _dropperLimitPositionBuffer;


        /// <summary>
        /// PolygonTools.CreateRectangle takes half-extents, so _WIDTH is half a cell and one cell
        /// is 1 world unit across.
        /// </summary>
        internal const float _WIDTH = 0.5f;
        internal const float _DENSITY = 0.5f;
        internal const float _FRICTION = 3;
        internal const float _RESTITUTION = 0.05f;
        /// <summary>
        /// Upper bounds passed to Util.randy.Next for the particle count of each dust and shrapnel
        /// emitter in Break.
        /// </summary>
        private const int _maxDustOfEachType = 3;
        private const int _maxShrapnelOfEachType = 3;

       
        public static int nextIndex = 0;

        /// <summary>
        /// Copies type and color from the queued QBlock, builds the shape's rectangles around the
        /// body origin, then places the body at pos with the queued rotation.
        /// </summary>
        public Block(World _world, Vector2 pos, QBlock _q)
        {
            health = maxHealth;
            glueToBlocks = new List<Fixture>();
            linkedBlocks = new List<Block>();
            id = ++nextIndex;
            _type = _q._type;
            _color = _q._color;
            _pos = pos;
            
            _body = new Body(_world);
            _body.BodyType = BodyType.Dynamic;
            _body.AngularDamping = 20;
            
            

            
            // Each shape is one or two rectangles given as half-extents and a centre offset; e.g.
            // the L bar is 1x3 centred at (-0.25, 0) and its foot is 1x1 centred at (0.75, -1), so
            // the foot's left edge meets the bar's right edge at x = 0.25.
            List<Vertices> v = new List<Vertices>();

            if (_type == BlockType.I)
            {
                v.Add(PolygonTools.CreateRectangle(_WIDTH, 4 * _WIDTH, new Vector2(0,0), 0));
            }

            if (_type == BlockType.L)
            {
                v.Add(PolygonTools.CreateRectangle(_WIDTH, 3 * _WIDTH, new Vector2(-.5f * _WIDTH, 0), 0));
                v.Add(PolygonTools.CreateRectangle(_WIDTH, _WIDTH, new Vector2(1.5f * _WIDTH, -2f * _WIDTH), 0));
            }
            if (_type == BlockType.J)
            {
                v.Add(PolygonTools.CreateRectangle(_WIDTH, 3 * _WIDTH, new Vector2(.5f * _WIDTH, 0), 0));
                v.Add(PolygonTools.CreateRectangle(_WIDTH, _WIDTH, new Vector2(-1.5f * _WIDTH, -2f * _WIDTH), 0));
            }
            if (_type == BlockType.S)
            {
                // (2 / 1) and (1 / 1) are integer divisions equal to 2 and 1, so each S half is a
                // 2x1 slab; slabs centred at (-0.5, -0.5) and (0.5, 0.5) share one cell's width of
                // overlap horizontally.
                v.Add(PolygonTools.CreateRectangle((2 / 1) * _WIDTH, (1 / 1) * _WIDTH, new Vector2(-_WIDTH, -_WIDTH), 0));
                v.Add(PolygonTools.CreateRectangle((2 / 1) * _WIDTH, (1 / 1) * _WIDTH, new Vector2(_WIDTH, _WIDTH), 0));
            }

            if (_type == BlockType.Z)
            {
                v.Add(PolygonTools.CreateRectangle(2 / 1 * _WIDTH, 1 / 1 * _WIDTH, new Vector2(1 * _WIDTH, -_WIDTH), 0));
                v.Add(PolygonTools.CreateRectangle(2 / 1 * _WIDTH, 1 / 1 * _WIDTH, new Vector2(-1 * _WIDTH, 1 * _WIDTH), 0));
            }

            if (_type == BlockType.T)
            {
                v.Add(PolygonTools.CreateRectangle(3 * _WIDTH, _WIDTH, new Vector2(0, -0.5f*_WIDTH), 0));
                v.Add(PolygonTools.CreateRectangle(_WIDTH, _WIDTH, new Vector2(0, 1.5f*_WIDTH), 0));
            }
            if (_type == BlockType.O)
            {
                v.Add(PolygonTools.CreateRectangle(2 * _WIDTH, 2 * _WIDTH, new Vector2(0, 0), 0));
            }

            // One fixture per rectangle on the same body, each carrying this block as user data;
            // each then gets its own collision and separation handlers plus friction and bounce.
            fixtures = FixtureFactory.CreateCompoundPolygon(v, _DENSITY, _body, this);
            
            foreach (Fixture f in fixtures)
            {
                f.OnCollision += new OnCollisionEventHandler(OnCollision);
                f.OnSeparation += new OnSeparationEventHandler(OnSeparation);
                f.Friction = _FRICTION;
                f.Restitution = _RESTITUTION; // Restitution is how bouncy (default zero)
            }
            

            _body.Rotation = _q.rotation;
            _body.Position = _pos;

            foreach (Fixture f in fixtures)
            {
                // Cat1 is what the handlers and ExplosionRadius test to recognise a Block;
                // fixtures also carry Cat10 to Cat13 and collide with every category.
                f.CollisionFilter.CollisionCategories = Category.Cat13 | Category.Cat12 | Category.Cat11 | Category.Cat10 | Category.Cat1;
                f.CollisionFilter.CollidesWith = Category.All;
                
            }


        }

        public virtual void TakeMeleeDamage()
        {
            health -= _meleeDamage;
            Tetramayhem.soundBank.PlayCue("MeleeBlock");
        }

        /// <summary>
        /// Damage comes from the weapon table by the Weapon's integer value; e.g. index 2 costs 10
        /// health.
        /// </summary>
        public virtual void TakeBulletDamage(Weapon weapon)
        {
            health -= _weaponDamage[(int)weapon];
            
        }

        /// <summary>
        /// Picks the base damage, 10000 for splodo and otherwise the grenade entry of the weapon
        /// table, and hands it to the distance-scaled overload.
        /// </summary>
        public virtual void TakeExplosionDamage(float distance, float range, Boolean fromSplodo)
        {
            if (fromSplodo)
                TakeExplosionDamage(distance, range, _splodoDamage);
            else
                TakeExplosionDamage(distance, range, _weaponDamage[(int)Weapon.GRENADE]);
        }

        /// <summary>
        /// Scales the base damage by distance through Weapons.rangeDamageCalc; the sign test is on
        /// the base damage, so a zero base leaves health untouched whatever the calculation
        /// returns.
        /// </summary>
        public virtual void TakeExplosionDamage(float distance, float range, float damage)
        {
            float x = Weapons.rangeDamageCalc(distance, range, damage);
            if (damage > 0)
                health -= x;
        }

        public virtual void TakeSmashDamage()
        {
            health -= _smashDamage;
            
        }

        public virtual void TakeDamage(float damage)
        {
            health -= damage;
        }

        /// <summary>
        /// Called at the end of Update; at or below zero health it plays the crunch cue and breaks
        /// the block.
        /// </summary>
        public virtual void UpdateDamage()
        {
            if (health <= 0)
            {
                Tetramayhem.soundBank.PlayCue("BlockCrunch");
                Break();
            }
        }

        /// <summary>
        /// Sprays three dust kinds plus three shrapnel kinds in the block's color, then removes the
        /// block through Die; colors not matched below, including YELLOW, use yellow shrapnel.
        /// </summary>
        public virtual void Break()
        {
            DebrisManager.NewEmitter(ParticleType.DUST1, _pos, Util.randy.Next(_maxDustOfEachType), 1f);
            DebrisManager.NewEmitter(ParticleType.DUST2, _pos, Util.randy.Next(_maxDustOfEachType), 1f);
            DebrisManager.NewEmitter(ParticleType.DUST3, _pos, Util.randy.Next(_maxDustOfEachType), 1f);

            ParticleType p1, p2, p3;
            if (_color == BlockColor.NONE)
            {
                p1 = ParticleType.BEIGESHRAPNEL1;
                p2 = ParticleType.BEIGESHRAPNEL2;
                p3 = ParticleType.BEIGESHRAPNEL3;
            }
            else if (_color == BlockColor.BLUE)
            {
                p1 = ParticleType.BLUESHRAPNEL1;
                p2 = ParticleType.BLUESHRAPNEL2;
                p3 = ParticleType.BLUESHRAPNEL3;
            }
            else if (_color == BlockColor.GREEN)
            {
                p1 = ParticleType.GREENSHRAPNEL1;
                p2 = ParticleType.GREENSHRAPNEL2;
                p3 = ParticleType.GREENSHRAPNEL3;
            }
            else if (_color == BlockColor.GREY)
            {
                p1 = ParticleType.GREYSHRAPNEL1;
                p2 = ParticleType.GREYSHRAPNEL2;
                p3 = ParticleType.GREYSHRAPNEL3;
            }
            else if (_color == BlockColor.RED)
            {
                p1 = ParticleType.REDSHRAPNEL1;
                p2 = ParticleType.REDSHRAPNEL2;
                p3 = ParticleType.REDSHRAPNEL3;
            }
            else //(_color == BlockColor.YELLOW)
            {
                p1 = ParticleType.YELLOWSHRAPNEL1;
                p2 = ParticleType.YELLOWSHRAPNEL2;
                p3 = ParticleType.YELLOWSHRAPNEL3;
            }

            DebrisManager.NewEmitter(p1, _pos, Util.randy.Next(_maxShrapnelOfEachType), 1f);
            DebrisManager.NewEmitter(p2, _pos, Util.randy.Next(_maxShrapnelOfEachType), 1f);
            DebrisManager.NewEmitter(p3, _pos, Util.randy.Next(_maxShrapnelOfEachType), 1f);

            Die();
        }

        /// <summary>
        /// Used for blocks drifting out sideways: a glow instead of debris, then the same removal
        /// as Die.
        /// </summary>
        public virtual void Fade()
        {
            SpawnGlow();
            Die();
        }

        /// <summary>
        /// Queues the block once in BlockManager._deadBlocks and severs every link on both sides;
        /// the physics body is not touched here.
        /// </summary>
        public virtual void Die()
        {
            if (!BlockManager._deadBlocks.Contains(this))
                BlockManager._deadBlocks.Add(this);

            // Own-list removals go through temp because removing from linkedBlocks while
            // enumerating it would throw.
            List<Block> temp = new List<Block>();
            if (linkedBlocks.Count > 0)
            {
                foreach (Block block in linkedBlocks)
                {
                    block.linkedBlocks.Remove(this);
                    temp.Add(block);
                }
                foreach (Block block in temp)
                {
                    linkedBlocks.Remove(block);
                }
            }
        }

        /// <summary>
        /// Order matters: the smash state is settled first, then _pos is refreshed before the
        /// bounds tests and CheckCheckers read it, and damage is resolved last.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // The timer only runs while wasSmashing is set without isSmashing, ending the window
            // 500 ms after the smash stops.
            if (wasSmashing && !isSmashing)
            {
                wasSmashingTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                if (wasSmashingTimer <= 0)
                {
                    wasSmashing = false;
                }
            }

            // Only a block with at least one link shatters; an unlinked block just loses the flag.
            if (isBeingSmashed)
            {
                isBeingSmashed = false;
                if (linkedBlocks.Count > 0)
                    Shatter();
            }

            _pos = _body.Position;

            // kill this block if we go out of bounds
            if (_pos.Y < LevelManager.lowestY) 
                Die();
            else if (_pos.X > maxBlockX || _pos.X < minBlockX)
                Fade();

            _rotation = _body.Rotation;
            CheckCheckers();

            UpdateDamage();
        }

        /// <summary>
        /// anytime a block is too far away from the other block it was linked to it will check its distance again
        /// this exists because blocks drift apart while falling, and we might want to link them up again
        /// </summary>
        private void CheckCheckers()
        {
            if (checkBlocks.Count > 0)
            {
                // Removals are collected first since the dictionary can't change while its keys
                // are enumerated; e.g. a pair that separated 1.2 apart is unlinked once more than
                // 2.2 apart, and entries stay until then.
                List<Block> flagged = new List<Block>();
                foreach (Block block in checkBlocks.Keys)
                {
                    if (Util.Distance(_pos, block._pos) > checkBlocks[block] + linkGive) // if they are too far away
                    {
                        flagged.Add(block);
                    }
                }
                if (flagged.Count > 0)
                {
                    foreach (Block block in flagged)
                    {
                        checkBlocks.Remove(block);
                        if (linkedBlocks.Contains(block))
                            linkedBlocks.Remove(block);
                        if (block.linkedBlocks.Contains(this))
                            block.linkedBlocks.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the tile, a crack overlay, and, when linked, an additive glow; sp must be begun on
        /// entry, and it is ended and restarted to switch blending, being left begun with default
        /// settings.
        /// </summary>
        public void Draw(SpriteBatch sp, Vector2 drawPos)
        {
            sp.Draw(Graphics.blocks[(int)_color], drawPos, whereSpritesAre[(int)_type], Color.White, -_body.Rotation, spriteOrigins[(int)_type],
                1, SpriteEffects.None, 0.1f);
            if (health < 33)
                sp.Draw(Graphics.blockCracks2, drawPos, whereSpritesAre[(int)_type], Color.White, -_body.Rotation, spriteOrigins[(int)_type],
                    1, SpriteEffects.None, 0);
            else if (health < 66)
                sp.Draw(Graphics.blockCracks1, drawPos, whereSpritesAre[(int)_type], Color.White, -_body.Rotation, spriteOrigins[(int)_type],
                    1, SpriteEffects.None, 0);

            sp.End();


            sp.Begin(SpriteSortMode.BackToFront, BlendState.Additive);

            // Only linked blocks glow; the glow is tinted by color and its origin is shifted by
            // spriteWidth * 0.4 = 8 pixels on both axes.
            if (linkedBlocks.Count > 0)
                sp.Draw(Graphics.blockGlows, drawPos, whereGlowsAre[(int)_type], tintColors[(int)_color], -_body.Rotation, spriteOrigins[(int)_type]
                        + new Vector2(spriteWidth * .4f), 1, SpriteEffects.None, 0.2f);

            sp.End();

            sp.Begin();

            
        }

        /// <summary>
        /// Runs at most once per block, since it does nothing once the block is queued dead; it
        /// glows but grants no reward of its own, then powers up each linked block that is not
        /// smashing or already dead.
        /// </summary>
        public void Shatter()
        {
            
            if (!BlockManager._deadBlocks.Contains(this))
            {
                
                BlockManager._deadBlocks.Add(this);
                SpawnGlow(); // add your own glow, if this block didnt close the loop then it wont have shown one till now
                foreach (Block b in linkedBlocks)
                {
                    if (!b.wasSmashing && !BlockManager._deadBlocks.Contains(b))
                    {
                        b.PowerUp();
                    }    
                }
            }
        }

        /// <summary>
        /// While wasSmashing, contacts apply smash effects by the other fixture's category;
        /// otherwise a colored, non-grey block touching a block of the same color links the two.
        /// Returning false makes the physics skip the contact, true keeps it.
        /// </summary>
        public Boolean OnCollision(Fixture me, Fixture other, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // I can assume "other" is not null
            if (wasSmashing)
            {
                // Cat4 fixtures are passed through while smashing.
                if ((other.CollisionFilter.CollisionCategories & Category.Cat4) == Category.Cat4)
                {
                    return false;
                }
                else if ((other.CollisionFilter.CollisionCategories & Category.Cat3) == Category.Cat3)
                {
                    // Hitting an enemy hurts both sides and ends the active smash.
                    Enemy e = (Enemy)other.UserData;
                    e.TakeSmashDamage();
                    TakeSmashDamage();
                    isSmashing = false; 
                }
                else if ((other.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
                {
                    // The struck block is flagged so its own Update shatters it; this block pays
                    // smash damage only while isSmashing is still set, and clearing it means later
                    // contacts cost nothing until it is set again.
                    Block b = (Block)other.UserData;
                    b.isBeingSmashed = true;

                    if (isSmashing)
                        TakeSmashDamage();

                    isSmashing = false;
                    // A grey block on either side records the other fixture once for gluing, with
                    // a spatter at the midpoint; the weld itself is made in OnSeparation.
                    if (this._color == BlockColor.GREY || b._color == BlockColor.GREY)
                    {
                        if (!glueToBlocks.Contains(other))
                        {
                            glueToBlocks.Add(other);
                            Vector2 pos = (me.Body.Position + other.Body.Position) / 2;
                            DebrisManager.NewEmitter(ParticleType.GLUESPATTER, pos, 2, 5f);
                        }
                    }
                }
                else if ((other.CollisionFilter.CollisionCategories & Category.Cat9) == Category.Cat9 || (other.CollisionFilter.CollisionCategories & Category.Cat2) == Category.Cat2)
                {
                    // Cat9 or Cat2 contacts end the smash without damage.
                    isSmashing = false;
                }
            }
            else if(_color != BlockColor.NONE && _color != BlockColor.GREY && other.UserData is Block)
            {
                Block block = (Block)other.UserData;

                // Requires same color, no existing link, and neither side smashing; the link goes
                // into both lists.
                if (_color == block._color && !linkedBlocks.Contains(block) && !block.wasSmashing && !wasSmashing)
                {
                    if (!linkedBlocks.Contains(block))
                    {
                        linkedBlocks.Add(block);
                        block.linkedBlocks.Add(this);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// When a linked block separates, each side that still lists the other starts watching it
        /// with the current distance; a glue contact recorded during a smash becomes a weld joint
        /// as the bodies part, and the entry is consumed.
        /// </summary>
        public void OnSeparation(Fixture me, Fixture other)
        {
            if ((other.CollisionFilter.CollisionCategories & Category.Cat1) == Category.Cat1)
            {
                Block b = (Block)other.UserData;
                if (linkedBlocks.Contains(b))
                {
                    if (!checkBlocks.ContainsKey(b))
                        checkBlocks.Add(b, Util.Distance(_pos, b._pos));
                }
                if (b.linkedBlocks.Contains(this))
                {
                    if (!b.checkBlocks.ContainsKey(this))
                        b.checkBlocks.Add(this, Util.Distance(_pos, b._pos));
                }
                
                if (glueToBlocks.Contains(other))
                {
                    FarseerPhysics.Factories.JointFactory.CreateWeldJoint(LevelManager.world, me.Body, other.Body, Vector2.Zero);
                    Tetramayhem.soundBank.PlayCue("GlueBlock");
                    glueToBlocks.Remove(other);
                }
                

            }

        }
        /// <summary>
        /// NONE, GREY and any other unmatched color glow white; the rest use their own glow, 10
        /// particles at the block's position.
        /// </summary>
        public void SpawnGlow()
        {
            ParticleType p = ParticleType.WHITEGLOW;
            if (_color == BlockColor.RED)
                p = ParticleType.REDGLOW;
            else if (_color == BlockColor.YELLOW)
                p = ParticleType.YELLOWGLOW;
            else if (_color == BlockColor.BLUE)
                p = ParticleType.BLUEGLOW;
            else if (_color == BlockColor.GREEN)
                p = ParticleType.GREENGLOW;

            DebrisManager.NewEmitter(p, _pos, 10, 2f);
        }

        /// <summary>
        /// Each block marks itself dead before recursing, so already visited neighbours are skipped
        /// and loops in the link graph terminate. The reward only fires while the block is still in
        /// BlockManager._blockList.
        /// </summary>
        public void PowerUp()
        {
            Tetramayhem.soundBank.PlayCue("BlockDissolve");

            if (!BlockManager._deadBlocks.Contains(this))
                BlockManager._deadBlocks.Add(this);

            SpawnGlow();

            if (BlockManager._blockList.Contains(this))
            {
                foreach (Block b in linkedBlocks)
                {
                    if (!BlockManager._deadBlocks.Contains(b) && !b.wasSmashing)
                    {
                        b.PowerUp();
                    }
                }
                if (_color == BlockColor.YELLOW)
                {
                    new Bomb(_pos);
                }
                else if (_color == BlockColor.GREEN)
                {
                    // Green adds 1500 to the level score and player one's score, lowers
                    // _worldClean by _RESTITUTION (0.05) with a floor of 0, and cleans every gib.
                    LevelManager.levelScore += greenPoints;
                    PlayerManager.playersPlayingList[PlayerIndex.One].score += greenPoints;
                    //when you destroy a green block it somewhat "cleans" the current level
                    Tetramayhem._worldClean -= _RESTITUTION;
                    if (Tetramayhem._worldClean < 0)
                        Tetramayhem._worldClean = 0;

                    foreach (Gib g in DebrisManager.gibList)
                    {
                        g.Clean();
                    }
                }
                else if (_color == BlockColor.BLUE)
                {
                    new PowerUp(_pos, PowerUpType.HEALTH);
                }
                else if (_color == BlockColor.RED)
                {
                    new PowerUp(_pos, PowerUpType.WEAPON);
                }
            }
            
        }
    }
}
