using Microsoft.Xna.Framework;
using Xunit;

namespace Tetramayhem.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void LogoScreenFadesToTheMainMenu()
        {
            if (InParent()) return;
            // Checked before any frame is run, so the game starts on the logo screen.
            Assert.Equal(GameState.LOGOSCREEN, Tetramayhem.currentGameState);
            Assert.Equal(new Rectangle(0, 0, 1280, 720), GameRun.current.Game.GraphicsDevice.Viewport.Bounds);
            ToMainMenu();
            Assert.True(Tetramayhem.mainMenu.Visible);
            Assert.False(Tetramayhem.logoScreen.Visible);
        }

        static Vector2 Vec(Particle part, string name) { return (Vector2)Field(typeof(Particle), part, name); }

        [Fact]
        public void ParticlesComeFromTheirPoolWithTheirTypesSpreadAndShape()
        {
            if (InParent()) return;
            Frames(2);
            // a pool hands out a burnt-out particle, not its oldest one still alive
            Particle[] smoke = new Particle[10];
            for (int i = 0; i < smoke.Length; i++)
                smoke[i] = Particle.NewInitializedParticle(ParticleType.GRENADESMOKE);
            while (!smoke[4].dead) smoke[4].Update();
            Assert.Same(smoke[4], Particle.NewInitializedParticle(ParticleType.GRENADESMOKE));
            Assert.False(smoke[0].dead);
            Assert.Single(DebrisManager.middleParticleList, p => p == smoke[0]);

            // acid smoke rises: its speed spreads up and down, never sideways
            Particle acid = Particle.NewInitializedParticle(ParticleType.ACIDSMOKE1);
            Assert.Equal(0f, Vec(acid, "velocity").X);
            // Adding an upward speed keeps the sideways part at 0.
            acid.AddVelocity(Vector2.UnitY);
            Assert.Equal(0f, Vec(acid, "velocity").X);

            // a muzzle line keeps its type's shape, twice as long as wide, at any size
            Particle line = Particle.NewInitializedParticle(ParticleType.MUZZLELINE);
            Assert.Equal(2f, Vec(line, "scale").Y / Vec(line, "scale").X, 4);
            // The given ratio of 1.5 gives way to the type's ratio of 2.
            line.SetScale(new Vector2(0.3f, 0.45f));
            Assert.Equal(2f, Vec(line, "scale").Y / Vec(line, "scale").X, 4);
        }
    }
}
