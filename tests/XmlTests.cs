/*
 * Tests building the XML scheme and its zip package. A scan PDF, a document number and a document
 * date are all required, the XML is checked against the bundled XSD, and the zip holds the XML and
 * the scan. The helper sets the scan and queues a dialog path before the call, and the package is
 * then found by its SchemaParcels_ prefix in the test folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Ionic.Zip;
using Xunit;

namespace SchemaMaker.Tests
{
    public class XmlTests : Host
    {
        /// <summary>
        /// The extra attribute line lands on P1 after Square's own category. The test then expects
        /// different category codes for P1 and ЗУ1.
        /// </summary>
        static readonly string Lots = Square("P1", "75:32:040512:101", 100, 100, 50) + "attr;Категория;Прочие земли\n"
            + Square("P2", "75:32:040512:ЗУ1(1)", 200, 100, 40) + Square("P3", "75:32:040512:ЗУ1(2)", 200, 200, 30);

        DataStore StartWithScan(string parcels, params string[] settings)
        {
            DataStore store = Start(parcels, settings).store;
            store.PDFName = Path.Combine(dir, "scan.pdf");
            // Only the text matters: it is expected unchanged inside the zip.
            File.WriteAllText(store.PDFName, "%PDF-1.4 scan");
            // Queued for the dialog, but the package is looked up by pattern, not by this name.
            Choose("package.zip");
            return store;
        }

        [Fact]
        public void MakeXMLZipsTheValidSchemeWithTheScan()
        {
            StartWithScan(Lots);
            Click("XML");

            // Single also asserts that exactly one package was written.
            string zipName = Directory.GetFiles(dir, "SchemaParcels_*.zip").Single();
            string name = Path.GetFileNameWithoutExtension(zipName);
            Assert.Equal(new[] { "Успешно сформирован файл !" + name }, messages);
            using (ZipFile zip = ZipFile.Read(zipName))
            {
                Assert.Equal(new[] { name + ".xml", "shm.pdf" }, zip.Select(e => e.FileName));
                Assert.Equal("%PDF-1.4 scan", new StreamReader(zip["shm.pdf"].OpenReader()).ReadToEnd());
                XDocument doc = XDocument.Load(zip[name + ".xml"].OpenReader());
                XmlSchemaSet schema = new XmlSchemaSet();
                // The schema comes from the XSD folder beside the test assembly, and any
                // validation error fails the test.
                schema.Add("", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD", "SchemaParcels.xsd"));
                doc.Validate(schema, (s, e) => Assert.Fail(e.Message));

                // ДокДата "14.12.2026" from the parcel attributes is expected in the form
                // 2026-12-14.
                Assert.Equal("2026-12-14", doc.Root.Element("Document").Element("Date").Value);
                Assert.Equal(new[] { "75:32:040512:101", "75:32:040512:ЗУ1" }, doc.Descendants("NewParcel").Select(p => (string)p.Attribute("Definition")));
                Assert.Equal(new[] { "003008000000", "003002000000" }, doc.Descendants("Category").Select(c => (string)c.Attribute("Category")));
                Assert.Equal(new[] { "75:32:040512:ЗУ1(1)", "75:32:040512:ЗУ1(2)" }, doc.Descendants("Contour").Select(c => (string)c.Attribute("Definition")));
                // Points are numbered across the whole scheme: P1 takes 1–4 and ЗУ1(1) takes 5–8.
                // The last contour, ЗУ1(2), therefore has 9–12 and repeats 9 to close.
                Assert.Equal(new[] { "9", "10", "11", "12", "9" }, doc.Descendants("Spatial_Element").Last().Descendants("NewOrdinate").Select(o => (string)o.Attribute("Num_Geopoint")));
                // The number of zone Z1, read through AutoTZNumberField.
                Assert.Equal("Ж-1", doc.Descendants("AccountNumber").First().Value);
            }
        }

        [Theory]
        [InlineData("PDFName", "Не выбран скан!")]
        [InlineData("DocDate", "Нет даты документа!")]
        [InlineData("DocNumber", "Нет номера документа!")]
        public void MakeXMLStopsWithoutScanDateOrNumber(string property, string message)
        {
            DataStore store = StartWithScan(Lots);
            // Blanks one property by name through reflection, so a single test covers the scan,
            // the date and the number.
            typeof(DataStore).GetProperty(property).SetValue(store, "");
            store.MakeXML();

            Assert.Equal(new[] { message }, messages);
            // An empty folder of zips means nothing was packed after the check stopped.
            Assert.Empty(Directory.GetFiles(dir, "*.zip"));
        }

        [Fact]
        public void ASchemeTheSchemaRejectsIsShownAndStillPackaged()
        {
            // With the block layer setting empty, the test expects the ValidateErrs text naming
            // CadastralBlock first and the success message second, with the package still written.
            StartWithScan(Lots, ":KvartalLayer=").MakeXML();

            Assert.Equal(2, messages.Count);
            Assert.Contains("CadastralBlock", messages[0]);
            Assert.StartsWith("Успешно сформирован файл !", messages[1]);
            Assert.Single(Directory.GetFiles(dir, "SchemaParcels_*.zip"));
        }

        [Fact]
        public void APartOfSevenVerticesStopsTheLockedScheme()
        {
            // A single part of seven vertices, from (0,0) to (5,-5). The test expects the reported
            // DivideByZeroException and no package.
            StartWithScan(Parcel("P1", "75:32:040512:101", "ул. Ленина, 1", 0, 0, 0, 10, 5, 15, 10, 10, 15, 5, 10, 0, 5, -5)).MakeXML();

            Assert.StartsWith("MakeXML Error!System.DivideByZeroException", Assert.Single(messages));
            Assert.Empty(Directory.GetFiles(dir, "*.zip"));
        }
    }
}
