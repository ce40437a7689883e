// A stand-in of the GIS host's geometry API (ArcGIS.Core.Geometry) for building and running Program: planar arithmetic, Esri JSON.
using System.Collections;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using NG = NetTopologySuite.Geometries;

namespace ArcGIS.Core.Geometry
{
    /// <summary>
    /// Mimics the host's geometry API on a plane. Geometries are immutable lists of points with a
    /// spatial reference, and their Esri JSON is read and written with Newtonsoft JSON. Builders
    /// copy those point lists, edit them, and construct new geometries. GeometryEngine converts its
    /// arguments to NetTopologySuite geometries, runs the planar operation there, and mostly
    /// converts the result back with the first argument's spatial reference. When converting back,
    /// polygon exteriors are turned clockwise and holes counter-clockwise.
    /// </summary>
    public enum GeometryType { Unknown, Point, Envelope, Multipoint, Polyline, Polygon, Multipatch, GeometryBag }
    public enum GeometryDimensionType { EsriGeometry0Dimension, EsriGeometry1Dimension, EsriGeometry2Dimension, EsriGeometry3Dimension, EsriGeometryNoDimension }
    public enum SegmentExtensionType { NoExtension, ExtendTangentAtFrom, ExtendTangentAtTo, ExtendTangents, ExtendEmbeddedAtFrom, ExtendEmbeddedAtTo, ExtendEmbedded }
    public enum AsRatioOrLength { AsLength, AsRatio }
    public enum LeftOrRightSide { LeftSide, RightSide, OnTheLine }
    public enum AttributeFlags { None = 0, HasZ = 1, HasM = 2, HasID = 4, AllAttributes = 7 }
    public enum SegmentType { Line, Bezier, EllipticArc }
    public enum UnitType { Linear, Angular, Area }

    public class Unit
    {
        internal Unit(string name, int code, UnitType type, double factor) { Name = name; FactoryCode = code; UnitType = type; ConversionFactor = factor; }
        public string Name { get; }
        public int FactoryCode { get; }
        public UnitType UnitType { get; }
        public double ConversionFactor { get; }
    }

    public class SpatialReference
    {
        public int Wkid { get; internal set; }
        /// <summary>
        /// LatestWkid just echoes Wkid here. The real class reports the newest code for a
        /// deprecated WKID, which can differ from Wkid.
        /// </summary>
        public int LatestWkid => Wkid;
        public string Wkt { get; internal set; }
        /// <summary>
        /// Here Name is built from the WKID for every code except 4326, 3857 and 0. The real class
        /// gives the coordinate system's own name.
        /// </summary>
        public string Name => Wkid == 4326 ? "GCS_WGS_1984" : Wkid == 3857 ? "WGS_1984_Web_Mercator_Auxiliary_Sphere" : Wkid == 0 ? "Unknown" : "WKID " + Wkid;
        /// <summary>
        /// Only WKIDs 4326, 4269 and 4267 count as geographic here. The real class treats every
        /// geographic coordinate system so, which also changes IsProjected, Unit and XYTolerance
        /// for other codes.
        /// </summary>
        public bool IsGeographic => Wkid == 4326 || Wkid == 4269 || Wkid == 4267;
        public bool IsProjected => !IsGeographic && Wkid != 0;
        public bool IsUnknown => Wkid == 0 && string.IsNullOrEmpty(Wkt);
        public bool IsEqual(SpatialReference other) => other != null && other.Wkid == Wkid && other.Wkt == Wkt;
        public static bool AreEqual(SpatialReference a, SpatialReference b, bool compareVerticalCS = true, bool compareTolerances = false) => a == null ? b == null : a.IsEqual(b);
        public double XYTolerance => IsGeographic ? 8.983152841195215E-09 : 0.001;
        public double FalseX { get; internal set; }
        public double FalseY { get; internal set; }
        /// <summary>Degrees for geographic systems, metres for the others; none when unknown.</summary>
        public Unit Unit => IsUnknown ? null : IsGeographic ? new Unit("Degree", 9102, UnitType.Angular, Math.PI / 180) : new Unit("Meter", 9001, UnitType.Linear, 1);
        public string ToJson() => Wkid != 0 ? "{\"wkid\":" + Wkid + "}" : "{\"wkt\":" + Newtonsoft.Json.JsonConvert.ToString(Wkt ?? "") + "}";
        internal static SpatialReference FromJObject(JToken j)
        {
            if (j == null || j.Type != JTokenType.Object) return null;
            return new SpatialReference { Wkid = (int?)j["latestWkid"] ?? (int?)j["wkid"] ?? 0, Wkt = (string)j["wkt"] };
        }
    }

    public static class SpatialReferences
    {
        public static SpatialReference WGS84 { get; } = new SpatialReference { Wkid = 4326 };
        public static SpatialReference WebMercator { get; } = new SpatialReference { Wkid = 3857 };
    }

    public class SpatialReferenceBuilder : IDisposable
    {
        readonly SpatialReference _sr;
        public SpatialReferenceBuilder(SpatialReference sr) { _sr = sr; }
        public double FalseX { get; set; }
        public double FalseY { get; set; }
        public SpatialReference ToSpatialReference() => new SpatialReference { Wkid = _sr.Wkid, Wkt = _sr.Wkt, FalseX = FalseX, FalseY = FalseY };
        public static SpatialReference CreateSpatialReference(int wkid) => new SpatialReference { Wkid = wkid };
        public static SpatialReference CreateSpatialReference(string wkt) => int.TryParse(wkt, out var id) ? new SpatialReference { Wkid = id } : new SpatialReference { Wkt = wkt };
        public static SpatialReference FromJson(string json) => SpatialReference.FromJObject(JToken.Parse(json));
        public void Dispose() { }
    }

