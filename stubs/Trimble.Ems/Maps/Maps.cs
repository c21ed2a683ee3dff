// Stand-in of the vendor SDK: the map view and its layers (Trimble.Ems.Maps.*). The view keeps the map state
// (layers, centre, zoom, tools) and the extents of the data it shows. On the stand-in device it draws no picture: it
// lists the features of its open layers, one row a feature, and a tap on a row is a tap on that feature.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Trimble.Ems.Base;
using Trimble.Ems.Cross.Types;
using Trimble.Ems.Geometries;
using Trimble.Ems.Lsi;
using Trimble.Ems.Maps.DataSource;
using Trimble.Ems.Maps.Layers;
using Trimble.Ems.Maps.Renderer.Styles;
using Trimble.Ems.Maps.Tools;

namespace Trimble.Ems.Maps
{
    public enum BasicDecorationsLayout
    {
        BottomRight = 0
    }

    /// <summary>Display projection of a map: latitude and longitude drawn as plane coordinates.</summary>
    public class MapProjection
    {
    }

    /// <summary>Geographic extent (degrees).</summary>
    public class EnvelopeLL
    {
        public EnvelopeLL(double south, double west, double north, double east)
        {
            South = south;
            West = west;
            North = north;
            East = east;
        }

        internal double South { get; private set; }
        internal double West { get; private set; }
        internal double North { get; private set; }
        internal double East { get; private set; }

        public bool IsEmpty
        {
            get { return double.IsNaN(South) || double.IsNaN(West) || South > North || West > East; }
        }

        /// <summary>Centre as a coordinate holding latitude in X and longitude in Y.</summary>
        public Coordinate Center
        {
            get { return new Coordinate((South + North) / 2, (West + East) / 2, Definition.CoordinateType.Geographic, (South + North) / 2, (West + East) / 2); }
        }
    }

    public class Map
    {
        private readonly List<VectorLayer> layers = new List<VectorLayer>();

        public Map()
        {
            Projection = new MapProjection();
        }

        public int BackColor { get; set; }
        public MapProjection Projection { get; private set; }

        internal IReadOnlyList<VectorLayer> Layers
        {
            get { return layers; }
        }

        public void AddLayer(VectorLayer layer)
        {
            layers.Add(layer);
        }

        public void RemoveLayer(VectorLayer layer)
        {
            layers.Remove(layer);
        }
    }

    public class MapControl : ListView
    {
        private IPositionManager positionManager;
        private Map map;

        public MapControl(Context context)
            : base(context)
        {
            Initialize();
        }

        public MapControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            CurrentTool = new PanSelectTool();
            Adapter = new FeatureRows(this);
            ItemClick += (sender, e) => TapFeature(e.Position);
        }

        /// <summary>The features shown now: those of each open layer, layer by layer.</summary>
        internal List<Tuple<VectorLayer, IGeoFeature>> ShownFeatures()
        {
            return (map?.Layers ?? new List<VectorLayer>()).Where(layer => !layer.IsClosed)
                .SelectMany(layer => layer.Source.GetFeatures().Select(feature => Tuple.Create(layer, feature))).ToList();
        }

        /// <summary>A tap on a feature: the current tool selects it, at the middle of its coordinates; while several
        /// features may be selected, it also selects each other shown feature within SelectMargin pixels of that place.</summary>
        private void TapFeature(int position)
        {
            var shown = ShownFeatures();
            var tool = CurrentTool as PanSelectTool;
            if (position >= shown.Count || tool == null)
            {
                return;
            }
            var feature = shown[position].Item2;
            var coordinates = MapViewCalc.Coordinates(feature.Geometry).ToList();
            double latitude = coordinates.Average(c => c.CoordinateType == Definition.CoordinateType.Geographic ? c.X : c.Latitude);
            double longitude = coordinates.Average(c => c.CoordinateType == Definition.CoordinateType.Geographic ? c.Y : c.Longitude);
            var ids = new List<int> { feature.Id };
            if (tool.SelectMultiple)
            {
                // Latitude and longitude are drawn as plane coordinates, 256 pixels for 360 degrees at zoom level 0.
                double degreesPerPixel = 360.0 / (256.0 * Math.Pow(2, ZoomLevel));
                ids.AddRange(shown.Select(s => s.Item2).Where(f => f.Id != feature.Id && MapViewCalc.Distance(f.Geometry, latitude, longitude) <= tool.SelectMargin * degreesPerPixel)
                    .Select(f => f.Id).Distinct());
            }
            tool.Select(new Coordinate(latitude, longitude, Definition.CoordinateType.Geographic, latitude, longitude), ids);
        }

