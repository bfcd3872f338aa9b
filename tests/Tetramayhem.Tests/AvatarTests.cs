using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tetramayhem.Tests
{
    public class AvatarTests : GameTest
    {
        /// <summary>Starts the first level; player One, the dropper, drops their own avatar.</summary>
        private static Avatar Land()
        {
            StartFromMenu();
            Player one = PlayerManager.playersPlayingList[PlayerIndex.One];
            // Player One is the dropper here, so a short pull of the left trigger drops their own
            // avatar.
            Set(PlayerIndex.One, "LeftTrigger", 1);
            Frames(4);
            Set(PlayerIndex.One, "LeftTrigger", 0);
            Until(() => one._avatar != null, 3, "the drop");
            // dropped whole: the wheel under the torso, where their joint holds it
            Assert.InRange(Vector2.Distance(one._avatar.torso.Body.Position - Avatar.wheelOffset, one._avatar.wheel.Body.Position), 0, 0.001f);
            Frames(2);
            Until(() => one._avatar._onGround, 200, "the avatar to land");
            Frames(10);
            return one._avatar;
        }

        [Fact]
        public void AvatarRunsJumpsShootsAndMelees()
        {
            if (InParent()) return;
            Avatar a = Land();
            Assert.True(a.drawLaser);

            Set(PlayerIndex.One, "LeftX", 1);
            Frames(30);
            Set(PlayerIndex.One, "LeftX", 0);
            Frames(30);
            // 30 frames of running and 30 of stopping must leave it past x = 3 and still grounded.
            Assert.True(a.position.X > 3 && a._onGround, "ran to " + a.position);

            // a jump, a second jump in the air, and no third
            Tap(PlayerIndex.One, "A");
            // A jump lifts the avatar above y = 0.6 at once.
            Assert.True(a.position.Y > 0.6f && !a._onGround);
            Until(() => a.torso.Body.LinearVelocity.Y < 0, 60, "the top of the jump");
            Tap(PlayerIndex.One, "A");
            // The second jump, taken at the top of the first, needs upward speed above 5.
            Assert.True(a._doubleJumped && a.torso.Body.LinearVelocity.Y > 5);
            Until(() => a.torso.Body.LinearVelocity.Y < 0, 60, "the top of the second jump");
            Tap(PlayerIndex.One, "A");
            // The third press gives no lift: it is still falling.
            Assert.True(a.torso.Body.LinearVelocity.Y < 0);
            Until(() => a._onGround, 120, "the landing");

            // the dropper (player One too) drops a block at x = 0; the avatar walks up to it
            ((QBlock)BlockManager._dropQueue.First())._type = BlockType.O;
            Tap(PlayerIndex.One, "LeftTrigger", 4);
            Block b = Assert.Single(BlockManager._blockList);
            Frames(60);
            // the laser sight reaches from the gun to the block a few metres off and stops at its side
            Until(() => b._body.Position.Y < 0.1f && b._body.LinearVelocity.Length() < 0.1f, 120, "the block to land");
            Set(PlayerIndex.One, "RightX", -1);
            Set(PlayerIndex.One, "RightY", -0.4f);
            Frames(3);
            float sight = (float)Field(typeof(Avatar), a, "laserLengthRatio") * (float)Field(typeof(Avatar), null, "laserLengthMax");
            // The sight's end lies 0.9 to 1.1 m right of the block's centre, at the side facing
            // the avatar.
            Assert.InRange((a.gunPos + a._aimVector * sight).X - b._body.Position.X, 0.9f, 1.1f);
            Set(PlayerIndex.One, "RightX", 0);
            Set(PlayerIndex.One, "RightY", 0);
            Set(PlayerIndex.One, "LeftX", -1);
            Until(() => a.position.X < 2.5f, 120, "the avatar to walk back");
            Set(PlayerIndex.One, "LeftX", 0);
            Frames(20);

            // aim down to the left, fire the pistol (1 damage), then melee (35)
            Set(PlayerIndex.One, "RightX", -1);
            Set(PlayerIndex.One, "RightY", -1);
            Frames(3);
            Assert.Equal(Facing.LEFT, a.facing);
            Tap(PlayerIndex.One, "RightTrigger");
            // The pistol takes 1 of 100 health.
            Assert.Equal(99, b.health);
            Frames(40);
            Tap(PlayerIndex.One, "RightShoulder");
            // 99 - 35 = 64.
            Assert.Equal(64, b.health);

            // a melee pushes what it hits along the aim, not along its last ray
            Block c = DropperTests.Put(BlockColor.NONE, new Vector2(-8, 8));
            // Hit from 2 m to the left along +X, so the push is to the right.
            Weapons.MeleeAttack(c._body.Position - new Vector2(2, 0), Vector2.UnitX, a.player);
            Frames(1);
            Assert.True(c._body.LinearVelocity.X > 1 && c._body.LinearVelocity.Y < 0, "pushed at " + c._body.LinearVelocity);
        }

        [Fact]
        public void WeaponsDamageBlocksAndUseAmmo()
        {
            if (InParent()) return;
            Avatar a = Land();
            // Expected damage per weapon in Weapon enum order; the grenade's entry is not used,
            // its damage is checked as a range.
            float[] damage = { 1, 1, 10, 15, 0, 0 };
            foreach (Weapon w in Enum.GetValues(typeof(Weapon)))
            {
                // an upright I block (1 x 4) 3 m to the right, in the line of fire
                Block b = new Block(LevelManager.world, new Vector2(a.position.X + 3, 1), new QBlock { _color = BlockColor.NONE, _type = BlockType.I });
                BlockManager._blockList.Add(b);
                a.ChangeWeapon(w);
                int ammo = a.currAmmo;
                Frames(32);
                Tap(PlayerIndex.One, "RightTrigger");
                Frames(20);
                Assert.Equal(w, a.currWeapon);
                if (w == Weapon.GRENADE)
                    Assert.InRange(100 - b.health, 10, 70);
                else
                    Assert.Equal(damage[(int)w], 100 - b.health, 3);
                if (w == Weapon.PISTOL)
                    Assert.Equal(int.MaxValue, a.currAmmo); // the level's own weapon
                else if (w == Weapon.IRL)
                    Assert.InRange(a.currAmmo, ammo - 500, ammo - 300); // the beam burns milliseconds
                else
                    Assert.Equal(ammo - 1, a.currAmmo);
                // Removed so it cannot take the next weapon's shots.
                b.Die();
            }

            // the last round gives back the level's weapon; the laser beam cut short gives back the music
            a.ChangeWeapon(Weapon.SMG);
            // One round left, so the next shot empties the SMG.
            a.currAmmo = 1;
            Frames(32);
            Assert.True(a.laserThemeOff);
            Assert.Equal(0, a.laserFlag);
            Tap(PlayerIndex.One, "RightTrigger");
            Assert.Equal(Weapon.PISTOL, a.currWeapon);
            Assert.Equal(int.MaxValue, a.currAmmo);

            // a grenade that hits before it has moved blows up where it is
            Block target = DropperTests.Put(BlockColor.NONE, new Vector2(-8, 1));
            new Grenade(target._body.Position, 0, Vector2.Zero, a.player);
            Frames(1);
            // Compared to one decimal place.
            Assert.Equal(target._body.Position.X, ((Vector2)Field(typeof(ExplosionRadius), DebrisManager.explosionList.Last(), "position")).X, 1);
        }

        [Fact]
        public void HoldingXTakesAPowerUp()
        {
            if (InParent()) return;
            Avatar a = Land();
            Player one = a.player;
            one.health = 50;
            Weapons._gunProbs = new int[] { 0, 0, 0, 1, 0, 0 }; // only shotguns
            PowerUp health = new PowerUp(a.position, PowerUpType.HEALTH);
            Frames(5);
            // This press is too short to take it: health stays at 50.
            Tap(PlayerIndex.One, "X", 5);
            Assert.Equal(50, one.health);
            Set(PlayerIndex.One, "X", 1);
            Frames(25);
            Set(PlayerIndex.One, "X", 0);
            Frames(2);
            // The health power-up adds 25: 50 to 75.
            Assert.Equal(75, one.health);
            Assert.DoesNotContain(health, DebrisManager.powerUpList);

            PowerUp weapon = new PowerUp(a.position, PowerUpType.WEAPON);
            Frames(5);
            Set(PlayerIndex.One, "X", 1);
            Frames(25);
            Assert.Equal(Weapon.SHOTGUN, a.currWeapon);
            Assert.Equal(Weapons._ammo[(int)Weapon.SHOTGUN], a.currAmmo);
            // The weapon power-up leaves health alone.
            Assert.Equal(75, one.health);
            Assert.DoesNotContain(weapon, DebrisManager.powerUpList);
        }

        [Fact]
        public void GooBurnsAndFallingOffCostsHealth()
        {
            if (InParent()) return;
            Avatar a = Land();
            Player one = a.player;
            Goo goo = DebrisManager.gooList.Peek();
            goo.Reset(a.position + new Vector2(0, 10), new Vector2(5, 5));
            Frames(5);
            goo.Die(); // gone in flight, then thrown again from rest
            goo.Reset(a.position, Vector2.Zero);
            // From rest after Die, so no speed is left over from the throw.
            Assert.Equal(Vector2.Zero, goo.fixture.Body.LinearVelocity);
            Frames(60);
            // A minute of frames in goo costs between 1 and 6 health.
            Assert.InRange(one.health, 94, 99);
            goo.Die();
            Frames(2);
            float health = one.health;

            // off the right end of the ground: 20 health, and back into the dropper
            Set(PlayerIndex.One, "LeftX", 1);
            Until(() => one._avatar == null, 600, "the fall");
            Set(PlayerIndex.One, "LeftX", 0);
            // A fall costs exactly 20 health.
            Assert.Equal(health - 20, one.health);
            Assert.Same(one, BlockManager._dropQueue.First());

            // dropped again, onto a block under the dropper
            Block b = DropperTests.Put(BlockColor.NONE, Vector2.Zero);
            Tap(PlayerIndex.One, "LeftTrigger", 4);
            Until(() => one._avatar != null && one._avatar._onGround, 200, "the avatar on the block");
            Frames(30);
            Assert.Equal(2.3f, one._avatar.position.Y, 1);

            // a fall with 20 health left is the end
            one.health = 20;
            Set(PlayerIndex.One, "LeftX", 1);
            Until(() => one._avatar == null, 600, "the last fall");
            // 20 - 20 leaves nothing: the player is dead and not queued to drop again.
            Assert.True(one.dead);
            Assert.DoesNotContain(one, BlockManager._dropQueue.OfType<Player>());
        }
    }
}
