/*
 * Renders a printable plan image of a set of lots on top of a map picture exported from the active
 * project view. The constructor and SetParams size the page and call CalcBounds, which derives the
 * center and a scale from the lots' bounding boxes. Draw then builds the image in a fixed order:
 * map picture, lot outlines with numbered vertices and cadastral numbers, the block and TZ
 * caption, and the fragment grid. It saves the result to a temporary bitmap and adds the fragment
 * caption. ZoomIn, ZoomOut and UpdateScale change the shared scale field and redraw.
 */
using System;
using System.Linq;
using System.Drawing;
using InScripting;
using Ingeo;
using System.Windows.Forms;

namespace SchemaMaker
{
    class PlanMaker
    {
        internal double width, height, centerx, centery, scale;
        internal int linecolor,res;
        internal double linewidth = 0.1,
            pointsize = 1.5;
        internal int fontsize = 6;
        /// <summary>
        /// Candidate scales for CalcBounds. The search starts at index 1, so the first entry is
        /// never picked there.
        /// </summary>
        internal int[] scales = new int[]{10,50,100,200,500,1000,2000,5000,
                                 10000,15000,25000,50000,75000,100000,125000,
                                 200000,250000,500000,1000000};
        /// <summary>
        /// Lower bound applied during the scale search; SetParams sets it.
        /// </summary>
        internal int minscale = 1;
        internal LotList lots;
        IIngeoApplication app;
        DataStore store;
        /// <summary>
        /// Placeholder so the first Draw has a bitmap to dispose before loading the rendered file.
        /// </summary>
        internal Bitmap bmp = new Bitmap(10, 10);

        internal string fragmentnumber = "";
        /// <summary>
        /// When true, the fragment grid is not drawn, and vertex numbers and small-object labels
        /// are drawn even if a grid exists.
        /// </summary>
        internal bool nofragmentsdraw = false;
        internal PlanMaker(LotList lots, double width, double height,int res,DataStore store)
        {
            this.width = width;
            this.height = height;
            this.res = res;
            this.lots = lots;            
            this.store = store;
            app = MainClass.app;
            
            CalcBounds();
        }

        /// <summary>
        /// Because CalcBounds resets center and scale, any zoom or typed scale is lost after this
        /// call.
        /// </summary>
        internal void SetParams(double width, double height, int res,int minscale)
        {
            this.width = width;
            this.height = height;
            this.res = res;
            this.minscale = minscale;

            CalcBounds();
        }
       

        /// <summary>
        /// The bounds start from the first lot's box (its first contour if multi-contour) and widen
        /// over every lot and contour. Example: with h = 300, width = 20, w = 200 and height = 30,
        /// scl = max(1500, 666.7) = 1500. The first scale at or above minscale and greater than
        /// 1500 is 2000. If scl exceeds every entry, scale stays 1.
        /// </summary>
        private void CalcBounds()
        {
            // Resets the view before measuring; with no lots the center is 0,0 and scale is 1.
            centerx = 0f;
            centery = 0f;
            scale = 1;
            if (lots.Count == 0) return;
            double x1, x2, y1, y2;
            int i;
            var lot = lots[0];
            if (lot.Multicontour)
                lot = lot.contours[0];
            var mo = app.ActiveDb.MapObjects.GetObject(lot.Id);
            x1 = mo.X1;
            y1 = mo.Y1;
            x2 = mo.X2;
            y2 = mo.Y2;
            foreach (var item in lots)
            {
                if (item.Multicontour)
                {
                    foreach (var cont in item.contours)
                    {
                        mo = app.ActiveDb.MapObjects.GetObject(cont.Id);
                        x1 = Math.Min(mo.X1, x1);
                        x2 = Math.Max(x2, mo.X2);
                        y1 = Math.Min(mo.Y1, y1);
                        y2 = Math.Max(y2, mo.Y2);
                    }
                    continue;
                }
                else
                {
                    mo = app.ActiveDb.MapObjects.GetObject(item.Id);
                    x1 = Math.Min(mo.X1, x1);
                    x2 = Math.Max(x2, mo.X2);
                    y1 = Math.Min(mo.Y1, y1);
                    y2 = Math.Max(y2, mo.Y2);
                }
            }
            centerx = (x1 + x2) / 2;
            centery = (y1 + y2) / 2;
            var h = y2 - y1;
            var w = x2 - x1;
            var scl = Math.Max(h * 100 / width, w * 100 / height);

            for (i = 1; i < scales.Length ; i++)
            {
                if (scales[i]>=minscale && (scl < scales[i]))
                {
                    scale = scales[i];
                    break;
                }
            }
        }

