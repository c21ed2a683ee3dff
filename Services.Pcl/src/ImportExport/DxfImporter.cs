/*
 * Reads a DXF drawing one top-level entity at a time and turns points, lines, polylines,
 * lightweight polylines, circles, arcs and arc-aligned text into platform geometries. ReadBegin
 * loads the file, stores the SRID and WGS84 flags, looks up a CRS for non-WGS84 data and opens an
 * enumerator over the entities. ReadNext advances that enumerator and sends each entity through
 * GetGeometryFromEntity to a virtual builder for its type. Block references are expanded
 * recursively, carrying a chain of Delta objects so block-space coordinates can be mapped into
 * drawing space. Every coordinate passes through GetTransformedXYZ, and all builders share one
 * GeometryFactory and one per-importer key.
 */
using IxMilia.Dxf;
using	IxMilia.Dxf.Blocks;
using	IxMilia.Dxf.Entities;
using	IxMilia.Dxf.Header;
using	IxMilia.Dxf.Objects;
using	IxMilia.Dxf.Sections;
using System;
using System.Collections.Generic;
using Trimble.Ems;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Cross;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;

using Utils.Pcl;

namespace Services.Pcl.ImportExport
{
	using IxMilia.Dxf;
	using IxMilia.Dxf.Blocks;
	using IxMilia.Dxf.Entities;
	using IxMilia.Dxf.Objects;

	using Trimble.Ems.Base.Interfaces;
	using Trimble.Ems.Cross;
	using Trimble.Ems.Definition;
	using Trimble.Ems.Geometries;
	using Trimble.Ems.Lsi;

	using global::Utils.Pcl;
    using global::Utils.Pcl.Methods;
    using System.IO;
    using System.Collections;

	/// <summary>
	/// The expected call order is ReadBegin, then ReadNext until finished is true, then ReadEnd;
	/// Dispose releases the geometry factory and the stream that ReadBegin opened.
	/// </summary>
	[Code(Developers.IxbeVan)]
	public class DxfImporter : IImporter, IDisposable
	{
		#region Internal class
		/// <summary>
		/// This pairs a block reference with the block it points to, so block entities can be
		/// placed in drawing coordinates. For a reference inside another block, Outer is the
		/// delta of the enclosing insert.
		/// </summary>
		protected class Delta
		{
			public DxfInsert DxfInsert { get; private set; }
			public DxfBlock DxfBlock { get; private set; }
			public Delta Outer { get; private set; }

			public Delta(DxfInsert dxfInsert, DxfBlock dxfBlock, Delta outer = null)
			{
				this.DxfInsert = dxfInsert;
				this.DxfBlock = dxfBlock;
				this.Outer = outer;
			}

			// The X scale and the rotation of this insert combined with those of the enclosing inserts.
			public double XScaleFactor { get { return this.DxfInsert.XScaleFactor * (this.Outer == null ? 1 : this.Outer.XScaleFactor); } }
			/// <summary>
			/// Example: an inner insert with X scale 2 and rotation 30 inside an outer one with X
			/// scale 3 and rotation 45 gives XScaleFactor 6 and Rotation 75. Only radii and arc
			/// angles use these combined values; points use ConvertCoordinate instead.
			/// </summary>
			public double Rotation { get { return this.DxfInsert.Rotation + (this.Outer == null ? 0 : this.Outer.Rotation); } }
		}
		#endregion

		#region Internal fields
		/// <summary>
		/// The constructor replaces this with a fresh uuid, which becomes the key under which the
		/// shared GeometryFactory collects vertices. Polyline builders append a run index to it so
		/// each run gets its own key.
		/// </summary>
		protected readonly string topoKey = "";
		/// <summary>
		/// Created once per importer and disposed in Dispose; every builder reuses it.
		/// </summary>
		protected readonly GeometryFactory geoFactory;
		/// <summary>
		/// Set by ReadBegin; GetGeoFromDXFInsert searches its Blocks to resolve insert names.
		/// </summary>
		protected DxfFile dxfFile;
		protected bool isWgs84;
        private bool isFromLlh;
        /// <summary>
        /// Stays null when the file is WGS84, and GetTransformedXYZ then skips the projection to
        /// latitude and longitude.
        /// </summary>
        protected ICrs crs;

