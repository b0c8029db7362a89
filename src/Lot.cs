/*
 * A Lot holds the text attributes of one lot read from a map object, or, when Multicontour is set,
 * acts as a parent whose parts sit in contours. GetCoords appends point numbers and formatted
 * coordinates to three parallel lists, recursing into the parts. GetCatCode maps Cat through the
 * dicts2.cats schema, and CalcSquare sums the part areas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ingeo;
using System.Xml.Linq;

namespace SchemaMaker
{
    class Lot
    {

        public string KadNum { get; set; }
        public string Area{get;set;}

        public bool Multicontour{get;set;}
        public string PrevNumbers{get;set;}
        public string AddressNote{get;set;}
        public string TZNumber{get;set;}
        public string TZName{get;set;}
        public string Util{get;set;}
        public string Cat { get; set; }
        public string Id { get; set; }
        public string Kvartal { get; set; }

        internal LotList contours = new LotList();

        internal Lot()
        {
            KadNum = "";
            Area = "0";
            Multicontour = false;
            PrevNumbers = "";
            AddressNote = "";
            TZNumber = "";
            TZName = "";
            Util = "";
            Cat = "";
            Kvartal = "";
        }
        /// <summary>
        /// Copies the attributes but not Id or contours, and resets Multicontour to false;
        /// DataStore sets it afterwards.
        /// </summary>
        internal Lot(Lot lt)
        {
            KadNum = lt.KadNum;
            Area = lt.Area;
            Multicontour = false;
            PrevNumbers = lt.PrevNumbers;
            AddressNote = lt.AddressNote;
            TZNumber = lt.TZNumber;
            TZName = lt.TZName;
            Util = lt.Util;
            Cat = lt.Cat;
            Kvartal = lt.Kvartal;
        }

        /// <summary>
        /// For a multi-contour lot, each part adds a header row with its KadNum and blank
        /// coordinates, followed by its points. pnum is shared and advances once per vertex; a
        /// closed part repeats its first vertex under the first number, e.g. a triangle from pnum 1
        /// gives 1, 2, 3, 1 and leaves pnum at 4.
        /// </summary>
        internal void GetCoords(List<string> pn, List<string> x, List<string> y, ref int pnum )
        {
            if (Multicontour)
            {
                foreach (Lot lt in contours)
                {
                    pn.Add(lt.KadNum);
                    x.Add("");y.Add("");
                    lt.GetCoords(pn, x, y, ref pnum);
                }
                return;
            }

            IIngeoMapObject obj=MainClass.app.ActiveDb.MapObjects.GetObject(Id);
            Locker locker = new Locker();
            bool locked = locker.IsLocked();
            // Uses the static precision from DataStore, e.g. "F2" for two decimals.
            string fprec = "F"+DataStore.prec.ToString();
            for (int n = 0; n < obj.Shapes.Count; n++)
            {
                if (obj.Shapes[n].DefineGeometry)
                {
                    for (int q = 0; q < obj.Shapes[n].Contour.Count; q++)
                    {
                        IIngeoContourPart part=obj.Shapes[n].Contour[q];
                        int first_point = pnum;
                        int total = part.VertexCount;
                      
                        // Subtracting 3 twice leaves VertexCount minus 6, so while locked, any
                        // part with more than six vertices throws ArgumentException.
                        total -= 3;
                        total -= 3;
                        if (total > 0 & locked) throw new System.ArgumentException();
                        


                        for (int v = 0; v < part.VertexCount; v++)
                        {
                            double x_, y_, convexity_;
                            part.GetVertex(v, out x_, out y_, out convexity_);
                            pn.Add((pnum++).ToString());
                            x.Add(x_.ToString(fprec));
                            y.Add(y_.ToString(fprec));
                        }
                        if (part.Closed)
                        {
                            double x_, y_, convexity_;
                            part.GetVertex(0, out x_, out y_,out convexity_);
                            pn.Add(first_point.ToString());
                            x.Add(x_.ToString(fprec));
                            y.Add(y_.ToString(fprec));
                        }
                    }
                }
                
            }
        }


        /// <summary>
        /// Parses the schema text on every call and picks the first root enumeration whose
        /// documentation text equals Cat; with no match it returns a fixed default code.
        /// </summary>
        internal string GetCatCode()
        {

            XDocument xd = XDocument.Parse(dicts2.cats);
            var en = from el in xd.Root.Elements("enumeration") where el.Element("annotation").Element("documentation").Value == Cat select el;
            if (en.Count() == 0)
                return "003008000000";
            return en.First().Attribute("value").Value;
        }


        /// <summary>
        /// Only for multi-contour lots. It parses each part's Area in the current culture and
        /// writes the sum with no decimals, e.g. 100.25 and 50.50 give "151".
        /// </summary>
        internal void CalcSquare()
        {
            if (Multicontour)
            {
                double sq = 0;
                foreach (Lot lt in contours)
                {
                    sq += Double.Parse(lt.Area);
                }
                Area = sq.ToString("F0");
            }
        }
    }
}