        /// <summary>
        /// The pixel size treats width and height as centimetres and res as dots per inch. Example:
        /// width 20 at res 300 gives 20 / 2.54 * 300 ≈ 2362 px. The navigator is rotated a quarter
        /// turn, Y-mirrored and centred at 1/scale, matching the 90° view passed to MakeImageFile.
        /// </summary>
        internal Bitmap Draw()
        {
            IInImage image = (IInImage)app.CreateObject(TIngeoObjectClass.icInImage); 
            image.Width = (int)(width / 2.54 * res);
            image.Height = (int)(height / 2.54 * res);
            image.ResolutionX = res;
            image.ResolutionY = res;
            var xMatrix = (IIngeoMatrixProjectionNavigator)image.Surface.Navigator;

            xMatrix.XAngle = 0.5 * Math.PI;
            xMatrix.YMirror = true;
            image.Surface.Navigator.Navigate(centerx, centery, 1D / scale);
            image.get_Data(TInImageDataType.icInPictureData);

            // Order matters: GetMapImage loads the map picture into the image, replacing its
            // contents, so the overlays must be painted after it.
            GetMapImage(image);
            DrawSelection(image);
            DrawKvartalTZ(image);
            DrawRazbivka(image);

            // GetTempFileName creates an empty file; appending .bmp gives a second name, and both
            // are recorded for later cleanup.
            string file=System.IO.Path.GetTempFileName();
            MainClass.tempfiles.Add(file);
            file+=".bmp";
            image.SaveToFile(file);
            MainClass.tempfiles.Add(file);
            // The previous bitmap is disposed before the new one is loaded, so a bitmap returned
            // by an earlier Draw must not be used afterwards.
            bmp.Dispose();
            bmp = new Bitmap(file);
            bmp.SetResolution(res, res);
            // The caption is drawn only on the returned bitmap, after the file was saved, so the
            // temporary file lacks it.
            DrawFragmentNumber();
            return bmp;
        }

        private void DrawFragmentNumber()
        {
            if (fragmentnumber == "")
                return;
            //Draw Text
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font("Arial", 16, FontStyle.Bold))
            using (var brush = new SolidBrush(Color.Blue))
                g.DrawString("Фрагмент "+fragmentnumber, font, brush,
                    new Point(0,0));
        }

        /// <summary>
        /// A single contour part is reused for every page. It is cleared and refilled with a closed
        /// four-corner rectangle for the outline, then with an open vertical segment at the page's
        /// horizontal center that carries the page number.
        /// </summary>
        private void DrawRazbivka(IInImage image)
        {
            if (store.razbivka == null || nofragmentsdraw)
                return;

            IIngeoStdPainter tmppntr;
            CreateSTDPainter(System.Drawing.Color.Blue, .3, out tmppntr);

            IIngeoTextPainter tppntr;
            CreateTXTPainter(12, System.Drawing.Color.Purple, out tppntr);


            IIngeoContour tcntr;
            tcntr = (IIngeoContour)app.CreateObject(TIngeoObjectClass.icContour);
            IIngeoContourPart pcntp;
            pcntp = tcntr.Insert(-1);

            foreach (var item in store.razbivka.pagelist)
            {
                pcntp.Clear();
                pcntp.InsertVertex(-1, item.x1, item.y1, 0);
                pcntp.InsertVertex(-1, item.x2, item.y1, 0);
                pcntp.InsertVertex(-1, item.x2, item.y2, 0);
                pcntp.InsertVertex(-1, item.x1, item.y2, 0);
                pcntp.Closed = true;

                tmppntr.PaintContour(image.Surface, tcntr, "");

                pcntp.Clear();
                pcntp.InsertVertex(-1, (item.x1 + item.x2) / 2, (item.y1 + item.y1) / 2-1, 0);
                pcntp.InsertVertex(-1, (item.x1 + item.x2) / 2, (item.y2 + item.y2) / 2+1, 0);
                pcntp.Closed = false;
                // The "Text=" argument fills the painter's {Text} placeholder, and the wrap and
                // center flags place the number along the segment.
                tppntr.PaintContour(image.Surface, tcntr, "Text=" + item.number);
            }
        }