        /// <summary>
        /// Assigned only by ReadBegin, so calling ReadNext first dereferences a null field.
        /// </summary>
        protected IEnumerator<DxfEntity> entityIterator;

        /// <summary>
        /// Holds int.MinValue until ReadBegin stores the caller's SRID.
        /// </summary>
        protected int srid = int.MinValue;

		protected string name = "";

        /// <summary>
        /// Kept in a field so Dispose can release it after the read finishes.
        /// </summary>
        protected Stream stream;
        #endregion

        #region Constructor
        public DxfImporter()
        {
			topoKey = Uuid.NewUuid();
			geoFactory = new GeometryFactory();
        }
        #endregion

        #region Public fields
        /// <summary>
        /// Unit of the drawing's coordinates. It is read for every coordinate and radius, so set it
        /// before the first ReadNext; any value other than Feet or FeetUS is treated as meters.
        /// </summary>
        public DistanceType distanceType = DistanceType.Meter;
		#endregion

		#region Implementation Service Call
		/// <summary>
		/// ReadBegin sets up the class for calls to ReadNext.
		/// </summary>
		/// <param name="name">The name to import.</param>
		/// <param name="streamCreator">Creates the stream to read for the given name.</param>
		/// <param name="srid">The SRID of the file being imported, if known.</param>
		/// <param name="isWgs84">Is the coordinate WGS84 system</param>
		/// <param name="isFromLlh">Is the WGS84 if so LLH or XYZ</param>
		public bool ReadBegin(string name, Func<string, Stream> streamCreator, int srid, bool isWgs84, bool isFromLlh)
        {
            // The stream is stored before any check, so Dispose still releases it when ReadBegin
            // returns false.
            stream = streamCreator(name);
            if (!stream.CanRead)
            {
                return false;
            }
            try
            {
                // A load that throws is reported as false instead of being rethrown.
                dxfFile = DxfFile.Load(stream);
            }
            catch (Exception)
            {
                return false;
            }

			if(dxfFile == null)
				return false;

			this.name = name;
			this.srid = srid;
            this.isWgs84 = isWgs84;
            this.isFromLlh = isFromLlh;

            // The CRS is needed for the grid to LLH step in GetTransformedXYZ.
            if (!this.isWgs84)
            {
                ICrsManager crsManager = PlatBase.GetManager<ICrsManager>();
                crs = crsManager.GetCrsById(srid);
            }
            // Only top-level entities are enumerated; block contents are reached through Insert
            // entities during ReadNext.
            entityIterator = dxfFile.Entities.GetEnumerator();
			
			return true;
        }



		/// <summary>
		/// ReadNext reads the next individual geometry item from the DXF file, returning any attributes for the item.
		/// </summary>
		/// <param name="geometries">The geometries of the item.</param>
		/// <param name="attributes">A dictionary of DXF Attributes </param>
		/// <param name="finished">A boolean whether reading is finished</param>
		/// <returns>Failure to read in proper format/no more readable data (with finished set as false), or a list of geometries and attributes of the DXF read</returns>
		public bool ReadNext(out List<IGeometry> geometries, out Dictionary<string, string> attributes, out bool finished)
		{
			geometries = new List<IGeometry>();
			attributes = new Dictionary<string, string>();
			finished = false;

            // Each call consumes exactly one top-level entity. An unsupported type still returns
            // true with empty lists, so callers should keep calling until finished is true.
            if (entityIterator.MoveNext())
            {
                DxfEntity entity = entityIterator.Current;

                // A null entry returns false with finished still false.
                if (entity == null)
                    return false;
                
                // None of the builders in this class add anything to attributes, so it comes back
                // empty unless a subclass fills it.
                return GetGeometryFromEntity(entity, ref geometries, ref attributes);
			}
            else
            {
                // Running out of entities is the only path that sets finished; the call still
                // returns true with empty lists.
                finished = true;
            }

            return true;
		}


		/// <summary>
		/// ReadEnd ends the import.
		/// </summary>
		/// <param name="success">Did the importer close normally (true) or errornously (false)</param>
		public bool ReadEnd(bool success)
		{
			// Nothing is released here; Dispose does that.
			return true;
		}

