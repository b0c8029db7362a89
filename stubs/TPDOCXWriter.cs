// Stand-in for tplan.TPDOCXWriter, the maker's own DOCX library that can't be had here: only the
// members WordDocMaker calls, handing the work on to DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace tplan
{
    public class TPDOCXWriter
    {
        readonly string fileName;
        readonly WordprocessingDocument doc;
        // What was last put at each bookmark, so that the next value there follows it.
        readonly Dictionary<string, OpenXmlElement> last = new Dictionary<string, OpenXmlElement>();
        uint pictures;

        public TPDOCXWriter(string fileName)
        {
            this.fileName = fileName;
            doc = WordprocessingDocument.Open(fileName, true);
        }

        BookmarkStart Find(string bookmark)
        {
            return doc.MainDocumentPart.Document.Body.Descendants<BookmarkStart>().First(b => b.Name == bookmark);
        }

        void Put(string bookmark, OpenXmlElement element)
        {
            OpenXmlElement after;
            if (!last.TryGetValue(bookmark, out after))
                after = Find(bookmark);
            last[bookmark] = after.InsertAfterSelf(element);
        }

        public void SetBookmarkValue(string bookmark, string text)
        {
            Put(bookmark, new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve }));
        }

        /// <summary>
        /// The picture at the bitmap's size and resolution, read now.
        /// </summary>
        public void InsertImage2(string bookmark, Bitmap bmp)
        {
            ImagePart part = doc.MainDocumentPart.AddImagePart(ImagePartType.Png);
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                part.FeedData(ms);
            }
            long cx = (long)(bmp.Width / bmp.HorizontalResolution * 914400);
            long cy = (long)(bmp.Height / bmp.VerticalResolution * 914400);
            uint id = ++pictures;
            Put(bookmark, new Run(new Drawing(new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.DocProperties { Id = id, Name = "Picture " + id },
                new A.Graphic(new A.GraphicData(new PIC.Picture(
                    new PIC.NonVisualPictureProperties(
                        new PIC.NonVisualDrawingProperties { Id = id, Name = "plan" + id + ".png" },
                        new PIC.NonVisualPictureDrawingProperties()),
                    new PIC.BlipFill(new A.Blip { Embed = doc.MainDocumentPart.GetIdOfPart(part) },
                        new A.Stretch(new A.FillRectangle())),
                    new PIC.ShapeProperties(
                        new A.Transform2D(new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = cx, Cy = cy }),
                        new A.PresetGeometry { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })))));
        }

        /// <summary>
        /// A row for each entry, with a cell from each list: under the bookmark's row when it
        /// stands in a table, else in a new table after its paragraph.
        /// </summary>
        public void SetRows(string bookmark, List<string>[] columns)
        {
            BookmarkStart start = Find(bookmark);
            IEnumerable<TableRow> rows = Enumerable.Range(0, columns[0].Count).Select(i =>
                new TableRow(columns.Select(c => new TableCell(new Paragraph(new Run(new Text(c[i])))))));
            OpenXmlElement after = start.Ancestors<TableRow>().FirstOrDefault();
            if (after == null)
            {
                BorderType[] borders = { new TopBorder(), new LeftBorder(), new BottomBorder(),
                    new RightBorder(), new InsideHorizontalBorder(), new InsideVerticalBorder() };
                foreach (BorderType b in borders)
                {
                    b.Val = BorderValues.Single;
                    b.Size = 4;
                }
                Table table = new Table(new TableProperties(new TableBorders(borders)));
                table.Append(rows);
                start.Ancestors<Paragraph>().First().InsertAfterSelf(table);
                return;
            }
            foreach (TableRow row in rows)
                after = after.InsertAfterSelf(row);
        }

        public void Finish()
        {
            doc.Dispose();
        }

        /// <summary>
        /// Opens the file with the desktop's default program, through xdg-open as Mono has no
        /// shell to hand it to.
        /// </summary>
        public void Open()
        {
            Process.Start("xdg-open", "\"" + fileName + "\"");
        }
    }
}
