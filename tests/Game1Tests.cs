using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using WindowsGame1;
using Xunit;

// Each test creates a Game, and MonoGame keeps one window and one SDL state per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsGame1.Tests
{
    public class Game1Tests
    {
        static T Field<T>(Game1 game, string name)
        {
            return (T)typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        }

        [Fact]
        public void StartOpensTheWindowAndLaysSevenPicturesInARow()
        {
            using (Game1 game = new Game1())
            {
                game.RunOneFrame();

                Assert.Equal("連續的滑鼠按鍵輸入", game.Window.Title);
                Assert.Equal(640, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(480, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Texture2D[] textures = Field<Texture2D[]>(game, "mySpriteTexture");
                Assert.Equal(new[] { "D1", "D2", "D3", "D4", "D5", "D6", "D7" }, textures.Select(t => t.Name));
                Assert.Equal(Enumerable.Range(0, 7).Select(i => new Point(40 + 80 * i, 100)),
                             Field<Point[]>(game, "mySpritePos"));
            }
        }
    }
}