        public void Dispose()
        {
            geoFactory.Dispose();
            if (stream != null)
                stream.Dispose();
        }
        #endregion

        #region Internal
        /// <summary>
        /// Transform order is fixed: insert chain first in drawing units, then unit conversion,
        /// then an x/y swap, then the optional projection. Example with meters and no delta:
        /// drawing point (10, 20, 5) gives X 20, Y 10, Z 5.
        /// </summary>
        protected bool GetTransformedXYZ(double x, double y, double z, out double X, out double Y, out double Z, out double latitude, out double longitude, out double height, Delta delta = null)
        {
            ConvertCoordinate(ref x, ref y, ref z, delta);

            X = DistanceUnitConvert(y);
            Y = DistanceUnitConvert(x);
            // When the converted height counts as a default value by Defaults.IsDefaultValue, zero
            // is stored instead.
            Z = Defaults.IsDefaultValue(DistanceUnitConvert(z)) ? 0:DistanceUnitConvert(z);
            latitude = 0;
            longitude = 0;
            height = 0;

            // crs is only set in ReadBegin when the file is not WGS84; a grid-scale job has none, and its points keep zero latitude and longitude.
            if (crs != null)
            {
                // X, Y and Z are already in meters and swapped here, so the CRS receives them in
                // the swapped order.
                crs.Transform(CoordinateTypes.Projected, X, Y, Z, CoordinateTypes.LLH, out latitude, out longitude, out height);
            }

            return true;
        }

        /// <summary>
        /// This maps a point from block space into drawing space using its insert. The order is:
        /// take the point relative to the block base point, scale, rotate, then shift onto the
        /// insert location. A scale factor of 0 is treated as "no scaling", so it cannot collapse
        /// the point. Without a delta the point passes through unchanged.
        /// </summary>
        private void ConvertCoordinate(ref double x, ref double y, ref double z, Delta delta = null)
        {
            if (delta != null)
            {
                // Worked example: block base (1,1,0), scale 2 on all axes, rotation 90 and
                // location (10,0,0) map block point (2,1,0) to (1,0), then (2,0), then (0,2), then
                // (10,2,0).
                x = x - delta.DxfBlock.BasePoint.X;
                y = y - delta.DxfBlock.BasePoint.Y;
                z = z - delta.DxfBlock.BasePoint.Z;

                if (delta.DxfInsert.XScaleFactor != 0)
                    x = x * delta.DxfInsert.XScaleFactor;
                if (delta.DxfInsert.YScaleFactor != 0)
                    y = y * delta.DxfInsert.YScaleFactor;
                if (delta.DxfInsert.ZScaleFactor != 0)
                    z = z * delta.DxfInsert.ZScaleFactor;

                if (delta.DxfInsert.Rotation != 0)
                {
                    double angle = UtilsUnitMethods.DegreeToRadian(delta.DxfInsert.Rotation);
                    double xx = x;
                    double yy = y;
                    // Standard counterclockwise rotation about Z; for example, 90 degrees turns
                    // (1,0) into (0,1). Z is not affected.
                    x = xx * Math.Cos(angle) - yy * Math.Sin(angle);
                    y = xx * Math.Sin(angle) + yy * Math.Cos(angle);
                }

                x = x + delta.DxfInsert.Location.X;
                y = y + delta.DxfInsert.Location.Y;
                z = z + delta.DxfInsert.Location.Z;

                // A nested insert's result is in the enclosing block's space; its insert maps it on.
                ConvertCoordinate(ref x, ref y, ref z, delta.Outer);
            }
        }

