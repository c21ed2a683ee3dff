/*
 * Wraps a data manager and a CRS manager to create, read, update and delete data sets and their
 * geometric features, and converts between stored features and point, line, arc and transition
 * objects. Read paths find a job's vector data sets by the source type encoded in their names.
 * They then filter features through GetFeatures predicates on data set id, geometry type and flag,
 * optionally reverse, and page with Skip and Take. Save paths transform coordinates in place
 * through TransformPointCoordinate, stage geometry under a fixed label in the shared GeoFactory
 * and read it back. The result is wrapped in a feature created for the target data set, added, and
 * the new id is written back into the caller's object. The data set and save methods catch and log
 * exceptions and return null, false or InternalError; the Async variants run the same work through
 * Task.Factory or a TaskFactory.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cogo;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Log = Trimble.Ems.Cross.Log;

namespace Services.Pcl.Services
{
	/// <summary>
	/// Exported as the IDataService implementation and marked Shared, so one instance per
	/// composition container serves every importer. Its only state is the two injected managers
	/// plus one static lock object.
	/// </summary>
	[Export(typeof(IDataService))]
	[Shared]
	public class DataService:ServiceBase,IDataService
	{
		/// <summary>
		/// Store for data sets and features; every data set and feature read, add, update and
		/// remove in this class goes through it.
		/// </summary>
		private readonly IDataManager dataManager;
		/// <summary>
		/// Resolves a CRS by system and zone name for jobs, or by Srid for data layers.
		/// </summary>
		private readonly ICrsManager crsManager;
		/// <summary>
		/// Static, so it is shared by every instance; it is taken only in SaveLine, around building
		/// the line feature.
		/// </summary>
		private static readonly object lineLabelLock = new object();

		[ImportingConstructor]
		public DataService(IDataManager dataManager,ICrsManager crsManager)
		{
			// Neither manager is checked for null here, so a missing manager surfaces only when a
			// method first uses it.
			this.dataManager = dataManager;
			this.crsManager = crsManager;
		}

		/// <summary>
		/// Returns the created metadata only when it was added; any failure or exception yields
		/// null.
		/// </summary>
		public IDataSetMetadata CreateDataSet(string name, int srid, DataSetType type)
		{
			try
			{
				// The metadata built here is the same object returned on success; it is not
				// returned when AddDataSet reports a failure code.
				var dataset = dataManager.CreateDataSet(name, srid, type);

				var ret = dataManager.AddDataSet(dataset);
				if (ret.IsSuccess())
				{
					return dataset;
				}

				return null;

			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		/// <summary>
		/// Removes only the data set record; DeleteDataSetWithFeatures and DeleteDataSetAllFeatures
		/// cover the features.
		/// </summary>
		public bool DeleteDataSet(int id)
		{
			try
			{
				// Any non-success code from RemoveDataSet maps to false, so callers cannot tell a
				// missing id from another failure.
				var ret = dataManager.RemoveDataSet(id);
				if (ret.IsSuccess())
				{
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Same result mapping as DeleteDataSet, but removal goes through
		/// RemoveDataSetWithFeatures; failure codes and exceptions both become false.
		/// </summary>
		public bool DeleteDataSetWithFeatures(int id)
		{
			try
			{
				var ret = dataManager.RemoveDataSetWithFeatures(id);
				if (ret.IsSuccess())
				{
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Calls RemoveDataSetAllFeatures for the data set id; as with the other removals, only a
		/// success code maps to true.
		/// </summary>
		public bool DeleteDataSetAllFeatures(int id)
		{
			try
			{
				var ret = dataManager.RemoveDataSetAllFeatures(id);
				if (ret.IsSuccess())
				{
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Many methods below call this once per data set id, so listing or saving points can cost
		/// one lookup per item; null covers both a missing id and a caught exception.
		/// </summary>
		public IDataSetMetadata GetDataSet(int id)
		{
			try
			{
				IDataSetMetadata dataset;
				var ret = dataManager.TryGetDataSet(id, out dataset);
				if (ret.IsSuccess())
				{
					return dataset;
				}

				return null;

			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public bool UpdateDataSet(IDataSetMetadata dataset)
		{
			try
			{
				// The metadata is passed to the store unchanged; only a success code gives true.
				var ret = dataManager.UpdateDataSet(dataset);
				if (ret.IsSuccess())
				{
					return true;
				}
				return false;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return false;
			}
		}

		public IGeoFeature GetGeoFeature(int id)
		{
			try
			{
				IGeoFeature feature;
				// On success, this returns whatever TryGetFeature handed out; a missing id or a
				// caught exception gives null.
				var ret = dataManager.TryGetFeature(id, out feature);
				if (ret.IsSuccess())
				{
					return feature;
				}
				return null;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		/// <summary>
		/// Overwrites the geometry and the full point attribute set of an existing feature in
		/// memory only; nothing is persisted here. Numbers are written with the invariant culture
		/// so they read back the same in every locale.
		/// </summary>
		public bool SetGeoFeature(IGeoFeature geoFeature, PointPoco point)
		{
			try
			{
				// Flags are written before the geometry is built, so they stay changed even when
				// the method later returns false.
				geoFeature.Flags = point.Flags;

				double X;
				double Y;
				double Z;
				// The triple from GetXYZFromPosition is staged with the geodetic values and
				// CoordinateType under the label Set_GeoFeature. Passing true as the last argument
				// matches the single-point saves, while line and polygon staging pass false.
				ServiceMethod.GetXYZFromPosition(point, out X, out Y, out Z);
				ServiceMethod.GeoFactory.SetGeometry("Set_GeoFeature", X, Y, Z, point.CoordinateType, point.Latitude, point.Longitude, point.Height, true);
				var geometry = ServiceMethod.GeoFactory.GetGeometry<Point>("Set_GeoFeature");

				// A null geometry leaves the old geometry and every attribute in place, with only
				// Flags changed.
				if (geometry == null)
				{
					return false;
				}
				geoFeature.Geometry = geometry;
				// Attributes are written one at a time; if a later SetAttribute throws, the
				// earlier ones stay written and the method returns false.
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.Name,point.Name); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.Code,point.Code); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.AntennaHeight,point.AntennaHeight.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.HPrecision,point.HPrecision.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.VPrecision,point.VPrecision.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.PDOP,point.PDOP.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.SolutionType,point.SolutionType);
				
				// RTX info
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.OffsetNorth,point.OffsetNorth.ToString(CultureInfo.InvariantCulture));
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.OffsetEast,point.OffsetEast.ToString(CultureInfo.InvariantCulture));
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.OffsetUp,point.OffsetUp.ToString(CultureInfo.InvariantCulture));
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.ReferenceFrame,point.ReferenceSystemReferenceFrame); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.ReferenceSystemEpoch,point.ReferenceSystemEpoch.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.ReferenceSystemTectonicPlate,point.ReferenceSystemTectonicPlate); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.RTXPositionType,point.RtxPositionType); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.LatitudeRTX,point.LatitudeRTX.ToString(CultureInfo.InvariantCulture));
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.LongitudeRTX,point.LongitudeRTX.ToString(CultureInfo.InvariantCulture));
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.HeightRTX,point.HeightRTX.ToString(CultureInfo.InvariantCulture));
				
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.HA,point.HA.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.VA,point.VA.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.SD,point.SD.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.InstrumentHeight,point.InstrumentHeight.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.TargetHeight,point.TargetHeight.ToString(CultureInfo.InvariantCulture)); 
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.ScaleFactor,point.CombineScaleFactor.ToString(CultureInfo.InvariantCulture));
				
				// GPS base info
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.StationName,point.StationName);
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.StationNorth,point.StationNorth.ToString(CultureInfo.InvariantCulture));
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.StationEast,point.StationEast.ToString(CultureInfo.InvariantCulture));
				ServiceMethod.SetAttribute(geoFeature,PointAttribute.StationElevation,point.StationElevation.ToString(CultureInfo.InvariantCulture));
				
				// DateTime
				ServiceMethod.SetAttribute(geoFeature, PointAttribute.DateTime, point.UpdateTime.ToString("yyyyMMddHHmmss",CultureInfo.InvariantCulture));
				
				// SuiteName
				ServiceMethod.SetAttribute(geoFeature, PointAttribute.SuiteName, point.SuiteName);
				
				// ECEFDeltas
				if (point.ECEFDeltas!=null)
				{
					// Without ECEFDeltas, the three delta attributes are not touched, so any
					// values already on the feature remain.
					ServiceMethod.SetAttribute(geoFeature,PointAttribute.ECEFDeltas_DeltaX,point.ECEFDeltas.DeltaX.ToString(CultureInfo.InvariantCulture)); 	
					ServiceMethod.SetAttribute(geoFeature,PointAttribute.ECEFDeltas_DeltaY,point.ECEFDeltas.DeltaY.ToString(CultureInfo.InvariantCulture)); 	
					ServiceMethod.SetAttribute(geoFeature,PointAttribute.ECEFDeltas_DeltaZ,point.ECEFDeltas.DeltaZ.ToString(CultureInfo.InvariantCulture)); 	
				}

				return true;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Exceptions are mapped to InternalError rather than propagated.
		/// </summary>
		public ReturnCode UpdateGeoFeature(IGeoFeature feature)
		{
			try
			{
				// The return code from UpdateFeature is passed through unchanged, so callers see
				// the store's own failure codes.
				return dataManager.UpdateFeature(feature);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return ReturnCode.InternalError;
			}
		}

		/// <summary>
		/// The filtered data sets are materialized into a new list; exceptions from GetDataSets are
		/// not caught here.
		/// </summary>
		public List<IDataSetMetadata> ListMapSets()
		{
			// The name is ignored; only the data set type selects map sets.
			return dataManager.GetDataSets((Name, Type) => { return Type == DataSetType.Map; }).ToList();
		}

		public List<IDataSetMetadata> ListVectorSets()
		{
			// Uses the same predicate form as ListMapSets but selects Vector; DXF sets are also
			// Vector, so they appear here as well as in ListDxfSets.
			return dataManager.GetDataSets((Name, Type) => { return Type == DataSetType.Vector; }).ToList();
		}

		/// <summary>
		/// DXF sets are recognised only by a separator plus "DXF_" in the name.
		/// </summary>
		public List<IDataSetMetadata> ListDxfSets()
		{
			// string.Contains is an ordinal, case-sensitive match, so the fragment must appear
			// with exactly this casing somewhere in the name; a Vector set without it is left out.
			return dataManager.GetDataSets((Name, Type) => { return ((Type==DataSetType.Vector)&&(Name.Contains(ConfigTags.ConfigSeparator + FeatureSourceType.DXF + "_"))); }).ToList();
		}

		public Task<List<IGeometry>>  ListGeometriesOfDataSetAsync(int datasetId,bool reverse,FeatureFlag flag=FeatureFlag.All,int startIndex = 0, int count = 20)
		{
			// StartNew runs the synchronous query on the default scheduler; nothing here catches,
			// so an exception in the query faults the returned task.
			return Task.Factory.StartNew(() => ListGeometriesOfDataSet(datasetId, reverse, flag, startIndex, count));
		}

		/// <summary>
		/// Filtering happens before reversing and paging, so startIndex and count index the
		/// filtered sequence. Example: with startIndex 20 and count 20, items 21 to 40 are
		/// returned.
		/// </summary>
		public List<IGeometry> ListGeometriesOfDataSet(int datasetId,bool reverse,FeatureFlag flag=FeatureFlag.All,int startIndex = 0, int count = 20)
		{
			// The predicate gets each feature's data set id, geometry type and flag; only the id
			// and flag are tested, so every geometry type comes back.
			var geoFeatures = dataManager.GetFeatures((id, type,featureflag ) => 
			{
				return ((id == datasetId) && flag.Contains(featureflag)); 
			});
			// Reverse buffers the whole filtered sequence before paging, so with reverse set,
			// startIndex 0 starts at the last feature that GetFeatures yields.
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}

			// A startIndex past the end, or a count of 0, gives an empty list rather than an
			// error.
			return geoFeatures.Skip(startIndex).Take(count).Select(x=>x.Geometry).ToList();
		}

		public Task<List<IGeoFeature>>  ListGeoFeaturesOfDataSetAsync(int datasetId, bool reverse, FeatureFlag flag = FeatureFlag.All, int startIndex = 0, int count = 20)
		{
			return Task.Factory.StartNew(() => ListGeoFeaturesOfDataSet(datasetId, reverse, flag, startIndex, count));
		}

		/// <summary>
		/// Filters and pages the same way as ListGeometriesOfDataSet, but returns the features
		/// rather than only their geometries.
		/// </summary>
		public List<IGeoFeature> ListGeoFeaturesOfDataSet(int datasetId, bool reverse, FeatureFlag flag = FeatureFlag.All, int startIndex = 0, int count = 20)
		{
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return ((id == datasetId) && flag.Contains(featureflag));
			});
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}

			return geoFeatures.Skip(startIndex).Take(count).ToList();
		}


		/// <summary>
		/// Returns one count per id, in the same order as datasetIds.
		/// </summary>
		public Task<List<int>> ListGeometryCountOfDataSetAsync(List<int> datasetIds, bool reverse, FeatureFlag flag = FeatureFlag.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{
			// The counts run one after another inside a single task rather than one task per id;
			// an empty datasetIds gives an empty list.
			return Task.Factory.StartNew(() => 
			{
				List<int> intList = new List<int>();
				foreach (var id in datasetIds)
				{
					intList.Add(ListGeometryCountOfDataSet(id, reverse, flag, startIndex, count));
				}
				return intList;
			});
		}

		public Task<int> ListGeometryCountOfDataSetAsync(int datasetId, bool reverse, FeatureFlag flag = FeatureFlag.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{
			return Task.Factory.StartNew(() => ListGeometryCountOfDataSet(datasetId, reverse, flag, startIndex, count));
		}

		/// <summary>
		/// Counts what a page would hold. The large default count is used for counting everything;
		/// reversing has no effect on the count.
		/// </summary>
		public int ListGeometryCountOfDataSet(int datasetId, bool reverse, FeatureFlag flag = FeatureFlag.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return ((id == datasetId) && flag.Contains(featureflag));
			});

			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}

			// The count is min(count, max(0, total - startIndex)). Example: 30 matching features,
			// startIndex 20 and count 20 give 10.
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count);
			return geoFeaturesList.Count();

		}

		/// <summary>
		/// jobPoco must not be null, because DataSetList is read directly. Its ids are first
		/// narrowed to vector sets of the requested source type, and features are then matched
		/// against that array.
		/// </summary>
		public List<IGeometry> ListGeometriesOfJob(JobPoco jobPoco,bool reverse,FeatureFlag flag=FeatureFlag.All,FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20)
		{
			List<IGeometry> ret = new List<IGeometry>();
			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType,jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return ((datasetIds.Contains(id)) && flag.Contains(featureflag));
			});

			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			// The page holds each feature's geometry, not the feature itself.
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count).Select(x => x.Geometry).ToList();
			ret.AddRange(geoFeaturesList);
			return ret;
		}

		/// <summary>
		/// Keeps only vector data sets whose source type, read from the name, is covered by
		/// sourceType. Ids that do not resolve are dropped.
		/// </summary>
		public int[] GetDatasetsIdByFeatureSourceType(FeatureSourceType sourceType,List<int> datasets)
		{
			// An empty list, or one where no id resolves, gives an empty array, so the feature
			// predicates that use it then match nothing.
			List<int> datasetIds = new List<int>();
			foreach (var datasetId in datasets)
			{
				// Each id costs one GetDataSet lookup; an exception in that lookup is logged
				// there, and the id is simply skipped here.
				var dataset = GetDataSet(datasetId);
				if (dataset != null)
				{

					// Non-vector sets such as map sets are never returned, whatever sourceType is.
					if ((dataset.Type == DataSetType.Vector) &&
					    sourceType.Contains(ServiceMethod.GetFeatureSourceTypeByString(dataset.Name)))
					{
						datasetIds.Add(dataset.Id);
					}
				}
			}
			return datasetIds.ToArray();
		}

		/// <summary>
		/// Returns the first exact source-type match. 0 means that no match was found.
		/// </summary>
		public int GetDatasetIdBySourceType(FeatureSourceType sourceType,List<int> datasets)
		{
			// Data sets are tried in list order, so when both an exact match and a set with no
			// source type exist, whichever comes first in the list wins.
			foreach (var datasetId in datasets)
			{
				var dataset = GetDataSet(datasetId);
				// A data set whose name tells no source type (the job's feature set) takes features of every source.
				if ((dataset != null) && (dataset.Type == DataSetType.Vector) && (sourceType == ServiceMethod.GetFeatureSourceTypeByString(dataset.Name) || ServiceMethod.GetFeatureSourceTypeByString(dataset.Name) == FeatureSourceType.None))
				{
					return dataset.Id;
				}
			}
			return 0;
		}

		/// <summary>
		/// Throws when the data set does not exist, because GetDataSet then returns null.
		/// </summary>
		public FeatureSourceType GetSourceTypeByDatasetId(int datasetId)
		{
			// The source type comes only from the data set name, through
			// GetFeatureSourceTypeByString.
			return ServiceMethod.GetFeatureSourceTypeByString(GetDataSet(datasetId).Name);
		}

		/// <summary>
		/// Every candidate point is converted to a PointPoco just to test its solution type. Points
		/// that fail to convert are never counted. The jobPoco null check covers only the CRS;
		/// DataSetList is read unconditionally.
		/// </summary>
		public int GetPointsNumberOfJob(JobPoco jobPoco,bool reverse,ICrs crsDefault = null,FeatureFlag flag=FeatureFlag.All,FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj, SolutionType solutionType = SolutionType.All)
		{
			ICrs crs = null;
			// crs stays null when the job has no CoordSys; both crs and crsDefault are handed to
			// PointToPointPoco, which decides how they are used.
			if ((jobPoco != null) && (jobPoco.CoordSys != null))
			{
				crs = crsManager.GetCrsByName(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);
			}

			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				// Geometry type and point flags are tested in this predicate first, so only point
				// features reach the conversion in Where.
				return ((datasetIds.Contains(id)) && (type == GeometryType.Point) && ServiceMethod.PointTypeContains(featureflag,flag));
			}).Where(x =>
			{
				var point = ServiceMethod.PointToPointPoco(x, crs, crsDefault);
				if (point != null)
				{
					return solutionType.Contains(ServiceMethod.GetSolutionType(point.SolutionType));
				}
				return false;
			});

			// Where is deferred, so the per-point conversions run when Reverse or Count enumerates
			// the sequence, not when the query is built.
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			// With the default count of ServiceConst.MaxGeoObj, this counts every matching point
			// past startIndex, up to that constant.
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count);
			return geoFeaturesList.Count();
		}

		public Task<int> GetPointsNumberOfJobAsync(JobPoco jobPoco,bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj, SolutionType solutionType = SolutionType.All)
		{
			
			
			// The blank lines aside, this only moves GetPointsNumberOfJob onto a task; nothing
			// here catches, so failures fault the task.
			return Task.Factory.StartNew(() => GetPointsNumberOfJob(jobPoco, reverse,crsDefault,flag, sourceType, startIndex, count, solutionType));
		}

		public int GetPointsNumberOfDataLayer(int layerId, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj, SolutionType solutionType = SolutionType.All)
		{
			// The layer CRS comes from the data set's Srid, so an unknown layerId throws.
			// sourceType is not used for layers.
			ICrs crs = crsManager.GetCrsById(GetDataSet(layerId).Srid);
			
			
			// Matching and counting otherwise mirror GetPointsNumberOfJob, including the per-point
			// conversion to test the solution type.
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (id == layerId) && (type == GeometryType.Point) && ServiceMethod.PointTypeContains(featureflag,flag);
			}).Where(x =>
			{
				var point = ServiceMethod.PointToPointPoco(x, crs, crsDefault);
				if (point != null)
				{
					return solutionType.Contains(ServiceMethod.GetSolutionType(point.SolutionType));
				}
				return false;
			});

			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count);
			return geoFeaturesList.Count();
		}

		public Task<int> GetPointsNumberOfDataLayerAsync(int layerId, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj, SolutionType solutionType = SolutionType.All)
		{
			return Task.Factory.StartNew(() => GetPointsNumberOfDataLayer(layerId, reverse, crsDefault, flag, sourceType, startIndex, count, solutionType));
		}

		/// <summary>
		/// Resolves the point by its Id only, then tags it with its data set's source type.
		/// </summary>
		public PointPoco PointCoordSysToLocal(PointPoco point, ICrs crs, ICrs crsDefault)
		{
			// A null point gives null; otherwise a new PointPoco is returned and the input point
			// is not modified. crsDefault is not used by this method.
			if (point == null)
			{
				return null;
			}
			// Only the name, code and the grid and geodetic position fields are copied; Id,
			// DataSetId, Flags and every other attribute are not set on the copy.
			var local = new PointPoco
			{
				Name = point.Name,
				Code = point.Code,
				North = point.North,
				East = point.East,
				Elevation = point.Elevation,
				Latitude = point.Latitude,
				Longitude = point.Longitude,
				Height = point.Height
			};
			double latitude, longitude, height;
			// Latitude, Longitude and Height are recomputed from grid values only when crs is
			// given and the transform succeeds; otherwise the copied values remain. An elevation
			// flagged by IsDefaultValue is sent as 0, so a point without elevation still gets a
			// horizontal position.
			if (crs != null && crs.Transform(CoordinateTypes.Grid, point.North, point.East, point.Elevation.IsDefaultValue() ? 0 : point.Elevation, CoordinateTypes.LLH, out latitude, out longitude, out height))
			{
				local.Latitude = latitude;
				local.Longitude = longitude;
				local.Height = height;
			}
			return local;
		}

		public PointPoco GetPoint(int id, ICrs crs = null, ICrs crsDefault = null)
		{
			// Wraps the id in a NamePoco so both overloads share one lookup path.
			return GetPoint(new NamePoco { Id = id }, crs, crsDefault);
		}

		public PointPoco GetPoint(NamePoco pointPoco, ICrs crs = null, ICrs crsDefault = null)
		{
			if (pointPoco==null)
			{
				return null;
			}
			IGeoFeature feature;
			// Only pointPoco.Id is read; the other NamePoco fields play no part in the lookup.
			var ret = dataManager.TryGetFeature(pointPoco.Id, out feature);
			if (ret.IsSuccess())
			{
				var point = ServiceMethod.PointToPointPoco(feature, crs, crsDefault);
				// When the feature cannot be converted, null is returned without any data set
				// lookup.
				if (point == null)
				{
					return null;
				}
				// SourceType is filled in here because the converted poco carries only its data
				// set id.
				point.SourceType = GetSourceTypeByDatasetId(point.DataSetId);
				return point;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Points are converted twice, once to filter by solution type and again for the page
		/// itself. Every returned point gets its source type filled in.
		/// </summary>
		public List<PointPoco> ListPointsOfJob(JobPoco jobPoco,bool reverse,ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20, SolutionType solutionType = SolutionType.All)
		{
			// jobPoco may lack a CoordSys but must not be null, because DataSetList is read
			// directly below.
			List<PointPoco> retPoints = new List<PointPoco>();
			ICrs crs = null;
			if ((jobPoco != null) && (jobPoco.CoordSys != null))
			{
				crs = crsManager.GetCrsByName(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);
			}
			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return ((datasetIds.Contains(id)) && (type == GeometryType.Point)&&(ServiceMethod.PointTypeContains(featureflag,flag))); 
			}).Where(x =>
				{
					var point = ServiceMethod.PointToPointPoco(x, crs, crsDefault);
					if (point != null)
					{
						return solutionType.Contains(ServiceMethod.GetSolutionType(point.SolutionType));
					}
					return false;
				});
			
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}

			// A null can be returned in the list here, although the filter above already rejected
			// points that fail to convert.
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count).Select(x => 
			{
				var point = ServiceMethod.PointToPointPoco(x, crs, crsDefault);
				if (point != null)
				{
					// This costs one GetDataSet lookup per returned point; a page of 20 points
					// makes 20 lookups even when all of them share one data set.
					point.SourceType = GetSourceTypeByDatasetId(point.DataSetId);
					return point;
				}

				return null;

			}).ToList();
			retPoints.AddRange(geoFeaturesList);
			return retPoints;
		}

		public Task<List<PointPoco>> ListPointsOfJobAsync(JobPoco jobPoco,bool reverse,ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20, SolutionType solutionType = SolutionType.All)
		{
			return Task.Factory.StartNew(() => ListPointsOfJob(jobPoco, reverse,crsDefault,flag, sourceType, startIndex, count, solutionType));
		}

		public List<PointPoco> ListPointsOfDataLayer(int layerId, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20, SolutionType solutionType = SolutionType.All)
		{
			List<PointPoco> retPoints = new List<PointPoco>();
			// An unknown layerId makes GetDataSet return null, and reading Srid from that throws
			// out of this method, since nothing here catches.
			ICrs crs = crsManager.GetCrsById(GetDataSet(layerId).Srid);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (id ==layerId) && (type == GeometryType.Point) && ServiceMethod.PointTypeContains(featureflag,flag);
			}).Where(x =>
			{
				var point = ServiceMethod.PointToPointPoco(x, crs, crsDefault);
				if (point != null)
				{
					return solutionType.Contains(ServiceMethod.GetSolutionType(point.SolutionType));
				}
				return false;
			});

			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			// Unlike ListPointsOfJob, nulls from the second conversion are dropped below, so the
			// page can hold fewer than count points.
			var pointsList = geoFeatures.Skip(startIndex).Take(count).Select(x =>
			{
				var point = ServiceMethod.PointToPointPoco(x, crs, crsDefault);
				if (point != null)
				{

					point.SourceType = GetSourceTypeByDatasetId(point.DataSetId);
					return point;
				}
				return null;

			}).Where(y=>y!=null).ToList();
			retPoints.AddRange(pointsList);
			return retPoints;
		}

		public Task<List<PointPoco>> ListPointsOfDataLayerAsync(int layerId, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20, SolutionType solutionType = SolutionType.All)
		{
			return Task.Factory.StartNew(() => ListPointsOfDataLayer(layerId,reverse, crsDefault, flag, sourceType, startIndex, count, solutionType));
		}

		public Task<int> GetLinesNumberOfJobAsync(JobPoco jobPoco,bool reverse, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{

			// Only moves GetLinesNumberOfJob onto a task; the same applies to the arc and
			// transition count wrappers.
			return Task.Factory.StartNew(() => GetLinesNumberOfJob(jobPoco, reverse, flag, sourceType, startIndex, count));
		}

		public int GetLinesNumberOfJob(JobPoco jobPoco, bool reverse, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{

			// Lines are matched with flag.Contains on the raw feature flag, not with
			// PointTypeContains as points are.
			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (datasetIds.Contains(id) && (type == GeometryType.Line) && (flag.Contains(featureflag)));
			});
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count);
			return geoFeaturesList.Count();
		}

		/// <summary>
		/// Any feature id is accepted here, with no data set or geometry type check; the result is
		/// whatever LineToLinePoco makes of that feature.
		/// </summary>
		public LinePoco GetLine(int id, ICrs crs = null, ICrs crsDefault = null)
		{

			IGeoFeature feature;
			var ret = dataManager.TryGetFeature(id, out feature);
			if (ret.IsSuccess())
			{
				return ServiceMethod.LineToLinePoco(feature, crs, crsDefault);

			}
			else
			{
				return null;
			}

		}

		/// <summary>
		/// Without isDxf, the whole line is returned as a single element; a failed lookup gives an
		/// empty list, never null.
		/// </summary>
		public List<LinePoco> GetLines(int id, ICrs crs, ICrs crsDefault, bool isDxf)
		{
			var line = GetLine(id, crs, crsDefault);
			if (line == null)
			{
				return new List<LinePoco>();
			}
			if (!isDxf)
			{
				return new List<LinePoco> { line };
			}
			var lines = new List<LinePoco>();
			// A polyline of n points becomes n-1 two-point segments. Example: 4 points give
			// segments 0-1, 1-2 and 2-3; fewer than 2 points give an empty list.
			for (int i = 0; i + 1 < line.Points.Count; i++)
			{
				// Every segment keeps the source feature's Id, so ids repeat across the returned
				// list; the point objects are shared, not copied.
				lines.Add(new LinePoco
				{
					Id = line.Id,
					DataSetId = line.DataSetId,
					Flags = line.Flags,
					Name = line.Name,
					Code = line.Code,
					StartPosition = line.Points[i],
					EndPosition = line.Points[i + 1],
					Points = new List<PointPoco> { line.Points[i], line.Points[i + 1] }
				});
			}
			return lines;
		}

		public Task<List<LinePoco>> ListLinesOfJobAsync(JobPoco jobPoco, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20)
		{
			return Task.Factory.StartNew(() => ListLinesOfJob(jobPoco,reverse,crsDefault, flag, sourceType, startIndex, count));
		}

		public List<LinePoco> ListLinesOfJob(JobPoco jobPoco,bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20)
		{
			ICrs crs = null;
			// crs is resolved only when the job has a CoordSys; jobPoco itself is still read
			// directly for DataSetList below.
			if ((jobPoco != null) && (jobPoco.CoordSys != null))
			{
				crs = crsManager.GetCrsByName(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);
			}
			List<LinePoco> retLines = new List<LinePoco>();
			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (datasetIds.Contains(id) && (type == GeometryType.Line) && (flag.Contains(featureflag)));
			});
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			// Conversion runs after paging, and nulls are dropped, so the page can hold fewer than
			// count lines.
			var geoFeaturesList =
				geoFeatures.Skip(startIndex).Take(count).Select(x => ServiceMethod.LineToLinePoco(x, crs, crsDefault))
					.Where(y => y != null).ToList();
			retLines.AddRange(geoFeaturesList);
			return retLines;
		}

		public Task<int> GetArcsNumberOfJobAsync(JobPoco jobPoco,bool reverse, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{

			return Task.Factory.StartNew(() => GetArcsNumberOfJob(jobPoco, reverse, flag, sourceType, startIndex, count));
		}

		public int GetArcsNumberOfJob(JobPoco jobPoco, bool reverse, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{

			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (datasetIds.Contains(id) && (type == GeometryType.Arc) && (flag.Contains(featureflag)));
			});
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count);
			return geoFeaturesList.Count();
		}

		/// <summary>
		/// Any feature id is accepted, as in GetLine; the result is whatever ArcToArcPoco makes of
		/// that feature.
		/// </summary>
		public ArcPoco GetArc(int id, ICrs crs = null, ICrs crsDefault = null)
		{

			IGeoFeature feature;
			var ret = dataManager.TryGetFeature(id, out feature);
			if (ret.IsSuccess())
			{
				return ServiceMethod.ArcToArcPoco(feature, crs, crsDefault);

			}
			else
			{
				return null;
			}
		}

		public ArcPoco GetArc(int id, ICrs crs, ICrs crsDefault, bool isDxf)
		{
			if (!isDxf)
			{
				// Without isDxf, this falls back to the plain ArcToArcPoco conversion, and none of
				// the derived points below are set.
				return GetArc(id, crs, crsDefault);
			}
			IGeoFeature feature;
			if (!dataManager.TryGetFeature(id, out feature).IsSuccess())
			{
				return null;
			}
			// The arc conversion is tried first; the feature is read as a circle only when that
			// gives null.
			var arc = feature.ArcToGeometryArcPoco(crs, crsDefault);
			var circle = arc == null ? feature.CircleToGeometryCirclePoco(crs, crsDefault) : null;
			if (arc == null && circle == null)
			{
				return null;
			}
			// A circle becomes a full arc from 0 to 360 degrees with the circle's center and
			// radius.
			var arcPoco = new ArcPoco
			{
				Id = feature.Id,
				Flags = feature.Flags,
				DataSetId = feature.DataSetId,
				UpdateTime = feature.UpdatedUtc,
				Center = arc != null ? arc.Center : circle.Center,
				Radius = arc != null ? arc.Radius : circle.Radius,
				StartAngle = arc != null ? arc.StartAngle : 0,
				EndAngle = arc != null ? arc.EndAngle : 360
			};
			// DXF angles are counterclockwise from east, in degrees.
			arcPoco.CenterPoint = new PointPoco { North = arcPoco.Center.North, East = arcPoco.Center.East, Elevation = arcPoco.Center.Elevation };
			// Example: center North 100, East 200, radius 10 and StartAngle 90 give sin 1 and cos
			// 0, so the start point lands at North 110, East 200.
			arcPoco.StartPoint = new PointPoco
			{
				North = arcPoco.Center.North + arcPoco.Radius * Math.Sin(arcPoco.StartAngle * Math.PI / 180),
				East = arcPoco.Center.East + arcPoco.Radius * Math.Cos(arcPoco.StartAngle * Math.PI / 180),
				Elevation = arcPoco.Center.Elevation
			};
			// For a circle, the end angle of 360 lands on the same point as the start angle of 0.
			arcPoco.EndPoint = new PointPoco
			{
				North = arcPoco.Center.North + arcPoco.Radius * Math.Sin(arcPoco.EndAngle * Math.PI / 180),
				East = arcPoco.Center.East + arcPoco.Radius * Math.Cos(arcPoco.EndAngle * Math.PI / 180),
				Elevation = arcPoco.Center.Elevation
			};
			return arcPoco;
		}

		public Task<List<ArcPoco>> ListArcsOfJobAsync(JobPoco jobPoco, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20)
		{
			return Task.Factory.StartNew(() => ListArcsOfJob(jobPoco, reverse, crsDefault, flag, sourceType, startIndex, count));
		}

		public List<ArcPoco> ListArcsOfJob(JobPoco jobPoco, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20)
		{
			ICrs crs = null;
			if ((jobPoco != null) && (jobPoco.CoordSys != null))
			{
				crs = crsManager.GetCrsByName(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);
			}
			List<ArcPoco> retArcs = new List<ArcPoco>();

			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (datasetIds.Contains(id) && (type == GeometryType.Arc) && (flag.Contains(featureflag)));
			});
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			// Conversion runs after paging and nulls are dropped, so the page can hold fewer than
			// count arcs.
			var geoFeaturesList =
				geoFeatures.Skip(startIndex).Take(count).Select(x => ServiceMethod.ArcToArcPoco(x, crs, crsDefault))
					.Where(y => y != null).ToList();
			retArcs.AddRange(geoFeaturesList);
			return retArcs;

		}

		public Task<int> GetTransitionsNumberOfJobAsync(JobPoco jobPoco,bool reverse, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{

			return Task.Factory.StartNew(() => GetTransitionsNumberOfJob(jobPoco, reverse, flag, sourceType, startIndex, count));
		}

		public int GetTransitionsNumberOfJob(JobPoco jobPoco, bool reverse, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = ServiceConst.MaxGeoObj)
		{

			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (datasetIds.Contains(id) && (type == GeometryType.Transition) && (flag.Contains(featureflag)));
			});
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			var geoFeaturesList = geoFeatures.Skip(startIndex).Take(count);
			return geoFeaturesList.Count();
		}

		/// <summary>
		/// Any feature id is accepted; the result is whatever TransitionToTransitionPoco makes of
		/// that feature.
		/// </summary>
		public TransitionPoco GetTransition(int id, ICrs crs = null, ICrs crsDefault = null)
		{

			IGeoFeature feature;
			var ret = dataManager.TryGetFeature(id, out feature);
			if (ret.IsSuccess())
			{
				return ServiceMethod.TransitionToTransitionPoco(feature, crs, crsDefault);

			}
			else
			{
				return null;
			}
		}

		public Task<List<TransitionPoco>> ListTransitionsOfJobAsync(JobPoco jobPoco, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20)
		{
			return Task.Factory.StartNew(() => ListTransitionsOfJob(jobPoco, reverse, crsDefault, flag, sourceType, startIndex, count));
		}

		public List<TransitionPoco> ListTransitionsOfJob(JobPoco jobPoco, bool reverse, ICrs crsDefault = null, FeatureFlag flag = FeatureFlag.All, FeatureSourceType sourceType = FeatureSourceType.All, int startIndex = 0, int count = 20)
		{
			ICrs crs = null;
			if ((jobPoco != null) && (jobPoco.CoordSys != null))
			{
				crs = crsManager.GetCrsByName(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);
			}
			
			List<TransitionPoco> retTransitions = new List<TransitionPoco>();

			var datasetIds = GetDatasetsIdByFeatureSourceType(sourceType, jobPoco.DataSetList);
			var geoFeatures = dataManager.GetFeatures((id, type, featureflag) =>
			{
				return (datasetIds.Contains(id) && (type == GeometryType.Transition) && (flag.Contains(featureflag)));
			});
			if (reverse)
			{
				geoFeatures = geoFeatures.Reverse();
			}
			// As with lines and arcs, conversion runs after paging, so dropped nulls can shorten
			// the page.
			var geoFeaturesList =geoFeatures.Skip(startIndex).Take(count).Select(x => ServiceMethod.TransitionToTransitionPoco(x, crs, crsDefault)).Where(y => y != null).ToList();
				
			retTransitions.AddRange(geoFeaturesList);
			return retTransitions;
		}

		/// <summary>
		/// Any failure from RemoveFeature is reported as InternalError.
		/// </summary>
		public NamePoco DeleteGeometry(GeometryPoco geometry)
		{
			var ret = dataManager.RemoveFeature(geometry.Id);
			if (ret.IsSuccess())
			{
				return new NamePoco(ReturnCode.Success);
			}
			return new NamePoco(ReturnCode.InternalError);
		}

		public NamePoco DeleteGeometry(IGeoFeature geoFeature)
		{
			// Only the feature's Id is used; none of the DeleteGeometry overloads catch, so an
			// exception from RemoveFeature reaches the caller.
			var ret = dataManager.RemoveFeature(geoFeature.Id);
			if (ret.IsSuccess())
			{
				return new NamePoco(ReturnCode.Success);
			}
			return new NamePoco(ReturnCode.InternalError);
		}

		public NamePoco DeleteGeometry(int id)
		{
			var ret = dataManager.RemoveFeature(id);
			if (ret.IsSuccess())
			{
				return new NamePoco(ReturnCode.Success);
			}
			return new NamePoco(ReturnCode.InternalError);
		}

		/// <summary>
		/// Feature ids are unique over all data sets, so the data set id only names where the
		/// feature lies.
		/// </summary>
		public NamePoco DeleteGeometry(int id, int dataSetId)
		{
			return DeleteGeometry(id);
		}

		public Task<NamePoco> DeleteGeometryAsync(GeometryPoco geometry)
		{
			// Removes the feature inline rather than calling DeleteGeometry, but maps results the
			// same way to Success or InternalError.
			return Task.Factory.StartNew(() =>
			{
				if (dataManager.RemoveFeature(geometry.Id).IsSuccess())
				{
					return new NamePoco(ReturnCode.Success);
				}
				return new NamePoco(ReturnCode.InternalError);

			});
		}

		/// <summary>
		/// On success, the new feature id is written back into point.Id; on failure, the id is left
		/// unchanged.
		/// </summary>
		public NamePoco SavePoint(PointPoco point,ICrs crs,ICrs crsDefault,bool isGridCoor )
		{
			try
			{
				var feature = GetPointGeoFeature(point, crs, crsDefault,isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					point.Id = feature.Id;
				}
				// NamePoco is built from the store's code, so a failed add passes that code
				// through rather than InternalError.
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}

		public NamePoco SavePoint(PointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor, double antennaHeight)
		{
			// AntennaHeight is set on the caller's point before saving and stays set even if the
			// save fails.
			point.AntennaHeight = antennaHeight;
			return SavePoint(point, crs, crsDefault, isGridCoor);
		}

		/// <summary>
		/// All points must convert or nothing is saved; the first failure returns InternalError
		/// before anything is added. On success, ids are copied back by index.
		/// </summary>
		public NamePoco SavePoints(List<PointPoco> points, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				List<IGeoFeature> features = new List<IGeoFeature>();
				// An empty list still calls AddFeature, with an empty batch.
				foreach (var point in points)
				{
					var feature = GetPointGeoFeature(point, crs, crsDefault, isGridCoor);
					if (feature == null)
					{
						// Points before the failing one have already been transformed in place and
						// keep their changed coordinates.
						return new NamePoco(ReturnCode.InternalError);
					}
					features.Add(feature);
				}
				
				var ret = dataManager.AddFeature(features);
				if (ret.IsSuccess())
				{
					for (int i = 0; i < features.Count; i++)
					{
						// Index i links features back to points because features were built in
						// point order and none were skipped.
						points[i].Id = features[i].Id;
					}
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}
		/// <summary>
		/// Transforms the point in place before building its geometry, so after a save the caller's
		/// PointPoco carries the derived coordinates as well.
		/// </summary>
		private IGeoFeature GetPointGeoFeature(PointPoco point,ICrs crs,ICrs crsDefault,bool isGridCoor)
		{
			try
			{
				string func = "Save_Point_Label";
			
				TransformPointCoordinate(point, crs, crsDefault, isGridCoor);
				double x;
				double y;
				double z;
				ServiceMethod.GetXYZFromPosition(point, out x, out y, out z);
				// The geometry is staged under a fixed label and then read back by the same label.
				// Concurrent saves that share this label can interfere with each other.
				ServiceMethod.GeoFactory.SetGeometry(func, x, y, z, point.CoordinateType, point.Latitude, point.Longitude, point.Height, true);
				var geometry = ServiceMethod.GeoFactory.GetGeometry<Point>(func);
				if (geometry == null)
				{
					return null;
				}
				// The feature is asked for in point.DataSetId with point.Flags; it is returned to
				// the caller, who adds it to the store.
				var feature = dataManager.CreateFeature(point.DataSetId, point.Flags);
				if (feature == null)
				{
					return null;
				}

				feature.Geometry = geometry;
				// GetPointAttributes returns the feature to use, and its result replaces the local
				// reference.
				feature = ServiceMethod.GetPointAttributes(feature, point);
				

				return feature;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}

		}

		/// <summary>
		/// Fills in the coordinate systems the point was not given in, starting from the one its
		/// CoordinateType names, and writes the results back into the point. With a job CRS it
		/// derives geodetic and earth-centred values, and grid values only when isGridCoor is set.
		/// Without one it uses crsDefault, which must then be non-null, and never derives grid
		/// values. It always returns true, even when every transform fails.
		/// </summary>
		public bool TransformPointCoordinate(GeometryPointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			// Example: a Grid point with a job crs gains Latitude, Longitude, Height and then X,
			// Y, Z, while its North, East and Elevation stay as given.
			if (crs != null)
			{
				if (point.CoordinateType == CoordinateType.Grid)
				{
					double[] lla = new double[3];
					// If this grid to geodetic transform fails, lla stays all zeros and the next
					// step still converts those zeros to earth-centred values.
					var ret = crs.Transform(CoordinateTypes.NEE_METER, point.North, point.East, point.Elevation, CoordinateTypes.LLA_METER, out lla[0], out lla[1], out lla[2]);
					if (ret)
					{
						point.Latitude = lla[0];
						point.Longitude = lla[1];
						point.Height = lla[2];

						
					}
					double[] xyz = new double[3];
					var transformed = crs.Transform(CoordinateTypes.LLA_METER, lla[0], lla[1], lla[2], CoordinateTypes.XYZ_METER, out xyz[0], out xyz[1], out xyz[2]);
					if (transformed)
					{
						point.X = xyz[0];
						point.Y = xyz[1];
						point.Z = xyz[2];
					}
				}
				else if (point.CoordinateType == CoordinateType.Earth)
				{
					double[] lla = new double[3];
					var ret = crs.Transform(CoordinateTypes.XYZ_METER, point.X, point.Y, point.Z, CoordinateTypes.LLA_METER, out lla[0], out lla[1], out lla[2]);
					if (ret)
					{
						point.Latitude = lla[0];
						point.Longitude = lla[1];
						point.Height = lla[2];

					}
					// Grid output is derived from the freshly computed lla, so a failed first
					// transform feeds zeros into it.
					if (isGridCoor)
					{
						double[] nee = new double[3];
						var transformed = crs.Transform(CoordinateTypes.LLA_METER, lla[0], lla[1], lla[2], CoordinateTypes.NEE_METER, out nee[0], out nee[1], out nee[2]);
						if (transformed)
						{
							point.North = nee[0];
							point.East = nee[1];
							point.Elevation = nee[2];
						}
					}
				}
				else if (point.CoordinateType == CoordinateType.Geodetic)
				{
					double[] xyz = new double[3];
					// The grid step below reads point.Latitude, Longitude and Height directly,
					// since for geodetic input they were given rather than computed.
					var ret = crs.Transform(CoordinateTypes.LLA_METER, point.Latitude, point.Longitude, point.Height, CoordinateTypes.XYZ_METER, out xyz[0], out xyz[1], out xyz[2]);
					if (ret)
					{
						point.X = xyz[0];
						point.Y = xyz[1];
						point.Z = xyz[2];
					}
					if (isGridCoor)
					{
						double[] nee = new double[3];
						var transformed = crs.Transform(CoordinateTypes.LLA_METER, point.Latitude, point.Longitude, point.Height, CoordinateTypes.NEE_METER, out nee[0], out nee[1], out nee[2]);
						if (transformed)
						{
							point.North = nee[0];
							point.East = nee[1];
							point.Elevation = nee[2];
						}
					}
				}
			}
			else
			{
				// With only the default CRS, grid coordinates are never produced from geodetic or
				// earth-centred input, and grid input gets no earth-centred values.
				if (point.CoordinateType == CoordinateType.Earth)
				{
					double[] lla = new double[3];
					// Each branch writes back only when its transform reports success, so a
					// failure leaves the point's existing values in place.
					var ret = crsDefault.Transform(CoordinateTypes.XYZ_METER, point.X, point.Y, point.Z, CoordinateTypes.LLA_METER, out lla[0], out lla[1], out lla[2]);
					if (ret)
					{
						point.Latitude = lla[0];
						point.Longitude = lla[1];
						point.Height = lla[2];

					}

				}
				else if (point.CoordinateType == CoordinateType.Geodetic)
				{
					double[] xyz = new double[3];
					var ret = crsDefault.Transform(CoordinateTypes.LLA_METER, point.Latitude, point.Longitude, point.Height, CoordinateTypes.XYZ_METER, out xyz[0], out xyz[1], out xyz[2]);
					if (ret)
					{
						point.X = xyz[0];
						point.Y = xyz[1];
						point.Z = xyz[2];
					}

				}
				else if (point.CoordinateType == CoordinateType.Grid)
				{
					double[] lla = new double[3];
					var ret = crsDefault.Transform(CoordinateTypes.NEE_METER, point.North, point.East, point.Elevation, CoordinateTypes.LLA_METER, out lla[0], out lla[1], out lla[2]);
					if (ret)
					{
						point.Latitude = lla[0];
						point.Longitude = lla[1];
						point.Height = lla[2];

					}



				}
			}

			return true;
		}

		public NamePoco SaveLine(LinePoco line)
		{
			try
			{
				IGeoFeature feature;
				// The lock covers only building the feature, where the shared label is written and
				// read back; AddFeature runs outside it.
				lock (lineLabelLock)
				{
					feature = GetLineGeoFeature(line);
				}
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					// The id is written back only on success; on failure the line keeps its old Id
					// but its Points were already rebuilt.
					line.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}

		}
		private IGeoFeature GetLineGeoFeature(LinePoco line)
		{
			try
			{
				// Unlike the point and geometry saves, no TransformPointCoordinate call is made
				// here; vertices are staged with whatever coordinates the points carry.
				string func = "Save_Line_Label";
				// Also rebuilds line.Points from the start and end positions. A false result
				// aborts the save.
				if (!CreateLinePoints(line))
				{
					return null;
				}
				// Each SetGeometry call with false appends a vertex under the label;
				// GetGeometry<LineString> then reads back the accumulated vertices.
				foreach (var point in line.Points)
				{
					
					double x;
					double y;
					double z;
					ServiceMethod.GetXYZFromPosition(point, out x, out y, out z);
					ServiceMethod.GeoFactory.SetGeometry(func, x, y, z, point.CoordinateType, point.Latitude, point.Longitude, point.Height, false);
					
				}
				var geometry = ServiceMethod.GeoFactory.GetGeometry<LineString>(func);
				if (geometry == null)
				{
					return null;
				}
				// CreateFeature's result is used without a null check; a null here throws, and the
				// catch turns that into a null return.
				var feature = dataManager.CreateFeature(line.DataSetId, line.Flags);
				feature.Geometry = geometry;
				feature=ServiceMethod.GetLineAttributes(feature, line);
				return feature;

			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public Task<NamePoco> SaveLineAsync(LinePoco line)
		{
			// SaveLine catches every exception inside its body, so this task normally completes
			// with a NamePoco rather than faulting.
			return new TaskFactory<NamePoco>().StartNew(() =>
			{
				return SaveLine(line);
			});
		}

		/// <summary>
		/// Replaces line.Points with the start and end positions and records the plane length and
		/// azimuth. Elevations are ignored; both ends are placed at 0 height. It fails when either
		/// end is missing or when Interval is longer than the line. An Interval of 0 leaves Points
		/// empty and still returns true.
		/// </summary>
		public bool CreateLinePoints(LinePoco line)
		{
			try
			{
				if ((line.StartPosition == null) || (line.EndPosition == null))
				{
					return false;
				}
				if (line.Points == null)
				{
					line.Points = new List<PointPoco>();
				}
				// The existing list object is reused and emptied, so any other holder of that list
				// sees it emptied too.
				line.Points.Clear();
				if (line.Interval == 0)
				{
					return true;
				}
				// CreateXYZ is given East first, then North, with 0 as height, so the distance is
				// the horizontal one.
				var start = CogoManager.CreateXYZ(line.StartPosition.East, line.StartPosition.North, 0.0);
				var end = CogoManager.CreateXYZ(line.EndPosition.East, line.EndPosition.North, 0.0);
				Meter distance = new Meter();
				Foot distanceFoot = new Foot();
				Degree inverseAzi = new Degree();
				Foot deltaEl = new Foot();
				double ldp = new double();
				// Only the meter distance and azimuth are used afterwards; the foot distance,
				// elevation delta and ldp outputs are ignored.
				CogoManager.CalcDistanceAndAzimuth(start, end, ref distance, ref distanceFoot, ref inverseAzi, ref deltaEl, ref ldp);
				// Example: with a 25 m line, an Interval of 30 fails while an Interval of 10
				// passes. The interval is only checked here and is not used to add intermediate
				// points.
				if (line.Interval > distance.Value)
				{
					return false;
				}
				line.Points.Add(line.StartPosition);
				line.Points.Add(line.EndPosition);
				// Length is stored in meters, the unit of the Meter result.
				line.Length = distance.Value;
				line.Azimuth = inverseAzi;
				return true;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return false;
			}
		}

		public NamePoco SaveMultiLine(LinePoco line)
		{
			try
			{
				// This does not take lineLabelLock, unlike SaveLine.
				var feature = GetMultipleLineGeoFeature(line);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					line.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}

		}
		private IGeoFeature GetMultipleLineGeoFeature(LinePoco line)
		{
			try
			{
				string func = "Save_Multi_Line_Label";

				// Unlike SaveLine, the stored points are used as they are, with no coordinate
				// transform and no regeneration.
				foreach (var point in line.Points)
				{
					double x;
					double y;
					double z;
					ServiceMethod.GetXYZFromPosition(point, out x, out y, out z);
					ServiceMethod.GeoFactory.SetGeometry(func, x, y, z, point.CoordinateType, point.Latitude, point.Longitude, point.Height, false);
				}
				// The label differs from the single-line label, so staged vertices from SaveLine
				// and from here are kept apart.
				var geometry = ServiceMethod.GeoFactory.GetGeometry<LineString>(func);
				if (geometry == null)
				{
					return null;
				}
				var feature = dataManager.CreateFeature(line.DataSetId, line.Flags);
				feature.Geometry = geometry;
				feature = ServiceMethod.GetLineAttributes(feature, line);
				return feature;

			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public NamePoco SaveArc(ArcPoco arc,ICrs crs,ICrs crsDefault,bool isGridCoor)
		{
			try
			{
				var feature = GetArcGeoFeature(arc, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					arc.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}

		}
		private IGeoFeature GetArcGeoFeature(ArcPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{

				// The center is transformed in place, so with isGridCoor set, a geodetic or
				// earth-centred center gains North, East and Elevation before they are read below.
				TransformPointCoordinate(arc.Center, crs, crsDefault, isGridCoor);
				var feature = dataManager.CreateFeature(arc.DataSetId,arc.Flags);
				if (feature == null)
				{
					return null;
				}
				// The arc is always stored as grid north, east and elevation, whatever coordinate
				// type the center came in.
				feature.Geometry = new Arc(arc.Center.North, arc.Center.East, arc.Center.Elevation, CoordinateType.Grid, arc.Radius, arc.StartAngle, arc.EndAngle,arc.Center.Latitude,arc.Center.Longitude,arc.Center.Height);
				// GetArcAttributes returns the feature to use, and its result replaces the local
				// reference.
				feature = ServiceMethod.GetArcAttributes(feature, arc);
				return feature;

			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public Task<NamePoco> SaveArcAsync(ArcPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			return new TaskFactory<NamePoco>().StartNew(() =>
			{
				return SaveArc(arc, crs, crsDefault, isGridCoor);
			});
		}

		public NamePoco SaveTransition(TransitionPoco transition, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				var feature = GetTransitionGeoFeature(transition, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					transition.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}

		}
		private IGeoFeature GetTransitionGeoFeature(TransitionPoco transition, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{


				// Both end points are transformed first so their latitude and longitude are filled
				// in before the sampled path is built from the start point.
				TransformPointCoordinate(transition.StartPointGeometry, crs, crsDefault, isGridCoor);
				TransformPointCoordinate(transition.EndPointGeometry, crs, crsDefault, isGridCoor);
				var transitionCoordinates = TransformTransitionCoordinates(transition, crs, crsDefault, isGridCoor);
				var feature = dataManager.CreateFeature(transition.DataSetId, transition.Flags);
				if (feature == null)
				{
					return null;
				}
				// The sampled coordinates go in with false, while TransformTransitionCoordinates
				// first calls the same converter with true and no coordinates to obtain the
				// length.
				feature.Geometry = ServiceMethod.TransitionPocoToTransition(transition, false, transitionCoordinates);
				feature = ServiceMethod.GetTransitionAttributes(feature, transition);
				return feature;

			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		/// <summary>
		/// Builds the sampled path of a transition: the transformed start point plus 99 interior
		/// samples at 1%..99% of its length, for 100 coordinates in total. Example: a 50 m curve is
		/// sampled every 0.5 m, from 0.5 m to 49.5 m. The end point itself is not added here.
		/// </summary>
		private List<Coordinate> TransformTransitionCoordinates(GeometryTransitionPoco transition, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			// This converted transition is used only for its Length and as input to the curve
			// calculators.
			var pocoTransition = ServiceMethod.TransitionPocoToTransition(transition, true, null);
			List<Coordinate> transitionCoordinates = new List<Coordinate>();
			// The start point enters with its North and East and the geodetic values filled in by
			// the earlier transform; its height is not passed.
			transitionCoordinates.Add(new Coordinate(transition.StartPointGeometry.North, transition.StartPointGeometry.East, CoordinateType.Grid, transition.StartPointGeometry.Latitude, transition.StartPointGeometry.Longitude));
			double lenTemp = 0;
			for (int i = 1; i < 100; i++)
			{
				// Divide before multiplying so each sample is an exact fraction of the length; i
				// runs 1..99, so neither 0 nor the full length is sampled.
				lenTemp = (pocoTransition.Length / 100) * i;
				Coordinate csPoint = new Coordinate();
				// Only Clothoid and Cubic_Parabola produce a sample; any other transition type
				// leaves csPoint as a default Coordinate and it is still added.
				if (transition.TransitionType == TransitionType.Clothoid)
				{
					csPoint = CogoManager.CalcClothoidCoordinate(pocoTransition, lenTemp);
				}
				else if (transition.TransitionType == TransitionType.CubicParabola)
				{
					csPoint = CogoManager.CalcCubicParabolaCoordinate(pocoTransition, lenTemp);
				}
				// A fresh GeometryPointPoco per sample carries the calculator's coordinate type,
				// so TransformPointCoordinate takes the branch that type names.
				GeometryPointPoco tempPoint = new GeometryPointPoco();
				tempPoint.CoordinateType = csPoint.CoordinateType;
				// The curve calculators return grid values with X as north and Y as east, so they
				// are mapped that way before transforming to get latitude and longitude.
				tempPoint.North = csPoint.X;
				tempPoint.East = csPoint.Y;
				TransformPointCoordinate(tempPoint, crs, crsDefault, isGridCoor);
				// The calculator's X and Y are stored together with only the latitude and
				// longitude of the transformed sample.
				transitionCoordinates.Add(new Coordinate(csPoint.X, csPoint.Y, csPoint.CoordinateType, tempPoint.Latitude, tempPoint.Longitude));
			}
			return transitionCoordinates;
		}

		public Task<NamePoco> SaveTransitionAsync(TransitionPoco transition, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			return new TaskFactory<NamePoco>().StartNew(() =>
			{
				return SaveTransition(transition, crs, crsDefault, isGridCoor);
			});
		}
		#region Geometries

		public NamePoco SaveGeometryPoint(GeometryPointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				var feature = GetGeometryPointGeoFeature(point, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					// Point.Id is written back only when AddFeature succeeds, so after a failure
					// the poco keeps its old id.
					point.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}
		private IGeoFeature GetGeometryPointGeoFeature(GeometryPointPoco point, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				string func = "Save_Geometry_Point_Label";

				// The point is transformed in place, so the caller's object keeps the derived
				// coordinates whether or not the save succeeds.
				TransformPointCoordinate(point, crs, crsDefault, isGridCoor);
				double x;
				double y;
				double z;
				ServiceMethod.GetXYZFromPosition(point, out x, out y, out z);
				ServiceMethod.GeoFactory.SetGeometry(func, x, y, z, point.CoordinateType, point.Latitude, point.Longitude, point.Height, true);
				var geometry = ServiceMethod.GeoFactory.GetGeometry<Point>(func);
				if (geometry == null)
				{
					return null;
				}
				var feature = dataManager.CreateFeature(point.DataSetId, point.Flags);
				if (feature == null)
				{
					return null;
				}

				feature.Geometry = geometry;
				// Replaces any attributes the new feature had and keeps only the name.
				feature.Attributes=new Dictionary<string, string>();
				feature.Attributes.Add(PointAttribute.Name,point.Name);


				return feature;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}

		}

		public NamePoco SaveGeometryLine(GeometryLinePoco line, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				var feature = GetGeometryLineGeoFeature(line, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					line.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}

		private IGeoFeature GetGeometryLineGeoFeature(GeometryLinePoco line, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				string func = "Save_Geometry_Line_Label";

				// Every point is transformed before any is staged, so the staged vertices all
				// carry the values derived in this loop.
				foreach (var point in line.Points)
				{
					TransformPointCoordinate(point, crs, crsDefault, isGridCoor);
				}
				foreach (var point in line.Points)
				{
					double x;
					double y;
					double z;
					ServiceMethod.GetXYZFromPosition(point, out x, out y, out z);
					ServiceMethod.GeoFactory.SetGeometry(func, x, y, z, point.CoordinateType, point.Latitude, point.Longitude, point.Height, false);

				}
				var geometry = ServiceMethod.GeoFactory.GetGeometry<LineString>(func);
				if (geometry == null)
				{
					return null;
				}
				// Geometry lines carry no attributes, unlike SaveLine, which adds line attributes
				// through GetLineAttributes.
				var feature = dataManager.CreateFeature(line.DataSetId, line.Flags);
				feature.Geometry = geometry;
				return feature;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public NamePoco SaveGeometryPolygon(GeometryPolygonPoco polygon, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				var feature = GetGeometryPolygonGeoFeature(polygon, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					polygon.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}
		private IGeoFeature GetGeometryPolygonGeoFeature(GeometryPolygonPoco polygon, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				string func = "Save_Geometry_Plygon_Label";

				foreach (var point in polygon.Points)
				{
					TransformPointCoordinate(point, crs, crsDefault, isGridCoor);
				}
				foreach (var point in polygon.Points)
				{
					double x;
					double y;
					double z;
					ServiceMethod.GetXYZFromPosition(point, out x, out y, out z);
					ServiceMethod.GeoFactory.SetGeometry(func, x, y, z, point.CoordinateType, point.Latitude, point.Longitude, point.Height, false);

				}
				// The staged vertices are read back as a Polygon; the vertex list is passed as
				// given, and no closing point is added here.
				var geometry = ServiceMethod.GeoFactory.GetGeometry<Polygon>(func);
				if (geometry == null)
				{
					return null;
				}
				var feature = dataManager.CreateFeature(polygon.DataSetId, polygon.Flags);
				feature.Geometry = geometry;
				return feature;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public NamePoco SaveGeometryCircle(GeometryCirclePoco circle, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				var feature = GetGeometryCircleGeoFeature(circle, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					circle.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}
		private IGeoFeature GetGeometryCircleGeoFeature(GeometryCirclePoco circle, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{

				// TransformPointCoordinate always returns true, so this branch never exits.
				if (!TransformPointCoordinate(circle.Center, crs, crsDefault, isGridCoor))
				{
					return null;
				}
				var feature = dataManager.CreateFeature(circle.DataSetId,circle.Flags);
				if (feature == null)
				{
					return null;
				}
				double x;
				double y;
				double z;
				ServiceMethod.GetXYZFromPosition(circle.Center, out x, out y, out z);
				// Unlike the arc saves, the circle uses the coordinate triple and the type that
				// the center carries, not fixed grid values.
				feature.Geometry = new Circle(x,y,z, circle.Radius, circle.Center.CoordinateType, circle.Center.Latitude, circle.Center.Longitude, circle.Center.Height);
				return feature;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public NamePoco SaveGeometryArc(GeometryArcPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				var feature = GetGeometryArcGeoFeature(arc, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					arc.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}
		private IGeoFeature GetGeometryArcGeoFeature(GeometryArcPoco arc, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{

				TransformPointCoordinate(arc.Center, crs, crsDefault, isGridCoor);
				var feature = dataManager.CreateFeature(arc.DataSetId, arc.Flags);
				if (feature == null)
				{
					return null;
				}
				// As in GetArcGeoFeature, the arc is stored from grid North, East and Elevation,
				// but no attributes are added.
				feature.Geometry = new Arc(arc.Center.North, arc.Center.East, arc.Center.Elevation, CoordinateType.Grid, arc.Radius, arc.StartAngle, arc.EndAngle, arc.Center.Latitude, arc.Center.Longitude, arc.Center.Height);
				return feature;
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}

		public NamePoco SaveGeometryTransition(GeometryTransitionPoco transition, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				var feature = GetGeometryTransitionGeoFeature(transition, crs, crsDefault, isGridCoor);
				if (feature == null)
				{
					return new NamePoco(ReturnCode.InternalError);
				}
				var ret = dataManager.AddFeature(feature);
				if (ret.IsSuccess())
				{
					transition.Id = feature.Id;
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}
		private IGeoFeature GetGeometryTransitionGeoFeature(GeometryTransitionPoco transition, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{


				// Both end points are transformed before sampling, as in GetTransitionGeoFeature.
				TransformPointCoordinate(transition.StartPointGeometry, crs, crsDefault, isGridCoor);
				TransformPointCoordinate(transition.EndPointGeometry, crs, crsDefault, isGridCoor);
				var transitionCoordinates = TransformTransitionCoordinates(transition, crs, crsDefault, isGridCoor);
				var feature = dataManager.CreateFeature(transition.DataSetId, transition.Flags);
				if (feature == null)
				{
					return null;
				}
				// Unlike GetTransitionGeoFeature, a null geometry here rejects the feature.
				feature.Geometry = ServiceMethod.TransitionPocoToTransition(transition, false, transitionCoordinates);
				if (feature.Geometry == null)
				{
					return null;
				}
				return feature;

			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return null;
			}
		}


		/// <summary>
		/// Pocos whose feature cannot be built are skipped, so savedPocos and features stay
		/// index-aligned and the ids assigned in one batch can be copied back by position.
		/// </summary>
		public NamePoco SaveGeometryPocos(List<GeometryPoco> pocos, ICrs crs, ICrs crsDefault, bool isGridCoor)
		{
			try
			{
				List<IGeoFeature> features = new List<IGeoFeature>();
				List<GeometryPoco> savedPocos = new List<GeometryPoco>();
				// Pocos are dispatched by runtime type in the order tested; a poco matching none
				// of the six types leaves feature null and is skipped without notice.
				foreach (var poco in pocos)
				{
					IGeoFeature feature = null;
					if (poco is GeometryPointPoco)
					{
						feature = GetGeometryPointGeoFeature((GeometryPointPoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryLinePoco)
					{
						feature = GetGeometryLineGeoFeature((GeometryLinePoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryPolygonPoco)
					{
						feature = GetGeometryPolygonGeoFeature((GeometryPolygonPoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryCirclePoco)
					{
						feature = GetGeometryCircleGeoFeature((GeometryCirclePoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryArcPoco)
					{
						feature = GetGeometryArcGeoFeature((GeometryArcPoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryTransitionPoco)
					{
						feature = GetGeometryTransitionGeoFeature((GeometryTransitionPoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					if (feature != null)
					{
						features.Add(feature);
						savedPocos.Add(poco);
					}
				}
				// The batch is added even when it is empty, for example when every poco failed to
				// build.
				var ret = dataManager.AddFeature(features);
				if (ret.IsSuccess())
				{
					// Relies on AddFeature(list) giving ids in the same order as the list.
					for (int i = 0; i < features.Count; i++)
					{
						savedPocos[i].Id = features[i].Id;
					}
				}
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}

		/// <summary>
		/// Rebuilds each poco's geometry, applies it to the existing feature with the poco's id and
		/// sends the whole batch to UpdateFeature.
		/// Transitions and unknown types are not handled and are skipped.
		/// </summary>
		public NamePoco UpdateGeometryPocos(List<GeometryPoco> pocos, ICrs crs, ICrs crsDefault, bool isGridCoor = true)
		{
			try
			{
				List<IGeoFeature> features = new List<IGeoFeature>();
				foreach (var poco in pocos)
				{
					IGeoFeature feature = null;
					if (poco is GeometryPointPoco)
					{
						// Each builder still creates a new feature for poco.DataSetId, but only
						// that feature's geometry is used below.
						feature = GetGeometryPointGeoFeature((GeometryPointPoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryLinePoco)
					{

						feature = GetGeometryLineGeoFeature((GeometryLinePoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}

					}
					else if (poco is GeometryPolygonPoco)
					{

						feature = GetGeometryPolygonGeoFeature((GeometryPolygonPoco)poco, crs, crsDefault, isGridCoor);

						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryCirclePoco)
					{

						feature = GetGeometryCircleGeoFeature((GeometryCirclePoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					else if (poco is GeometryArcPoco)
					{

						feature = GetGeometryArcGeoFeature((GeometryArcPoco)poco, crs, crsDefault, isGridCoor);
						if (feature == null)
						{
							continue;
						}
					}
					if (feature != null)
					{
						IGeoFeature existing;
						// Only the geometry of the stored feature is replaced; its flags and
						// attributes stay as stored, and a poco whose Id is not found is skipped.
						if (dataManager.TryGetFeature(poco.Id, out existing).IsSuccess())
						{
							existing.Geometry = feature.Geometry;
							features.Add(existing);
						}
					}
				}
				// UpdateFeature is called even when no feature was collected, and its code is
				// passed through as the result.
				var ret = dataManager.UpdateFeature(features);
				
				return new NamePoco(ret);
			}
			catch (Exception e)
			{
				Log.Logger<DataService>(this).Error(e.ToString());
				return new NamePoco(ReturnCode.InternalError);
			}
		}

		#endregion
	}
}