        /// <summary>
        /// Colors are packed with red in the low byte and blue in bits 16–23. Example: Purple (128,
        /// 0, 128) gives 128 + (128 &lt;&lt; 16) = 8388736.
        /// </summary>
        private void CreateTXTPainter(int fontheight, Color color, out IIngeoTextPainter tppntr)
        {
            tppntr = (IIngeoTextPainter)app.CreateObject(TIngeoObjectClass.icPainter,
                TIngeoPainterType.ptText);
            tppntr.Text = "{Text}";
            tppntr.Font.Size = fontheight;
            tppntr.Font.ForZoomScale = 0.0;
            tppntr.BackColor = ColorToInt(Color.White);
            tppntr.Flags = TIngeoTextPainterFlags.icWrapContour |
                TIngeoTextPainterFlags.icWordWrapContour |
                TIngeoTextPainterFlags.icVCenter | TIngeoTextPainterFlags.icHCenter;
            tppntr.Font.Color = color.R + (color.G << 8) + (color.B << 16);
        }
   
        private int ColorToInt(Color color)
        {
            return color.R + (color.G << 8) + (color.B << 16);
        }

        /// <summary>
        /// The null brush draws outlines only. ForZoomScale 0 is set on the pen, as in
        /// CreatePainters.
        /// </summary>
        private void CreateSTDPainter(Color color,double p, out IIngeoStdPainter pntr)
        {
            pntr = (IIngeoStdPainter)app.CreateObject(TIngeoObjectClass.icPainter,
                TIngeoPainterType.ptStd);
            pntr.Brush.Style = TInBrushStyle.icBrushNull;
            pntr.Pen.Color = color.R + (color.G << 8) + (color.B << 16);
            pntr.Pen.WidthInMM = p;
            pntr.Pen.ForZoomScale = 0;
        }

        /// <summary>
        /// The caption is painted with GDI+ directly on the image surface's device context at the
        /// top-left corner. It uses the TZ number of the first lot only.
        /// </summary>
        private void DrawKvartalTZ(IInImage image)
        {
            //Draw Text
            var g = Graphics.FromHdc(new IntPtr(image.Surface.DC));
            using (var font = new Font("Arial", 10))
            using (var brush = new SolidBrush(Color.Black))
                g.DrawString(store.Kvartal+"\n\r"+lots[0].TZNumber, font,
                    brush, 0, 0);
            g.Dispose();
        }

        /// <summary>
        /// The counter j runs across all lots and contours, so vertex numbers continue from one
        /// object to the next instead of restarting.
        /// </summary>
        private void DrawSelection(IInImage image)
        {
            IIngeoStdPainter pntr;
            IIngeoSymbolPainter spntr;
            CreatePainters(out pntr, out spntr);

            IIngeoTextPainter tppntr;
            CreateTextPainter(out  tppntr);
            int j = 0;
            IIngeoContour tcntr;
            IIngeoContourPart pcntp;
            tcntr = (IIngeoContour)app.CreateObject(TIngeoObjectClass.icContour);
            pcntp = tcntr.Insert(-1);

            foreach (var l in lots)
            {

                if (l.Multicontour)
                {
                    foreach (var li in l.contours)
                    {
                        j = DrawOneObject(image, pntr, spntr, tppntr, j, tcntr, pcntp, li);
                    }
                }
                else
                {
                    j = DrawOneObject(image, pntr, spntr, tppntr, j, tcntr, pcntp, l);
                }
            }
        }

