using System;
using System.Collections.Generic;
using Ingeo;

namespace SchemaMaker
{
    /// <summary>
    /// One print sheet: its extent in ground units and its number.
    /// </summary>
    class TRPage
    {
        internal double x1, y1, x2, y2;
        internal string number;
    }

    /// <summary>
    /// Lays print sheets over the common extent of the given objects from its low corner. A sheet
    /// is height along X and width along Y, because the plan turns world X up the page; neighbours
    /// overlap by overlap, and the sheets are numbered "1", "2", ... row by row.
    /// </summary>
    class AutoRazbivka
    {
        internal List<TRPage> pagelist = new List<TRPage>();

        internal AutoRazbivka(IIngeoApplication app, double width, double height, double overlap, string[] ids)
        {
            double x1 = Double.MaxValue, y1 = Double.MaxValue, x2 = Double.MinValue, y2 = Double.MinValue;
            foreach (string id in ids)
            {
                IIngeoMapObject mo = app.ActiveDb.MapObjects.GetObject(id);
                x1 = Math.Min(x1, mo.X1);
                y1 = Math.Min(y1, mo.Y1);
                x2 = Math.Max(x2, mo.X2);
                y2 = Math.Max(y2, mo.Y2);
            }
            for (double x = x1; x < x2; x += height - overlap)
            {
                for (double y = y1; y < y2; y += width - overlap)
                {
                    pagelist.Add(new TRPage { x1 = x, y1 = y, x2 = x + height, y2 = y + width,
                        number = (pagelist.Count + 1).ToString() });
                }
            }
        }
    }
}
