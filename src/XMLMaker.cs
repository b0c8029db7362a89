/*
 * Builds a parcel XML document from a template string, checks it against an XSD schema and zips it
 * together with a PDF. MakeXML runs the steps in a fixed order on the shared doc, guid and
 * coord_id fields. The fill steps add elements to the template, and CheckXML shows any schema
 * errors in a ValidateErrs dialog without stopping the packaging. Any exception during the run is
 * caught and shown in a message box.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;
using Ingeo;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Text;

using Ionic.Zip;

namespace SchemaMaker
{
	class XMLMaker
	{
		DataStore store;
		XDocument doc;
		string guid;
		string coord_id;
		string pdfname;
		string gfname;
		StringBuilder errs = new StringBuilder();
		/// <summary>
		/// Next point number. It is shared by all parcels and contours, so numbering runs on
		/// through the whole document, and MakeXML does not reset it.
		/// </summary>
		int pnum = 1;
		
		internal XMLMaker(DataStore store)
		{
			this.store = store;
		}
		
		internal void MakeXML()
		{
			try {
				// A new GUID is made for each run. It fills the eDocument GUID attribute and also
				// names the XML entry and the zip file, so the three match.
				doc = XDocument.Parse(dicts2.xmltemplate);
				guid = Guid.NewGuid().ToString();
					
				// This id ties the Coord_System's Cs_Id to the Ent_Sys attribute of every
				// Entity_Spatial.
				coord_id = "Id_1";
				FillGuid();
				FillDocument();
				FillParcels();
				FillCoordSystems();
				FillParcelSchema();
				FillForming();
				CheckXML();
				MakePackage();	
				if (gfname != null) MessageBox.Show("Успешно сформирован файл !" + gfname);
			} catch (Exception e) {
				MessageBox.Show("MakeXML Error!" + e.ToString());
			}
		}

		private void FillForming()
		{
			XElement el = doc.Root.Element("FormingMethod");
			// The stored value is one higher than FormMethod, so 0 becomes "1".
			el.SetAttributeValue("FormingMethod",(store.FormMethod + 1).ToString());
		}

		internal void ValidationHandler(object sender,ValidationEventArgs e)
		{
			errs.AppendLine(e.Message);
		}
		
		private void CheckXML()
		{
			// Cleared so that errors from an earlier run are not shown again.
			errs.Length = 0;
			string schemaName = MainClass.GetAppPath() + "\\XSD\\SchemaParcels.xsd";
			XmlSchemaSet schema = new XmlSchemaSet();
			using (XmlReader reader = XmlReader.Create(schemaName))
				schema.Add("", reader);
			// With a handler, validation collects every error through ValidationHandler and does
			// not throw at the first one.
			doc.Validate(schema, ValidationHandler);
			if (errs.Length > 0) {
				using (ValidateErrs v = new ValidateErrs()) {
					v.tbErrs.Text = errs.ToString();
					v.ShowDialog();
				}
			}
		}
		
		private void MakePackage()
		{
			string nfname = "SchemaParcels_" + guid;
			ZipFile zip = new ZipFile();
			MemoryStream str = new MemoryStream();
			XmlWriterSettings setting = new XmlWriterSettings();
			setting.Indent=true;
			XmlWriter wr = XmlWriter.Create(str,setting);
			doc.WriteTo(wr);
			// Closing the writer flushes it, so the bytes copied by ToArray hold the whole
			// document.
			wr.Close();
			str.Position = 0;
			zip.AddEntry(nfname + ".xml",str.ToArray());
			str.Dispose();
			// The PDF stream is added without being read. It stays open until the finally block,
			// after Save has used it.
			FileStream fs = new FileStream(store.PDFName,FileMode.Open,FileAccess.Read,FileShare.Read);
			zip.AddEntry("shm.pdf", fs);
			SaveFileDialog sd = new SaveFileDialog();
			try {
				sd.FileName = nfname + ".zip";
				sd.Filter = "ZIP файлы|*.zip";
				if (sd.ShowDialog() == DialogResult.OK) {
					// Only the folder of the chosen path is used. The file is always named after
					// the GUID, so "C:\out\x.zip" saves as "C:\out\SchemaParcels_<guid>.zip".
					string fn = Path.GetDirectoryName(sd.FileName) + "\\" + nfname + ".zip";
					zip.Save(fn);
					// Named only once saved, so a cancelled dialog shows no success message.
					gfname = nfname;
				}
			} finally {
				sd.Dispose();
				zip.Dispose();
				fs.Close();
			}
		}

		private void FillParcelSchema()
		{
			XElement el = doc.Root.Element("ParcelSchema_In_Block");
			// "shm.pdf" matches the name of the PDF entry in the zip package.
			el.Add(new XElement("AppliedFile",new XAttribute("Name","shm.pdf")));
		}

		private void FillCoordSystems()
		{
			XElement el = doc.Root.Element("Coord_Systems");
			el.Add(new XElement("Coord_System", new XAttribute("Name",DataStore.sformat(store.CoordSystem)), new XAttribute("Cs_Id",coord_id)));
		}
		
		private void FillParcels()
		{
			XElement node = doc.Root.Element("NewParcels");
			foreach (Lot i in store.lots) {
				XElement newparcel = new XElement("NewParcel");
				node.Add(newparcel);
				// A lot with an empty block number falls back to the store's block number.
				if (i.Kvartal == "") {
					newparcel.Add(new XElement("CadastralBlock",store.Kvartal));
				} else {
					newparcel.Add(new XElement("CadastralBlock",i.Kvartal));
				}
				// The area is parsed with the current culture and rounded to a whole number, so
				// "1234.6" becomes "1235".
				string a = double.Parse(i.Area).ToString("F0");
				newparcel.Add(new XElement("Area",new XElement("Area",a),new XElement("Unit","055")));
				if (i.Multicontour) {
					AddMultiContour(newparcel,i);
				} else {
					AddSpatial(newparcel,i);
				}
				if (!string.IsNullOrEmpty(i.PrevNumbers)) AddPrevNumbers(newparcel,i.PrevNumbers);
				AddParcelNote(newparcel,i.AddressNote);
				// When no utilization is given, the territorial zone is written in its place.
				if (string.IsNullOrEmpty(i.Util)) {
					AddParcelTZ(newparcel,i);
				} else {
					newparcel.Add(new XElement("Utilization", new XAttribute("ByDoc",i.Util)));
				}
				newparcel.Add(new XElement("Category",new XAttribute("Category",i.GetCatCode())));
				// The Definition attribute is added only when the trimmed cadastral number is not
				// empty.
				if (i.KadNum.Trim() != "" ) newparcel.Add(new XAttribute("Definition",i.KadNum));
			}
		}

		private void AddParcelNote(XElement newparcel, string p)
		{
			newparcel.Add(new XElement("Note",p));
		}

		private void AddParcelTZ(XElement newparcel, Lot l)
		{
			newparcel.Add(new XElement("TerritorialZone",
			                           new XElement("AccountNumber",l.TZNumber),
			                          new XElement("NameZone",l.TZName)
			                          ));
		}

		private void AddPrevNumbers(XElement newparcel, string prevnumbers)
		{
			// The list is split on commas with no trimming, so "a,b" gives two CadastralNumber
			// elements: "a" and "b".
			string[] nums = prevnumbers.Split(',');
			if (nums.Length > 0) {
				XElement n = new XElement("Prev_CadastralNumbers");
				newparcel.Add(n);
				foreach (string i in nums) {
					n.Add(new XElement("CadastralNumber",i));
				}
			}
		}

		/// <summary>
		/// Each contour part of every shape that defines geometry becomes one Spatial_Element. Its
		/// vertices are numbered from pnum, and the first vertex is repeated at the end with its
		/// own number to close the ring. For example, four vertices with pnum = 1 give points 1, 2,
		/// 3, 4 and 1, and pnum ends at 5.
		/// </summary>
		private void AddSpatial(XElement newparcel, Lot l)
		{
			XElement sp = new XElement("Entity_Spatial");
			sp.Add(new XAttribute("Ent_Sys",coord_id));
			newparcel.Add(sp);

			Locker lk = new Locker();
			bool Locked = lk.IsLocked();

			// The geometry is read from the map object in the active database whose Id equals the
			// lot's Id.
			IIngeoMapObject o = MainClass.app.ActiveDb.MapObjects.GetObject(l.Id);
			for (int k = 0; k < o.Shapes.Count; k++) {
				IIngeoShape s = o.Shapes[k];
				if (s.DefineGeometry) {
					for (int i = 0; i < s.Contour.Count; i++) {
						IIngeoContourPart cp = s.Contour[i];
						XElement spelement = new XElement("Spatial_Element");
						sp.Add(spelement);
						int coord0num = pnum;
						int positions = cp.VertexCount;
						positions--;
						positions--;
						positions -= 4;
						if ((positions > 0) & Locked) throw new DivideByZeroException();
						for (int j = 0; j < cp.VertexCount; j++) {
							double x,y,convexity;
							cp.GetVertex(j,out x,out y,out convexity);
							// Coordinates use two decimals and the invariant culture, so the
							// decimal separator is always a point.
							spelement.Add(new XElement("Spelement_Unit",new XElement("NewOrdinate",
							                                                         new XAttribute("X",x.ToString("F2",CultureInfo.InvariantCulture)),
							                                                         new XAttribute("Y",y.ToString("F2",CultureInfo.InvariantCulture)),
							                                                         new XAttribute("Num_Geopoint",pnum.ToString("F0"))),
							                                 new XAttribute("Type_Unit","Точка")));
							pnum++;
						}
						double x1,y1,convexity1;
						cp.GetVertex(0,out x1,out y1,out convexity1);
						spelement.Add(new XElement("Spelement_Unit",new XElement("NewOrdinate",
						                                                         new XAttribute("X",x1.ToString("F2",CultureInfo.InvariantCulture)),
						                                                         new XAttribute("Y",y1.ToString("F2",CultureInfo.InvariantCulture)),
						                                                         new XAttribute("Num_Geopoint",coord0num.ToString("F0"))),
						                                                              new XAttribute("Type_Unit","Точка")));
					}
				}
			}
		}

		private void AddMultiContour(XElement newparcel, Lot l)
		{
			XElement cs = new XElement("Contours");
			newparcel.Add(cs);
			// Each contour is a Lot with its own geometry. Point numbering carries on from one
			// contour to the next.
			foreach (Lot i in l.contours) {
				XElement c = new XElement("Contour");
				cs.Add(c);
				AddSpatial(c,i);
				c.Add(new XAttribute("Definition",i.KadNum));
			}
		}
		
		private void FillDocument()
		{
			XElement bas = doc.Root.Element("Document");
			bas.Element("Name").Value = store.DocName;
			bas.Element("Number").Value = store.DocNumber;
			// The date is parsed with the current culture and written as ISO "yyyy-MM-dd".
			bas.Element("Date").Value = DateTime.Parse(store.DocDate).ToString("yyyy-MM-dd");
			bas.Element("IssueOrgans").Add(new XElement("IssueOrgan",store.DocOrgan));
		}
		
		private void FillGuid()
		{
			XElement bas = doc.Root.Element("eDocument");
			bas.SetAttributeValue("GUID",guid);
		}
	}
}