        /// <summary>
        /// Appends the geometries of one entity to the caller's list, passing delta through so
        /// entities inside blocks get mapped into drawing space. Entity types not listed add
        /// nothing.
        /// </summary>
        private bool GetGeometryFromEntity(DxfEntity entity, ref List<IGeometry> geometries, ref Dictionary<string, string> attributes, Delta delta = null)
		{
			switch (entity.EntityType)
			{
				case DxfEntityType.ModelPoint:
					geometries.AddRange(this.GetGeoFromDXFPoint(entity as DxfModelPoint, ref attributes, delta));
					break;
				case DxfEntityType.Insert:
					// The current delta becomes the outer delta of the nested insert, which builds
					// the chain that ConvertCoordinate walks.
					geometries.AddRange(this.GetGeoFromDXFInsert(entity as DxfInsert, ref attributes, delta));
					break;
				case DxfEntityType.Line:
					geometries.AddRange(this.GetGeoFromDXFLine(entity as DxfLine, ref attributes, delta));
					break;
				case DxfEntityType.Polyline:
					geometries.AddRange(this.GetGeoFromDXFPolyLine(entity as DxfPolyline, ref attributes, delta));
					break;
				case DxfEntityType.LwPolyline:
					geometries.AddRange(this.GetGeoFromDXFLwPolyLine(entity as DxfLwPolyline, ref attributes, delta));
					break;
				case DxfEntityType.Circle:
					geometries.AddRange(this.GetGeoFromDXFCircle(entity as DxfCircle, ref attributes, delta));
					break;
				case DxfEntityType.Arc:
					geometries.AddRange(this.GetGeoFromDXFArc(entity as DxfArc, ref attributes, delta));
					break;
				case DxfEntityType.ArcAlignedText:
					geometries.AddRange(this.GetGeoFromDXFArcAlignedText(entity as DxfArcAlignedText, ref attributes, delta));
					break;
				default:
					break;
			}
			return geometries != null;
        }

		#region Create geometries
		protected virtual List<IGeometry> GetGeoFromDXFPoint(DxfModelPoint point, ref Dictionary<string, string> attributes, Delta delta = null)
		{
			var genericPointBase = new List<IGeometry>();

            double X, Y, Z, latitude, longitude, height;
            if (!GetTransformedXYZ(point.Location.X, point.Location.Y, point.Location.Z, out X, out Y, out Z, out latitude, out longitude, out height, delta))
            {
                return null;
            }

            // A point is a single-vertex geometry under topoKey, passed with true and read back
            // immediately as a Point.
            this.geoFactory.SetGeometry(this.topoKey, X, Y, Z, CoordinateType.Projected, latitude, longitude, height, true);
            var points = this.geoFactory.GetGeometry<Point>(this.topoKey);

			genericPointBase.Add(points);
			return genericPointBase;
		}

		/// <summary>
		/// This expands a block reference into the geometries of every block with a matching name.
		/// Each entity is transformed by this insert and its block base point, then by the
		/// enclosing inserts (outer) of a nested reference. Unsupported entity types inside the
		/// block add nothing.
		/// </summary>
		protected virtual List<IGeometry> GetGeoFromDXFInsert(DxfInsert insert, ref Dictionary<string, string> attributes, Delta outer = null)
		{
			var genericPointBase = new List<IGeometry>();
			foreach (DxfBlock block in this.dxfFile.Blocks)
			{
				// Names are compared with ordinal, case-sensitive string equality. Every block
				// with the name is expanded, and no match gives an empty list.
				if (block.Name == insert.Name)
				{
                    // A new Delta is made for each matching block, so the block's base point and
                    // this insert are paired correctly.
                    Delta delta = new Delta(insert, block, outer);
                    for (int i=0;i<block.Entities.Count;i++)
					{
                        // Entities are appended to the same list, and the same attributes
                        // dictionary is shared across the whole block.
                        this.GetGeometryFromEntity(block.Entities[i], ref genericPointBase, ref attributes, delta);
                    }
				}
			}
			return genericPointBase;
		}

		protected virtual List<IGeometry> GetGeoFromDXFLine(DxfLine line, ref Dictionary<string, string> attributes, Delta delta = null)
		{
			var geo = new List<IGeometry>();

            double X, Y, Z, latitude, longitude, height;
            if (!GetTransformedXYZ(line.P1.X, line.P1.Y, line.P1.Z, out X, out Y, out Z, out latitude, out longitude, out height, delta))
            {
                return null;
            }

            // The first endpoint uses the factory's default for the last argument, the second
            // passes false, and the result is read back as one LineString under topoKey.
            this.geoFactory.SetGeometry(this.topoKey, X, Y, Z, CoordinateType.Projected, latitude, longitude, height);

            if (!GetTransformedXYZ(line.P2.X, line.P2.Y, line.P2.Z, out X, out Y, out Z, out latitude, out longitude, out height, delta))
            {
                return null;
            }
            this.geoFactory.SetGeometry(this.topoKey, X, Y, Z, CoordinateType.Projected, latitude, longitude, height, false);

			var points = this.geoFactory.GetGeometry<LineString>(this.topoKey);
			geo.Add(points);

			return geo;
		}