        /// <summary>
        /// Size is measured as box extent divided by scale and compared against .003. Only when
        /// both sides fall below it is the object drawn as a red square of that size converted to
        /// device pixels. Otherwise every shape that defines geometry is outlined, its vertices get
        /// running numbers i+1, i+2, and so on, and the cadastral number is painted at the object's
        /// box center.
        /// </summary>
        private int DrawOneObject(IInImage image, IIngeoStdPainter pntr, IIngeoSymbolPainter spntr, IIngeoTextPainter tppntr, int i, IIngeoContour tcntr, IIngeoContourPart pcntp, Lot l)
        {
            var mop = app.ActiveDb.MapObjects.GetObject(l.Id);

            var w = (mop.X2 - mop.X1) / scale;
            var h = (mop.Y2 - mop.Y1) / scale;
            var mind = .003;
            if (w < mind && h < mind)//объект очень маленький,рисуем точку в центре
            {
                var g = Graphics.FromHdc(new IntPtr(image.Surface.DC));
                double x0, y0;
                int xd, yd;
                x0 = (mop.X1+mop.X2)/2;
                y0 = (mop.Y1 + mop.Y2) / 2;
                image.Surface.PointWorldToDevice(x0, y0, out xd, out yd);
                var h2=image.Surface.SizePaperToDevice(mind);
                using (var brush = new SolidBrush(Color.Red))
                    g.FillRectangle(brush,
                        xd - h2 / 2, yd - h2 / 2, h2, h2);
                g.Dispose();
                if (store.razbivka == null || nofragmentsdraw)
                {
                    pcntp.Clear();
                    pcntp.InsertVertex(-1, x0, y0, 0);
                    // The label is painted along a one-unit vertical segment from the point, the
                    // same device the other text labels use.
                    pcntp.InsertVertex(-1, x0, y0+1, 0);
                    tppntr.PaintContour(image.Surface, tcntr, "Text=" + l.KadNum);
                }
                // Returns the incoming counter, so numbering goes on after a tiny object.
                return i;
            }
            for (var k = 0; k < mop.Shapes.Count; k++)
            {
                if (mop.Shapes[k].DefineGeometry)
                {
                    pntr.PaintContour(image.Surface, mop.Shapes[k].Contour, "");

                    var sh = mop.Shapes[k];
                    if (store.razbivka == null || nofragmentsdraw)
                    {
                        // Each vertex is painted as a one-vertex contour with the symbol painter,
                        // so it gets a dot and its running number.
                        for (var j = 0; j < sh.Contour.Count; j++)
                        {
                            var cp = sh.Contour[j];
                            for (var vi = 0; vi < cp.VertexCount; vi++)
                            {
                                double x, y, z;
                                cp.GetVertex(vi, out x, out y, out z);
                                pcntp.Clear();
                                pcntp.InsertVertex(-1, x, y, z);
                                i += 1;
                                spntr.PaintContour(image.Surface, tcntr, "Text=" + i.ToString());
                            }
                        }
                    }

                    // The label position is the center of the whole object's box, so an object
                    // with several geometric shapes gets its label painted once per shape at the
                    // same spot.
                    var xx = (mop.X1 + mop.X2) / 2;
                    var yy = (mop.Y1 + mop.Y2) / 2;

                    pcntp.Clear();
                    pcntp.InsertVertex(-1, xx, yy, 0);
                    pcntp.InsertVertex(-1, xx, yy + 1, 0);
                    tppntr.PaintContour(image.Surface, tcntr, "Text=" + l.KadNum);

                }
            }
            return i;
        }

        private void CreateTextPainter(out IIngeoTextPainter tppntr)
        {
            tppntr = (IIngeoTextPainter)app.CreateObject(TIngeoObjectClass.icPainter,
                TIngeoPainterType.ptText);
            tppntr.Text = "{Text}";
            tppntr.Font.Size = 10;
            tppntr.Font.ForZoomScale = 0.0;
            tppntr.Font.Color = 0;
        }

