/*
 * Tests splitting the selection into sheets, drawing them on both plans and putting one picture
 * per sheet into a Word document. Sheet size and overlap are set on the store after Start and
 * before the split button. In the document test the output path is queued for the save dialog
 * before MakeDocument, because the dialog is answered from that queue.
 */
using System.Drawing;
using System.Linq;
using Color = System.Drawing.Color;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace SchemaMaker.Tests
{
    public class SheetTests : Host
    {
        static int BluePixels(Bitmap bmp)
        {
            // Counts strongly blue pixels, with blue above 200 and red and green below 100. After
            // sheets are deleted, the test expects none of them on the plan.
            return Pixels(bmp).Select(p => Color.FromArgb(p)).Count(c => c.B > 200 && c.R < 100 && c.G < 100);
        }

        /// <summary>
        /// Sheets of 50 along Y and 60 along X on the ground, overlapping by 10.
        /// </summary>
        DataStore StartWithSheets(string parcels)
        {
            DataStore store = Start(parcels).store;
            store.FragmentWidth = "5";
            store.FragmentHeight = "6";
            store.FragmentOverlap = "1";
            return store;
        }

        [Fact]
        public void SheetsCoverTheSelectionAndAreDrawnOnBothPlans()
        {
            DataStore store = StartWithSheets(StartTests.Lots);
            Click("Разбить на листы");

            var pages = store.razbivka.pagelist;
            // Along X a sheet spans 60 and steps 50; along Y it spans 50 and steps 40. From
            // (100,100), rows start at Y 100, 140, 180 and 220, and columns at X 100, 150 and 200.
            // A selection reaching X 240 and Y 230 therefore needs 3 columns of 4 sheets, numbered
            // down each column first.
            Assert.Equal(Enumerable.Range(1, 12).Select(n => n.ToString()), pages.Select(p => p.number));
            Assert.Equal(new[] { 100.0, 100, 160, 150 }, new[] { pages[0].x1, pages[0].y1, pages[0].x2, pages[0].y2 });
            Assert.Equal(new[] { 140.0, 150 }, new[] { pages[1].y1, pages[4].x1 });
            Assert.Equal(new[] { 260.0, 270 }, new[] { pages[11].x2, pages[11].y2 });
            Assert.True(BluePixels(store.planimage1) > 0);
            Assert.True(BluePixels(store.planimage2) > 0);

            // Only the second plan is checked for blue pixels after deletion, and the layout
            // itself is expected to be null.
            Click("Удалить листы");
            Assert.Null(store.razbivka);
            Assert.Equal(0, BluePixels(store.planimage2));
        }

        [Fact]
        public void ASheetSizeThatIsNotANumberGivesNoLayout()
        {
            DataStore store = StartWithSheets(StartTests.Lots);
            store.FragmentWidth = "пять";
            Click("Разбить на листы");

            // A width that is not a number is reported once, and no layout is made.
            Assert.Equal(new[] { "Разбивка!Неверный ввод чисел!" }, messages);
            Assert.Null(store.razbivka);
        }

        [Fact]
        public void TheDocumentGetsAPictureForEachSheet()
        {
            // P2 and P3 alone give four sheets. The writer inserts each picture after the
            // "Fragments" bookmark start in the same paragraph, so that paragraph holds all the
            // drawings.
            DataStore store = StartWithSheets(WordTests.MultiLot);
            Click("Разбить на листы");
            store.TemplateName = WordTests.Template(dir);
            // Queued before MakeDocument, so that Host's timer types this path into the save
            // dialog.
            string output = Choose("out.docx");
            store.MakeDocument();

            Assert.Equal(4, store.razbivka.pagelist.Count);
            using (WordprocessingDocument doc = WordprocessingDocument.Open(output, false))
                Assert.Equal(4, WordTests.At(doc.MainDocumentPart.Document.Body, "Fragments").Descendants<Drawing>().Count());
        }
    }
}