        protected virtual List<IGeometry> GetGeoFromDXFPolyLine(DxfPolyline line, ref Dictionary<string, string> attributes, Delta delta = null)
        {
            var geo = new List<IGeometry>();

			double X, Y, Z, latitude, longitude, height;

            // cuttedList collects segments whose starting vertex has a bulge, which become arcs.
            // lineList collects runs of consecutive straight segments, and each run becomes one
            // line string.
            List<Tuple<DxfVertex, DxfVertex>> cuttedList = new List<Tuple<DxfVertex, DxfVertex>>();
            List<List<Tuple<DxfVertex, DxfVertex>>> lineList = new List<List<Tuple<DxfVertex, DxfVertex>>>();

            List<Tuple<DxfVertex, DxfVertex>> lastLine = null;
            // Example: open polyline A,B,C,D with a bulge only on B gives run [A-B], arc B-C and
            // run [C-D]. D starts no segment because the polyline is open; if it were closed, D
            // would pair with A.
            for (int i = 0; i < line.Vertices.Count; i++)
            {
                if (line.IsClosed || i + 1 < line.Vertices.Count)
                {
                    // The bulge on a segment's starting vertex decides its shape.
                    if (line.Vertices[i].Bulge != 0)
                    {
                        if (line.IsClosed == true && i + 1 == line.Vertices.Count)
                        {
                            cuttedList.Add(new Tuple<DxfVertex, DxfVertex>(line.Vertices[i], line.Vertices[0]));
                        }
                        else if (i + 1 < line.Vertices.Count)
                        {
                            cuttedList.Add(new Tuple<DxfVertex, DxfVertex>(line.Vertices[i], line.Vertices[i + 1]));
                        }
                        // Clearing the run here makes the next straight segment start a new line
                        // string instead of jumping across the arc.
                        lastLine = null;
                    }
                    else
                    {
                        if (lastLine == null)
                        {
                            lastLine = new List<Tuple<DxfVertex, DxfVertex>>();
                            lineList.Add(lastLine);
                        }
                        if (line.IsClosed == true && i + 1 == line.Vertices.Count)
                        {
                            lastLine.Add(new Tuple<DxfVertex, DxfVertex>(line.Vertices[i], line.Vertices[0]));
                        }
                        else if (i + 1 < line.Vertices.Count)
                        {
                            lastLine.Add(new Tuple<DxfVertex, DxfVertex>(line.Vertices[i], line.Vertices[i + 1]));
                        }
                    }
                }
            }

            // All arcs are emitted before any line string, so the output order does not follow
            // vertex order.
            foreach (var v in cuttedList)
            {
                // The arc is built from raw drawing x and y and then sent through GetGeoFromDXFArc
                // with delta, so it gets the same insert mapping and unit conversion as straight
                // segments. Vertex Z is not used.
                DxfArc dxfArc = CreateDxfArcFrom2PBulge(v.Item1.Location.X, v.Item1.Location.Y, v.Item2.Location.X, v.Item2.Location.Y, v.Item1.Bulge);
                var list = GetGeoFromDXFArc(dxfArc, ref attributes, delta);
                geo.AddRange(list);
            }

            for (int v = 0; v < lineList.Count; v++)
            {
                for (int i = 0; i < lineList[v].Count; i++)
                {
                    if (i == 0)
                    {
                        // The height is passed as 0 for every polyline vertex, both here and
                        // below.
                        if (!GetTransformedXYZ(lineList[v][i].Item1.Location.X, lineList[v][i].Item1.Location.Y, 0, out X, out Y, out Z, out latitude, out longitude, out height, delta))
                        {
                            return null;
                        }

                        // Appending the run index to topoKey gives each run its own factory key.
                        // The first vertex of a run is passed with true and the rest with false.
                        this.geoFactory.SetGeometry(this.topoKey+v, X, Y, Z, CoordinateType.Projected, latitude, longitude, height, true);
                    }

                    if (!GetTransformedXYZ(lineList[v][i].Item2.Location.X, lineList[v][i].Item2.Location.Y, 0, out X, out Y, out Z, out latitude, out longitude, out height, delta))
                    {
                        return null;
                    }
                    this.geoFactory.SetGeometry(this.topoKey+v, X, Y, Z, CoordinateType.Projected, latitude, longitude, height, false);
                }


                // One LineString is read back per run after all its vertices have been set.
                var points = this.geoFactory.GetGeometry<LineString>(this.topoKey+v);
                geo.Add(points);

                
            }

            return geo;
        }

