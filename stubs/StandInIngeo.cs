// A plain stand-in of the Ingeo application, a host program that can't be had here. The map is
// read from a plain text file (its format is in the README); the selection and the active layer
// come from it, and the user profile is kept in the registry. It renders no map: MakeImageFile
// writes a blank picture, and the painters of StandInImage.cs draw on it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Ingeo;

namespace IngeoStandIn
{
    public class StandInIngeo : IIngeoApplication, IIngeoMainWindow, IIngeoDataBase, IIngeoMapObjects,
        IIngeoProjectView, IIngeoLayerView, IIngeoSelection, IIngeoUserProfile
    {
        readonly Dictionary<string, StandInLayer> layers = new Dictionary<string, StandInLayer>();
        readonly Dictionary<string, StandInMapObject> objects = new Dictionary<string, StandInMapObject>();
        readonly List<string> selected = new List<string>();
        string activeLayer;

        /// <summary>
        /// The host's main window; its handle is MainWindow.Handle.
        /// </summary>
        public IWin32Window HostWindow { get; set; }

        /// <summary>
        /// One record a line, its fields separated by ';'. An attr or part line belongs to the
        /// object line above it.
        /// </summary>
        public StandInIngeo(string mapFile)
        {
            StandInMapObject last = null;
            foreach (string line in File.ReadAllLines(mapFile))
            {
                string[] f = line.Split(';');
                switch (f[0].Trim())
                {
                    case "layer": layers[f[1]] = new StandInLayer(f[1], f[2], f[3]); break;
                    case "object": last = objects[f[1]] = new StandInMapObject(f[1], f[2]); break;
                    case "attr": last.attributes[f[1]] = f[2]; break;
                    case "part": last.AddPart(f.Skip(1)); break;
                    case "active": activeLayer = f[1]; break;
                    case "select": selected.AddRange(f.Skip(1)); break;
                }
            }
        }

        public IIngeoMainWindow MainWindow => this;
        public int Handle => HostWindow.Handle.ToInt32();
        public IIngeoDataBase ActiveDb => this;
        public IIngeoProjectView ActiveProjectView => this;
        public IIngeoLayerView ActiveLayerView => this;
        public IIngeoLayer Layer => layers[activeLayer];
        public IIngeoSelection Selection => this;
        public int Count => selected.Count;
        public string get_IDs(int index) => selected[index];
        public IIngeoUserProfile UserProfile => this;
        public IIngeoMapObjects MapObjects => this;
        public bool LayerExists(string layerID) => layers.ContainsKey(layerID);
        public IIngeoLayer LayerFromID(string layerID) => layers[layerID];
        public IIngeoMapObject GetObject(string objectID) => objects[objectID];

        /// <summary>
        /// The objects of the layer whose extent meets that of the given object.
        /// </summary>
        public IIngeoMapObjectsQuery QueryByObject(string layerIDs, string objectID,
            TIngeoContourRelation relation, TIngeoContourRelation relation2)
        {
            StandInMapObject o = objects[objectID];
            return new StandInQuery(objects.Values.Where(m => m.layer == layerIDs
                && m.X1 <= o.X2 && o.X1 <= m.X2 && m.Y1 <= o.Y2 && o.Y1 <= m.Y2).Select(m => m.ID).ToList());
        }

        public object CreateObject(TIngeoObjectClass objectClass, object param = null)
        {
            switch (objectClass)
            {
                case TIngeoObjectClass.icInImage: return new StandInImage();
                case TIngeoObjectClass.icPainter: return new StandInPainter((TIngeoPainterType)param);
                default: return new StandInContour();
            }
        }

        /// <summary>
        /// A key of the current user's registry for each profile section.
        /// </summary>
        static RegistryKey Section(string section)
        {
            return Registry.CurrentUser.CreateSubKey(@"Software\IngeoStandIn\Profile\" + section);
        }

        public string Get(TIngeoUserProfileScope scope, string section, string name, string defaultValue)
        {
            using (RegistryKey key = Section(section))
                return key.GetValue(name, defaultValue) as string;
        }

        public void Put(TIngeoUserProfileScope scope, string section, string name, string value)
        {
            using (RegistryKey key = Section(section))
                key.SetValue(name, value);
        }

        /// <summary>
        /// Renders no map: the picture of the asked size holds only the background colour.
        /// </summary>
        public void MakeImageFile(int resolutionX, int resolutionY, int width, int height, double centerX,
            double centerY, double zoom, double angle, bool transparent, int backColor, string fileName)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(ColorTranslator.FromWin32(backColor));
                bmp.SetResolution(resolutionX, resolutionY);
                bmp.Save(fileName, ImageFormat.Bmp);
            }
        }
    }

    class StandInLayer : IIngeoLayer, IIngeoMap
    {
        readonly string mapName;

        internal StandInLayer(string id, string mapName, string name)
        {
            ID = id;
            this.mapName = mapName;
            Name = name;
        }

        public string ID { get; }
        public string Name { get; }
        public IIngeoMap Map => this;
        string IIngeoMap.Name => mapName;
    }

    class StandInQuery : IIngeoMapObjectsQuery
    {
        readonly List<string> ids;

        internal StandInQuery(List<string> ids)
        {
            this.ids = ids;
        }

        public bool EOF => ids.Count == 0;
        public string ObjectID => ids[0];
    }

    /// <summary>
    /// A map object with one shape that defines its geometry.
    /// </summary>
    class StandInMapObject : IIngeoMapObject, IIngeoShapes, IIngeoShape
    {
        internal readonly string layer;
        internal readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        readonly StandInContour contour = new StandInContour();

        internal StandInMapObject(string id, string layer)
        {
            ID = id;
            this.layer = layer;
        }

        /// <summary>
        /// A closed part from "x y" vertices.
        /// </summary>
        internal void AddPart(IEnumerable<string> vertices)
        {
            IIngeoContourPart part = contour.Insert(-1);
            foreach (string v in vertices)
            {
                string[] xy = v.Trim().Split(' ');
                part.InsertVertex(-1, Double.Parse(xy[0], CultureInfo.InvariantCulture),
                    Double.Parse(xy[1], CultureInfo.InvariantCulture), 0);
            }
            part.Closed = true;
        }

        public string ID { get; }

        /// <summary>
        /// Null for a field the object doesn't have, as the host gives no text for it.
        /// </summary>
        public string FormatText(string text)
        {
            string value;
            return text != null && attributes.TryGetValue(text, out value) ? value : null;
        }

        public double Square => contour.parts.Sum(p => Math.Abs(p.SignedArea()));
        IEnumerable<double[]> Vertices => contour.parts.SelectMany(p => p.vertices);
        public double X1 => Vertices.Min(v => v[0]);
        public double Y1 => Vertices.Min(v => v[1]);
        public double X2 => Vertices.Max(v => v[0]);
        public double Y2 => Vertices.Max(v => v[1]);
        public IIngeoShapes Shapes => this;
        public int Count => 1;
        public IIngeoShape this[int index] => this;
        public bool DefineGeometry => true;
        public IIngeoContour Contour => contour;
    }

    class StandInContour : IIngeoContour
    {
        internal readonly List<StandInContourPart> parts = new List<StandInContourPart>();

        public int Count => parts.Count;
        public IIngeoContourPart this[int index] => parts[index];

        public IIngeoContourPart Insert(int index)
        {
            StandInContourPart part = new StandInContourPart();
            parts.Insert(index < 0 ? parts.Count : index, part);
            return part;
        }

        // Only DataStore.IsObjectsIntersected, which nothing calls, reaches these three.
        public void AddPartsFrom(IIngeoContour contour) { throw new NotSupportedException(); }
        public void Combine(TIngeoContourCombineOperation operation, IIngeoContour contour) { throw new NotSupportedException(); }
        public double Square { get { throw new NotSupportedException(); } }
    }

    class StandInContourPart : IIngeoContourPart
    {
        internal readonly List<double[]> vertices = new List<double[]>();

        public int VertexCount => vertices.Count;
        public bool Closed { get; set; }
        public void Clear() { vertices.Clear(); }

        public void InsertVertex(int index, double x, double y, double convexity)
        {
            vertices.Insert(index < 0 ? vertices.Count : index, new[] { x, y, convexity });
        }

        public void GetVertex(int index, out double x, out double y, out double convexity)
        {
            x = vertices[index][0];
            y = vertices[index][1];
            convexity = vertices[index][2];
        }

        /// <summary>
        /// The shoelace sum of the part's vertices.
        /// </summary>
        internal double SignedArea()
        {
            double s = 0;
            for (int n = 0; n < vertices.Count; n++)
            {
                double[] a = vertices[n], b = vertices[(n + 1) % vertices.Count];
                s += a[0] * b[1] - b[0] * a[1];
            }
            return s / 2;
        }
    }
}
