/*
 * Converts geo features between their geometry-plus-string-attribute form and flat poco objects,
 * and holds small helpers used alongside them. Reading goes from a feature through the XToXPoco
 * methods, which take coordinates from the geometry via SetCoordinate and everything else from the
 * attribute dictionary via the GetAttribute family. Writing goes the other way through the
 * GetXAttributes methods, which rebuild that dictionary from a poco. Most doubles travel as
 * invariant-culture text with NaN as an empty string, times as fourteen-digit text, enums by name
 * and nested points as JSON through SerialContent and DeserialContent, so the reader and the
 * writer of a key must keep the same form. The class is static, and its only state is one shared
 * GeometryFactory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Services.Pcl.Poco;
using Trimble.Ems.Base;
using Trimble.Ems.Bsi.Platform;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace Services.Pcl.Utils {
	/// <summary>
	/// Static helpers only; the methods whose first parameter is marked this can also be called as
	/// extensions, as in feature.PointToGeometryPointPoco(crs) or record.GetStationRecordName().
	/// </summary>
	public static class ServiceMethod {
		/// <summary>
		/// Created once when the class is initialised and handed out by GeoFactory, so every caller
		/// shares this one instance.
		/// </summary>
		private static GeometryFactory geometryFactory = new GeometryFactory();

		/// <summary>
		/// Fills pointPoco from coordinate in two passes. The first pass stores the coordinate in
		/// the triple its type names (WGS84: Latitude/Longitude/Height; Coordinate:
		/// North/East/Elevation; Geocentric: X/Y/Z). For WGS84 and Geocentric only, it also uses
		/// crsDefault to derive the other one of those two. The second pass uses crs to derive the
		/// projected triple, or for Coordinate input both the geographic and the Cartesian triples.
		/// A null crs or crsDefault skips its pass and leaves those fields as they were, and a
		/// failed Transform sets them to NaN.
		/// </summary>
		public static void SetCoordinate(GeometryPointPoco pointPoco, Coordinate coordinate, ICrs crs, ICrs crsDefault) {
			// CoordinateType is copied first because every branch below, in both passes, keys on
			// it; a type that matches none of the three leaves every coordinate field untouched.
			pointPoco.CoordinateType = coordinate.CoordinateType;
			if(pointPoco.CoordinateType == CoordinateType.WGS84) {
				// X goes to Latitude and Y to Longitude; GetXYZFromPosition reads them back in the
				// same order.
				pointPoco.Latitude = coordinate.X;
				pointPoco.Longitude = coordinate.Y;
				// Only a CoordinateZ carries Z, so the cast is guarded by Is3D; a 2D point stores
				// NaN as its height.
				pointPoco.Height = coordinate.Is3D ? ((CoordinateZ)coordinate).Z : double.NaN;
				if(crsDefault != null) {
					double[] geocentricCoordinates = new double[3];
					// A height that IsDefaultValue flags is sent as 0, so the transform still gets
					// a number; the stored Height keeps its own value.
					if(crsDefault.Transform(CoordinateTypes.Geographic, pointPoco.Latitude, pointPoco.Longitude, pointPoco.Height.IsDefaultValue() ? 0 : pointPoco.Height, CoordinateTypes.Cartesian, out geocentricCoordinates[0], out geocentricCoordinates[1], out geocentricCoordinates[2])) {
						pointPoco.X = geocentricCoordinates[0];
						pointPoco.Y = geocentricCoordinates[1];
						pointPoco.Z = geocentricCoordinates[2];
					} else {
						// On failure the Cartesian triple is set to NaN rather than left holding
						// earlier values, so a failed conversion shows in the poco.
						pointPoco.X = double.NaN;
						pointPoco.Y = double.NaN;
						pointPoco.Z = double.NaN;
					}
				}
			} else if(pointPoco.CoordinateType == CoordinateType.Coordinate) {
				// For grid input crsDefault is not used at all; the geographic and Cartesian
				// triples come only from crs in the second pass.
				pointPoco.North = coordinate.X;
				pointPoco.East = coordinate.Y;
				pointPoco.Elevation = coordinate.Is3D ? ((CoordinateZ)coordinate).Z : double.NaN;
			} else if(pointPoco.CoordinateType == CoordinateType.Geocentric) {
				pointPoco.X = coordinate.X;
				pointPoco.Y = coordinate.Y;
				pointPoco.Z = coordinate.Is3D ? ((CoordinateZ)coordinate).Z : double.NaN;
				if(crsDefault != null) {
					double[] geodeticCoordinates = new double[3];
					// This is the mirror of the WGS84 branch: Cartesian to geographic, with an
					// unset Z sent as 0 and NaN stored on failure.
					if(crsDefault.Transform(CoordinateTypes.Cartesian, pointPoco.X, pointPoco.Y, pointPoco.Z.IsDefaultValue() ? 0 : pointPoco.Z, CoordinateTypes.Geographic, out geodeticCoordinates[0], out geodeticCoordinates[1], out geodeticCoordinates[2])) {
						pointPoco.Latitude = geodeticCoordinates[0];
						pointPoco.Longitude = geodeticCoordinates[1];
						pointPoco.Height = geodeticCoordinates[2];
					} else {
						pointPoco.Latitude = double.NaN;
						pointPoco.Longitude = double.NaN;
						pointPoco.Height = double.NaN;
					}
				}
			}
			//set local coordinate
			if(crs != null) {
				// There are three scratch buffers for the out values; each branch fills only the
				// ones it uses.
				double[] geodeticCoordinatesTemp = new double[3];
				double[] projectedCoordinatesTemp = new double[3];
				double[] geocentricCoordinatesTemp = new double[3];
				if(pointPoco.CoordinateType == CoordinateType.WGS84) {
					// Geographic to projected: a WGS84 point with no height sends 0, and the
					// returned grid triple goes to North/East/Elevation.
					if(crs.Transform(CoordinateTypes.Geographic, pointPoco.Latitude, pointPoco.Longitude, pointPoco.Height.IsDefaultValue() ? 0 : pointPoco.Height, CoordinateTypes.Projected, out projectedCoordinatesTemp[0], out projectedCoordinatesTemp[1], out projectedCoordinatesTemp[2])) {
						pointPoco.North = projectedCoordinatesTemp[0];
						pointPoco.East = projectedCoordinatesTemp[1];
						pointPoco.Elevation = projectedCoordinatesTemp[2];
					} else {
						pointPoco.North = double.NaN;
						pointPoco.East = double.NaN;
						pointPoco.Elevation = double.NaN;
					}
				} else if(pointPoco.CoordinateType == CoordinateType.Coordinate) {
					// Grid input is turned into both other triples by two separate calls, each
					// with its own NaN fallback, so one can succeed while the other fails.
					if(crs.Transform(CoordinateTypes.Projected, pointPoco.North, pointPoco.East, pointPoco.Elevation.IsDefaultValue() ? 0 : pointPoco.Elevation, CoordinateTypes.Geographic, out geodeticCoordinatesTemp[0], out geodeticCoordinatesTemp[1], out geodeticCoordinatesTemp[2])) {
						pointPoco.Latitude = geodeticCoordinatesTemp[0];
						pointPoco.Longitude = geodeticCoordinatesTemp[1];
						pointPoco.Height = geodeticCoordinatesTemp[2];
					} else {
						pointPoco.Latitude = double.NaN;
						pointPoco.Longitude = double.NaN;
						pointPoco.Height = double.NaN;
					}
					if(crs.Transform(CoordinateTypes.Projected, pointPoco.North, pointPoco.East, pointPoco.Elevation.IsDefaultValue() ? 0 : pointPoco.Elevation, CoordinateTypes.Cartesian, out geocentricCoordinatesTemp[0], out geocentricCoordinatesTemp[1], out geocentricCoordinatesTemp[2])) {
						pointPoco.X = geocentricCoordinatesTemp[0];
						pointPoco.Y = geocentricCoordinatesTemp[1];
						pointPoco.Z = geocentricCoordinatesTemp[2];
					} else {
						pointPoco.X = double.NaN;
						pointPoco.Y = double.NaN;
						pointPoco.Z = double.NaN;
					}
				} else if(pointPoco.CoordinateType == CoordinateType.Geocentric) {
					// Cartesian to projected; the geographic triple for this type came from
					// crsDefault in the first pass, not from crs.
					if(crs.Transform(CoordinateTypes.Cartesian, pointPoco.X, pointPoco.Y, pointPoco.Z.IsDefaultValue() ? 0 : pointPoco.Z, CoordinateTypes.Projected, out projectedCoordinatesTemp[0], out projectedCoordinatesTemp[1], out projectedCoordinatesTemp[2])) {
						pointPoco.North = projectedCoordinatesTemp[0];
						pointPoco.East = projectedCoordinatesTemp[1];
						pointPoco.Elevation = projectedCoordinatesTemp[2];
					} else {
						pointPoco.North = double.NaN;
						pointPoco.East = double.NaN;
						pointPoco.Elevation = double.NaN;
					}
				}
			}
		}

		/// <summary>
		/// Returns the stored string, or an empty one when the key is absent. Any exception, such
		/// as from a null feature or a null Attributes, also yields an empty string, so callers
		/// cannot tell a missing value from a failed read; the typed readers below treat both the
		/// same way.
		/// </summary>
		public static string GetAttribute(IGeoFeature geometryFeature, string key) {
			try {
				if(geometryFeature.Attributes.ContainsKey(key)) {
					return geometryFeature.Attributes[key];
				} else {
					return string.Empty;
				}

			} catch(Exception e) {
			    e.ToString();
				return string.Empty;
			}
		}

		/// <summary>
		/// A missing or unreadable time gives DateTime.MinValue.
		/// </summary>
		static DateTime GetAttributeDateTime(IGeoFeature geometryFeature, string key) {
			DateTime result;
			// The format must match what GetPointAttributes writes for TimeStampStart and
			// TimeStampEnd: fourteen digits from year to second, parsed with the invariant culture
			// and no extra styles. Any separator, fraction or surrounding space fails and gives
			// MinValue, and a MinValue that was written out reads back as MinValue.
			return DateTime.TryParseExact(GetAttribute(geometryFeature, key), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
		}

		/// <summary>
		/// Text that DoubleTryParse rejects, and any exception, both give NaN, which is the value
		/// the writers below store as an empty string.
		/// </summary>
		static double GetAttributeDouble(IGeoFeature geometryFeature, string key) {
			try {
				double result;
			    if (!ValueParseMethods.DoubleTryParse(GetAttribute(geometryFeature, key), out result)) {
			        return double.NaN;
			    }
			    return result;
			} catch(Exception e) {
                e.ToString();
				return double.NaN;
			}
		}

		/// <summary>
		/// Indexes Attributes directly, so a missing key throws and lands in the catch, which then
		/// deserializes an empty string instead; what that yields is up to JsonNetSerializer. An
		/// exception from that second call is not caught here.
		/// </summary>
		static T GetAttributeTemplte<T>(IGeoFeature geometryFeature, string key) {
			try {
				return DeserialContent<T>(geometryFeature.Attributes[key]);
			} catch(Exception e) {
			    e.ToString();
				return DeserialContent<T>(string.Empty);
			}
		}

		/// <summary>
		/// Adds the key or overwrites it. Any exception is swallowed, so a failed write goes
		/// unreported to the caller.
		/// </summary>
		public static void SetAttribute(IGeoFeature geometryFeature, string key, string value) {
			try {
				if(geometryFeature.Attributes.ContainsKey(key)) {
					geometryFeature.Attributes[key] = value;
				} else {
					geometryFeature.Attributes.Add(key, value);
				}
			} catch(Exception e) {
			    e.ToString();
			}
		}

		/// <summary>
		/// Builds a full PointPoco: identity fields from the feature, coordinates through
		/// SetCoordinate, and every other field from attributes through the typed readers. It
		/// returns null when the geometry is not a Point, and an empty PointPoco rather than null
		/// when anything throws, so callers can tell the two cases apart.
		/// </summary>
		public static PointPoco PointToPointPoco(IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			try {
				Point point = geometryFeature.Geometry as Point;
				if(point == null) {
					return null;
				}
				PointPoco pointPoco = new PointPoco {
					Id = geometryFeature.Id,
					Flags = geometryFeature.Flags,
					DataSetId = geometryFeature.DataSetId,
					UpdateTime = geometryFeature.UpdatedUtc
				};
				// If SetCoordinate or any read below throws, this half-filled poco is dropped and
				// the catch returns a blank one.
				SetCoordinate(pointPoco, point.Coordinate, crs, crsDefault);
				pointPoco.Name = GetAttribute(geometryFeature, PointAttribute.Name);
				pointPoco.Code = GetAttribute(geometryFeature, PointAttribute.Code);
				pointPoco.AntennaHeight = GetAttributeDouble(geometryFeature, PointAttribute.AntennaHeight);
				pointPoco.HPrecision = GetAttributeDouble(geometryFeature, PointAttribute.HPrecision);
				pointPoco.VPrecision = GetAttributeDouble(geometryFeature, PointAttribute.VPrecision);
				pointPoco.PDOP = GetAttributeDouble(geometryFeature, PointAttribute.PDOP);
				pointPoco.SolutionType = GetAttribute(geometryFeature, PointAttribute.SolutionType);
				pointPoco.OffsetNorth = GetAttributeDouble(geometryFeature, PointAttribute.OffsetNorth);
				pointPoco.OffsetEast = GetAttributeDouble(geometryFeature, PointAttribute.OffsetEast);
				pointPoco.OffsetUp = GetAttributeDouble(geometryFeature, PointAttribute.OffsetUp);
				// Attribute keys and poco fields don't always share a name: ReferenceFrame feeds
				// ReferenceSystemReferenceFrame and ScaleFactor feeds CombineScaleFactor, and
				// GetPointAttributes writes with the same pairs.
				pointPoco.ReferenceSystemReferenceFrame = GetAttribute(geometryFeature, PointAttribute.ReferenceFrame);
				pointPoco.ReferenceSystemEpoch = GetAttributeDouble(geometryFeature, PointAttribute.ReferenceSystemEpoch);
				pointPoco.ReferenceSystemTectonicPlate = GetAttribute(geometryFeature, PointAttribute.ReferenceSystemTectonicPlate);
				pointPoco.RtxPositionType = GetAttribute(geometryFeature, PointAttribute.RTXPositionType);
				pointPoco.LatitudeRTX = GetAttributeDouble(geometryFeature, PointAttribute.LatitudeRTX);
				pointPoco.LongitudeRTX = GetAttributeDouble(geometryFeature, PointAttribute.LongitudeRTX);
				pointPoco.HeightRTX = GetAttributeDouble(geometryFeature, PointAttribute.HeightRTX);
				pointPoco.HA = GetAttributeDouble(geometryFeature, PointAttribute.HA);
				pointPoco.VA = GetAttributeDouble(geometryFeature, PointAttribute.VA);
				pointPoco.SD = GetAttributeDouble(geometryFeature, PointAttribute.SD);
				pointPoco.InstrumentHeight = GetAttributeDouble(geometryFeature, PointAttribute.InstrumentHeight);
				pointPoco.TargetHeight = GetAttributeDouble(geometryFeature, PointAttribute.TargetHeight);
				pointPoco.CombineScaleFactor = GetAttributeDouble(geometryFeature, PointAttribute.ScaleFactor);
				pointPoco.StationName = GetAttribute(geometryFeature, PointAttribute.StationName);
				pointPoco.StationNorth = GetAttributeDouble(geometryFeature, PointAttribute.StationNorth);
				pointPoco.StationEast = GetAttributeDouble(geometryFeature, PointAttribute.StationEast);
				pointPoco.StationElevation = GetAttributeDouble(geometryFeature, PointAttribute.StationElevation);
				// This builds a new ECEFDeltas from whatever the three reads give, even when
				// GetPointAttributes skipped those keys because ECEFDeltas was null.
				pointPoco.ECEFDeltas = new ECEFDeltas(GetAttributeDouble(geometryFeature, PointAttribute.ECEFDeltas_DeltaX),
													  GetAttributeDouble(geometryFeature, PointAttribute.ECEFDeltas_DeltaY),
													  GetAttributeDouble(geometryFeature, PointAttribute.ECEFDeltas_DeltaZ));
				pointPoco.SuiteName = GetAttribute(geometryFeature, PointAttribute.SuiteName);
				pointPoco.TimeStampStart = GetAttributeDateTime(geometryFeature, PointAttribute.TimeStampStart);
				pointPoco.TimeStampEnd = GetAttributeDateTime(geometryFeature, PointAttribute.TimeStampEnd);
				PointCreationType pointCreationType;
				// Enum.TryParse sets the out value to default when it fails, so an empty or
				// unknown name gives the enum's zero value rather than an error. The writer stores
				// these fields by name with ToString.
				Enum.TryParse(GetAttribute(geometryFeature, PointAttribute.PointCreationType), out pointCreationType);
				pointPoco.PointCreationType = pointCreationType;
				pointPoco.NumberOfPositionsUsed = ValueParseMethods.IntParse(GetAttribute(geometryFeature, PointAttribute.NumberOfPositionsUsed));
				FaceType faceType;
				Enum.TryParse(GetAttribute(geometryFeature, PointAttribute.FaceType), out faceType);
				pointPoco.FaceType = faceType;
				pointPoco.LeftRightOffset = GetAttributeDouble(geometryFeature, PointAttribute.LeftRightOffset);
				pointPoco.InOutOffset = GetAttributeDouble(geometryFeature, PointAttribute.InOutOffset);
				pointPoco.DownUpOffset = GetAttributeDouble(geometryFeature, PointAttribute.DownUpOffset);
				pointPoco.OffsetAzimuth = GetAttributeDouble(geometryFeature, PointAttribute.OffsetAzimuth);
				pointPoco.OffsetHD = GetAttributeDouble(geometryFeature, PointAttribute.OffsetHD);
				pointPoco.OffsetVD = GetAttributeDouble(geometryFeature, PointAttribute.OffsetVD);
				pointPoco.SourcePoint = GetAttribute(geometryFeature, PointAttribute.SourcePoint);
				pointPoco.ReceiverRecordName = GetAttribute(geometryFeature, PointAttribute.ReceiverRecordName);
				pointPoco.AntennaRecordName = GetAttribute(geometryFeature, PointAttribute.AntennaRecordName);
				pointPoco.BaseAntennaRecordName = GetAttribute(geometryFeature, PointAttribute.BaseAntennaRecordName);
				pointPoco.ReferenceStationRecordName = GetAttribute(geometryFeature, PointAttribute.ReferenceStationRecordName);
				pointPoco.TotalStationRecordName = GetAttribute(geometryFeature, PointAttribute.TotalStationRecordName);
				pointPoco.StationRecordName = GetAttribute(geometryFeature, PointAttribute.StationRecordName);
				pointPoco.TargetRecordName = GetAttribute(geometryFeature, PointAttribute.TargetRecordName);
				return pointPoco;
			} catch(Exception e) {
			    e.ToString();
				return new PointPoco();
			}
		}

		/// <summary>
		/// Does for a LineString what PointToPointPoco does for a Point, but with no try/catch, so
		/// an exception reaches the caller. The end positions come from attributes as
		/// JSON-serialized PointPocos, while the vertex list is rebuilt from the geometry, with
		/// each vertex named by its station.
		/// </summary>
		public static LinePoco LineToLinePoco(IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			LineString lineString = geometryFeature.Geometry as LineString;
			if(lineString == null) {
				return null;
			}
			LinePoco linePoco = new LinePoco {
				Points = new List<PointPoco>(),
				Id = geometryFeature.Id,
				Flags = geometryFeature.Flags,
				DataSetId = geometryFeature.DataSetId,
				UpdateTime = geometryFeature.UpdatedUtc
			};
			linePoco.Name = GetAttribute(geometryFeature, LineAttribute.Name);
			linePoco.Code = GetAttribute(geometryFeature, LineAttribute.Code);
			linePoco.StartPosition = GetAttributeTemplte<PointPoco>(geometryFeature, LineAttribute.StartPoint);
			linePoco.EndPosition = GetAttributeTemplte<PointPoco>(geometryFeature, LineAttribute.EndPoint);
			linePoco.Interval = GetAttributeDouble(geometryFeature, LineAttribute.Interval);
			linePoco.Length = GetAttributeDouble(geometryFeature, LineAttribute.Length);
			// The azimuth wraps whatever GetAttributeDouble returns, which is NaN for text it
			// cannot parse.
			linePoco.Azimuth = new Degree(GetAttributeDouble(geometryFeature, LineAttribute.Azimuth));
			linePoco.StartStation = GetAttributeDouble(geometryFeature, LineAttribute.StartStation);
            // The station runs 0, Interval, 2·Interval and so on, counted from 0; StartStation is
            // stored separately and not added. The last vertex is forced to Length: with three
            // vertices, Interval 10 and Length 25, the names are "0", "10" and "25". A single
            // vertex is both first and last, so it gets Length.
            double station = 0;
		    for (int i = 0; i < lineString.Coordinates.Count(); i++) {
		        if (i == lineString.Coordinates.Count() - 1) {
		            station = linePoco.Length;
		        }
		        // Rounding to three places with AwayFromZero and the invariant culture hides drift
		        // in the running sum: with Interval 0.1 the fourth vertex accumulates
		        // 0.30000000000000004 and is named "0.3".
		        PointPoco pointPoco = new PointPoco {Name = Math.Round(station, 3, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture)};
                SetCoordinate(pointPoco, lineString.Coordinates[i], crs, crsDefault);
		        linePoco.Points.Add(pointPoco);
                // The step is added after the name is built, so each vertex's name uses only the
                // intervals summed before it.
                station += linePoco.Interval;
		    }
			return linePoco;
		}

		/// <summary>
		/// Empty or missing text gives default(T), the zero value. Other text goes to Enum.Parse,
		/// which also accepts numeric text but throws on a name it does not know; ArcToArcPoco has
		/// no catch, so that exception reaches its caller.
		/// </summary>
		private static T GetAttributeEnum<T>(IGeoFeature geometryFeature, string key) where T : struct {
			string text = GetAttribute(geometryFeature, key);
			return string.IsNullOrEmpty(text) ? default(T) : (T)Enum.Parse(typeof(T), text);
		}

		/// <summary>
		/// Mixes two sources. Radius, the angles and Center come from the Arc geometry, with Center
		/// going through SetCoordinate. The name, code, the four reference points as JSON, the
		/// enums and the station fields come from the attributes that GetArcAttributes writes.
		/// </summary>
		public static ArcPoco ArcToArcPoco(IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			Arc arc = geometryFeature.Geometry as Arc;
			if(arc == null) {
				return null;
			}
			ArcPoco arcPoco = new ArcPoco {
				Id = geometryFeature.Id,
				Flags = geometryFeature.Flags,
				DataSetId = geometryFeature.DataSetId,
				UpdateTime = geometryFeature.UpdatedUtc,
				Name = GetAttribute(geometryFeature, ArcAttribute.Name),
				Code = GetAttribute(geometryFeature, ArcAttribute.Code),
				StartPoint = GetAttributeTemplte<PointPoco>(geometryFeature, ArcAttribute.StartPoint),
				EndPoint = GetAttributeTemplte<PointPoco>(geometryFeature, ArcAttribute.EndPoint),
				CenterPoint = GetAttributeTemplte<PointPoco>(geometryFeature, ArcAttribute.CenterPoint),
				ArcPoint = GetAttributeTemplte<PointPoco>(geometryFeature, ArcAttribute.ArcPoint),
				ArcType = GetAttributeEnum<ArcType>(geometryFeature, ArcAttribute.ArcType),
				Direction = GetAttributeEnum<LineDirection>(geometryFeature, ArcAttribute.ArcDirection),
				ArcCenterLiesAtChord = GetAttributeEnum<ArcCenterLiesAtChord>(geometryFeature, ArcAttribute.ArcCenterLiesAtChord),
				Interval = GetAttributeDouble(geometryFeature, ArcAttribute.Interval),
				StartStation = GetAttributeDouble(geometryFeature, ArcAttribute.StartStation),
				Length = GetAttributeDouble(geometryFeature, ArcAttribute.Length),
				Center = new GeometryPointPoco()
			};
			// Center was created empty in the initializer because SetCoordinate fills an existing
			// poco and does not allocate one.
			SetCoordinate(arcPoco.Center, arc.Center, crs, crsDefault);
			arcPoco.Radius = arc.Radius;
			arcPoco.StartAngle = arc.StartAngle;
			arcPoco.EndAngle = arc.EndAngle;
			return arcPoco;
		}

		/// <summary>
		/// Attributes hold only Name, Code, StartPoint, Interval and StartStation, as
		/// GetTransitionAttributes writes them. Type, direction, both end coordinates, azimuth,
		/// length and radii come from the Transition geometry, and each end point gets its own
		/// GeometryPointPoco so that SetCoordinate can fill it.
		/// </summary>
		public static TransitionPoco TransitionToTransitionPoco(IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			Transition transition = geometryFeature.Geometry as Transition;
			if(transition == null) {
				return null;
			}
			TransitionPoco transitionPoco = new TransitionPoco {
				Id = geometryFeature.Id,
				Flags = geometryFeature.Flags,
				DataSetId = geometryFeature.DataSetId,
				UpdateTime = geometryFeature.UpdatedUtc,
				Name = GetAttribute(geometryFeature, TransitionAttribute.Name),
				Code = GetAttribute(geometryFeature, TransitionAttribute.Code),
				StartPoint = GetAttributeTemplte<PointPoco>(geometryFeature, TransitionAttribute.StartPoint),
				Interval = GetAttributeDouble(geometryFeature, TransitionAttribute.Interval),
				StartStation = GetAttributeDouble(geometryFeature, TransitionAttribute.StartStation),
				TransitionType = transition.TransitionType,
				Direction = transition.Direction,
				StartPointGeometry = new GeometryPointPoco()
			};
			SetCoordinate(transitionPoco.StartPointGeometry, transition.StartPoint, crs, crsDefault);
			transitionPoco.EndPointGeometry = new GeometryPointPoco();
			SetCoordinate(transitionPoco.EndPointGeometry, transition.EndPoint, crs, crsDefault);
			transitionPoco.Azimuth = transition.Azimuth;
			transitionPoco.Length = transition.Length;
			transitionPoco.StartRadius = transition.StartRadius;
			transitionPoco.EndRadius = transition.EndRadius;
			return transitionPoco;
		}

		/// <summary>
		/// Rebuilds a Transition from the poco's geometry fields: the grid values come first and
		/// the geographic values after, with the coordinate type fixed to Coordinate whatever the
		/// pocos hold. When ignore is true every end-point argument is 0 and EndPointGeometry is
		/// never read, because each ternary checks ignore first, so a null EndPointGeometry is then
		/// allowed. Any exception, such as one from a null StartPointGeometry, gives null.
		/// </summary>
		public static Transition TransitionPocoToTransition(this GeometryTransitionPoco transitionPoco, bool ignore = false, List<Coordinate> coordinates = null) {
			try {
				return new Transition(transitionPoco.TransitionType,
									  transitionPoco.Direction,
									  transitionPoco.StartPointGeometry.North,
									  transitionPoco.StartPointGeometry.East,
									  transitionPoco.StartPointGeometry.Elevation,
									  ignore ? 0 : transitionPoco.EndPointGeometry.North,
									  ignore ? 0 : transitionPoco.EndPointGeometry.East,
									  ignore ? 0 : transitionPoco.EndPointGeometry.Elevation,
									  CoordinateType.Coordinate,
									  transitionPoco.Azimuth,
									  transitionPoco.Length,
									  transitionPoco.StartRadius,
									  transitionPoco.EndRadius,
									  coordinates,
									  transitionPoco.StartPointGeometry.Latitude,
									  transitionPoco.StartPointGeometry.Longitude,
									  transitionPoco.StartPointGeometry.Height,
									  ignore ? 0 : transitionPoco.EndPointGeometry.Latitude,
									  ignore ? 0 : transitionPoco.EndPointGeometry.Longitude,
									  ignore ? 0 : transitionPoco.EndPointGeometry.Height);
			} catch(Exception e) {
			    e.ToString();
				return null;
			}
		}

		/// <summary>
		/// Replaces the feature's whole attribute dictionary and returns the same feature; null in
		/// either argument gives null and leaves the feature alone. Doubles are written with the
		/// invariant culture and NaN as an empty string, and strings go in as they are. Add is used
		/// on a fresh dictionary, so it throws if two PointAttribute keys are equal, and nothing
		/// here catches that.
		/// </summary>
		public static IGeoFeature GetPointAttributes(IGeoFeature feature, PointPoco position) {
			if(feature == null || position == null) {
				return null;
			}
			feature.Attributes = new Dictionary<string, string>();
			feature.Attributes.Add(PointAttribute.Name, position.Name);
			feature.Attributes.Add(PointAttribute.Code, position.Code);
			feature.Attributes.Add(PointAttribute.AntennaHeight, double.IsNaN(position.AntennaHeight) ? string.Empty : position.AntennaHeight.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.HPrecision, double.IsNaN(position.HPrecision) ? string.Empty : position.HPrecision.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.VPrecision, double.IsNaN(position.VPrecision) ? string.Empty : position.VPrecision.ToString(CultureInfo.InvariantCulture));
			// PDOP alone is rounded to one decimal by F1, so 2.46 is stored as "2.5" and reads
			// back as the rounded value.
			feature.Attributes.Add(PointAttribute.PDOP, double.IsNaN(position.PDOP) ? string.Empty : position.PDOP.ToString("F1", CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.SolutionType, position.SolutionType);
			feature.Attributes.Add(PointAttribute.Azimuth, double.IsNaN(position.Azimuth) ? string.Empty : position.Azimuth.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.OffsetNorth, double.IsNaN(position.OffsetNorth) ? string.Empty : position.OffsetNorth.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.OffsetEast, double.IsNaN(position.OffsetEast) ? string.Empty : position.OffsetEast.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.OffsetUp, double.IsNaN(position.OffsetUp) ? string.Empty : position.OffsetUp.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.ReferenceFrame, position.ReferenceSystemReferenceFrame);
			feature.Attributes.Add(PointAttribute.ReferenceSystemEpoch, double.IsNaN(position.ReferenceSystemEpoch) ? string.Empty : position.ReferenceSystemEpoch.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.ReferenceSystemTectonicPlate, position.ReferenceSystemTectonicPlate);
			feature.Attributes.Add(PointAttribute.RTXPositionType, position.RtxPositionType);
			feature.Attributes.Add(PointAttribute.LatitudeRTX, double.IsNaN(position.LatitudeRTX) ? string.Empty : position.LatitudeRTX.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.LongitudeRTX, double.IsNaN(position.LongitudeRTX) ? string.Empty : position.LongitudeRTX.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.HeightRTX, double.IsNaN(position.HeightRTX) ? string.Empty : position.HeightRTX.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.HA, double.IsNaN(position.HA) ? string.Empty : position.HA.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.VA, double.IsNaN(position.VA) ? string.Empty : position.VA.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.SD, double.IsNaN(position.SD) ? string.Empty : position.SD.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.InstrumentHeight, double.IsNaN(position.InstrumentHeight) ? string.Empty : position.InstrumentHeight.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.TargetHeight, double.IsNaN(position.TargetHeight) ? string.Empty : position.TargetHeight.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.ScaleFactor, double.IsNaN(position.CombineScaleFactor) ? string.Empty : position.CombineScaleFactor.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.StationName, position.StationName);
			feature.Attributes.Add(PointAttribute.StationNorth, double.IsNaN(position.StationNorth) ? string.Empty : position.StationNorth.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.StationEast, double.IsNaN(position.StationEast) ? string.Empty : position.StationEast.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.StationElevation, double.IsNaN(position.StationElevation) ? string.Empty : position.StationElevation.ToString(CultureInfo.InvariantCulture));
			// The DateTime key is written from UpdateTime, but PointToPointPoco takes UpdateTime
			// from the feature's UpdatedUtc, not from this key.
			feature.Attributes.Add(PointAttribute.DateTime, position.UpdateTime.ToString("yyyyMMddHHmmss",CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.SuiteName, position.SuiteName);
			// Measurement times are kept to the second in the same form as DateTime; the creation
			// and face types by name.
			feature.Attributes.Add(PointAttribute.TimeStampStart, position.TimeStampStart.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.TimeStampEnd, position.TimeStampEnd.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.PointCreationType, position.PointCreationType.ToString());
			// NumberOfPositionsUsed has no empty-string case, so even 0 is written, as "0".
			feature.Attributes.Add(PointAttribute.NumberOfPositionsUsed, position.NumberOfPositionsUsed.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.FaceType, position.FaceType.ToString());
			feature.Attributes.Add(PointAttribute.LeftRightOffset, double.IsNaN(position.LeftRightOffset) ? string.Empty : position.LeftRightOffset.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.InOutOffset, double.IsNaN(position.InOutOffset) ? string.Empty : position.InOutOffset.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.DownUpOffset, double.IsNaN(position.DownUpOffset) ? string.Empty : position.DownUpOffset.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.OffsetAzimuth, double.IsNaN(position.OffsetAzimuth) ? string.Empty : position.OffsetAzimuth.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.OffsetHD, double.IsNaN(position.OffsetHD) ? string.Empty : position.OffsetHD.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.OffsetVD, double.IsNaN(position.OffsetVD) ? string.Empty : position.OffsetVD.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(PointAttribute.SourcePoint, position.SourcePoint);
			feature.Attributes.Add(PointAttribute.ReceiverRecordName, position.ReceiverRecordName);
			feature.Attributes.Add(PointAttribute.AntennaRecordName, position.AntennaRecordName);
			feature.Attributes.Add(PointAttribute.BaseAntennaRecordName, position.BaseAntennaRecordName);
			feature.Attributes.Add(PointAttribute.ReferenceStationRecordName, position.ReferenceStationRecordName);
			feature.Attributes.Add(PointAttribute.TotalStationRecordName, position.TotalStationRecordName);
			feature.Attributes.Add(PointAttribute.StationRecordName, position.StationRecordName);
			feature.Attributes.Add(PointAttribute.TargetRecordName, position.TargetRecordName);
			// The three deltas are written only when ECEFDeltas exists; otherwise their keys are
			// absent, and PointToPointPoco's reads of them get GetAttribute's empty string.
			if(position.ECEFDeltas != null) {
				feature.Attributes.Add(PointAttribute.ECEFDeltas_DeltaX, position.ECEFDeltas.DeltaX.ToString(CultureInfo.InvariantCulture));
				feature.Attributes.Add(PointAttribute.ECEFDeltas_DeltaY, position.ECEFDeltas.DeltaY.ToString(CultureInfo.InvariantCulture));
				feature.Attributes.Add(PointAttribute.ECEFDeltas_DeltaZ, position.ECEFDeltas.DeltaZ.ToString(CultureInfo.InvariantCulture));
			}
			return feature;
		}

		/// <summary>
		/// Writes the line's scalar attributes only; the vertices are not stored here and come back
		/// from the geometry. The start and end positions go in as JSON so that GetAttributeTemplte
		/// can restore them.
		/// </summary>
		public static IGeoFeature GetLineAttributes(IGeoFeature feature, LinePoco line) {
			if(feature == null || line == null) {
				return null;
			}
			feature.Attributes = new Dictionary<string, string>();
			feature.Attributes.Add(LineAttribute.Name, line.Name);
			feature.Attributes.Add(LineAttribute.Code, line.Code);
			feature.Attributes.Add(LineAttribute.StartPoint, SerialContent<PointPoco>(line.StartPosition));
			feature.Attributes.Add(LineAttribute.EndPoint, SerialContent<PointPoco>(line.EndPosition));
			feature.Attributes.Add(LineAttribute.Interval, double.IsNaN(line.Interval) ? string.Empty : line.Interval.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(LineAttribute.Length, double.IsNaN(line.Length) ? string.Empty : line.Length.ToString(CultureInfo.InvariantCulture));
			// Azimuth is written as the raw Value of its Degree, with no empty-string case.
			feature.Attributes.Add(LineAttribute.Azimuth, line.Azimuth.Value.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(LineAttribute.StartStation, double.IsNaN(line.StartStation) ? string.Empty : line.StartStation.ToString(CultureInfo.InvariantCulture));
			return feature;
		}

		/// <summary>
		/// The enums are written by name with ToString, which is the form GetAttributeEnum's
		/// Enum.Parse reads back; the four points go in as JSON.
		/// </summary>
		public static IGeoFeature GetArcAttributes(IGeoFeature feature, ArcPoco arc) {
			if(feature == null || arc == null) {
				return null;
			}
			feature.Attributes = new Dictionary<string, string>();
			feature.Attributes.Add(ArcAttribute.Name, arc.Name);
			feature.Attributes.Add(ArcAttribute.Code, arc.Code);
			feature.Attributes.Add(ArcAttribute.StartPoint, SerialContent<PointPoco>(arc.StartPoint));
			feature.Attributes.Add(ArcAttribute.EndPoint, SerialContent<PointPoco>(arc.EndPoint));
			feature.Attributes.Add(ArcAttribute.CenterPoint, SerialContent<PointPoco>(arc.CenterPoint));
			feature.Attributes.Add(ArcAttribute.ArcPoint, SerialContent<PointPoco>(arc.ArcPoint));
			feature.Attributes.Add(ArcAttribute.ArcType, arc.ArcType.ToString());
			feature.Attributes.Add(ArcAttribute.ArcDirection, arc.Direction.ToString());
			feature.Attributes.Add(ArcAttribute.ArcCenterLiesAtChord, arc.ArcCenterLiesAtChord.ToString());
			feature.Attributes.Add(ArcAttribute.Interval, double.IsNaN(arc.Interval) ? string.Empty : arc.Interval.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(ArcAttribute.StartStation, double.IsNaN(arc.StartStation) ? string.Empty : arc.StartStation.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(ArcAttribute.Length, double.IsNaN(arc.Length) ? string.Empty : arc.Length.ToString(CultureInfo.InvariantCulture));
			return feature;
		}

		public static IGeoFeature GetTransitionAttributes(IGeoFeature feature, TransitionPoco transition) {
			if(feature == null || transition == null) {
				return null;
			}
			feature.Attributes = new Dictionary<string, string>();
			feature.Attributes.Add(TransitionAttribute.Name, transition.Name);
			feature.Attributes.Add(TransitionAttribute.Code, transition.Code);
			// Only the start point is serialized; the end point and the rest of the transition
			// come back from the geometry in TransitionToTransitionPoco.
			feature.Attributes.Add(TransitionAttribute.StartPoint, SerialContent<PointPoco>(transition.StartPoint));
			feature.Attributes.Add(TransitionAttribute.Interval, double.IsNaN(transition.Interval) ? string.Empty : transition.Interval.ToString(CultureInfo.InvariantCulture));
			feature.Attributes.Add(TransitionAttribute.StartStation, double.IsNaN(transition.StartStation) ? string.Empty : transition.StartStation.ToString(CultureInfo.InvariantCulture));
			return feature;
		}

		/// <summary>
		/// SerialContent and DeserialContent are the pair that every JSON attribute goes through,
		/// in both directions.
		/// </summary>
		public static string SerialContent<T>(this T content) {
			return JsonNetSerializer.Serialize(content);
		}

		public static T DeserialContent<T>(this string content) {
			return JsonNetSerializer.Deserialize<T>(content);
		}

		public static GeometryFactory GeoFactory { get { return geometryFactory; } }

		/// <summary>
		/// Names of the environment records a point links to; a record is found again by the name
		/// built from the same fields. Antenna: receiver serial, antenna number and reduced height;
		/// reference station: id and name; station: station name and backsight azimuth; target:
		/// instrument serial, prism constant and target height. Parts are joined with no separator.
		/// </summary>
		public static string GetAntennaRecordName(string receiverSerialNumber, string antennaNumber, double? reducedHeight) {
			// Joining a string to a double uses the current culture's number format, and a null
			// reducedHeight adds nothing. So "R1" + "A2" + 1.5 gives "R1A21.5" where the decimal
			// mark is a point, and "R1A2" when the height is null.
			return receiverSerialNumber + antennaNumber + reducedHeight;
		}

		public static string GetAntennaRecordName(this AntennaRecord record) {
			// Because this record form passes the same three values as the point side, the names
			// built from a point and from its record are equal.
			return GetAntennaRecordName(record.ReceiverSerialNumber, record.AntennaNumber, record.ReducedHeight);
		}

		public static string GetReferenceStationRecordName(ReferenceStation referenceStation) {
			return referenceStation.ID + referenceStation.Name;
		}

		public static string GetStationRecordName(this string stationName, double backsightAzimuth) {
			// For example, "ST" and 90.5 give "ST90.5" under a culture whose decimal mark is a
			// point.
			return stationName + backsightAzimuth;
		}

		public static string GetStationRecordName(this StationRecord record) {
			return GetStationRecordName(record.StationName, record.Azimuth);
		}

		public static string GetTargetRecordName(this string totalStationSerialNumber, double prismConstant, double targetHeight) {
			// The parts go in this order: serial, prism constant, then target height. For example,
			// "T", -0.03 and 1.5 give "T-0.031.5" with a point as the decimal mark.
			return totalStationSerialNumber + prismConstant + targetHeight;
		}

		public static string GetTargetRecordName(this TargetRecord record) {
			return GetTargetRecordName(record.TotalStationSerialNumber, record.PrismConstant, record.TargetHeight);
		}

		/// <summary>
		/// Solutions corrected by a reference station: float, differential and fixed RTK.
		/// </summary>
		public static bool hasReferenceStation(SolutionType solutionType) {
			return solutionType == SolutionType.FloatType
				|| solutionType == SolutionType.Differential
				|| solutionType == SolutionType.RtkFixed;
		}

		/// <summary>
		/// Distances closer than a tenth of a millimetre count as equal.
		/// </summary>
		public static bool IsDistanceLessThanOrEqual(double distance, double limit) {
			// With limit 10, a distance of 10.00005 passes and 10.0002 does not.
			return distance <= limit + DistanceTolerance;
		}

		private const double DistanceTolerance = 0.0001;

		/// <summary>
		/// A flagExpected of -1, with all bits set, matches any target. Otherwise the check walks
		/// every defined FeatureFlag value except None and returns true on the first one that
		/// Contains reports for both arguments; no shared defined flag gives false.
		/// </summary>
		public static bool PointTypeContains(FeatureFlag flagTarget, FeatureFlag flagExpected) {
			if(flagExpected == (FeatureFlag)(-1)) {
				return true;
			}
			foreach(FeatureFlag flag in Enum.GetValues(typeof(FeatureFlag))) {
				if(flag != FeatureFlag.None && flagTarget.Contains(flag) && flagExpected.Contains(flag)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// There is no null check, so a null str throws at the first Contains.
		/// </summary>
		public static FeatureSourceType GetFeatureSourceTypeByString(string str) {
			// Matching is by substring and the first hit wins, so the order of checks decides the
			// result when a string contains more than one name. The names are compared, not
			// ToString of the values, as the app's other names share those values.
			if(str.Contains(nameof(FeatureSourceType.Measured))) {
				return FeatureSourceType.Measured;
			} else if(str.Contains(nameof(FeatureSourceType.Stakeouted))) {
				return FeatureSourceType.Stakeouted;
			} else if(str.Contains(nameof(FeatureSourceType.Imported))) {
				return FeatureSourceType.Imported;
			} else if(str.Contains(nameof(FeatureSourceType.KeyIn))) {
				return FeatureSourceType.KeyIn;
			} else if(str.Contains(nameof(FeatureSourceType.Calculated))) {
				return FeatureSourceType.Calculated;
			} else if(str.Contains(nameof(FeatureSourceType.All))) {
				return FeatureSourceType.All;
			}
			// Reached when no name is a substring; string.Contains is ordinal and case-sensitive,
			// so a lower-case "measured" also ends up here.
			return FeatureSourceType.None;
		}

		/// <summary>
		/// Null gives None. The text is lowercased with the invariant culture and checked against
		/// the SolutionTypeStr values in a fixed order, with the first substring hit winning, so
		/// auto is tested before float and both before RTK fixed. Two spellings each map to
		/// Differential and to RtkFixed, and text matching none of them gives None.
		/// </summary>
		public static SolutionType GetSolutionType(string solutionType) {
			if(solutionType == null) {
				return SolutionType.None;
			}
			string str = solutionType.ToLowerInvariant();
			if(str.Contains(SolutionTypeStr.auto)) {
				return SolutionType.Auto;
			} else if(str.Contains(SolutionTypeStr.floatType)) {
				return SolutionType.FloatType;
			} else if(str.Contains(SolutionTypeStr.differential) || str.Contains(SolutionTypeStr.dgps)) {
				return SolutionType.Differential;
			} else if(str.Contains(SolutionTypeStr.rtkFixed) || str.Contains(SolutionTypeStr.hdRtk)) {
				return SolutionType.RtkFixed;
			} else if(str.Contains(SolutionTypeStr.internalGPS)) {
				return SolutionType.InternalGPS;
			} else if(str.Contains(SolutionTypeStr.rtx)) {
				return SolutionType.RTX;
			} else if(str.Contains(SolutionTypeStr.sbas)) {
				return SolutionType.SBAS;
			}
			return SolutionType.None;
		}

		/// <summary>
		/// A light form of PointToPointPoco that keeps only the coordinates plus Id, DataSetId and
		/// Name. On an exception it returns a blank PointPoco, which the return type accepts as a
		/// GeometryPointPoco; null still means the geometry was not a Point.
		/// </summary>
		public static GeometryPointPoco PointToGeometryPointPoco(this IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			try {
				Point point = geometryFeature.Geometry as Point;
				if(point == null) {
					return null;
				}
				GeometryPointPoco pointPoco = new GeometryPointPoco();
				SetCoordinate(pointPoco, point.Coordinate, crs, crsDefault);
				pointPoco.Id = geometryFeature.Id;
				pointPoco.DataSetId = geometryFeature.DataSetId;
				pointPoco.Name = GetAttribute(geometryFeature, PointAttribute.Name);
				return pointPoco;
			} catch(Exception e) {
			    e.ToString();
				return new PointPoco();
			}
		}

		/// <summary>
		/// Copies the vertices only, unnamed and without the station numbering that LineToLinePoco
		/// gives; there is no catch, so exceptions reach the caller.
		/// </summary>
		public static GeometryLinePoco LineToGeometryLinePoco(this IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			LineString lineString = geometryFeature.Geometry as LineString;
			if(lineString == null) {
				return null;
			}
			GeometryLinePoco geometryLinePoco = new GeometryLinePoco {
				Id = geometryFeature.Id,
				DataSetId = geometryFeature.DataSetId,
				Points = new List<GeometryPointPoco>()
			};
			for(int i = 0; i < lineString.Coordinates.Count(); i++) {
				GeometryPointPoco pointPoco = new GeometryPointPoco();
				SetCoordinate(pointPoco, lineString.Coordinates[i], crs, crsDefault);
				geometryLinePoco.Points.Add(pointPoco);
			}
			return geometryLinePoco;
		}

		/// <summary>
		/// Only polygon.Shell is read. It is cast to LineString, which throws InvalidCastException
		/// for any other type, and nothing here catches that.
		/// </summary>
		public static GeometryPolygonPoco PolygonToGeometryPolygonPoco(this IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			Polygon polygon = geometryFeature.Geometry as Polygon;
			if(polygon == null) {
				return null;
			}
			GeometryPolygonPoco geometryPolygonPoco = new GeometryPolygonPoco {
				Id = geometryFeature.Id,
				DataSetId = geometryFeature.DataSetId,
				Points = new List<GeometryPointPoco>()
			};
			for(int i = 0; i < ((LineString)polygon.Shell).Coordinates.Count(); i++) {
				GeometryPointPoco pointPoco = new GeometryPointPoco();
				SetCoordinate(pointPoco, ((LineString)polygon.Shell).Coordinates[i], crs, crsDefault);
				geometryPolygonPoco.Points.Add(pointPoco);
			}
			return geometryPolygonPoco;
		}

		/// <summary>
		/// Copies Center and Radius only. A failure gives a blank GeometryCirclePoco rather than
		/// null, while null means the geometry was not a Circle.
		/// </summary>
		public static GeometryCirclePoco CircleToGeometryCirclePoco(this IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			try {
				Circle circle = geometryFeature.Geometry as Circle;
				if(circle == null) {
					return null;
				}
				GeometryCirclePoco geometryCirclePoco = new GeometryCirclePoco {
					Id = geometryFeature.Id,
					DataSetId = geometryFeature.DataSetId,
					Center = new GeometryPointPoco()
				};
				SetCoordinate(geometryCirclePoco.Center, circle.Center, crs, crsDefault);
				geometryCirclePoco.Radius = circle.Radius;
				return geometryCirclePoco;
			} catch(Exception e) {
			    e.ToString();
				return new GeometryCirclePoco();
			}
		}

		/// <summary>
		/// This is the geometry half of ArcToArcPoco, without any attributes; exceptions give a
		/// blank GeometryArcPoco rather than null.
		/// </summary>
		public static GeometryArcPoco ArcToGeometryArcPoco(this IGeoFeature geometryFeature, ICrs crs = null, ICrs crsDefault = null) {
			try {
				Arc arc = geometryFeature.Geometry as Arc;
				if(arc == null) {
					return null;
				}
				GeometryArcPoco geometryArcPoco = new GeometryArcPoco {
					Id = geometryFeature.Id,
					DataSetId = geometryFeature.DataSetId,
					Center = new GeometryPointPoco()
				};
				SetCoordinate(geometryArcPoco.Center, arc.Center, crs, crsDefault);
				geometryArcPoco.Radius = arc.Radius;
				geometryArcPoco.StartAngle = arc.StartAngle;
				geometryArcPoco.EndAngle = arc.EndAngle;
				return geometryArcPoco;
			} catch(Exception e) {
			    e.ToString();
				return new GeometryArcPoco();
			}
		}

		/// <summary>
		/// Reads back the triple named by CoordinateType, the one that SetCoordinate's first pass
		/// fills from the source coordinate; any other type leaves all three outputs at NaN.
		/// </summary>
		public static void GetXYZFromPosition(GeometryPointPoco position, out double x, out double y, out double z) {
			x = double.NaN;
			y = double.NaN;
			z = double.NaN;
			if(position.CoordinateType == CoordinateType.WGS84) {
				x = position.Latitude;
				y = position.Longitude;
				z = position.Height;
			} else if(position.CoordinateType == CoordinateType.Coordinate) {
				x = position.North;
				y = position.East;
				z = position.Elevation;
			} else if(position.CoordinateType == CoordinateType.Geocentric) {
				x = position.X;
				y = position.Y;
				z = position.Z;
			}
		}

		/// <summary>
		/// Each of the two points counts equally, so North values of 100 and 102 give 101.
		/// </summary>
		public static PointPoco AveragePoint(PointPoco point0, PointPoco point1) {
			List<PointPoco> points = new List<PointPoco>();
			points.Add(point0);
			points.Add(point1);
			return AveragePoint(points);
		}

		/// <summary>
		/// Returns the arithmetic mean of the measured values, or null for a null or empty list.
		/// The sums are built in a fresh PointPoco and each is divided by the count once the loop
		/// ends. A NaN in any point makes that field NaN in the result.
		/// </summary>
		public static PointPoco AveragePoint(List<PointPoco> points) {
			if(points == null || (points != null) && points.Count <= 0) {
				return null;
			}
			PointPoco point = new PointPoco();
			// A null element throws NullReferenceException, and there is no catch.
			foreach(PointPoco p in points) {
				point.North += p.North;
				point.East += p.East;
				point.Elevation += p.Elevation;
				point.X += p.X;
				point.Y += p.Y;
				point.Z += p.Z;
				point.Latitude += p.Latitude;
				point.Longitude += p.Longitude;
				point.Height += p.Height;
				point.HPrecision += p.HPrecision;
				point.VPrecision += p.VPrecision;
				point.PDOP += p.PDOP;
				point.LongitudeOriginal += p.LongitudeOriginal;
				point.LatitudeOriginal += p.LatitudeOriginal;
				point.HeightOriginal += p.HeightOriginal;
				point.LongitudeRTX += p.LongitudeRTX;
				point.LatitudeRTX += p.LatitudeRTX;
				point.HeightRTX += p.HeightRTX;
				point.HA += p.HA;
				point.VA += p.VA;
				point.SD += p.SD;
				point.HAPrecision += p.HAPrecision;
				point.VAPrecision += p.VAPrecision;
				point.SDPrecision += p.SDPrecision;
			}
			// Count() on a List uses the list's own Count, so every division here uses the same
			// divisor.
			point.North /= points.Count();
			point.East /= points.Count();
			point.Elevation /= points.Count();
			point.X /= points.Count();
			point.Y /= points.Count();
			point.Z /= points.Count();
			point.Latitude /= points.Count();
			point.Longitude /= points.Count();
			point.Height /= points.Count();
			point.HPrecision /= points.Count();
			point.VPrecision /= points.Count();
			point.PDOP /= points.Count();
			point.LongitudeOriginal /= points.Count();
			point.LatitudeOriginal /= points.Count();
			point.HeightOriginal /= points.Count();
			point.LongitudeRTX /= points.Count();
			point.LatitudeRTX /= points.Count();
			point.HeightRTX /= points.Count();
			point.HA /= points.Count();
			point.VA /= points.Count();
			point.SD /= points.Count();
			point.HAPrecision /= points.Count();
			point.VAPrecision /= points.Count();
			point.SDPrecision /= points.Count();
            //Other
			point.Id = points[0].Id;
			point.Status = points[0].Status;
			point.Name = points[0].Name;
			point.Code = points[0].Code;
			point.UpdateTime = points[0].UpdateTime;
			point.DataSetId = points[0].DataSetId;
			point.Flags = points[0].Flags;
			point.CoordinateType = points[0].CoordinateType;
			point.SourceType = points[0].SourceType;
			point.SolutionType = points[0].SolutionType;
			point.AntennaHeight = points[0].AntennaHeight;
			point.StationName = points[0].StationName;
			point.StationNorth = points[0].StationNorth;
			point.StationEast = points[0].StationEast;
			point.StationElevation = points[0].StationElevation;
			//Reference system
			point.ReferenceSystemReferenceFrame = points[0].ReferenceSystemReferenceFrame;
			point.ReferenceSystemTectonicPlate = points[0].ReferenceSystemTectonicPlate;
			//RTX
			point.RtxPositionType = points[0].RtxPositionType;
			return point;
		}
	}
}