        /// <summary>
        /// This follows the same segmentation as GetGeoFromDXFPolyLine, but these vertices carry X,
        /// Y and Bulge directly rather than through a Location point.
        /// </summary>
        protected virtual List<IGeometry> GetGeoFromDXFLwPolyLine(DxfLwPolyline line, ref Dictionary<string, string> attributes, Delta delta = null)
        {
            var geo = new List<IGeometry>();

            double X, Y, Z, latitude, longitude, height;

            List<Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>> cuttedList = new List<Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>>();
            List<List<Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>>> lineList = new List<List<Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>>>();

            List<Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>> lastLine = null;
            for (int i=0;i<line.Vertices.Count;i++)
            {
                if (line.IsClosed || i+1 < line.Vertices.Count)
                {
                    if (line.Vertices[i].Bulge != 0)
                    {
                        if (line.IsClosed == true && i + 1 == line.Vertices.Count)
                        {
                            cuttedList.Add(new Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>(line.Vertices[i], line.Vertices[0]));
                        }
                        else if( i + 1 < line.Vertices.Count)
                        {
                            cuttedList.Add(new Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>(line.Vertices[i], line.Vertices[i + 1]));
                        }
                        lastLine = null;
                    }
                    else
                    {
                        if (lastLine == null)
                        {
                            lastLine = new List<Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>>();
                            lineList.Add(lastLine);
                        }
                        if (line.IsClosed == true && i + 1 == line.Vertices.Count)
                        {
                            lastLine.Add(new Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>(line.Vertices[i], line.Vertices[0]));
                        }
                        else if (i + 1 < line.Vertices.Count)
                        {
                            lastLine.Add(new Tuple<DxfLwPolylineVertex, DxfLwPolylineVertex>(line.Vertices[i], line.Vertices[i + 1]));
                        }
                    }
                }
            }

            foreach (var v in cuttedList)
            {
                // The bulge comes from the segment's starting vertex; for a closed polyline, the
                // last vertex's bulge shapes the closing segment back to vertex 0.
                DxfArc dxfArc = CreateDxfArcFrom2PBulge(v.Item1.X, v.Item1.Y, v.Item2.X, v.Item2.Y, v.Item1.Bulge);
                var list = GetGeoFromDXFArc(dxfArc, ref attributes, delta);
                geo.AddRange(list);
            }

            for (int v=0;v<lineList.Count;v++)
            {
                for (int i = 0; i < lineList[v].Count; i++)
                {
                    if (i == 0)
                    {
                        if (!GetTransformedXYZ(lineList[v][i].Item1.X, lineList[v][i].Item1.Y, 0, out X, out Y, out Z, out latitude, out longitude, out height, delta))
                        {
                            return null;
                        }

                        this.geoFactory.SetGeometry(this.topoKey+v, X, Y, Z, CoordinateType.Projected, latitude, longitude, height, true);
                    }

                    if (!GetTransformedXYZ(lineList[v][i].Item2.X, lineList[v][i].Item2.Y, 0, out X, out Y, out Z, out latitude, out longitude, out height, delta))
                    {
                        return null;
                    }
                    this.geoFactory.SetGeometry(this.topoKey+v, X, Y, Z, CoordinateType.Projected, latitude, longitude, height, false);
                }
                

                var points = this.geoFactory.GetGeometry<LineString>(this.topoKey+v);
                geo.Add(points);
                
                        
            }            

            return geo;
        }

