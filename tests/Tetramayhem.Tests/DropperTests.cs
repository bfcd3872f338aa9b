/*
 * Drives the block dropper through virtual pads and checks moving, rotating, dropping and smashing
 * blocks, links between touching blocks of one colour, what linked groups leave behind, grey glue,
 * and Y passing the dropper on. Put places an O block straight into the world and block list,
 * bypassing the drop queue, and is shared with the avatar and enemy tests; Drop goes through the
 * trigger and waits for the block to settle.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tetramayhem.Tests
{
    public class DropperTests : GameTest
    {
        /// <summary>An O block (2 x 2) of the colour at pos (on the ground at y 0).</summary>
        internal static Block Put(BlockColor color, Vector2 pos)
        {
            // The block enters the physics world here; adding it to _blockList as well puts it
            // where the tests count, search and take the newest block.
            Block b = new Block(LevelManager.world, pos, new QBlock { _color = color, _type = BlockType.O });
            BlockManager._blockList.Add(b);
            return b;
        }

        /// <summary>Waits out the dropper's 2 s reload, taps the trigger and waits for the block to come to rest.</summary>
        private static Block Drop()
        {
            int count = BlockManager._blockList.Count;
            Frames(125);
            Tap(PlayerIndex.One, "LeftTrigger", 4);
            Assert.Equal(count + 1, BlockManager._blockList.Count);
            Block b = BlockManager._blockList.Last();
            Frames(10);
            // The ten frames first let the block start falling; a block just made may have near
            // zero speed and could pass the rest check at once.
            Until(() => b._body.LinearVelocity.Length() < 0.01f, 300, "the block to come to rest");
            return b;
        }

        [Fact]
        public void DropperMovesRotatesDropsAndSmashes()
        {
            if (InParent()) return;
            StartFromMenu();
            Player one = PlayerManager.playersPlayingList[PlayerIndex.One];
            Assert.Same(one, BlockManager._dropQueue.First());

            // a trigger tap drops the waiting player
            Tap(PlayerIndex.One, "LeftTrigger", 4);
            Assert.NotNull(one._avatar);
            Assert.IsType<QBlock>(BlockManager._dropQueue.First());

            Set(PlayerIndex.One, "DPadRight", 1);
            Frames(20);
            Set(PlayerIndex.One, "DPadRight", 0);

            // the next two blocks are red O blocks
            foreach (QBlock q in BlockManager._dropQueue.Take(2).Cast<QBlock>()) { q._type = BlockType.O; q._color = BlockColor.RED; }
            Tap(PlayerIndex.One, "DPadUp");
            Assert.Equal(MathHelper.PiOver2 * 3, ((QBlock)BlockManager._dropQueue.First()).rotation, 3);
            float x = BlockManager._blockDropperPosition.X;
            Assert.True(x > 3, "the dropper moved right to " + x);

            Block first = Drop();
            Assert.Equal(MathHelper.PiOver2 * 3, first._rotation, 1);
            Assert.Equal(x, first._pos.X, 1);
            // An O block is 2 x 2, so resting on the ground its centre is at 0 and the next one on
            // top of it is at 2.
            Assert.Equal(0, first._pos.Y, 1); // on the ground (y = -1)

            Block second = Drop();
            Assert.Equal(2, second._pos.Y, 1); // on the first block
            Assert.Contains(second, first.linkedBlocks);

            // holding the trigger 1.5 s smashes the next block down onto the red pair
            Frames(120);
            Set(PlayerIndex.One, "LeftTrigger", 1);
            Frames(60);
            Assert.Equal(2, BlockManager._blockList.Count);
            Until(() => BlockManager._blockList.Count > 2, 60, "the smash");
            Set(PlayerIndex.One, "LeftTrigger", 0);
            Block smash = BlockManager._blockList.Last();
            Assert.True(smash.wasSmashing);
            // The smashed block landing on the red pair makes the pair disappear and leave one
            // weapon power-up.
            Until(() => !BlockManager._blockList.Contains(first), 120, "the red pair to power up");
            Assert.DoesNotContain(second, BlockManager._blockList);
            PowerUp p = Assert.Single(DebrisManager.powerUpList);
            Assert.Equal(PowerUpType.WEAPON, p.type);
        }

        [Fact]
        public void LinkedGroupsPowerUpByTheirColour()
        {
            if (InParent()) return;
            StartFromMenu();
            Weapons._gunProbs = new int[] { 0, 0, 0, 0, 1, 0 }; // only grenade launchers
            BlockColor[] colours = { BlockColor.RED, BlockColor.BLUE, BlockColor.GREEN, BlockColor.YELLOW, BlockColor.NONE, BlockColor.GREY };
            // Each pair is 2 m apart, an O block's width, so left[i] and right[i] touch; pairs sit
            // 5 m apart and touch no other pair. For i = 0 the pair is at -16 and -14.
            Block[] left = colours.Select((c, i) => Put(c, new Vector2(-16 + 5 * i, 0))).ToArray();
            Block[] right = colours.Select((c, i) => Put(c, new Vector2(-14 + 5 * i, 0))).ToArray();
            Block red = Put(BlockColor.RED, new Vector2(14, 0)), blue = Put(BlockColor.BLUE, new Vector2(16, 0));
            Frames(5);
            for (int i = 0; i < 4; i++)
                Assert.True(left[i].linkedBlocks.Contains(right[i]) && right[i].linkedBlocks.Contains(left[i]), colours[i] + " pair not linked");
            // NONE and GREY blocks do not link even with a touching twin, and red does not link
            // with the blue beside it.
            Assert.Empty(left[4].linkedBlocks.Concat(left[5].linkedBlocks).Concat(red.linkedBlocks));

            Player one = PlayerManager.playersPlayingList[PlayerIndex.One];
            double score = one.score;
            float clean = Tetramayhem._worldClean;
            // Only the left half of each pair, plus the lone red, is marked smashed; the right
            // halves go with their linked partners.
            foreach (Block b in left.Append(red))
                b.isBeingSmashed = true; // as a smash or a melee leaves it
            Frames(3);
            // Left over: the unlinked blocks, the lone red and its blue neighbour; compared by id
            // so order in the list does not matter.
            Assert.Equal(new[] { left[4], left[5], red, right[4], right[5], blue }.OrderBy(b => b.id), BlockManager._blockList.OrderBy(b => b.id));

            Assert.Equal(2, DebrisManager.powerUpList.Count);
            PowerUp weapon = DebrisManager.powerUpList.Single(p => p.type == PowerUpType.WEAPON);
            Assert.Equal(Weapon.GRENADE, weapon.weaponGive);
            // Red leaves a weapon, blue 25 health and yellow a bomb, each at the x of the pair's
            // right block; the four groups leave two power-ups and one bomb in all.
            Assert.Equal(right[0]._pos.X, weapon.pos.X, 1);
            PowerUp health = DebrisManager.powerUpList.Single(p => p.type == PowerUpType.HEALTH);
            Assert.Equal(25, health.healthBoost);
            Assert.Equal(right[1]._pos.X, health.pos.X, 1);
            Assert.Equal(right[3]._pos.X, Assert.Single(DebrisManager.bombList).pos.X, 1);
            Assert.Equal(score + 1500, one.score);
            Assert.Equal(1500, LevelManager.levelScore);
            Assert.Equal(clean - 0.05f, Tetramayhem._worldClean, 4);
        }

        [Fact]
        public void GreyBlocksGlueToABlockSmashedOntoThem()
        {
            if (InParent()) return;
            StartFromMenu();
            BlockManager.dropPlayer();
            Avatar a = PlayerManager.playersPlayingList[PlayerIndex.One]._avatar;
            Until(() => a._onGround, 300, "the avatar to land");
            Frames(60); // the camera, and with it the dropper, comes to rest
            Block grey = Put(BlockColor.GREY, new Vector2(-10, 0)), plain = Put(BlockColor.NONE, new Vector2(10, 0));
            Frames(5);
            Block glued = null;
            foreach (Block target in new[] { grey, plain })
            {
                // the next block comes down off-centre, tips over the edge and comes apart
                BlockManager._dropQueue.First.Value = new QBlock { _type = BlockType.O, _color = BlockColor.NONE };
                // With the dropper 1.6 m right of the target's centre, the 2 m wide block overlaps
                // only the target's right 0.4 m and tips off the edge.
                BlockManager._blockDropperPosition.X = target._pos.X + 1.6f;
                BlockManager.smashBlock();
                Block smashed = BlockManager._blockList.Last();
                Frames(60);
                // A joint between the smashed block and its target must exist on the grey block
                // only.
                Assert.Equal(target == grey, smashed._body.Joints.Any(j => j.BodyA == target._body || j.BodyB == target._body));
                glued = glued ?? smashed;
            }
            float apart = Vector2.Distance(grey._pos, glued._pos);
            Frames(60);
            Assert.Equal(apart, Vector2.Distance(grey._pos, glued._pos), 2);
        }

        [Fact]
        public void YHandsTheDropperToAnotherPlayer()
        {
            if (InParent("One Two")) return;
            StartFromMenu();
            Tap(PlayerIndex.Two, "Start");
            Player two = PlayerManager.playersPlayingList[PlayerIndex.Two];
            Assert.Same(two, BlockManager._dropQueue.First());
            Assert.Equal(PlayerIndex.One, BlockManager.blockController);

            Frames(40); // the dropper changes hands at most every 0.5 s
            Tap(PlayerIndex.Two, "Y");
            Assert.Equal(PlayerIndex.Two, BlockManager.blockController);
            Set(PlayerIndex.One, "DPadRight", 1);
            Frames(10);
            // One's D-pad no longer moves the dropper once Two holds it; it stays at x 0.
            Assert.Equal(0, BlockManager._blockDropperPosition.X);
            Set(PlayerIndex.Two, "DPadLeft", 1);
            Frames(10);
            Assert.True(BlockManager._blockDropperPosition.X < -1);
            Set(PlayerIndex.Two, "DPadLeft", 0);
            Tap(PlayerIndex.One, "LeftTrigger", 4);
            // Nor does One's trigger drop Two; Two's own trigger does, at the dropper's moved x.
            Assert.Null(two._avatar);
            Tap(PlayerIndex.Two, "LeftTrigger", 4);
            Assert.NotNull(two._avatar);
            Assert.True(two._avatar.position.X < -1);
        }
    }
}
