// Stand-in for Ingeo's InScripting type library (images, pens, brushes, fonts, pictures), part
// of a host program that can't be had here: only the members SchemaMaker calls.
using Ingeo;

namespace InScripting
{
    public enum TInImageDataType { icInPictureData }
    public enum TInBrushStyle { icBrushSolid, icBrushNull }
    public enum TInPenStyle { icPenSolid, icPenNull }
    public enum TInPictureFigureType { icPictureEllipse, icPictureText }

    public interface IInImage
    {
        int Width { get; set; }
        int Height { get; set; }
        int ResolutionX { get; set; }
        int ResolutionY { get; set; }
        IIngeoPaintSurface Surface { get; }
        object get_Data(TInImageDataType dataType);
        void SaveToFile(string fileName);
        void LoadFromFile(string fileName);
    }

    public interface IInPen
    {
        int Color { get; set; }
        double WidthInMM { get; set; }
        double ForZoomScale { get; set; }
        TInPenStyle Style { get; set; }
    }

    public interface IInBrush
    {
        TInBrushStyle Style { get; set; }
        int BackColor { get; set; }
    }

    public interface IInFont
    {
        double Size { get; set; }
        double ForZoomScale { get; set; }
        int Color { get; set; }
    }

    public interface IInPicture
    {
        double X1 { get; set; }
        double Y1 { get; set; }
        double X2 { get; set; }
        double Y2 { get; set; }
        IInPictureFigures Figures { get; }
    }

    public interface IInPictureFigures { object Add(TInPictureFigureType figureType); }

    public interface IInPictureFigure
    {
        double Left { get; set; }
        double Bottom { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        IInBrush Brush { get; }
        IInPen Pen { get; }
    }

    public interface IInPictureEllipseFigure : IInPictureFigure { }

    public interface IInPictureTextFigure : IInPictureFigure
    {
        string Text { get; set; }
        IInFont Font { get; }
    }
}