    public struct Coordinate2D
    {
        public Coordinate2D(double x, double y) { X = x; Y = y; }
        public Coordinate2D(MapPoint p) { X = p.X; Y = p.Y; }
        public double X { get; set; }
        public double Y { get; set; }
        public MapPoint ToMapPoint() => new MapPoint(X, Y, 0, false, null);
    }

    /// <summary>Immutable planar geometry; converts to the topology suite for the engine's work.</summary>
    public abstract class Geometry
    {
        public SpatialReference SpatialReference { get; internal set; }
        public abstract GeometryType GeometryType { get; }
        public abstract bool IsEmpty { get; }
        public abstract int PointCount { get; }
        public virtual bool HasZ => false;
        /// <summary>
        /// HasM is fixed at false and MapPoint.M is NaN here, whereas real geometries can carry M
        /// values.
        /// </summary>
        public bool HasM => false;
        public virtual Envelope Extent
        {
            get
            {
                var pts = AllPoints().ToList();
                if (pts.Count == 0) return new Envelope(double.NaN, double.NaN, double.NaN, double.NaN, SpatialReference);
                return new Envelope(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Max(p => p.X), pts.Max(p => p.Y), SpatialReference);
            }
        }
        public int Dimension => this is MapPoint || this is Multipoint ? 0 : this is Polyline ? 1 : 2;
        internal abstract IEnumerable<MapPoint> AllPoints();
        internal abstract Geometry Map(Func<MapPoint, MapPoint> f);
        internal Geometry With(SpatialReference sr) { SpatialReference = sr; return this; }
        public void Dispose() { }
        public Geometry Clone() => Map(p => p);
        public bool IsEqual(Geometry other) => other != null && other.GeometryType == GeometryType && ToJson() == other.ToJson();
        public string ToJson() => ToJObject().ToString(Newtonsoft.Json.Formatting.None);
        public override string ToString() => ToJson();

        internal JObject ToJObject()
        {
            var j = ToEsri();
            if (SpatialReference != null) j["spatialReference"] = JObject.Parse(SpatialReference.ToJson());
            return j;
        }
        internal abstract JObject ToEsri();

        /// <summary>Reads Esri JSON: x,y / points / paths / rings / xmin..ymax.</summary>
        internal static Geometry FromJObject(JToken j, SpatialReference sr = null)
        {
            if (j == null || j.Type != JTokenType.Object) return null;
            sr = SpatialReference.FromJObject(j["spatialReference"]) ?? sr;
            MapPoint P(JToken a) => new MapPoint((double)a[0], (double)a[1], a.Count() > 2 && a[2].Type != JTokenType.Null ? (double)a[2] : 0, a.Count() > 2, sr);
            List<List<MapPoint>> Parts(JToken a) => a.Select(part => part.Select(P).ToList()).ToList();
            if (j["x"] != null)
                return j["x"].Type == JTokenType.Null ? new MapPoint(double.NaN, double.NaN, 0, false, sr)
                    : new MapPoint((double)j["x"], (double)j["y"], (double?)j["z"] ?? 0, j["z"] != null, sr);
            if (j["paths"] != null) return new Polyline(Parts(j["paths"]), sr);
            if (j["rings"] != null) return new Polygon(Parts(j["rings"]), sr);
            if (j["points"] != null) return new Multipoint(j["points"].Select(P).ToList(), sr);
            if (j["xmin"] != null) return new Envelope((double)j["xmin"], (double)j["ymin"], (double)j["xmax"], (double)j["ymax"], sr);
            return null;
        }

        internal static readonly NG.GeometryFactory Nts = new NG.GeometryFactory();
        internal abstract NG.Geometry ToNts();
        internal static Geometry FromNts(NG.Geometry g, SpatialReference sr)
        {
            MapPoint P(NG.Coordinate c) => new MapPoint(c.X, c.Y, double.IsNaN(c.Z) ? 0 : c.Z, !double.IsNaN(c.Z), sr);
            List<MapPoint> L(NG.LineString l) => l.Coordinates.Select(P).ToList();
            switch (g)
            {
                case NG.Point p: return p.IsEmpty ? new MapPoint(double.NaN, double.NaN, 0, false, sr) : P(p.Coordinate);
                case NG.MultiPoint mp: return new Multipoint(mp.Coordinates.Select(P).ToList(), sr);
                case NG.LineString l: return new Polyline(new List<List<MapPoint>> { L(l) }, sr);
                case NG.MultiLineString ml: return new Polyline(ml.Geometries.Cast<NG.LineString>().Select(L).ToList(), sr);
                case NG.Polygon pg: return new Polygon(PolygonRings(pg).Select(L).ToList(), sr);
                case NG.MultiPolygon mpg: return new Polygon(mpg.Geometries.Cast<NG.Polygon>().SelectMany(PolygonRings).Select(L).ToList(), sr);
                case NG.GeometryCollection gc:
                    var dim = gc.Geometries.Select(x => (int)x.Dimension).DefaultIfEmpty(-1).Max();
                    var keep = gc.Geometries.Where(x => (int)x.Dimension == dim).ToArray();
                    if (dim == 2) return FromNts(Nts.CreateMultiPolygon(keep.SelectMany(x => x is NG.MultiPolygon m ? m.Geometries : new[] { x }).Cast<NG.Polygon>().ToArray()), sr);
                    if (dim == 1) return FromNts(Nts.CreateMultiLineString(keep.SelectMany(x => x is NG.MultiLineString m ? m.Geometries : new[] { x }).Cast<NG.LineString>().ToArray()), sr);
                    return new Multipoint(gc.Coordinates.Select(P).ToList(), sr);
            }
            return null;
        }
        // Esri rings: exterior clockwise, holes counter-clockwise.
        static IEnumerable<NG.LineString> PolygonRings(NG.Polygon p)
        {
            if (p.IsEmpty) yield break;
            yield return NetTopologySuite.Algorithm.Orientation.IsCCW(p.ExteriorRing.CoordinateSequence) ? (NG.LineString)p.ExteriorRing.Reverse() : p.ExteriorRing;
            foreach (var h in p.InteriorRings) yield return NetTopologySuite.Algorithm.Orientation.IsCCW(h.CoordinateSequence) ? h : (NG.LineString)h.Reverse();
        }
        internal static NG.Coordinate C(MapPoint p) => new NG.Coordinate(p.X, p.Y);
    }

