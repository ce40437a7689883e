using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;

using Obvebex.MindFusion.Graphs;

namespace Obvebex.MindFusion.Mapping
{
    /// <summary>
    /// Loads a shapefile and represents its contents.
    /// </summary>
    public class Map
    {
        /// <summary>
        /// Loads a shapefile and returns a <c>Map</c> instance representing
        /// its contents.
        /// </summary>
        /// <param name="fileName">Path to the shapefile.</param>
        /// <returns>The loaded map.</returns>
        /// <remarks>
        /// This method locates the .shx index file that corresponds to
        /// the shape file, and if it is present, will use it to improve
        /// the loading performance.
        /// </remarks>
        public static Map FromFile(string fileName)
        {
            Map map = new Map();
            map.LoadFromFile(fileName);
            return map;
        }

        /// <summary>
        /// Loads shapefile and database, and returns a <c>Map</c> instance
        /// representing the combined contents of the map and database.
        /// </summary>
        /// <param name="fileName">Path to the shapefile.</param>
        /// <param name="loadDatabase">True to load the corresponding database.</param>
        /// <param name="labelField">Database field to use as map element label.</param>
        /// <returns>The loaded map.</returns>
        public static Map FromFile(string fileName, bool loadDatabase, string labelField)
        {
            Map map = new Map();
            map.LoadFromFile(fileName, loadDatabase, labelField);
            return map;
        }

        /// <summary>
        /// Loads a map from an XML file and returns a <c>Map</c> instance
        /// representing its contents.
        /// </summary>
        /// <param name="fileName">Path to the XML file.</param>
        /// <returns>The loaded map.</returns>
        public static Map FromXml(string fileName)
        {
            Map map = new Map();
            map.LoadFromXml(fileName);
            return map;
        }

        /// <summary>
        /// Initializes a new instance of the Map class.
        /// </summary>
        public Map()
        {
            shapes = new List<Shape>();
            boundingBox = new Rect(0, 0, 0, 0);
        }

        /// <summary>
        /// Computes the latitude represented by the given degrees and minutes.
        /// </summary>
        /// <param name="degrees">Degrees component of latitude.</param>
        /// <param name="minutes">Minutes component of latitude.</param>
        /// <param name="ns">Letter denoting northern or southern latitude.</param>
        /// <returns>The computed latitude coordinate.</returns>
        public static double Latitude(double degrees, double minutes, char ns)
        {
            return (Char.ToUpper(ns) == 'N' ? 1 : -1) * (degrees + minutes / 60);
        }

        /// <summary>
        /// Computes the latitude represented by the given degrees, minutes and seconds.
        /// </summary>
        /// <param name="degrees">Degrees component of latitude.</param>
        /// <param name="minutes">Minutes component of latitude.</param>
        /// <param name="seconds">Seconds component of latitude.</param>
        /// <param name="ns">Letter denoting northern or southern latitude.</param>
        /// <returns>The computed latitude coordinate.</returns>
        public static double Latitude(double degrees, double minutes, double seconds, char ns)
        {
            return (Char.ToUpper(ns) == 'N' ? 1 : -1) * (degrees + minutes / 60 + seconds / 3600);
        }

        /// <summary>
        /// Computes the longitude represented by the given degrees and minutes.
        /// </summary>
        /// <param name="degrees">Degrees component of longitude.</param>
        /// <param name="minutes">Minutes component of longitude.</param>
        /// <param name="ew">Letter denoting eastern or western longitude.</param>
        /// <returns>The computed longitude.</returns>
        public static double Longitude(double degrees, double minutes, char ew)
        {
            return (Char.ToUpper(ew) == 'E' ? 1 : -1) * (degrees + minutes / 60);
        }

