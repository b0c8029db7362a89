/*
 * Builds text from a list of Lot objects, fills coordinate rows for them and finds single lots.
 * The Get methods join KadNum, AddressNote or Area with commas in list order. GetCoords fills
 * three parallel lists for every lot. The two lookups return the first matching lot, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SchemaMaker
{
    class LotList : List<Lot>
    {
        internal string GetLotKns()
        {
            StringBuilder str = new StringBuilder();
            foreach (Lot lot in this)
            {
                if (str.Length > 0)
                {
                    str.Append(",");
                }
                str.Append(lot.KadNum);
            }
            return str.ToString();
        }

        internal string GetAddrs()
        {
            StringBuilder str = new StringBuilder();
            foreach (Lot lot in this)
            {
                if (str.Length > 0)
                {
                    str.Append(",");
                }
                str.Append(lot.AddressNote);
            }
            return str.ToString();
        }

        internal string GetAreas()
        {
            // With exactly one lot the bare Area is returned without its KadNum. Otherwise each
            // entry is labelled: lots A (10) and B (20) give "A=10 кв.м,B=20 кв.м", and an empty
            // list gives an empty string.
            if (Count == 1)
            {
                return this[0].Area;
            }
            StringBuilder str = new StringBuilder();
            foreach (Lot lot in this)
            {
                if (str.Length > 0)
                {
                    str.Append(",");
                }
                str.Append(string.Format("{0}={1} кв.м", lot.KadNum, lot.Area));
            }
            return str.ToString();
        }

        internal void GetCoords(List<string> pn, List<string> x, List<string> y)
        {
            // n starts at 1 and is passed by ref to every lot, so any change Lot.GetCoords makes
            // to it carries into the next lot's call.
            int n = 1;
            Locker locker = new Locker();
            bool highArea = locker.IsLocked();
            foreach (Lot lot in this)
            {
                // With several lots, each lot first gets a header row: empty pn and y entries, and
                // x holding its KadNum and area, so the three lists stay the same length. If the
                // locker reports locked, the throw happens on the first lot, before this method
                // adds any row.
                if (Count > 1)
                {
                    if (highArea)
                    {
                        throw new DataMisalignedException();
                    }
                    string str = lot.KadNum + ", Площадь=" + lot.Area;
                    pn.Add("");
                    x.Add(str);
                    y.Add("");
                }
                lot.GetCoords(pn, x, y, ref n);
            }
        }

        internal void SetTZ(string tznumber, string tzname)
        {
            foreach (Lot lot in this)
            {
                lot.TZName = tzname;
                lot.TZNumber = tznumber;
            }
        }

        internal Lot GetbyKN(string kn)
        {
            var searched = from o in this
                           where o.KadNum == kn
                           select o;
            if (searched.Count() == 0)
            {
                return null;
            }
            return searched.First();
        }

        internal Lot GetByAddr(string addr)
        {
            var searched = from o in this
                           where o.AddressNote == addr
                           select o;
            if (searched.Count() == 0)
            {
                return null;
            }
            return searched.First();
        }
    }
}