    public sealed class MapPoint : Geometry
    {
        internal MapPoint(double x, double y, double z, bool hasZ, SpatialReference sr) { X = x; Y = y; Z = z; _hasZ = hasZ; SpatialReference = sr; }
        readonly bool _hasZ;
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double M => double.NaN;
        public override bool HasZ => _hasZ;
        public override GeometryType GeometryType => GeometryType.Point;
        public override bool IsEmpty => double.IsNaN(X) || double.IsNaN(Y);
        public override int PointCount => IsEmpty ? 0 : 1;
        public Coordinate2D Coordinate2D => new Coordinate2D(X, Y);
        public bool IsEqual(MapPoint other) => other != null && other.X == X && other.Y == Y && other.Z == Z;
        internal override IEnumerable<MapPoint> AllPoints() { if (!IsEmpty) yield return this; }
        internal override Geometry Map(Func<MapPoint, MapPoint> f) => f(this);
        internal override JObject ToEsri() => IsEmpty ? new JObject { ["x"] = null } : HasZ ? new JObject { ["x"] = X, ["y"] = Y, ["z"] = Z } : new JObject { ["x"] = X, ["y"] = Y };
        internal override NG.Geometry ToNts() => IsEmpty ? Nts.CreatePoint() : Nts.CreatePoint(C(this));
    }

    public sealed class Envelope : Geometry
    {
        internal Envelope(double xmin, double ymin, double xmax, double ymax, SpatialReference sr)
        {
            XMin = Math.Min(xmin, xmax); XMax = Math.Max(xmin, xmax); YMin = Math.Min(ymin, ymax); YMax = Math.Max(ymin, ymax); SpatialReference = sr;
        }
        public double XMin { get; }
        public double YMin { get; }
        public double XMax { get; }
        public double YMax { get; }
        /// <summary>
        /// ZMin and ZMax are fixed at 0 here, even for z-aware input. The real envelope reports the
        /// z range of its geometry.
        /// </summary>
        public double ZMin => 0;
        public double ZMax => 0;
        public double Width => XMax - XMin;
        public double Height => YMax - YMin;
        public double Area => Width * Height;
        public MapPoint Center => new MapPoint((XMin + XMax) / 2, (YMin + YMax) / 2, 0, false, SpatialReference);
        public override GeometryType GeometryType => GeometryType.Envelope;
        public override bool IsEmpty => double.IsNaN(XMin);
        public override int PointCount => IsEmpty ? 0 : 5;
        public override Envelope Extent => this;
        public Envelope Expand(double dx, double dy, bool asRatio)
        {
            var w = asRatio ? Width * dx : Width + 2 * dx; var h = asRatio ? Height * dy : Height + 2 * dy;
            return new Envelope(Center.X - w / 2, Center.Y - h / 2, Center.X + w / 2, Center.Y + h / 2, SpatialReference);
        }
        public Envelope Union(Envelope o) => o == null || o.IsEmpty ? this : IsEmpty ? o
            : new Envelope(Math.Min(XMin, o.XMin), Math.Min(YMin, o.YMin), Math.Max(XMax, o.XMax), Math.Max(YMax, o.YMax), SpatialReference);
        public bool Contains(MapPoint p) => p.X >= XMin && p.X <= XMax && p.Y >= YMin && p.Y <= YMax;
        internal List<MapPoint> Ring() => new List<MapPoint> { P(XMin, YMin), P(XMin, YMax), P(XMax, YMax), P(XMax, YMin), P(XMin, YMin) };
        MapPoint P(double x, double y) => new MapPoint(x, y, 0, false, SpatialReference);
        internal override IEnumerable<MapPoint> AllPoints() => IsEmpty ? Enumerable.Empty<MapPoint>() : Ring();
        internal override Geometry Map(Func<MapPoint, MapPoint> f) { var a = f(P(XMin, YMin)); var b = f(P(XMax, YMax)); return new Envelope(a.X, a.Y, b.X, b.Y, SpatialReference); }
        internal override JObject ToEsri() => new JObject { ["xmin"] = XMin, ["ymin"] = YMin, ["xmax"] = XMax, ["ymax"] = YMax };
        internal override NG.Geometry ToNts() => IsEmpty ? Nts.CreatePolygon() : Nts.ToGeometry(new NG.Envelope(XMin, XMax, YMin, YMax));
    }

    public sealed class Multipoint : Geometry
    {
        internal Multipoint(List<MapPoint> pts, SpatialReference sr) { _pts = pts; SpatialReference = sr; }
        readonly List<MapPoint> _pts;
        public ReadOnlyPointCollection Points => new ReadOnlyPointCollection(_pts);
        public override GeometryType GeometryType => GeometryType.Multipoint;
        public override bool IsEmpty => _pts.Count == 0;
        public override int PointCount => _pts.Count;
        internal override IEnumerable<MapPoint> AllPoints() => _pts;
        internal override Geometry Map(Func<MapPoint, MapPoint> f) => new Multipoint(_pts.Select(f).ToList(), SpatialReference);
        internal override JObject ToEsri() => new JObject { ["points"] = new JArray(_pts.Select(Xy)) };
        internal static JArray Xy(MapPoint p) => p.HasZ ? new JArray(p.X, p.Y, p.Z) : new JArray(p.X, p.Y);
        internal override NG.Geometry ToNts() => Nts.CreateMultiPointFromCoords(_pts.Select(C).ToArray());
    }