        /// <summary>One row a shown feature: its layer, its geometry type and its label.</summary>
        private class FeatureRows : BaseAdapter
        {
            private readonly MapControl view;

            public FeatureRows(MapControl view)
            {
                this.view = view;
            }

            public override int Count
            {
                get { return view.ShownFeatures().Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var shown = view.ShownFeatures()[position];
                return new TextView(view.Context) { Text = shown.Item1.Name + " | " + shown.Item2.Geometry.Type + " | " + shown.Item1.Labeler?.Invoke(shown.Item2) };
            }
        }

        /// <summary>The map shown; setting it starts following the positions the position manager reports.</summary>
        public Map Map
        {
            get { return map; }
            set
            {
                map = value;
                if (positionManager == null)
                {
                    positionManager = PlatBase.GetManager<IPositionManager>();
                    positionManager.PositionChanged += PositionManager_PositionChanged;
                }
            }
        }

        /// <summary>Centre of the view: latitude in X, longitude in Y.</summary>
        public Coordinate Center { get; set; }
        public float ZoomLevel { get; set; } = 15;
        public bool AutoScroll { get; set; }
        public BasicDecorationsLayout BasicDecLayout { get; set; }
        public StyleSheet DecorationStyleSheet { get; set; }
        public object CurrentTool { get; set; }
        /// <summary>Last position shown on the map (latitude in X, longitude in Y); null until one is set.</summary>
        public Coordinate Position { get; set; }
        /// <summary>Turns a receiver position into the latitude, longitude and height to draw.</summary>
        public Func<IGnssPositionReading, CoordinateZ> rtxTrans { get; set; }
        public bool IsDisposed { get; private set; }

        public void ClearDecorations()
        {
            DecorationStyleSheet = null;
        }

        /// <summary>Centres the view on the extent of every layer's data.</summary>
        public void StartExtents()
        {
            var envelope = MapViewCalc.GetMaxEnvelope(this);
            if (!envelope.IsEmpty)
            {
                Center = envelope.Center;
            }
        }

        public void QueueInvalidate()
        {
            Invalidate();
        }

        private void PositionManager_PositionChanged(object sender, EventArgs<IGnssPositionReading> e)
        {
            var reading = e.Value;
            var shown = rtxTrans == null ? null : rtxTrans(reading);
            Position = new CoordinateZ(shown == null ? reading.Latitude : shown.X, shown == null ? reading.Longitude : shown.Y, shown == null ? reading.Height : shown.Z,
                Definition.CoordinateType.Geographic, reading.Latitude, reading.Longitude, reading.Height);
            if (AutoScroll)
            {
                Center = Position;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (positionManager != null)
            {
                positionManager.PositionChanged -= PositionManager_PositionChanged;
                positionManager = null;
            }
            IsDisposed = true;
            base.Dispose(disposing);
        }
    }

    public static class MapViewCalc
    {
        /// <summary>Geographic extent of the features of every layer on the view's map.</summary>
        public static EnvelopeLL GetMaxEnvelope(MapControl view)
        {
            double south = double.MaxValue, west = double.MaxValue, north = double.MinValue, east = double.MinValue;
            foreach (var layer in view.Map?.Layers ?? new List<VectorLayer>())
            {
                foreach (var coordinate in layer.Source.GetFeatures().SelectMany(f => Coordinates(f.Geometry)))
                {
                    double latitude = coordinate.CoordinateType == Definition.CoordinateType.Geographic ? coordinate.X : coordinate.Latitude;
                    double longitude = coordinate.CoordinateType == Definition.CoordinateType.Geographic ? coordinate.Y : coordinate.Longitude;
                    if (double.IsNaN(latitude) || double.IsNaN(longitude))
                    {
                        continue;
                    }
                    south = Math.Min(south, latitude);
                    north = Math.Max(north, latitude);
                    west = Math.Min(west, longitude);
                    east = Math.Max(east, longitude);
                }
            }
            return south > north ? new EnvelopeLL(double.NaN, double.NaN, double.NaN, double.NaN) : new EnvelopeLL(south, west, north, east);
        }

