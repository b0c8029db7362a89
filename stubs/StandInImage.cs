// A plain stand-in of Ingeo's image and painters, part of a host program that can't be had here.
// An image is a System.Drawing bitmap whose surface maps world points to pixels; the painters
// draw a contour's lines, a text, or a dot with its number on it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Ingeo;
using InScripting;

namespace IngeoStandIn
{
    class StandInImage : IInImage, IIngeoPaintSurface, IIngeoMatrixProjectionNavigator
    {
        Bitmap bitmap;
        Graphics dcGraphics;
        IntPtr dc;
        double centerX, centerY, zoom = 1;

        public int Width { get; set; }
        public int Height { get; set; }
        public int ResolutionX { get; set; } = 96;
        public int ResolutionY { get; set; } = 96;
        public double XAngle { get; set; }
        public bool YMirror { get; set; }
        public IIngeoPaintSurface Surface => this;
        public IIngeoNavigator Navigator => this;

        /// <summary>
        /// A white bitmap of the image's size until LoadFromFile replaces it.
        /// </summary>
        internal Bitmap Bitmap
        {
            get
            {
                if (bitmap == null)
                {
                    bitmap = new Bitmap(Width, Height);
                    bitmap.SetResolution(ResolutionX, ResolutionY);
                    using (Graphics g = Graphics.FromImage(bitmap))
                        g.Clear(Color.White);
                }
                return bitmap;
            }
        }

        public object get_Data(TInImageDataType dataType) => Bitmap;

        public void Navigate(double centerX, double centerY, double zoom)
        {
            this.centerX = centerX;
            this.centerY = centerY;
            this.zoom = zoom;
        }

        /// <summary>
        /// The device context of a Graphics on the bitmap, released before the bitmap is saved
        /// or replaced.
        /// </summary>
        public long DC
        {
            get
            {
                if (dcGraphics == null)
                {
                    dcGraphics = Graphics.FromImage(Bitmap);
                    dc = dcGraphics.GetHdc();
                }
                return dc.ToInt64();
            }
        }

        void ReleaseDC()
        {
            if (dcGraphics == null)
                return;
            dcGraphics.ReleaseHdc(dc);
            dcGraphics.Dispose();
            dcGraphics = null;
        }

        public void SaveToFile(string fileName)
        {
            ReleaseDC();
            Bitmap.Save(fileName, ImageFormat.Bmp);
        }

        public void LoadFromFile(string fileName)
        {
            ReleaseDC();
            using (Bitmap loaded = new Bitmap(fileName))
            {
                bitmap?.Dispose();
                bitmap = new Bitmap(loaded);
            }
            Width = bitmap.Width;
            Height = bitmap.Height;
            bitmap.SetResolution(ResolutionX, ResolutionY);
        }

        /// <summary>
        /// Metres on paper to pixels.
        /// </summary>
        internal float PaperToDevice(double metres)
        {
            return (float)(metres / 0.0254 * ResolutionX);
        }

        public int SizePaperToDevice(double size)
        {
            return (int)Math.Round(PaperToDevice(size));
        }

        /// <summary>
        /// World X runs at XAngle from the picture's right, and world Y a quarter turn further on,
        /// or back when mirrored; the navigated centre is the picture's centre.
        /// </summary>
        public void PointWorldToDevice(double x, double y, out int deviceX, out int deviceY)
        {
            double dx = (x - centerX) * zoom, dy = (y - centerY) * zoom;
            double s = YMirror ? -1 : 1, cos = Math.Cos(XAngle), sin = Math.Sin(XAngle);
            deviceX = (int)Math.Round(Width / 2.0 + PaperToDevice(dx * cos - s * dy * sin));
            deviceY = (int)Math.Round(Height / 2.0 - PaperToDevice(dx * sin + s * dy * cos));
        }
    }

    class StandInPainter : IIngeoStdPainter, IIngeoTextPainter, IIngeoSymbolPainter
    {
        readonly TIngeoPainterType type;

        internal StandInPainter(TIngeoPainterType type)
        {
            this.type = type;
        }

        public IInPen Pen { get; } = new StandInPen();
        public IInBrush Brush { get; } = new StandInBrush();
        public IInFont Font { get; } = new StandInFont();
        public IInPicture Picture { get; } = new StandInPicture();
        public string Text { get; set; }
        public int BackColor { get; set; }
        public TIngeoTextPainterFlags Flags { get; set; }
        public double PictureZoomScale { get; set; }

