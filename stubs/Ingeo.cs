// Stand-in for the Ingeo GIS type library, a host program that can't be had here: only the
// types and members SchemaMaker calls, written from its callers. IngeoStandIn implements them.
using InScripting;

namespace Ingeo
{
    public enum TIngeoObjectClass { iocContour, icContour, icInImage, icPainter }
    public enum TIngeoPainterType { ptStd, ptText, ptSymbol }
    public enum TIngeoContourRelation { icrIntersect }
    public enum TIngeoContourCombineOperation { icoIntersection }
    public enum TIngeoUserProfileScope { iuUserRegistry }
    [System.Flags]
    public enum TIngeoTextPainterFlags { icWrapContour = 1, icWordWrapContour = 2, icVCenter = 4, icHCenter = 8 }

    public interface IIngeoApplication
    {
        IIngeoMainWindow MainWindow { get; }
        IIngeoDataBase ActiveDb { get; }
        IIngeoProjectView ActiveProjectView { get; }
        IIngeoSelection Selection { get; }
        IIngeoUserProfile UserProfile { get; }
        object CreateObject(TIngeoObjectClass objectClass, object param = null);
    }

    public interface IIngeoMainWindow { int Handle { get; } }

    public interface IIngeoSelection
    {
        int Count { get; }
        string get_IDs(int index);
    }

    public interface IIngeoUserProfile
    {
        string Get(TIngeoUserProfileScope scope, string section, string name, string defaultValue);
        void Put(TIngeoUserProfileScope scope, string section, string name, string value);
    }

    public interface IIngeoDataBase
    {
        bool LayerExists(string layerID);
        IIngeoLayer LayerFromID(string layerID);
        IIngeoMapObjects MapObjects { get; }
    }

    public interface IIngeoMap { string Name { get; } }

    public interface IIngeoLayer
    {
        string ID { get; }
        string Name { get; }
        IIngeoMap Map { get; }
    }

    public interface IIngeoMapObjects
    {
        IIngeoMapObject GetObject(string objectID);
        IIngeoMapObjectsQuery QueryByObject(string layerIDs, string objectID,
            TIngeoContourRelation relation, TIngeoContourRelation relation2);
    }

    public interface IIngeoMapObjectsQuery
    {
        bool EOF { get; }
        string ObjectID { get; }
    }

    public interface IIngeoMapObject
    {
        string ID { get; }
        double Square { get; }
        double X1 { get; }
        double Y1 { get; }
        double X2 { get; }
        double Y2 { get; }
        IIngeoShapes Shapes { get; }
        string FormatText(string text);
    }

    public interface IIngeoShapes
    {
        int Count { get; }
        IIngeoShape this[int index] { get; }
    }

    public interface IIngeoShape
    {
        bool DefineGeometry { get; }
        IIngeoContour Contour { get; }
    }

    public interface IIngeoContour
    {
        int Count { get; }
        IIngeoContourPart this[int index] { get; }
        IIngeoContourPart Insert(int index);
        void AddPartsFrom(IIngeoContour contour);
        void Combine(TIngeoContourCombineOperation operation, IIngeoContour contour);
        double Square { get; }
    }

    public interface IIngeoContourPart
    {
        int VertexCount { get; }
        bool Closed { get; set; }
        void Clear();
        void InsertVertex(int index, double x, double y, double convexity);
        void GetVertex(int index, out double x, out double y, out double convexity);
    }

    public interface IIngeoProjectView
    {
        IIngeoLayerView ActiveLayerView { get; }
        void MakeImageFile(int resolutionX, int resolutionY, int width, int height, double centerX,
            double centerY, double zoom, double angle, bool transparent, int backColor, string fileName);
    }

    public interface IIngeoLayerView { IIngeoLayer Layer { get; } }

    public interface IIngeoPaintSurface
    {
        IIngeoNavigator Navigator { get; }
        long DC { get; }
        void PointWorldToDevice(double x, double y, out int deviceX, out int deviceY);
        int SizePaperToDevice(double size);
    }

    public interface IIngeoNavigator { void Navigate(double centerX, double centerY, double zoom); }

    public interface IIngeoMatrixProjectionNavigator : IIngeoNavigator
    {
        double XAngle { get; set; }
        bool YMirror { get; set; }
    }

    public interface IIngeoPainter
    {
        void PaintContour(IIngeoPaintSurface surface, IIngeoContour contour, string parameters);
    }

    public interface IIngeoStdPainter : IIngeoPainter
    {
        IInPen Pen { get; }
        IInBrush Brush { get; }
    }

    public interface IIngeoTextPainter : IIngeoPainter
    {
        string Text { get; set; }
        IInFont Font { get; }
        int BackColor { get; set; }
        TIngeoTextPainterFlags Flags { get; set; }
    }

    public interface IIngeoSymbolPainter : IIngeoPainter
    {
        IInPicture Picture { get; }
        double PictureZoomScale { get; set; }
    }
}