        /// <summary>Distance in degrees, on the plane of latitude and longitude, from the place to the geometry: to its
        /// point, or to the nearest of the segments between its coordinates.</summary>
        internal static double Distance(Base.Interfaces.IGeometry geometry, double latitude, double longitude)
        {
            var places = Coordinates(geometry).Select(c => c.CoordinateType == Definition.CoordinateType.Geographic ? Tuple.Create(c.X, c.Y) : Tuple.Create(c.Latitude, c.Longitude))
                .Where(p => !double.IsNaN(p.Item1) && !double.IsNaN(p.Item2)).ToList();
            double nearest = double.MaxValue;
            for (int i = 0; i < places.Count; i++)
            {
                var a = places[i];
                var b = i + 1 < places.Count ? places[i + 1] : a;
                double dx = b.Item1 - a.Item1, dy = b.Item2 - a.Item2;
                double length2 = dx * dx + dy * dy;
                double t = length2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((latitude - a.Item1) * dx + (longitude - a.Item2) * dy) / length2));
                double ex = a.Item1 + t * dx - latitude, ey = a.Item2 + t * dy - longitude;
                nearest = Math.Min(nearest, Math.Sqrt(ex * ex + ey * ey));
            }
            return nearest;
        }

        internal static IEnumerable<Coordinate> Coordinates(Base.Interfaces.IGeometry geometry)
        {
            var point = geometry as Point;
            if (point != null) return new[] { point.Coordinate };
            var line = geometry as LineString;
            if (line != null) return line.Coordinates;
            var polygon = geometry as Polygon;
            if (polygon != null) return polygon.Shell.Coordinates;
            var circle = geometry as Circle;
            if (circle != null) return new Coordinate[] { circle.Center };
            var arc = geometry as Arc;
            if (arc != null) return new Coordinate[] { arc.Center };
            return new Coordinate[0];
        }
    }
}

namespace Trimble.Ems.Maps.DataSource
{
    /// <summary>The features of one data set, read through the data manager.</summary>
    public class DatasetSourceReadOnly
    {
        public DatasetSourceReadOnly(int dataSetId)
        {
            DataSetId = dataSetId;
        }

        internal int DataSetId { get; private set; }

        internal IEnumerable<IGeoFeature> GetFeatures()
        {
            return PlatBase.GetManager<IDataManager>().GetFeatures((id, type, flags) => id == DataSetId);
        }
    }
}

namespace Trimble.Ems.Maps.Layers
{
    public class VectorLayer
    {
        public VectorLayer(MapProjection projection, DatasetSourceReadOnly source, StyleSheet style, Func<IGeoFeature, string> labeler, string name)
        {
            Projection = projection;
            Source = source;
            Style = style;
            Labeler = labeler;
            Name = name;
        }

        internal MapProjection Projection { get; private set; }
        internal DatasetSourceReadOnly Source { get; private set; }
        internal StyleSheet Style { get; private set; }
        internal Func<IGeoFeature, string> Labeler { get; private set; }
        internal string Name { get; private set; }
        internal bool IsClosed { get; private set; }

        public void Close()
        {
            IsClosed = true;
        }
    }
}

namespace Trimble.Ems.Maps.Renderer.Styles
{
    public enum PointType
    {
        Dot = 0,
        Cross
    }

    public class StyleSheet
    {
        public StyleSheet(int lineColor, int fillColor, int selectedColor)
        {
            LineColor = lineColor;
            FillColor = fillColor;
            SelectedColor = selectedColor;
        }

        internal int LineColor { get; private set; }
        internal int FillColor { get; private set; }
        internal int SelectedColor { get; private set; }
        public PointType PointType { get; set; }
    }
}

namespace Trimble.Ems.Maps.Tools
{
    public delegate void SelectedHandler(Coordinate coordinate, List<int> ids);

    /// <summary>Pan and select: a tap selects the features within SelectMargin pixels.</summary>
    public class PanSelectTool
    {
        public event SelectedHandler OnSelected;

        public int SelectMargin { get; set; }
        public bool SelectMultiple { get; set; }

        internal void Select(Coordinate coordinate, List<int> ids)
        {
            OnSelected?.Invoke(coordinate, ids);
        }
    }
}