        protected virtual List<IGeometry> GetGeoFromDXFCircle(DxfCircle circle, ref Dictionary<string, string> attributes, Delta delta = null)
        {
            var geo = new List<IGeometry>();

            double X, Y, Z, latitude, longitude, height;
            if (!GetTransformedXYZ(circle.Center.X, circle.Center.Y, circle.Center.Z, out X, out Y, out Z, out latitude, out longitude, out height, delta))
            {
                return null;
            }

            // Only the X scale factor of the insert (and of enclosing inserts) scales the radius. A
            // scale of 0 here gives radius 0, unlike point scaling, where 0 means unscaled.
            var points = new Circle(X, Y, Z, this.DistanceUnitConvert(delta == null ? circle.Radius : circle.Radius * delta.XScaleFactor), CoordinateType.Projected, latitude, longitude, height);
            geo.Add(points);

			return geo;
        }



        protected virtual List<IGeometry> GetGeoFromDXFArc(DxfArc arc, ref Dictionary<string, string> attributes, Delta delta = null)
        {
            var geo = new List<IGeometry>();

            double X, Y, Z, latitude, longitude, height;
            if (!GetTransformedXYZ(arc.Center.X, arc.Center.Y, arc.Center.Z, out X, out Y, out Z, out latitude, out longitude, out height, delta))
            {
                return null;
            }
            
            // Start and end angles are in degrees and are offset by the insert rotation (with
            // that of enclosing inserts). The radius uses the X scale only.
            var points = new Arc(X, Y, Z, CoordinateType.Projected, this.DistanceUnitConvert(delta == null ? arc.Radius : arc.Radius * delta.XScaleFactor), delta == null ? arc.StartAngle : arc.StartAngle + delta.Rotation, delta == null ? arc.EndAngle : arc.EndAngle + delta.Rotation, latitude, longitude, height);
            geo.Add(points);

			return geo;
		}

        /// <summary>
        /// Only the arc that the text follows is imported, built from CenterPoint, ArcRadius and
        /// the start and end angles in the same way as GetGeoFromDXFArc; no text content is read.
        /// </summary>
        protected virtual List<IGeometry> GetGeoFromDXFArcAlignedText(DxfArcAlignedText arc, ref Dictionary<string, string> attributes, Delta delta = null)
        {
            var geo = new List<IGeometry>();

            double X, Y, Z, latitude, longitude, height;
            if (!GetTransformedXYZ(arc.CenterPoint.X, arc.CenterPoint.Y, arc.CenterPoint.Z, out X, out Y, out Z, out latitude, out longitude, out height, delta))
            {
                return null;
            }

            var points = new Arc(X, Y, Z, CoordinateType.Projected, this.DistanceUnitConvert(delta == null ? arc.ArcRadius : arc.ArcRadius * delta.XScaleFactor), delta == null ? arc.StartAngle : arc.StartAngle + delta.Rotation, delta == null ? arc.EndAngle : arc.EndAngle + delta.Rotation, latitude, longitude, height);
            geo.Add(points);

            return geo;
        }
        #endregion

        /// <summary>
        /// Feet and FeetUS values are converted to meters through UtilsUnitMethods; meters and any
        /// other value are returned unchanged.
        /// </summary>
        private double DistanceUnitConvert(double distance)
        {
            if (this.distanceType == DistanceType.Meter)
                return distance;
            if (this.distanceType == DistanceType.Feet)
                return UtilsUnitMethods.FeetToMeter(distance);
			if (this.distanceType == DistanceType.FeetUS)
				return UtilsUnitMethods.FeetUSToMeter(distance);
            return distance;
        }