        private void CreatePainters(out IIngeoStdPainter pntr,
            out IIngeoSymbolPainter spntr)
        {
            pntr = (IIngeoStdPainter)app.CreateObject(TIngeoObjectClass.icPainter,
                TIngeoPainterType.ptStd);
            pntr.Brush.Style = TInBrushStyle.icBrushNull;
            // The mask keeps only the low 24 bits, the three packed color bytes.
            pntr.Pen.Color = linecolor & 0xffffff;
            pntr.Pen.WidthInMM = linewidth;
            pntr.Pen.ForZoomScale = 0;

            //Создание отрисовщика точек
            spntr = (IIngeoSymbolPainter)app.CreateObject(TIngeoObjectClass.icPainter,
                TIngeoPainterType.ptSymbol);
            // The half-size scales pointsize by 1/1000. Example: the default 1.5 gives sz =
            // 0.00075, so the dot is 0.0015 across.
            double sz = pointsize / 1000 / 2;
            spntr.Picture.X1 = -sz;
            spntr.Picture.Y1 = -sz;
            spntr.Picture.X2 = +sz;
            spntr.Picture.Y2 = +sz;
            spntr.PictureZoomScale = 0;

            IInPictureEllipseFigure elp = (IInPictureEllipseFigure)
                spntr.Picture.Figures.Add(TInPictureFigureType.icPictureEllipse);
            elp.Bottom = -sz;
            elp.Left = -sz;
            elp.Width = 2 * sz;
            elp.Height = 2 * sz;
            elp.Brush.BackColor = 0;
            elp.Brush.Style = TInBrushStyle.icBrushSolid;
            elp.Pen.Style = TInPenStyle.icPenNull;

            IInPictureTextFigure ptxt = (IInPictureTextFigure)
                spntr.Picture.Figures.Add(TInPictureFigureType.icPictureText);
            ptxt.Text = "{text}";
            ptxt.Font.Color = 0;
            ptxt.Font.Size = fontsize;
            ptxt.Font.ForZoomScale = 0;
            // The number sits three half-sizes up and right of the dot and is ten half-sizes wide.
            ptxt.Left = sz*3;
            ptxt.Bottom = sz*3;
            ptxt.Width = sz*10;
            // The height converts the font size in points to inches and then to millimetres,
            // scales it by 1/1000 and doubles it. Example: size 6 gives 6 / 72 * 25.4 / 1000 * 2 ≈
            // 0.00423.
            ptxt.Height = (fontsize / 72.0) * 25.4 / 1000 * 2;
            ptxt.Brush.Style = TInBrushStyle.icBrushNull;
            ptxt.Pen.Style = TInPenStyle.icPenNull;
        }

        /// <summary>
        /// Both the created temp file and its ".bmp" name are listed for later cleanup. The export
        /// uses the same center, 1/scale and 90° rotation as the navigator in Draw. The background
        /// value 16777215 sets all three color bytes to 255.
        /// </summary>
        private void GetMapImage(IInImage image)
        {
            //получение фото из Карты 
            var tmpfile=System.IO.Path.GetTempFileName();
            MainClass.tempfiles.Add(tmpfile);
            tmpfile+=".bmp";
            MainClass.tempfiles.Add(tmpfile);
            app.ActiveProjectView.MakeImageFile(
                    res, res, image.Width, image.Height,
                    centerx, centery, 1 / scale, 90D, true, 16777215, tmpfile);
            image.LoadFromFile(tmpfile);
        }


        /// <summary>
        /// No redraw happens here. The new pen, point and font values take effect when Draw next
        /// creates its painters.
        /// </summary>
        internal void SetParams2(double linew, double pointsize, int LineColor,int fontsize)
        {
            this.linecolor = LineColor;
            this.linewidth = linew;
            this.pointsize = pointsize;
            this.fontsize = fontsize;
        }

        /// <summary>
        /// Halving the scale doubles the magnification, because Draw navigates at 1/scale. Example:
        /// 2000 becomes 1000.
        /// </summary>
        internal void ZoomIn()
        {
            scale /= 2;
            Draw();
        }

        internal void ZoomOut()
        {
            scale *= 2;
            Draw();
        }

        internal void UpdateScale(string sscale)
        {
            int n = 0;
            // Non-numeric input, zero and negative values are ignored and the plan is not redrawn.
            if (int.TryParse(sscale, out n) && n > 0)
            {
                scale = n;
                Draw();
            }
        }
    }

}