    /// <summary>Polyline or polygon: parts of points joined by straight segments.</summary>
    public abstract class Multipart : Geometry
    {
        internal Multipart(List<List<MapPoint>> parts, SpatialReference sr) { _parts = parts.Where(p => p.Count > 0).ToList(); SpatialReference = sr; }
        internal readonly List<List<MapPoint>> _parts;
        public ReadOnlyPointCollection Points => new ReadOnlyPointCollection(_parts.SelectMany(p => p).ToList());
        public ReadOnlyPartCollection Parts => new ReadOnlyPartCollection(_parts.Select(p => new ReadOnlySegmentCollection(Segs(p)) { SpatialReference = SpatialReference }).ToList());
        public int PartCount => _parts.Count;
        public override int PointCount => _parts.Sum(p => p.Count);
        public override bool IsEmpty => PointCount == 0;
        public override bool HasZ => _parts.Any(p => p.Any(q => q.HasZ));
        public double Length => _parts.Sum(p => Segs(p).Sum(s => s.Length));
        public double Length3D => _parts.Sum(p => p.Zip(p.Skip(1), (a, b) => Math.Sqrt(Math.Pow(b.X - a.X, 2) + Math.Pow(b.Y - a.Y, 2) + Math.Pow(b.Z - a.Z, 2))).Sum());
        /// <summary>
        /// HasCurves is always false here, whereas real multipart geometries can hold Bezier and
        /// elliptic arc segments.
        /// </summary>
        public bool HasCurves => false;
        List<Segment> Segs(List<MapPoint> p) { var r = new List<Segment>(); for (int i = 1; i < p.Count; i++) r.Add(new LineSegment(p[i - 1], p[i], SpatialReference)); return r; }
        internal override IEnumerable<MapPoint> AllPoints() => _parts.SelectMany(p => p);
        internal JArray PartsJson() => new JArray(_parts.Select(p => new JArray(p.Select(Multipoint.Xy))));
    }

    public sealed class Polyline : Multipart
    {
        internal Polyline(List<List<MapPoint>> parts, SpatialReference sr) : base(parts, sr) { }
        public override GeometryType GeometryType => GeometryType.Polyline;
        internal override Geometry Map(Func<MapPoint, MapPoint> f) => new Polyline(_parts.Select(p => p.Select(f).ToList()).ToList(), SpatialReference);
        internal override JObject ToEsri() => new JObject { ["paths"] = PartsJson() };
        internal override NG.Geometry ToNts()
        {
            var ls = _parts.Where(p => p.Count > 1).Select(p => Nts.CreateLineString(p.Select(C).ToArray())).ToArray();
            return ls.Length == 1 ? ls[0] : Nts.CreateMultiLineString(ls);
        }
    }

    public sealed class Polygon : Multipart
    {
        internal Polygon(List<List<MapPoint>> parts, SpatialReference sr) : base(parts.Select(Close).ToList(), sr) { }
        static List<MapPoint> Close(List<MapPoint> r) => r.Count > 2 && (r[0].X != r[r.Count - 1].X || r[0].Y != r[r.Count - 1].Y) ? r.Concat(new[] { r[0] }).ToList() : r;
        public override GeometryType GeometryType => GeometryType.Polygon;
        public double Area => ToNts().Area;
        internal override Geometry Map(Func<MapPoint, MapPoint> f) => new Polygon(_parts.Select(p => p.Select(f).ToList()).ToList(), SpatialReference);
        internal override JObject ToEsri() => new JObject { ["rings"] = PartsJson() };
        internal override NG.Geometry ToNts()
        {
            // Clockwise rings are outer boundaries, counter-clockwise ones holes of the outer ring before them.
            var shells = new List<(NG.LinearRing shell, List<NG.LinearRing> holes)>();
            foreach (var p in _parts.Where(p => p.Count > 3))
            {
                var ring = Nts.CreateLinearRing(p.Select(C).ToArray());
                if (!NetTopologySuite.Algorithm.Orientation.IsCCW(ring.CoordinateSequence) || shells.Count == 0) shells.Add((ring, new List<NG.LinearRing>()));
                else shells[shells.Count - 1].holes.Add(ring);
            }
            var polys = shells.Select(s => Nts.CreatePolygon(s.shell, s.holes.ToArray())).ToArray();
            return polys.Length == 1 ? polys[0] : Nts.CreateMultiPolygon(polys);
        }
    }