        /// <summary>
        /// Rebuilds a polyline bulge segment as a DXF arc. The included angle is 4·atan(bulge), and
        /// the radius is half the chord divided by sin of half that angle. Example: start (0,0),
        /// end (2,0) and bulge tan(22.5°) ≈ 0.4142 give alfa 90°, half chord 1, r ≈ 1.414, centre
        /// offset 1, centre (1,1), start angle -135 and end angle -45.
        /// </summary>
        private DxfArc CreateDxfArcFrom2PBulge(double XStart, double YStart, double XEnd, double YEnd, double bulge)
        {
            var alfa = Math.Atan(bulge) * 4;
            DxfLwPolylineVertex v1 = new DxfLwPolylineVertex();
            v1.X = (XStart + XEnd) / 2;
            v1.Y = (YStart + YEnd) / 2;
            var length = Math.Sqrt(Math.Pow(XStart - XEnd, 2) + Math.Pow(YStart - YEnd, 2)) / 2;
            var r = Math.Abs(length / Math.Sin(alfa / 2));
            // This is the distance from the chord midpoint to the centre. Abs keeps rounding from
            // producing a square root of a small negative number when the chord equals the
            // diameter (bulge ±1).
            var dis2 = Math.Sqrt(Math.Abs(Math.Pow(r, 2) - (Math.Pow(length, 2))));
            var angleR = GetAngle(YEnd - YStart, XEnd - XStart);
            // The centre lies on the chord's perpendicular: to the left of the start-to-end
            // direction for a positive bulge and to the right for a negative one.
            if (bulge > 0)
                angleR += Math.PI / 2;
            else
                angleR -= Math.PI / 2;
            // When |bulge| > 1 the included angle exceeds 180°, and the centre moves to the other
            // side of the chord so the longer arc is produced.
            if (Math.Abs(alfa) > Math.PI)
                dis2 *= -1;
            var x2 = dis2 * Math.Cos(angleR);
            var y2 = dis2 * Math.Sin(angleR);
            x2 += v1.X;
            y2 += v1.Y;
            var angleA = GetAngle(YStart - (y2), XStart - (x2));
            var angleB = GetAngle(YEnd - (y2), XEnd - (x2));
            // DXF arcs run counterclockwise from start angle to end angle, so a negative
            // (clockwise) bulge swaps the two angles to describe the same arc.
            if (bulge > 0)
                return new DxfArc(new DxfPoint(x2, y2, 0d), r, UtilsUnitMethods.RadianToDegree(angleA), UtilsUnitMethods.RadianToDegree(angleB));
            else
                return new DxfArc(new DxfPoint(x2, y2, 0d), r, UtilsUnitMethods.RadianToDegree(angleB), UtilsUnitMethods.RadianToDegree(angleA));
        }

        /// <summary>
        /// Arguments are in Atan2 order: y first, then x.
        /// </summary>
        private double GetAngle(double y, double x)
        {
            return CorrectAngle(Math.Atan2(y, x));
        }

        private double CorrectAngle(double a)
        {
            // Keeps the angle in the range (-π, π]; with Atan2 input, only -π changes, becoming π.
            return Math.PI + ((a - Math.PI) % (2 * Math.PI));
        }

        private DxfArc CreateDxfArcFrom2PBulgeEx(double XStart, double YStart, double XEnd, double YEnd, double bulge)
        {
            var alfa = Math.Atan(bulge) * 4;

            DxfLwPolylineVertex v1 = new DxfLwPolylineVertex();
            v1.X = (XStart + XEnd) / 2;
            v1.Y = (YStart + YEnd) / 2;

            var distance = Math.Sqrt(Math.Pow(XStart - XEnd, 2) + Math.Pow(YStart - YEnd, 2));
            var r = Math.Abs(distance / 2 / Math.Sin(alfa / 2));

            double newX = 0, newY = 0; 
            if(bulge>0)
            {
                newX = v1.X + Math.Sqrt(Math.Pow(r, 2) - Math.Pow(distance / 2, 2)) * (YStart - YEnd) / distance;
                newY = v1.Y + Math.Sqrt(Math.Pow(r, 2) - Math.Pow(distance / 2, 2)) * (XEnd - XStart) / distance;   
            }
            else
            {
                newX = v1.X - Math.Sqrt(Math.Pow(r, 2) - Math.Pow(distance / 2, 2)) * (YStart - YEnd) / distance;
                newY = v1.Y - Math.Sqrt(Math.Pow(r, 2) - Math.Pow(distance / 2, 2)) * (XEnd - XStart) / distance;
            }

            var angleA = GetAngle(YStart - (newY), XStart - (newX));
            var angleB = GetAngle(YEnd - (newY), XEnd - (newX));

            if (bulge > 0)
                return new DxfArc(new DxfPoint(newX, newY, 0d), r, UtilsUnitMethods.RadianToDegree(angleA), UtilsUnitMethods.RadianToDegree(angleB));
            else
                return new DxfArc(new DxfPoint(newX, newY, 0d), r, UtilsUnitMethods.RadianToDegree(angleB), UtilsUnitMethods.RadianToDegree(angleA));
        }


        #endregion
    }
}
