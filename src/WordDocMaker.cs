/*
 * Fills a copy of a Word template with values from the data store. The constructor asks where to
 * save, reads the bookmark setup from an XML file next to the template, copies the template to the
 * chosen path and opens a writer on that copy. FillDocument then takes the setup entries in file
 * order and, by each entry's key, writes text, a table or images at the named bookmark, before
 * finishing and opening the document. If the save dialog is cancelled, the writer stays null and
 * FillDocument does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using tplan;

namespace SchemaMaker
{
	/// <summary>
	/// One setup entry: the bookmark name comes from the "name" attribute, and the element text is
	/// a key that picks what goes there.
	/// </summary>
	class BookmarkSetup
	{
		internal string bookmarkname;
		internal string bookmarkvalue;
	}

	class WordDocMaker
	{
		DataStore store;
		TPDOCXWriter wr;
		List<BookmarkSetup> wsetup = new List<BookmarkSetup>();

		internal WordDocMaker(string templatename, DataStore store)
		{
			this.store = store;

			SaveFileDialog d = new SaveFileDialog();
			d.DefaultExt = "DOCX";
			d.Filter = "DOCX files|*.DOCX";
			if (d.ShowDialog () == DialogResult.OK) {
				// The setup file shares the template's base name, so "plan.docx" uses "plan.xml".
				// It is loaded before the copy, so a setup file that fails to load stops the copy.
				string setfile = Path.ChangeExtension(templatename,"xml");
				LoadSetup(setfile);
				File.Copy(templatename,d.FileName,true);
				wr = new TPDOCXWriter(d.FileName);
				
			}
		}

		private void LoadSetup(string setfile)
		{
			XDocument doc = XDocument.Load(new Uri(setfile).AbsoluteUri);
			IEnumerable<XElement> books = doc.Root.Elements("bookm");
			wsetup.Clear();
			foreach (XElement i in books) {
				// A "bookm" element with no "name" attribute throws a NullReferenceException here.
				wsetup.Add(new BookmarkSetup {
				           	bookmarkname = i.Attribute("name").Value,
				           	bookmarkvalue = i.Value
				           });
			}
		}

		internal void FillDocument()
		{
			if (wr == null)
				return;
			try {
				foreach (BookmarkSetup i in wsetup) {
					OutValue(i.bookmarkname, i.bookmarkvalue);
				}
				// Errors from filling, finishing or opening are shown in a message box and are not
				// rethrown.
				wr.Finish();
				wr.Open();
			} catch (Exception e) {
				MessageBox.Show("Filldocument error!" + e.ToString());
			}
		}

		private void OutValue(string bookname, string bookvalue)
		{
			// Keys are compared exactly and are case-sensitive. A key that matches none of these
			// branches writes nothing.
			if (bookvalue == "KadNum") {
				wr.SetBookmarkValue(bookname, store.GetLotKns());
			}
			if (bookvalue == "Plan1") {
				wr.InsertImage2(bookname, store.planimage1);
			}
			if (bookvalue == "Scale1") {
				wr.SetBookmarkValue(bookname, store.maker1.scale.ToString("F0"));
			}
			if (bookvalue == "Area") {
				wr.SetBookmarkValue(bookname, store.lots.GetAreas());
			}
			if (bookvalue == "Coords") {
				OutCoords(bookname);
			}
			if (bookvalue == "Plan2") {
				wr.InsertImage2(bookname, store.planimage2);
			}
			if (bookvalue == "Scale2") {
				wr.SetBookmarkValue(bookname, store.maker2.scale.ToString("F0"));
			}
			if (bookvalue == "Kpt") {
				wr.SetBookmarkValue(bookname, store.KPTNumber);
			}
			if (bookvalue == "LotCat") {
				// "LotCat" and "Util" are read from the first lot only.
				wr.SetBookmarkValue(bookname, store.lots[0].Cat);
			}
			if (bookvalue == "Util") {
				wr.SetBookmarkValue(bookname, store.lots[0].Util);
			}
			if (bookvalue == "Fragments") {
				OutFragments(wr, bookname);
			}
		}

		/// <summary>
		/// One PlanMaker is reused for every page of the layout. It is recentred on each page and
		/// redrawn, and each image goes into the same bookmark in page order. The numeric settings
		/// are parsed with the current culture, so a bad value throws and is reported by
		/// FillDocument.
		/// </summary>
		private void OutFragments(TPDOCXWriter wr, string bookname)
		{
			if (store.razbivka == null)
				return;
			PlanMaker m = new PlanMaker(store.lots, double.Parse(store.FragmentWidth), double.Parse(store.FragmentHeight), 300,store);
			m.SetParams2(double.Parse(store.LineWidth2), double.Parse(store.PointSize2),store.LineColor2,int.Parse(store.FontSize2));
			m.scale = double.Parse(store.FragmentScale);
			m.nofragmentsdraw = true;
			foreach (TRPage i in store.razbivka.pagelist) {
				// A page with x1 = 100 and x2 = 300 gets centerx = 200.
				m.centerx = (i.x1 + i.x2) / 2;
				m.centery = (i.y1 + i.y2) / 2;
				m.fragmentnumber = i.number;
				m.Draw();
				wr.InsertImage2(bookname,m.bmp);
			}
		}

		private void OutCoords(string bookmarkname)
		{
			List<string> strnum = new List<string>();
			List<string> str1 = new List<string>();
			List<string> str2 = new List<string>();
			// GetCoords fills three parallel lists, which SetRows receives as the table's three
			// columns.
			store.lots.GetCoords(strnum, str1, str2);
			wr.SetRows(bookmarkname,new List<string>[] {strnum,str1,str2});
		}
	}
}
