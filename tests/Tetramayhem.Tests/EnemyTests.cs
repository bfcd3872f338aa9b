/*
 * Pits level one's enemies against dropped-in players and checks kills, score and combo, gibs,
 * goo, punches and bites. StartLevel joins the players in the menu and drops each onto the ground;
 * an enemy then comes either from the spawner, by setting EnemyManager.count, or from a pool list,
 * placed by Reset. Hits are dealt straight through Weapons.FireGun and Weapons.Explode rather than
 * the pads, and Place moves an avatar. A killed enemy's body is disabled and it goes back to its
 * pool, which the tests use to tell live enemies from pooled ones.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tetramayhem.Tests
{
    public class EnemyTests : GameTest
    {
        static Player P(PlayerIndex i) { return PlayerManager.playersPlayingList[i]; }

        /// <summary>
        /// Counts only gibs with an enabled body, which the tests take as those thrown out.
        /// </summary>
        static int GibsOut() { return DebrisManager.gibList.Count(g => g.fixture.Body.Enabled); }

        /// <summary>From the main menu into level one; the dropper (left trigger) drops each player onto the ground.</summary>
        static void StartLevel(int players = 1)
        {
            ToMainMenu();
            for (int i = 1; i < players; i++)
                Tap((PlayerIndex)i, "Start");
            StartFromMenu();
            for (int i = 0; i < players; i++)
            {
                Until(() => BlockManager._dropQueue.First.Value is Player, 300, "a player at the dropper");
                Player p = (Player)BlockManager._dropQueue.First.Value;
                // One holds the dropper and drops whichever player waits at its head.
                Tap(PlayerIndex.One, "LeftTrigger");
                Until(() => p._avatar != null && p._avatar._onGround, 300, "a player on the ground");
                Frames(125); // the dropper's reload
            }
        }

        static void Place(Avatar a, float x)
        {
            // The torso sits 1 m above the wheel, the spacing their joint keeps; zeroed speeds
            // stop the avatar carrying old motion to the new spot.
            a.torso.Body.Position = new Vector2(x, 0.6f);
            a.wheel.Body.Position = new Vector2(x, -0.4f);
            a.torso.Body.LinearVelocity = a.wheel.Body.LinearVelocity = Vector2.Zero;
        }

        [Fact]
        public void PlayerShootsASquibbletForPointsAndGibs()
        {
            if (InParent()) return;
            StartLevel();
            Player p = P(PlayerIndex.One);
            EnemyManager.count = EnemyManager.spawnAtCount; // the level's first enemy comes now
            Frames(1);
            Enemy e = Assert.IsType<Squibblet>(Assert.Single(EnemyManager.allEnemyList)); // level one lists only Squibblets
            // RightX takes the sign of the enemy's x, aiming left or right from the middle; an
            // enemy at exactly 0 gives no aim.
            Set(PlayerIndex.One, "RightX", Math.Sign(e.position.X));
            Set(PlayerIndex.One, "RightTrigger", 1);
            Until(() => !e.body.Body.Enabled, 900, "the Squibblet shot dead");
            Set(PlayerIndex.One, "RightTrigger", 0);
            Assert.Equal(100, p.score);
            Assert.Equal(1, p.combo);
            Assert.InRange(GibsOut(), 1, 2);
            Assert.Same(e, EnemyManager.squibbletList.First.Value); // back in the pool, to be spawned again
        }

        [Fact]
        public void ShotsAndBlastsKillForComboScoresAndGreenCleansTheGibs()
        {
            if (InParent()) return;
            StartLevel();
            Player p = P(PlayerIndex.One);
            var pool = EnemyManager.squibbletList.Concat<Enemy>(EnemyManager.splodoList).Concat(EnemyManager.squawkerList).Concat(EnemyManager.smasherList).ToList();
            Assert.DoesNotContain(pool, e => e.body.Body.Enabled);
            // Three times the threshold releases three enemies in one frame, all Squibblets here.
            EnemyManager.count = 3 * EnemyManager.spawnAtCount;
            Frames(1);
            Enemy[] q = EnemyManager.allEnemyList.ToArray();
            Assert.Equal(3, q.Count(e => e is Squibblet && e.body.Body.Enabled));
            pool = pool.Except(q).ToList(); // still disabled, all at the origin

            // one magnum shot along y = 0 goes through the pool and kills two: the second kill is a combo
            q[0].body.Body.Position = new Vector2(4, 0);
            q[1].body.Body.Position = new Vector2(6, 0);
            // The shot starts at x -10 heading right: 4 and 6 are ahead, -15 behind. The pooled
            // enemies at the origin also lie on its path.
            q[2].body.Body.Position = new Vector2(-15, 0); // behind the gun
            Weapons.FireGun(new Vector2(-10, 0), Vector2.UnitX, Weapon.MAGNUM, p);
            Frames(2);
            // First kill 100, the combo kill 150 to the player; the level score gets 125 for the
            // second.
            Assert.Equal(100 + 150, p.score);
            Assert.Equal(100 + 125, LevelManager.levelScore);
            Assert.Equal(2, p.combo);
            Assert.All(pool, e => Assert.Null(e.lastHurtBy));

            // the combo runs out; then a blast pushes and kills the third but leaves a pooled one alone
            Until(() => p.combo == 0, 200, "the combo to run out");
            Enemy idle = pool[0];
            idle.body.Body.Position = new Vector2(11, 3);
            q[2].body.Body.Position = new Vector2(10, 4);
            q[2].body.Body.LinearVelocity = Vector2.Zero;
            // Centred at (10, 3): the idle pooled enemy sits 1 m off and the live one 1 m above,
            // so the blast throws it upward.
            Weapons.Explode(new Vector2(10, 3), 4, 0.6f, 20, p, false);
            Assert.True(q[2].body.Body.LinearVelocity.Y > 10);
            Frames(2);
            Assert.False(q[2].body.Body.Enabled);
            Assert.Equal(350, p.score);
            Assert.Equal(new Vector2(11, 3), idle.body.Body.Position);
            Assert.Null(idle.lastHurtBy);

            // each kill threw out gibs in the debris world; a green power-up cleans them all
            Assert.InRange(GibsOut(), 3, 6);
            Assert.All(DebrisManager.gibList.Where(g => g.fixture.Body.Enabled), g => Assert.Contains(g.fixture.Body, LevelManager.debrisWorld.BodyList));
            DropperTests.Put(BlockColor.GREEN, new Vector2(-8, 3)).PowerUp();
            Assert.Equal(0, GibsOut());
            Assert.Equal(350 + 1500, p.score);
        }

        [Fact]
        public void SplodoWalksIntoThePlayerAndExplodesIntoBurningGoo()
        {
            if (InParent()) return;
            StartLevel();
            Player p = P(PlayerIndex.One);
            Splodo s = EnemyManager.splodoList.First.Value;
            s.Reset(p._avatar.position + new Vector2(-3, 0)); // left of the middle, it walks right
            Until(() => !s.body.Body.Enabled, 300, "the Splodo to explode");
            Assert.InRange(DebrisManager.gooList.Count(g => g.fixture.Body.Enabled), 5, 7);
            Assert.InRange(p.health, 80, 99); // the blast
            Assert.Equal(0, p.score); // it blew itself up

            foreach (Goo g in DebrisManager.gooList) g.Die();
            // Goo is cleared and the avatar must be at rest, so only the goo placed next hurts it.
            Until(() => p._avatar._onGround && p._avatar.torso.Body.LinearVelocity.Length() < 0.1f, 300, "the player to land");
            float before = p.health;
            DebrisManager.gooList.First().Reset(p._avatar.position, Vector2.Zero);
            // Ten frames at 0.075 a frame is 0.75, inside the asserted 0.6 to 0.8.
            Frames(10);
            Assert.InRange(before - p.health, 0.6f, 0.8f); // 0.075 a frame while touching, blinking or not
        }

        [Fact]
        public void SmasherChargesWhoHurtItMostAndPunchesPlayersAndBlocks()
        {
            if (InParent("One Two")) return;
            StartLevel(2);
            Player one = P(PlayerIndex.One), two = P(PlayerIndex.Two);
            // The Smasher starts at -2: 4 m from One at -6, 8 m from Two at 6.
            Place(one._avatar, -6); Place(two._avatar, 6);
            Frames(10);
            Smasher s = EnemyManager.smasherList.First.Value;
            s.Reset(new Vector2(-2, -1));
            Weapons.FireGun(one._avatar.position, Vector2.UnitX, Weapon.PISTOL, one);  // 20
            Weapons.FireGun(two._avatar.position, -Vector2.UnitX, Weapon.MAGNUM, two); // 35
            Frames(1);
            Assert.Equal(Facing.RIGHT, s.facing); // at Two, though One is nearer
            Until(() => two.health < 100, 300, "the Smasher to punch Two");
            Assert.Equal(90, two.health);
            Assert.Equal(100, one.health);
            Assert.Equal(0.7f, s.position.Y, 1); // on its feet on the ground all along
            EnemyManager.deadList.Add(s);

            // with nobody hurting it, it charges the nearest player and punches the block in its way
            Smasher s2 = EnemyManager.smasherList.Last.Value;
            // The block at -9 lies between the Smasher at -12 and One, the nearest player at -6.
            Block b = DropperTests.Put(BlockColor.NONE, new Vector2(-9, -0.5f));
            s2.Reset(new Vector2(-12, -1));
            Until(() => b.health < 100, 300, "the Smasher to punch the block");
            Assert.Equal(70, b.health);
            Frames(5);
            Assert.True(b._body.Position.X > -8.5f); // knocked away
        }

        [Fact]
        public void SquibbletBitesAndSquawkerDivesAtAPlayerInSight()
        {
            if (InParent()) return;
            StartLevel();
            Player p = P(PlayerIndex.One);
            Squibblet q = EnemyManager.squibbletList.First.Value;
            // Placed 1.3 m left of and 0.6 m below the avatar's centre, close enough for the bite
            // the test waits for.
            q.Reset(p._avatar.position + new Vector2(-1.3f, -0.6f));
            Until(() => p.health < 100, 300, "a bite");
            Assert.Equal(97, p.health);
            EnemyManager.deadList.Add(q);
            Frames(60);

            Squawker w = EnemyManager.squawkerList.First.Value;
            // The block sits at (-2.5, 2.5) from the avatar, halfway along the line to the
            // Squawker at (-5, 5).
            Block b = DropperTests.Put(BlockColor.NONE, p._avatar.position + new Vector2(-2.5f, 2.5f));
            w.Reset(p._avatar.position + new Vector2(-5, 5));
            Frames(3);
            Assert.Equal(Squawker.State.PATROL, w.state); // the block hides the player
            // The block leaves both the physics world and the block list, clearing the line of
            // sight.
            LevelManager.world.RemoveBody(b._body);
            BlockManager._blockList.Remove(b);
            Until(() => w.state == Squawker.State.DIVING, 30, "a dive");
            Until(() => p.health < 97, 120, "the claw");
            Assert.Equal(92, p.health);
            Assert.Equal(Squawker.State.PATROL, w.state);
        }
    }
}
