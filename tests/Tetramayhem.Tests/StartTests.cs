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
            Assert.Equal(GameState.LOGOSCREEN, Tetramayhem.currentGameState);
            Assert.Equal(new Rectangle(0, 0, 1280, 720), GameRun.current.Game.GraphicsDevice.Viewport.Bounds);
            ToMainMenu();
            Assert.True(Tetramayhem.mainMenu.Visible);
            Assert.False(Tetramayhem.logoScreen.Visible);
        }
    }
}