    public abstract class Segment
    {
        public MapPoint StartPoint { get; internal set; }
        public MapPoint EndPoint { get; internal set; }
        public SpatialReference SpatialReference { get; internal set; }
        /// <summary>
        /// Every segment here is a straight line. The real API also has Bezier and elliptic arc
        /// segments, whose SegmentType, Length and Angle differ from these straight-line formulas.
        /// </summary>
        public SegmentType SegmentType => SegmentType.Line;
        public double Length => Math.Sqrt(Math.Pow(EndPoint.X - StartPoint.X, 2) + Math.Pow(EndPoint.Y - StartPoint.Y, 2));
        public double Angle => Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X);
    }

    public sealed class LineSegment : Segment
    {
        public LineSegment(MapPoint start, MapPoint end) : this(start, end, null) { }
        public LineSegment(MapPoint a, MapPoint b, SpatialReference sr) { StartPoint = a; EndPoint = b; SpatialReference = sr ?? a?.SpatialReference; }
    }

    public class ReadOnlyPointCollection : ReadOnlyCollection<MapPoint>
    {
        internal ReadOnlyPointCollection(IList<MapPoint> l) : base(l) { }
    }

    public class ReadOnlySegmentCollection : ReadOnlyCollection<Segment>
    {
        internal ReadOnlySegmentCollection(IList<Segment> l) : base(l) { }
        public SpatialReference SpatialReference { get; internal set; }
    }

    public class ReadOnlyPartCollection : ReadOnlyCollection<ReadOnlySegmentCollection>
    {
        internal ReadOnlyPartCollection(IList<ReadOnlySegmentCollection> l) : base(l) { }
    }

    public class ProximityResult
    {
        public MapPoint Point { get; internal set; }
        public double Distance { get; internal set; }
        public int? PartIndex { get; internal set; }
        public int? PointIndex { get; internal set; }
        public int? SegmentIndex { get; internal set; }
        public bool RightSide { get; internal set; }
    }

    public class MapPointBuilderEx
    {
        MapPoint _p;
        public MapPointBuilderEx(MapPoint p) { _p = p; }
        public MapPointBuilderEx(double x, double y, SpatialReference sr = null) { _p = CreateMapPoint(x, y, sr); }
        public double X { get => _p.X; set => _p = new MapPoint(value, _p.Y, _p.Z, _p.HasZ, _p.SpatialReference); }
        public double Y { get => _p.Y; set => _p = new MapPoint(_p.X, value, _p.Z, _p.HasZ, _p.SpatialReference); }
        public double Z { get => _p.Z; set => _p = new MapPoint(_p.X, _p.Y, value, true, _p.SpatialReference); }
        public bool HasZ { get => _p.HasZ; set => _p = new MapPoint(_p.X, _p.Y, _p.Z, value, _p.SpatialReference); }
        public MapPoint ToGeometry() => _p;
        public static MapPoint CreateMapPoint(double x, double y, SpatialReference sr = null) => new MapPoint(x, y, 0, false, sr);
        public static MapPoint CreateMapPoint(double x, double y, double z, SpatialReference sr = null) => new MapPoint(x, y, z, true, sr);
        public static MapPoint CreateMapPoint(MapPoint p, SpatialReference sr = null) => new MapPoint(p.X, p.Y, p.Z, p.HasZ, sr ?? p.SpatialReference);
        public static MapPoint CreateMapPoint(Coordinate2D c, SpatialReference sr = null) => new MapPoint(c.X, c.Y, 0, false, sr);
        public static MapPoint CreateMapPoint() => new MapPoint(double.NaN, double.NaN, 0, false, null);
    }

    public static class LineBuilderEx
    {
        public static LineSegment CreateLineSegment(MapPoint start, MapPoint end, SpatialReference sr = null) => new LineSegment(start, end, sr);
        public static LineSegment CreateLineSegment(Coordinate2D start, Coordinate2D end, SpatialReference sr = null) => new LineSegment(start.ToMapPoint(), end.ToMapPoint(), sr);
    }

    public class EnvelopeBuilderEx
    {
        Envelope _e;
        public EnvelopeBuilderEx(Envelope e) { _e = e; }
        public Envelope ToGeometry() => _e;
        public static Envelope CreateEnvelope(double xmin, double ymin, double xmax, double ymax, SpatialReference sr = null) => new Envelope(xmin, ymin, xmax, ymax, sr);
        public static Envelope CreateEnvelope(MapPoint a, MapPoint b, SpatialReference sr = null) => new Envelope(a.X, a.Y, b.X, b.Y, sr ?? a.SpatialReference);
        public static Envelope CreateEnvelope(Envelope e, SpatialReference sr = null) => new Envelope(e.XMin, e.YMin, e.XMax, e.YMax, sr ?? e.SpatialReference);
    }

    /// <summary>Editable parts of points shared by the polyline and polygon builders.</summary>
    public abstract class MultipartBuilderEx
    {
        internal List<List<MapPoint>> _parts = new List<List<MapPoint>>();
        public SpatialReference SpatialReference { get; set; }
        public bool HasZ { get; set; }
        public int PartCount => _parts.Count;
        public int PointCount => _parts.Sum(p => p.Count);
        public bool IsEmpty => PointCount == 0;
        internal MultipartBuilderEx(Multipart g) { if (g != null) { _parts = g._parts.Select(p => p.ToList()).ToList(); SpatialReference = g.SpatialReference; HasZ = g.HasZ; } }
        internal static List<List<MapPoint>> FromSegments(IEnumerable<Segment> segs)
        {
            var r = new List<List<MapPoint>>();
            foreach (var s in segs)
            {
                var last = r.LastOrDefault();
                if (last == null || last[last.Count - 1].X != s.StartPoint.X || last[last.Count - 1].Y != s.StartPoint.Y) r.Add(last = new List<MapPoint> { s.StartPoint });
                last.Add(s.EndPoint);
            }
            return r;
        }
        public void AddPoint(MapPoint p) { if (_parts.Count == 0) _parts.Add(new List<MapPoint>()); _parts[_parts.Count - 1].Add(p); }
        public void AddPoints(IEnumerable<MapPoint> pts) { foreach (var p in pts) AddPoint(p); }
        public void AddPart(IEnumerable<MapPoint> pts) => _parts.Add(pts.ToList());
        public void AddPart(IEnumerable<Segment> segs) => _parts.AddRange(FromSegments(segs));
        public void AddSegment(Segment s, int partIndex = -1) { if (_parts.Count == 0) _parts.Add(new List<MapPoint> { s.StartPoint }); _parts[partIndex < 0 ? _parts.Count - 1 : partIndex].Add(s.EndPoint); }
        public void RemovePart(int partIndex) => _parts.RemoveAt(partIndex);
        public void SetEmpty() => _parts.Clear();
        public int GetSegmentCount(int partIndex) => Math.Max(0, _parts[partIndex].Count - 1);
        public Segment GetSegment(int partIndex, int segmentIndex) => new LineSegment(_parts[partIndex][segmentIndex], _parts[partIndex][segmentIndex + 1], SpatialReference);
        public void RemoveSegment(int partIndex, int segmentIndex, bool closeGap = false)
        {
            var p = _parts[partIndex];
            if (segmentIndex == p.Count - 2) p.RemoveAt(p.Count - 1);
            else if (segmentIndex == 0) p.RemoveAt(0);
            else if (closeGap) p.RemoveAt(segmentIndex + 1);
            else { _parts.Insert(partIndex + 1, p.Skip(segmentIndex + 1).ToList()); p.RemoveRange(segmentIndex + 1, p.Count - segmentIndex - 1); }
        }
        public void ReplaceSegment(int partIndex, int segmentIndex, Segment s)
        {
            var p = _parts[partIndex]; p[segmentIndex] = s.StartPoint; p[segmentIndex + 1] = s.EndPoint;
        }
        public void InsertPoint(int partIndex, int pointIndex, MapPoint pt) => _parts[partIndex].Insert(pointIndex, pt);
        public void RemovePoint(int partIndex, int pointIndex) => _parts[partIndex].RemoveAt(pointIndex);
        public void SetPoint(int partIndex, int pointIndex, MapPoint pt) => _parts[partIndex][pointIndex] = pt;
        /// <summary>Inserts a segment before segmentIndex: its start point replaces the joint and its end point is added after it.</summary>
        public void InsertSegment(int partIndex, int segmentIndex, Segment s)
        {
            if (_parts.Count == 0) _parts.Add(new List<MapPoint>());
            var p = _parts[partIndex];
            if (p.Count == 0) { p.Add(s.StartPoint); p.Add(s.EndPoint); return; }
            if (segmentIndex == 0) { p[0] = s.EndPoint; p.Insert(0, s.StartPoint); }
            else { p[segmentIndex] = s.StartPoint; p.Insert(segmentIndex + 1, s.EndPoint); }
        }
        public void ReverseOrientation() { foreach (var p in _parts) p.Reverse(); }
    }

    public class PolylineBuilderEx : MultipartBuilderEx
    {
        public PolylineBuilderEx() : base(null) { }
        public PolylineBuilderEx(SpatialReference sr) : base(null) { SpatialReference = sr; }
        public PolylineBuilderEx(Polyline g) : base(g) { }
        /// <summary>
        /// The flags argument is ignored here. In the real builder it sets which attributes, such
        /// as z, m or IDs, the built geometry carries.
        /// </summary>
        public PolylineBuilderEx(IEnumerable<MapPoint> pts, AttributeFlags flags = AttributeFlags.None, SpatialReference sr = null) : base(null) { AddPart(pts); SpatialReference = sr; }
        public PolylineBuilderEx(IEnumerable<Segment> segs, AttributeFlags flags = AttributeFlags.None, SpatialReference sr = null) : base(null) { _parts = FromSegments(segs); SpatialReference = sr ?? segs.FirstOrDefault()?.SpatialReference; }
        public Polyline ToGeometry() => new Polyline(_parts.Select(p => p.ToList()).ToList(), SpatialReference);
        public static Polyline CreatePolyline(SpatialReference sr = null) => new Polyline(new List<List<MapPoint>>(), sr);
        public static Polyline CreatePolyline(IEnumerable<MapPoint> pts, SpatialReference sr = null) => new Polyline(new List<List<MapPoint>> { pts.ToList() }, sr ?? pts.FirstOrDefault()?.SpatialReference);
        public static Polyline CreatePolyline(Segment seg, SpatialReference sr = null) => CreatePolyline(new[] { seg }, sr);
        public static Polyline CreatePolyline(IEnumerable<Segment> segs, SpatialReference sr = null) => new Polyline(FromSegments(segs), sr ?? segs.FirstOrDefault()?.SpatialReference);
        public static Polyline CreatePolyline(IEnumerable<IEnumerable<Segment>> parts, SpatialReference sr = null) => new Polyline(parts.SelectMany(FromSegments).ToList(), sr);
        public static Polyline CreatePolyline(Multipart g, SpatialReference sr = null) => new Polyline(g._parts.Select(p => p.ToList()).ToList(), sr ?? g.SpatialReference);
    }

    public class PolygonBuilderEx : MultipartBuilderEx
    {
        public PolygonBuilderEx() : base(null) { }
        public PolygonBuilderEx(SpatialReference sr) : base(null) { SpatialReference = sr; }
        public PolygonBuilderEx(Polygon g) : base(g) { }
        public PolygonBuilderEx(IEnumerable<MapPoint> pts, AttributeFlags flags = AttributeFlags.None, SpatialReference sr = null) : base(null) { AddPart(pts); SpatialReference = sr; }
        public Polygon ToGeometry() => new Polygon(_parts.Select(p => p.ToList()).ToList(), SpatialReference);
        public static Polygon CreatePolygon(SpatialReference sr = null) => new Polygon(new List<List<MapPoint>>(), sr);
        public static Polygon CreatePolygon(IEnumerable<MapPoint> pts, SpatialReference sr = null) => new Polygon(new List<List<MapPoint>> { pts.ToList() }, sr ?? pts.FirstOrDefault()?.SpatialReference);
        public static Polygon CreatePolygon(IEnumerable<Segment> segs, SpatialReference sr = null) => new Polygon(FromSegments(segs), sr ?? segs.FirstOrDefault()?.SpatialReference);
        public static Polygon CreatePolygon(Envelope e, SpatialReference sr = null) => new Polygon(new List<List<MapPoint>> { e.Ring() }, sr ?? e.SpatialReference);
        public static Polygon CreatePolygon(Multipart g, SpatialReference sr = null) => new Polygon(g._parts.Select(p => p.ToList()).ToList(), sr ?? g.SpatialReference);
    }

    public static class MultipointBuilderEx
    {
        public static Multipoint CreateMultipoint(IEnumerable<MapPoint> pts, SpatialReference sr = null) => new Multipoint(pts.ToList(), sr ?? pts.FirstOrDefault()?.SpatialReference);
    }

    /// <summary>Planar operations done by the topology suite; projection keeps coordinates (same-plane data).</summary>
    public class GeometryEngine
    {
        public static GeometryEngine Instance { get; } = new GeometryEngine();
        static NG.Geometry N(Geometry g) => g.ToNts();
        static Geometry G(NG.Geometry g, Geometry like) => Geometry.FromNts(g, like?.SpatialReference);
        static Geometry ToSr(Geometry g, SpatialReference sr) => g.Map(p => new MapPoint(p.X, p.Y, p.Z, p.HasZ, sr)).With(sr);

        public Geometry Buffer(Geometry g, double distance) => G(N(g).Buffer(distance), g);
        public Geometry Buffer(IEnumerable<Geometry> gs, double distance) { var l = gs.ToList(); return l.Count == 0 ? null : G(Geometry.Nts.BuildGeometry(l.Select(N).ToList()).Union().Buffer(distance), l[0]); }
        public double Distance(Geometry a, Geometry b) => N(a).Distance(N(b));
        public double Area(Geometry g) => N(g).Area;
        public double Length(Geometry g) => N(g).Length;
        public MapPoint Centroid(Geometry g) => (MapPoint)G(N(g).Centroid, g);
        public Geometry Intersection(Geometry a, Geometry b) => G(N(a).Intersection(N(b)), a);
        public Geometry Intersection(Geometry a, Geometry b, GeometryDimensionType dim)
        {
            var r = N(a).Intersection(N(b));
            if (dim == GeometryDimensionType.EsriGeometry0Dimension)
                return new Multipoint(r.Coordinates.Select(c => new MapPoint(c.X, c.Y, 0, false, a.SpatialReference)).ToList(), a.SpatialReference);
            return G(r, a);
        }
        public Geometry Union(Geometry a, Geometry b) => G(N(a).Union(N(b)), a);
        public Geometry Union(IEnumerable<Geometry> gs) { var l = gs.ToList(); return l.Count == 0 ? null : G(Geometry.Nts.BuildGeometry(l.Select(N).ToList()).Union(), l[0]); }
        public Geometry Difference(Geometry a, Geometry b) => G(N(a).Difference(N(b)), a);
        public bool Intersects(Geometry a, Geometry b) => N(a).Intersects(N(b));
        public bool Contains(Geometry a, Geometry b) => N(a).Contains(N(b));
        public bool Within(Geometry a, Geometry b) => N(a).Within(N(b));
        public bool Crosses(Geometry a, Geometry b) => N(a).Crosses(N(b));
        public bool Touches(Geometry a, Geometry b) => N(a).Touches(N(b));
        public bool Overlaps(Geometry a, Geometry b) => N(a).Overlaps(N(b));
        public bool Disjoint(Geometry a, Geometry b) => N(a).Disjoint(N(b));
        public bool Equals(Geometry a, Geometry b) => a != null && b != null && N(a).EqualsTopologically(N(b));
        public Geometry SimplifyAsFeature(Geometry g, bool force = false) => g is Polygon || g is Polyline ? G(NetTopologySuite.Simplify.TopologyPreservingSimplifier.Simplify(N(g), 0), g) : g;
        /// <summary>
        /// Project only relabels the coordinates with the new spatial reference, while the real
        /// engine transforms them. A WGS84 point at (10, 50) stays (10, 50) here instead of
        /// becoming Web Mercator metres.
        /// </summary>
        public Geometry Project(Geometry g, SpatialReference sr) => ToSr(g, sr);
        public Task<Geometry> ProjectAsync(Geometry g, SpatialReference sr) => Task.FromResult(Project(g, sr));
        public Geometry Move(Geometry g, double dx, double dy) => g.Map(p => new MapPoint(p.X + dx, p.Y + dy, p.Z, p.HasZ, g.SpatialReference));
        public MapPoint CreatePoint(Coordinate2D c) => c.ToMapPoint();
        public Geometry ReverseOrientation(Multipart g) => g is Polygon
            ? new Polygon(g._parts.Select(p => Enumerable.Reverse(p).ToList()).ToList(), g.SpatialReference)
            : new Polyline(g._parts.Select(p => Enumerable.Reverse(p).ToList()).Reverse().ToList(), g.SpatialReference);
        /// <summary>Rotates a segment about origin by angle (radians) and scales it by sx, sy from origin.</summary>
        public Geometry RotateAt(Segment s, MapPoint origin, double angle, double sx, double sy, bool unused)
        {
            MapPoint T(MapPoint p)
            {
                double dx = p.X - origin.X, dy = p.Y - origin.Y, c = Math.Cos(angle), n = Math.Sin(angle);
                return new MapPoint(origin.X + (dx * c - dy * n) * sx, origin.Y + (dx * n + dy * c) * sy, p.Z, p.HasZ, s.SpatialReference);
            }
            return PolylineBuilderEx.CreatePolyline(new[] { T(s.StartPoint), T(s.EndPoint) }, s.SpatialReference);
        }

        public ProximityResult NearestPoint(Geometry g, MapPoint p)
        {
            var best = new ProximityResult { Distance = double.MaxValue };
            if (g is MapPoint q) return new ProximityResult { Point = q, Distance = Distance(q, p), PointIndex = 0 };
            if (g is Multipart m)
                for (int i = 0; i < m._parts.Count; i++)
                    for (int k = 1; k < m._parts[i].Count; k++)
                    {
                        var c = Project(m._parts[i][k - 1], m._parts[i][k], p, out var t);
                        var d = Math.Sqrt(Math.Pow(c.X - p.X, 2) + Math.Pow(c.Y - p.Y, 2));
                        if (d < best.Distance) best = new ProximityResult { Point = c, Distance = d, PartIndex = i, SegmentIndex = k - 1, RightSide = Side(m._parts[i][k - 1], m._parts[i][k], p) < 0 };
                    }
            return best.Point == null ? NearestVertex(g, p) : best;
        }
        public ProximityResult NearestVertex(Geometry g, MapPoint p)
        {
            var best = new ProximityResult { Distance = double.MaxValue };
            var parts = g is Multipart m ? m._parts : new List<List<MapPoint>> { g.AllPoints().ToList() };
            for (int i = 0, n = 0; i < parts.Count; i++)
                for (int k = 0; k < parts[i].Count; k++, n++)
                {
                    var d = Math.Sqrt(Math.Pow(parts[i][k].X - p.X, 2) + Math.Pow(parts[i][k].Y - p.Y, 2));
                    if (d < best.Distance) best = new ProximityResult { Point = parts[i][k], Distance = d, PartIndex = i, PointIndex = k };
                }
            return best;
        }
        static MapPoint Project(MapPoint a, MapPoint b, MapPoint p, out double t)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, l2 = dx * dx + dy * dy;
            t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / l2));
            return new MapPoint(a.X + t * dx, a.Y + t * dy, a.Z + t * (b.Z - a.Z), a.HasZ, a.SpatialReference);
        }
        static double Side(MapPoint a, MapPoint b, MapPoint p) => (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);

        /// <summary>The point at a distance (or ratio) along the first part of a line.</summary>
        public MapPoint QueryPoint(Multipart g, SegmentExtensionType ext, double distance, AsRatioOrLength asRatio)
        {
            var pts = g._parts.SelectMany(x => x).ToList();
            var d = asRatio == AsRatioOrLength.AsRatio ? distance * g.Length : distance;
            for (int k = 1; k < pts.Count; k++)
            {
                var l = Distance(pts[k - 1], pts[k]);
                if (d <= l || k == pts.Count - 1) { var t = l == 0 ? 0 : d / l; return new MapPoint(pts[k - 1].X + t * (pts[k].X - pts[k - 1].X), pts[k - 1].Y + t * (pts[k].Y - pts[k - 1].Y), 0, false, g.SpatialReference); }
                d -= l;
            }
            return pts.FirstOrDefault();
        }
        public MapPoint QueryPointAndDistance(Multipart g, SegmentExtensionType ext, MapPoint p, AsRatioOrLength asRatio, out double distanceAlongCurve, out double distanceFromCurve, out LeftOrRightSide side)
        {
            var r = NearestPoint(g, p);
            double along = 0;
            for (int i = 0; i < (r.PartIndex ?? 0); i++) along += new Polyline(new List<List<MapPoint>> { g._parts[i] }, null).Length;
            var part = g._parts.Count > 0 ? g._parts[r.PartIndex ?? 0] : new List<MapPoint>();
            for (int k = 1; k <= (r.SegmentIndex ?? -1); k++) along += Distance(part[k - 1], part[k]);
            if (r.SegmentIndex != null) along += Distance(part[r.SegmentIndex.Value], r.Point);
            distanceAlongCurve = asRatio == AsRatioOrLength.AsRatio && g.Length > 0 ? along / g.Length : along;
            distanceFromCurve = r.Distance;
            side = r.Distance == 0 ? LeftOrRightSide.OnTheLine : r.RightSide ? LeftOrRightSide.RightSide : LeftOrRightSide.LeftSide;
            return r.Point;
        }
        /// <summary>Adds a vertex at the point nearest to p on the line (or splits the part there).</summary>
        public Multipart SplitAtPoint(Multipart g, MapPoint p, bool projectOnto, bool createPart, out bool splitHappened, out int partIndex, out int segmentIndex)
        {
            var r = NearestPoint(g, p);
            splitHappened = false; partIndex = -1; segmentIndex = -1;
            if (r.SegmentIndex == null || !projectOnto && r.Distance > (g.SpatialReference?.XYTolerance ?? 0.001) * 2) return g;
            var parts = g._parts.Select(x => x.ToList()).ToList();
            var part = parts[r.PartIndex.Value]; int k = r.SegmentIndex.Value;
            var at = projectOnto ? r.Point : p;
            if (Distance(at, part[k]) == 0 && k == 0 || Distance(at, part[k + 1]) == 0 && k + 1 == part.Count - 1) return g;
            splitHappened = true;
            if (Distance(at, part[k + 1]) == 0) { if (createPart) { parts.Insert(r.PartIndex.Value + 1, part.Skip(k + 1).ToList()); part.RemoveRange(k + 2, part.Count - k - 2); } }
            else if (Distance(at, part[k]) != 0 || !createPart) { part.Insert(k + 1, at); k++; if (createPart) { parts.Insert(r.PartIndex.Value + 1, part.Skip(k).ToList()); part.RemoveRange(k + 1, part.Count - k - 1); } }
            else { parts.Insert(r.PartIndex.Value + 1, part.Skip(k).ToList()); part.RemoveRange(k + 1, part.Count - k - 1); }
            partIndex = createPart ? r.PartIndex.Value + 1 : r.PartIndex.Value; segmentIndex = createPart ? 0 : k;
            return g is Polygon ? new Polygon(parts, g.SpatialReference) : new Polyline(parts, g.SpatialReference);
        }
        /// <summary>Cuts a polygon with a line: the pieces of the polygon on either side of it.</summary>
        public IReadOnlyList<Geometry> Cut(Multipart g, Polyline cutter)
        {
            if (g is Polygon)
            {
                var poly = N(g);
                var noded = poly.Boundary.Union(N(cutter));
                var pz = new NetTopologySuite.Operation.Polygonize.Polygonizer(); pz.Add(noded);
                var pieces = pz.GetPolygons().Where(x => poly.Contains(x.InteriorPoint)).Select(x => G(x, g)).ToList();
                return pieces.Count > 1 ? pieces : new List<Geometry>();
            }
            var r = N(g).Difference(N(cutter));
            return r.NumGeometries > 1 ? Enumerable.Range(0, r.NumGeometries).Select(i => G(r.GetGeometryN(i), g)).ToList() : new List<Geometry>();
        }
    }
}