        /// <summary>
        /// Computes the longitude represented by the given degrees, minutes and seconds.
        /// </summary>
        /// <param name="degrees">Degrees component of longitude.</param>
        /// <param name="minutes">Minutes component of longitude.</param>
        /// <param name="seconds">Seconds component of longitude.</param>
        /// <param name="ew">Letter denoting eastern or western longitude.</param>
        /// <returns>The computed longitude.</returns>
        public static double Longitude(double degrees, double minutes, double seconds, char ew)
        {
            return (Char.ToUpper(ew) == 'E' ? 1 : -1) * (degrees + minutes / 60 + seconds / 3600);
        }

        /// <summary>
        /// Loads a shapefile from a file on the disk.
        /// </summary>
        /// <param name="fileName">Path to the shapefile.</param>
        public void LoadFromFile(string fileName)
        {
            LoadFromFile(fileName, false, -1);
        }

        /// <summary>
        /// Loads a shapefile from a file on the disk and optionally
        /// loads the corresponding database.
        /// </summary>
        /// <param name="fileName">Path to the shapefile.</param>
        /// <param name="loadDatabase">True to load the corresponding database.</param>
        public void LoadFromFile(string fileName, bool loadDatabase)
        {
            LoadFromFile(fileName, loadDatabase, -1);
        }

        /// <summary>
        /// Loads a shapefile and database from disk.
        /// </summary>
        /// <param name="fileName">Path to the shapefile.</param>
        /// <param name="loadDatabase">True to load the corresponding database.</param>
        /// <param name="labelField">Database field to use as map element label.</param>
        public void LoadFromFile(string fileName, bool loadDatabase, string labelField)
        {
            Database = loadDatabase ? LoadDatabase(fileName) : null;
            LoadFromFile(fileName, Database != null ? Database[labelField] : null);
        }

        /// <summary>
        /// Loads a shapefile and database from disk.
        /// </summary>
        /// <param name="fileName">Path to the shapefile.</param>
        /// <param name="loadDatabase">True to load the corresponding database.</param>
        /// <param name="labelField">Database field to use as map element label.</param>
        public void LoadFromFile(string fileName, bool loadDatabase, int labelField)
        {
            Database = loadDatabase ? LoadDatabase(fileName) : null;
            LoadFromFile(fileName, Database != null && labelField > -1 ? Database[labelField] : null);
        }

        private void LoadFromFile(string fileName, Column field)
        {
            string indexFile = Path.ChangeExtension(fileName, ".shx");
            FileStream fsx = File.Exists(indexFile)? new FileStream(indexFile, FileMode.Open) : null;
            FileStream fs = new FileStream(fileName, FileMode.Open);

            LoadFromStream(fs, fsx, field);

            fs.Close();
            if (fsx != null) fsx.Close();
        }

        /// <summary>
        /// Loads shapefile contents from a stream.
        /// </summary>
        /// <param name="stream">Stream containing the shapefile.</param>
        public void LoadFromStream(Stream stream)
        {
            LoadFromStream(stream, null, (Column)null);
        }

        /// <summary>
        /// Loads a map from two streams.
        /// </summary>
        /// <param name="mapStream">Stream containing the .shp file.</param>
        /// <param name="dbfStream">Stream containing the .dbf file.</param>
        /// <param name="labelField">Database field to use as map element label.</param>
        public void LoadFromStream(Stream mapStream, Stream dbfStream, string labelField)
        {
            Database = dbfStream != null ? LoadDatabase(dbfStream) : null;
            LoadFromStream(mapStream, null, Database != null ? Database[labelField] : null);
        }

