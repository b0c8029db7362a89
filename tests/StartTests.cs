using System.Drawing;
using System.Linq;
using Xunit;

namespace SchemaMaker.Tests
{
    public class StartTests : Host
    {
        internal static readonly string Lots = Square("P1", "75:32:040512:101", 100, 100, 50)
            + Square("P2", "75:32:040512:ЗУ1(1)", 200, 100, 40) + Square("P3", "75:32:040512:ЗУ1(2)", 200, 200, 30);

        internal static int DarkPixels(Bitmap bmp)
        {
            return Enumerable.Range(0, bmp.Width * bmp.Height).Count(n => bmp.GetPixel(n % bmp.Width, n / bmp.Width).GetBrightness() < 0.5);
        }

        [Fact]
        public void RunReadsTheSelectionAndDrawsBothPlans()
        {
            DataStore store = Start(Lots).store;

            Assert.Equal(new[] { "75:32:040512:101", "75:32:040512:ЗУ1" }, store.lots.Select(l => l.KadNum));
            Assert.True(store.lots[1].Multicontour);
            Assert.Equal(new[] { "P2", "P3" }, store.lots[1].contours.Select(c => c.Id));
            Assert.Equal("2500", store.lots[1].Area);
            Assert.Equal("75:32:040512", store.Kvartal);
            Assert.All(store.lots, l => Assert.Equal("Жилая зона", l.TZName));
            Assert.Equal(10000, store.maker1.scale);
            Assert.Equal(1000, store.maker2.scale);
            Assert.Equal(1181, store.planimage1.Width);
            Assert.True(DarkPixels(store.planimage1) > 100);
            Assert.True(DarkPixels(store.planimage2) > DarkPixels(store.planimage1));
            Assert.True(Window.Visible);
            Assert.Contains("демо", Window.Text);
        }
    }
}