        /// <summary>
        /// Paints each part of the contour; the text is the value after "Text=" in the parameters.
        /// </summary>
        public void PaintContour(IIngeoPaintSurface surface, IIngeoContour contour, string parameters)
        {
            StandInImage image = (StandInImage)surface;
            string text = parameters.StartsWith("Text=") ? parameters.Substring(5) : "";
            using (Graphics g = Graphics.FromImage(image.Bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                for (int n = 0; n < contour.Count; n++)
                {
                    Point[] points = ToDevice(image, contour[n]);
                    if (type == TIngeoPainterType.ptStd)
                        PaintLines(image, g, points, contour[n].Closed);
                    else if (type == TIngeoPainterType.ptText && points.Length > 0)
                        DrawText(image, g, text, Font, new PointF((float)points.Average(p => p.X),
                            (float)points.Average(p => p.Y)), StringAlignment.Center);
                    else if (type == TIngeoPainterType.ptSymbol)
                        foreach (Point p in points)
                            PaintSymbol(image, g, p, text);
                }
            }
        }

        static Point[] ToDevice(StandInImage image, IIngeoContourPart part)
        {
            Point[] points = new Point[part.VertexCount];
            for (int v = 0; v < points.Length; v++)
            {
                double x, y, z;
                int dx, dy;
                part.GetVertex(v, out x, out y, out z);
                image.PointWorldToDevice(x, y, out dx, out dy);
                points[v] = new Point(dx, dy);
            }
            return points;
        }

        void PaintLines(StandInImage image, Graphics g, Point[] points, bool closed)
        {
            if (points.Length < 2)
                return;
            using (Pen pen = new Pen(ColorTranslator.FromWin32(Pen.Color), image.PaperToDevice(Pen.WidthInMM / 1000)))
            {
                if (closed)
                    g.DrawPolygon(pen, points);
                else
                    g.DrawLines(pen, points);
            }
        }

        /// <summary>
        /// The picture's figures around the point; their places are metres on paper, Bottom upwards.
        /// </summary>
        void PaintSymbol(StandInImage image, Graphics g, Point p, string text)
        {
            foreach (StandInFigure f in ((StandInPicture)Picture).figures)
            {
                float left = p.X + image.PaperToDevice(f.Left), top = p.Y - image.PaperToDevice(f.Bottom + f.Height);
                if (f.type == TInPictureFigureType.icPictureText)
                    DrawText(image, g, text, f.Font, new PointF(left, top), StringAlignment.Near);
                else if (f.Brush.Style != TInBrushStyle.icBrushNull)
                    using (Brush b = new SolidBrush(ColorTranslator.FromWin32(f.Brush.BackColor)))
                        g.FillEllipse(b, left, top, image.PaperToDevice(f.Width), image.PaperToDevice(f.Height));
            }
        }

        static void DrawText(StandInImage image, Graphics g, string text, IInFont font, PointF at, StringAlignment align)
        {
            float size = Math.Max(1, image.PaperToDevice(font.Size / 72 * 0.0254));
            using (Font f = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
            using (Brush b = new SolidBrush(ColorTranslator.FromWin32(font.Color)))
            using (StringFormat format = new StringFormat { Alignment = align, LineAlignment = align })
                g.DrawString(text, f, b, at, format);
        }
    }

    class StandInPen : IInPen
    {
        public int Color { get; set; }
        public double WidthInMM { get; set; } = 0.1;
        public double ForZoomScale { get; set; }
        public TInPenStyle Style { get; set; }
    }

    class StandInBrush : IInBrush
    {
        public TInBrushStyle Style { get; set; }
        public int BackColor { get; set; }
    }

    class StandInFont : IInFont
    {
        public double Size { get; set; } = 8;
        public double ForZoomScale { get; set; }
        public int Color { get; set; }
    }

    class StandInPicture : IInPicture, IInPictureFigures
    {
        internal readonly List<StandInFigure> figures = new List<StandInFigure>();

        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public IInPictureFigures Figures => this;

        public object Add(TInPictureFigureType figureType)
        {
            StandInFigure f = new StandInFigure(figureType);
            figures.Add(f);
            return f;
        }
    }

    class StandInFigure : IInPictureEllipseFigure, IInPictureTextFigure
    {
        internal readonly TInPictureFigureType type;

        internal StandInFigure(TInPictureFigureType type)
        {
            this.type = type;
        }

        public double Left { get; set; }
        public double Bottom { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public string Text { get; set; }
        public IInBrush Brush { get; } = new StandInBrush();
        public IInPen Pen { get; } = new StandInPen();
        public IInFont Font { get; } = new StandInFont();
    }
}
