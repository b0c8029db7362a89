/*
 * Tests filling a Word template. A template is generated with one bookmark paragraph per key and a
 * setup XML beside it, the output path is queued for the save dialog, and the result is read back
 * with the Open XML SDK. Filled values are read as the text of each bookmark's paragraph, and
 * coordinates as the table that follows it.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace SchemaMaker.Tests
{
    public class WordTests : Host
    {
        static readonly string[] Keys = { "KadNum", "Plan1", "Scale1", "Area", "Coords", "Plan2", "Scale2", "Kpt", "LotCat", "Util", "Fragments" };
        /// <summary>
        /// Only the two contours of ЗУ1, so the document describes a single lot.
        /// </summary>
        internal static readonly string MultiLot = Square("P2", "75:32:040512:ЗУ1(1)", 200, 100, 40) + Square("P3", "75:32:040512:ЗУ1(2)", 200, 200, 30);

        /// <summary>
        /// A template with a paragraph for each key holding a bookmark of the key's name, and its
        /// bookmark setup beside it.
        /// </summary>
        internal static string Template(string dir)
        {
            // Written into the test's folder. The template-less test never calls this, which is
            // why its folder holds only map.txt.
            string path = Path.Combine(dir, "plan.docx");
            using (WordprocessingDocument doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().Document = new Document(new Body(Keys.Select((k, n) =>
                    new Paragraph(new BookmarkStart { Name = k, Id = n.ToString() }, new BookmarkEnd { Id = n.ToString() }))));
            // One bookm element per key, whose name and text are both the key, saved beside the
            // template under the same name with an .xml extension.
            new XDocument(new XElement("setup", Keys.Select(k => new XElement("bookm", new XAttribute("name", k), k))))
                .Save(Path.ChangeExtension(path, "xml"));
            return path;
        }

        internal static Paragraph At(Body body, string bookmark)
        {
            // The writer inserts runs after the BookmarkStart inside its own paragraph, so the
            // paragraph's InnerText is what was filled in, and an unfilled one reads "".
            return body.Descendants<BookmarkStart>().First(b => b.Name == bookmark).Parent as Paragraph;
        }

        [Fact]
        public void MakeDocumentFillsTheTemplatesBookmarks()
        {
            DataStore store = Start(MultiLot).store;
            store.TemplateName = Template(dir);
            string output = Choose("out.docx");
            // The button path is used here, while other tests call MakeDocument directly; both
            // take the output path from the queue.
            Click("Документ Word");

            Assert.Empty(messages);
            using (WordprocessingDocument doc = WordprocessingDocument.Open(output, false))
            {
                Body body = doc.MainDocumentPart.Document.Body;
                Assert.Equal("75:32:040512:ЗУ1", At(body, "KadNum").InnerText);
                Assert.Equal("2500", At(body, "Area").InnerText);
                Assert.Equal("10000", At(body, "Scale1").InnerText);
                Assert.Single(At(body, "Plan1").Descendants<Drawing>());
                // With the bookmark outside any table, the coordinates go into a new table placed
                // right after its paragraph.
                Table coords = (Table)At(body, "Coords").NextSibling();
                // The first column holds each contour's number, then its points with the first
                // repeated to close the ring. ЗУ1(1) takes points 1–4, and ЗУ1(2) continues at 5.
                Assert.Equal(new[] { "75:32:040512:ЗУ1(1)", "1", "2", "3", "4", "1", "75:32:040512:ЗУ1(2)", "5", "6", "7", "8", "5" },
                    coords.Elements<TableRow>().Select(r => r.Elements<TableCell>().First().InnerText));
                // Row 7 is point 5, P3's first vertex at (200, 200). Row 0 is the first header,
                // rows 1–5 hold points 1, 2, 3, 4 and 1, and row 6 is the second header.
                Assert.Equal(new[] { "5", "200", "200" }, coords.Elements<TableRow>().ElementAt(7).Elements<TableCell>().Select(c => c.InnerText));
            }
        }

        [Fact]
        public void MakeDocumentWithoutTemplateWritesNothing()
        {
            DataStore store = Start(MultiLot).store;
            store.TemplateName = "";
            // No dialog path is queued here. The folder afterwards holding only map.txt shows that
            // no output was written.
            store.MakeDocument();

            Assert.Equal(new[] { "Не выбран шаблон!" }, messages);
            Assert.Equal(new[] { "map.txt" }, Directory.GetFiles(dir).Select(Path.GetFileName));
        }

        [Fact]
        public void CoordinatesOfTwoLotsStopAtTheLock()
        {
            // With P1 as a second lot, the test expects filling to end with the reported exception
            // before KadNum is written.
            DataStore store = Start(MultiLot + Square("P1", "75:32:040512:101", 100, 100, 50)).store;
            store.TemplateName = Template(dir);
            string output = Choose("out.docx");
            store.MakeDocument();

            // Assert.Single also requires this to be the only message.
            Assert.StartsWith("Filldocument error!System.DataMisalignedException", Assert.Single(messages));
            // The unfinished writer holds the copy until it is collected.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            using (WordprocessingDocument doc = WordprocessingDocument.Open(output, false))
                Assert.Equal("", At(doc.MainDocumentPart.Document.Body, "KadNum").InnerText);
        }
    }
}