        private void LoadFromStream(Stream stream, Stream idxStream, Column field)
        {
            BinaryReader idxReader = idxStream != null ? new BinaryReader(idxStream) : null;
            BinaryReader reader = new BinaryReader(stream);

            // read file code
            int fileCode = reader.ReadInt32();
            fileCode = EndianSwap(fileCode);
            if (fileCode != 9994) throw new InvalidDataException("Not a valid shapefile!");

            // seek to, and read file length - in 16 bit words
            stream.Seek(24, SeekOrigin.Begin);
            uint fileLength = reader.ReadUInt32();
            fileLength = EndianSwap(fileLength) * 2;
            System.Diagnostics.Debug.WriteLine("file length: " + fileLength);

            // read file version
            int fileVersion = reader.ReadInt32();
            System.Diagnostics.Debug.WriteLine("version: " + fileVersion);

            // read shape type
            ShapeType = (ShapeType)reader.ReadInt32();
            System.Diagnostics.Debug.WriteLine("shapes type: " + ShapeType);

            // read bounding box
            double xmin = reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("x-min: " + xmin);
            double ymin = reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("y-min: " + ymin);
            double xmax = reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("x-max: " + xmax);
            double ymax = reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("y-max: " + ymax);

            // ignore z-min, z-max, m-min, m-max
            double zmin = reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("z-min: " + zmin);
            double zmax = reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("z-max: " + zmax);
            double mmin= reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("m-min: " + mmin);
            double mmax = reader.ReadDouble();
            System.Diagnostics.Debug.WriteLine("m-max: " + mmax);

            boundingBox = new Rect(xmin, ymin, xmax, ymax);
            shapes = new List<Shape>();

            if (idxReader != null)
            {
                // ignore file code
                idxReader.ReadInt32();

                // seek to file length field
                idxReader.BaseStream.Seek(24, SeekOrigin.Begin);
                uint idxLength = idxReader.ReadUInt32();
                idxLength = EndianSwap(idxLength);

                // 50 counts the file header (the first 100 bytes of the file)
                uint numShapes = (idxLength - 50) / 4;

                idxReader.BaseStream.Seek(100, SeekOrigin.Begin);
            }

            while (stream.Position < fileLength)
            {
                // read the offset of the next record stored in the .shp file from the .shx file
                if (idxReader != null)
                {
                    uint recordOffset = idxReader.ReadUInt32();
                    recordOffset = EndianSwap(recordOffset) * 2;
                    System.Diagnostics.Debug.WriteLine("idx offset: " + recordOffset);

                    uint contentLen = idxReader.ReadUInt32();
                    contentLen = EndianSwap(contentLen) * 2;
                    System.Diagnostics.Debug.WriteLine("idx content length: " + contentLen);

                    if (recordOffset != reader.BaseStream.Position)
                        reader.BaseStream.Seek(recordOffset, SeekOrigin.Begin);
                }

                int recordNum = reader.ReadInt32();
                recordNum = EndianSwap(recordNum);
                System.Diagnostics.Debug.WriteLine("record number: " + recordNum);

                uint length = reader.ReadUInt32();
                length = EndianSwap(length) * 2;
                System.Diagnostics.Debug.WriteLine("content length: " + length);
                long objectStart = reader.BaseStream.Position;

                // initially an integer
                int shapeType = reader.ReadInt32();
                System.Diagnostics.Debug.WriteLine("shape type: " + shapeType);
                Shape shape;

                switch (shapeType)
                {
                    case 0: shape = new NullShape(recordNum); break;
                    case 1: shape = new Point(recordNum, reader); break;
                    case 3: shape = new PolyLine(recordNum, reader); break;
                    case 5: shape = new Polygon(recordNum, reader); break;
                    case 8: shape = new MultiPoint(recordNum, reader); break;
                    
                    case 11: shape = new PointZ(recordNum, reader); break;
                    case 13: shape = new PolyLineZ(recordNum, reader); break;
                    case 15: shape = new PolygonZ(recordNum, reader); break;
                    case 18: shape = new MultiPointZ(recordNum, reader); break;

                    case 21: shape = new PointM(recordNum, reader); break;
                    case 23: shape = new PolyLineM(recordNum, reader); break;
                    case 25: shape = new PolygonM(recordNum, reader); break;
                    case 28: shape = new MultiPointM(recordNum, reader); break;
                    
                    default:
                        throw new InvalidDataException("Unrecognized shape type: " + shapeType);
                }

                if (Database != null)
                {
                    Row record = Database.Rows[shapes.Count];
                    shape.DatabaseRow = record;
                    if (record != null && field != null)
                        shape.Label = new Label(shape.DatabaseRow[field]);
                }

                shapes.Add(shape);
            }

            reader.Close();
            if (idxReader != null) idxReader.Close();
        }

