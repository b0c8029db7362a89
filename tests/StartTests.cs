/*
 * Tests the first run on a selection: how parcels are read and grouped into lots, which block and
 * zone they get, the scales and contents of both plans, and redrawing on zoom or a new scale. It
 * also checks that temporary plan files are gone once the window closes. Lots is shared with the
 * settings and sheet tests.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace SchemaMaker.Tests
{
    public class StartTests : Host
    {
        /// <summary>
        /// P1 spans 100..150 on both axes, P2 spans 200..240 by 100..140, and P3 spans 200..230 on
        /// both axes. All lie inside block K1 and zone Z1, which cover 0..1000.
        /// </summary>
        internal static readonly string Lots = Square("P1", "75:32:040512:101", 100, 100, 50)
            + Square("P2", "75:32:040512:ЗУ1(1)", 200, 100, 40) + Square("P3", "75:32:040512:ЗУ1(2)", 200, 200, 30);

        internal static int DarkPixels(Bitmap bmp)
        {
            // Pixels with brightness below one half, used to compare how much each plan draws.
            return Pixels(bmp).Count(p => Color.FromArgb(p).GetBrightness() < 0.5);
        }

        [Fact]
        public void RunReadsTheSelectionAndDrawsBothPlans()
        {
            DataStore store = Start(Lots).store;

            // The suffixes "(1)" and "(2)" are dropped and P2 and P3 become one multi-contour lot.
            // Its area of 2500 is 40×40 + 30×30.
            Assert.Equal(new[] { "75:32:040512:101", "75:32:040512:ЗУ1" }, store.lots.Select(l => l.KadNum));
            Assert.True(store.lots[1].Multicontour);
            Assert.Equal(new[] { "P2", "P3" }, store.lots[1].contours.Select(c => c.Id));
            Assert.Equal("2500", store.lots[1].Area);
            Assert.Equal("75:32:040512", store.Kvartal);
            Assert.All(store.lots, l => Assert.Equal("Жилая зона", l.TZName));
            // The expected starting scales are 10000 and 1000, so the second plan, at the larger
            // scale, should show more dark pixels than the first.
            Assert.Equal(10000, store.maker1.scale);
            Assert.Equal(1000, store.maker2.scale);
            Assert.Equal(1181, store.planimage1.Width);
            Assert.True(DarkPixels(store.planimage1) > 100);
            Assert.True(DarkPixels(store.planimage2) > DarkPixels(store.planimage1));
            Assert.True(Window.Visible);
            Assert.Contains("демо", Window.Text);

            // Copied before closing, since closing the window is expected to delete these files
            // and empty the list.
            string[] plans = MainClass.tempfiles.ToArray();
            Window.Close();
            Assert.All(plans, f => Assert.False(File.Exists(f)));
            Assert.Empty(MainClass.tempfiles);
        }
    
        [Fact]
        public void ZoomAndScaleRedrawThePlan()
        {
            DataStore store = Start(Lots).store;
            Bitmap first = store.planimage1;
            // The zoom-in button halves the first plan's scale from 10000 to 5000 and replaces the
            // bitmap rather than redrawing into the old one.
            Click("План 1 +");
            Assert.Equal(5000, store.maker1.scale);
            Assert.NotSame(first, store.planimage1);

            Bitmap zoomed = store.planimage1;
            store.Scale1 = "20000";
            Assert.Equal("20000", store.Scale1);
            Assert.NotSame(zoomed, store.planimage1);
            // A scale that is not a number is ignored, and the previous value stays.
            store.Scale1 = "крупно";
            Assert.Equal("20000", store.Scale1);
        }

        [Fact]
        public void PointNumbersGoOnAfterATinyObject()
        {
            // A square of side 1 inside one of side 100. The two runs differ only in object order,
            // so identical pixels mean the tiny object's position in the order does not change the
            // second plan.
            string big = Square("B", "75:32:040512:1", 0, 0, 100), tiny = Square("T", "75:32:040512:2", 20, 20, 1);
            Bitmap tinyFirst = Start(tiny + big).store.planimage2;
            Bitmap bigFirst = Start(big + tiny).store.planimage2;

            Assert.Equal(Pixels(bigFirst), Pixels(tinyFirst));
        }

        [Fact]
        public void ContoursGroupByAddressWhenTwoObjectsShareANumber()
        {
            // A and B share a number but not an address, while C has the other suffix and A's
            // address. The expected lots are A with C, and B alone, so contours group by address
            // as well as by number.
            DataStore store = Start(Square("A", "75:32:040512:ЗУ1(1)", 0, 0, 10, "ул. Ленина, 1")
                + Square("B", "75:32:040512:ЗУ1(1)", 20, 0, 10, "ул. Ленина, 2")
                + Square("C", "75:32:040512:ЗУ1(2)", 40, 0, 10, "ул. Ленина, 1")).store;

            Assert.Equal(new[] { "A,C", "B" }, store.lots.Select(l => string.Join(",", l.contours.Select(c => c.Id))));
        }

        [Fact]
        public void ABlockWithAnEmptyNumberIsReported()
        {
            // Block K1 has no "Код" attribute, so its number reads as empty and the message is
            // shown.
            DataStore store = Start(Lots, ":KvartalField=Код").store;

            Assert.Equal("", store.Kvartal);
            Assert.Equal(new[] { "Объект квартал найден! Но его номер пуст :(. Возможно неправильно выбрано поле" }, messages);
        }

        [Fact]
        public void TheZoneIsNotTakenWithAutoZoneOff()
        {
            // With automatic zones off, no lot gets a zone name, even though Z1 covers them all.
            DataStore store = Start(Lots, ":AutoTZUsing=False").store;

            Assert.All(store.lots, l => Assert.Equal("", l.TZName));
        }
    }
}