        /// <summary>
        /// Occurs when a map element property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of changed property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                handler(this, args);
            }
        }

        /// <summary>
        /// Occurs when load is about to start.
        /// </summary>
        public event EventHandler BeginLoad;

        /// <summary>
        /// Raises the <see cref="BeginLoad"/> event.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected virtual void OnBeginLoad(EventArgs e)
        {
            if (BeginLoad != null)
                BeginLoad(this, e);
        }

        /// <summary>
        /// Occurs when load is completed.
        /// </summary>
        public event EventHandler EndLoad;

        /// <summary>
        /// Raises the <see cref="EndLoad"/> event.
        /// </summary>
        /// <param name="e">Information about the event.</param>
        protected virtual void OnEndLoad(EventArgs e)
        {
            if (EndLoad != null)
                EndLoad(this, e);
        }

        /// <summary>
        /// Loads a map from a file.
        /// </summary>
        /// <param name="fileName">Path to XML file containing the map.</param>
        public void LoadFromXml(string fileName)
        {
            if (!RuntimePolicy.RunningThreads)
                OnBeginLoad(EventArgs.Empty);
            else
                while (RuntimePolicy.RunningThreads)
                {
                    Thread.Sleep(1000);
                    OnBeginLoad(EventArgs.Empty);
                }

            XmlTextReader reader = new XmlTextReader(fileName);
            shapes = new List<Shape>();
            Dictionary<long, Point> nodes = new Dictionary<long, Point>();

            reader.ReadToFollowing("bounds");
            double minlon = Convert.ToDouble(reader.GetAttribute("minlon"), CultureInfo.InvariantCulture);
            double minlat = Convert.ToDouble(reader.GetAttribute("minlat"), CultureInfo.InvariantCulture);
            double maxlon = Convert.ToDouble(reader.GetAttribute("maxlon"), CultureInfo.InvariantCulture);
            double maxlat = Convert.ToDouble(reader.GetAttribute("maxlat"), CultureInfo.InvariantCulture);
            boundingBox = new Rect(minlon, minlat, maxlon, maxlat);
            
            
            while(reader.ReadToFollowing("node"))
            {
                StreetShape shape = new StreetShape(reader, null);
                if (!String.IsNullOrEmpty(shape.Label))
                {
                    Shape point = new Point((int)(shape.Id), shape);
                    shapes.Add(point);
                }

                nodes.Add(shape.Id, shape.Points[0]);
            }

            reader.Close();
            reader = new XmlTextReader(fileName);
            while (reader.ReadToFollowing("way"))
            {
                StreetShape shape = new StreetShape(reader, nodes);
                Shape polyline = null;
                if (shape.Type == StreetShapeType.Way)
                    polyline = new PolyLine((int)(shape.Id), shape);
                else
                    polyline = new Polygon((int)(shape.Id), shape);

                // add only valid shapes that have at least one valid point
                if (shape.Points.Length > 1)
                    shapes.Add(polyline);
            }
            reader.Close();

            // calculate the bounding box
            Rect bounds = null;
            foreach (Shape shape in shapes)
            {
                Rect shapeBox = shape.GetBoundingBox();
                if (bounds == null)
                    bounds = shapeBox;
                else bounds = Rect.Union(bounds, shapeBox);
            }

            OnEndLoad(EventArgs.Empty);
        }

        /// <summary>
        /// Saves a shapefile in the specified path.
        /// </summary>
        /// <param name="fileName">Path where to save the file.</param>
        public void SaveToFile(string fileName)
        {
            FileStream s = new FileStream(fileName, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(s);

            int fileCode = EndianSwap(9994);
            writer.Write(fileCode);

            for (int i = 0; i < 5; i++)
                writer.Write(0);

            long lengthStart = writer.BaseStream.Position;

            int length = 0;
            writer.Write(length);

            writer.Write(1000);

            writer.Write((int)ShapeType);
            boundingBox.SaveTo(writer);

            // z and m are not supported yet
            double unsupported = 0;
            writer.Write(unsupported);
            writer.Write(unsupported);
            writer.Write(unsupported);
            writer.Write(unsupported);

            foreach(Shape shape in shapes)
            {
                // write the record header
                int id = EndianSwap(shape.Id);
                writer.Write(id);
                long lengthPos = writer.BaseStream.Position;
                uint recordLength = 0;
                writer.Write(recordLength);

                int shapeType = (int)shape.Type;
                writer.Write(shapeType);
                
                shape.SaveTo(writer);

                long currentPos = writer.BaseStream.Position;
            
                // Note: the length is specified in 16-bit words (2 bytes)!!!
                recordLength = (uint)(currentPos - lengthPos - 4) / 2;
                writer.BaseStream.Seek(lengthPos, SeekOrigin.Begin);
                writer.Write(EndianSwap(recordLength));
                writer.BaseStream.Seek(currentPos, SeekOrigin.Begin);
            }

            // write file length
            long fileLength = writer.BaseStream.Position;

            // Note: the length is specified in 16-bit words (2 bytes)!!!
            length = (int)fileLength / 2;

            writer.BaseStream.Seek(lengthStart, SeekOrigin.Begin);
            writer.Write(EndianSwap(length));
            writer.BaseStream.Seek(fileLength, SeekOrigin.Begin);

            writer.Close();
            s.Close();
        }

        private Database LoadDatabase(string mapFile)
        {
            string dbfFile = Path.ChangeExtension(mapFile, ".dbf");
            return new Database(dbfFile);
        }

        private Database LoadDatabase(Stream dbfStream)
        {
            BinaryReader reader = new BinaryReader(dbfStream);
            Database data = new Database(reader);
            reader.Close();

            return data;
        }

        /// <summary>
        /// Assigns color indices to the polygons of the map so that
        /// adjacent polygons get different colors.
        /// </summary>
        public void AssignColors()
        {
            Graph graph = BuildGraph();
            Dictionary<Vertex, int> colors = AssignVertexColors(graph);
            foreach (Vertex vertex in graph.Vertices)
            {
                Polygon polygon = (Polygon)vertex.Data;
                polygon.Color = colors[vertex];
            }
        }

        private int EndianSwap(int x)
        {
            return ((x >> 24) & 0xff) | ((x << 8) & 0xff0000) | ((x >> 8) & 0xff00) | (x << 24);
        }

        private uint EndianSwap(uint x)
        {
            return (x >> 24) | ((x << 8) & 0xff0000u) | ((x >> 8) & 0xff00u) | (x << 24);
        }

        private double EndianSwap(double value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }

        private Graph BuildGraph()
        {
            Graph graph = new Graph();
            foreach (Shape shape in shapes)
            {
                Polygon polygon = shape as Polygon;
                if (polygon != null)
                {
                    Vertex vertex = graph.AddVertex();
                    vertex.Data = polygon;
                }
            }

            for (int i = 0; i < graph.Vertices.Count - 1; i++)
            {
                Vertex first = graph.Vertices[i];
                Polygon firstPolygon = (Polygon)first.Data;
                for (int j = i + 1; j < graph.Vertices.Count; j++)
                {
                    Vertex second = graph.Vertices[j];
                    if (first.AdjacentTo(second))
                        continue;

                    Polygon secondPolygon = (Polygon)second.Data;
                    if (Geometry.AdjacentPolygons(firstPolygon, secondPolygon))
                        graph.AddEdge(first, second);
                }
            }

            return graph;
        }

        private Dictionary<Vertex, int> AssignVertexColors(Graph graph)
        {
            Dictionary<Vertex, int> colors = new Dictionary<Vertex, int>();
            foreach (Graph component in graph.GetConnectedComponents())
            {
                Queue<Vertex> queue = new Queue<Vertex>();
                queue.Enqueue(component.Vertices[0]);
                while (queue.Count > 0)
                {
                    Vertex vertex = queue.Dequeue();
                    if (colors.ContainsKey(vertex))
                        continue;

                    colors[vertex] = GetAvailableColor(vertex, colors);
                    foreach (Vertex neighbor in vertex.GetNeighbors())
                        queue.Enqueue(neighbor);
                }
            }

            return colors;
        }

        private int GetAvailableColor(Vertex vertex, Dictionary<Vertex, int> colors)
        {
            Set<int> usedColors = new Set<int>();
            foreach (Vertex neighbor in vertex.GetNeighbors())
            {
                if (colors.ContainsKey(neighbor))
                    usedColors.Add(colors[neighbor]);
            }

            int color = 0;
            while (usedColors.Contains(color))
                color++;

            return color;
        }

        internal void Draw(ICanvas canvas, Rect bounds)
        {
            if (shapes == null) return;
            foreach (Shape shape in shapes)
                if (bounds.Intersects(shape.GetBoundingBox()))
                    shape.Draw(canvas);
        }

        internal void DrawStreetMap(ICanvas canvas, Rect bounds)
        {
            List<Shape> bottomShapes = shapes
                .Where(s => s.ZIndex == 0 && bounds.Intersects(s.GetBoundingBox()))
                .OrderByDescending(s => s.Size)
                .ToList();
            foreach (Shape shape in bottomShapes)
                ((PolyLine)shape).DrawBorder(canvas);
            foreach (Shape shape in bottomShapes)
                shape.Draw(canvas);

            List<Shape> middleShapes = shapes
                .Where(s => s.ZIndex == 1 && bounds.Intersects(s.GetBoundingBox()))
                .ToList();
            foreach (Shape shape in middleShapes)
                ((PolyLine)shape).DrawBorder(canvas);
            foreach (Shape shape in middleShapes)
                shape.Draw(canvas);

            List<Shape> topShapes = shapes
                .Where(s => s.ZIndex == 2 && bounds.Intersects(s.GetBoundingBox()))
                .ToList();
            foreach (Shape shape in topShapes)
                shape.Draw(canvas);
        }

        /// <summary>
        /// Returns the shape that contains the specified point.
        /// </summary>
        /// <param name="point">The test point.</param>
        /// <returns>The shape hit by the point or null.</returns>
        public Shape HitTest(Point point)
        {
            foreach (Shape shape in shapes)
                if (shape.HitTest(point, null))
                    return shape;
            return null;
        }

        /// <summary>
        /// Returns the shape that contains the specified point.
        /// </summary>
        /// <param name="point">The test point.</param>
        /// <param name="transform">Transform to apply to the test point.</param>
        /// <returns>The shape hit by the point or null.</returns>
        public Shape HitTest(Point point, ITransform transform)
        {
            foreach (Shape shape in shapes)
                if (shape.HitTest(point, transform))
                    return shape;
            return null;
        }

        /// <summary>
        /// Clears any temporarily computed data of the map shapes.
        /// </summary>
        public void ClearCache()
        {
            foreach (Shape shape in shapes)
                shape.ClearCache();
        }

        /// <summary>
        /// Gets or sets the bounding box of the map.
        /// </summary>
        public Rect BoundingBox
        {
            get { return boundingBox; }
            set
            {
                boundingBox = value;
                OnPropertyChanged("BoundingBox");
            }
        }

        /// <summary>
        /// Gets the shapes in the map.
        /// </summary>
        public List<Shape> Shapes
        {
            get { return shapes; }
        }

        /// <summary>
        /// Gets or sets the type of shapes in the map.
        /// </summary>
        public ShapeType ShapeType { get; set; }

        /// <summary>
        /// Gets or sets the database associated with the map.
        /// </summary>
        public Database Database { get; set; }

        internal List<Shape> shapes;
        internal Rect boundingBox;
    }
}
