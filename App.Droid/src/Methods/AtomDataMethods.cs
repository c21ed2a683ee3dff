/*
 * Handles per-job data in the shared PlateauService services. It creates a job's feature data
 * sets, pushes the job's coordinate system id into a data set, deletes everything a job owns on a
 * background task, and records the optical target in use. The data set ids that GetJobDataSets
 * returns are the ones that UpdateDataSetSrid and DeleteJobData walk through jobPoco.DataSetList.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Droid.Utils;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using System;
using Services.Pcl.Roads;

namespace App.Droid.Methods
{
	public static class AtomDataMethods
	{
		/// <summary>
		/// Stops at the first data set of type Features and updates only that one, returning
		/// whether the update succeeded. A job with no Features set returns false. A job without a
		/// coordinate system gets Srid 0.
		/// </summary>
		public static bool UpdateDataSetSrid(this JobPoco jobPoco)
		{
			foreach (int item in jobPoco.DataSetList) {
				var metadata = PlateauService.dataService.GetDataSet (item);
				if (metadata.Type == DataSetType.Features) {
					metadata.Srid = jobPoco.CoordSys == null ? 0 : jobPoco.CoordSys.GetId (PlateauService.coordSysService);
					if (PlateauService.dataService.UpdateDataSet (metadata)) {
						return true;
					} else {
						return false;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Exceptions are caught and discarded, so the returned task does not fault. A failing step
		/// skips every step after it and the job is left partly deleted. Data sets go first, then
		/// alignments, DXF sets, traverses, station setup, the job's broadcast coordinate system
		/// and the environment records.
		/// </summary>
		public static Task DeleteJobData(JobPoco jobPoco)
		{
			return Task.Factory.StartNew (() => {
				try
				{
					foreach (int item in jobPoco.DataSetList) {
						PlateauService.dataService.DeleteDataSetWithFeatures (item);
					}
					PlateauService.roadService.ListAlignmentInfo (jobPoco, false).ForEach (x => {
						PlateauService.roadService.DeleteAlignment (x, jobPoco);
					});
					foreach (var dxfConfig in jobPoco.DxfConfigurations) {
						PlateauService.dataService.DeleteDataSetWithFeatures (dxfConfig.dataSetId);
						PlateauService.dataService.DeleteDataSetWithFeatures (dxfConfig.dataSetIdAdjust);
					}
					PlateauService.jobService.ListTraverses (jobPoco, false).ForEach (x => {
						PlateauService.jobService.DeleteTraverse (x, jobPoco);
					});
					PlateauService.jobService.DeleteStationSetup(jobPoco);
					// The coordinate system is found only by the fixed prefix joined to the job
					// name, so renaming a job breaks the match.
					PlateauService.coordSysService.DeleteCoordSysByName ("Broadcast RTCM_" + jobPoco.Name);
					PlateauService.dataEnvironmentService.DeleteReferenceStations (jobPoco);
					PlateauService.dataEnvironmentService.DeleteAntennaRecords (jobPoco);
					PlateauService.dataEnvironmentService.DeleteBaseAntennaRecords (jobPoco);
					PlateauService.dataEnvironmentService.DeleteStationRecords (jobPoco);
					PlateauService.dataEnvironmentService.DeleteTargetRecords (jobPoco);
				}
				catch(Exception e){
					e.ToString ();
				}
			});
		}

		/// <summary>
		/// Creates the per-job data sets, named "&lt;job&gt;&lt;separator&gt;&lt;source
		/// type&gt;": one per point source (the imported one first, as point import fills the
		/// first), then the feature, DXF and alignment sets. The operation is all or nothing: if
		/// any creation fails, the sets already made
		/// are deleted and an empty list is returned. A blank job name also gives an empty list.
		/// </summary>
		public static List<int> GetJobDataSets(string jobName, int srid)
		{
			var res = new List<int> ();
			if (string.IsNullOrWhiteSpace (jobName)) {
				return res;
			}
			var reqList = new string[]{
				jobName + ConfigTags.ConfigSeparator + nameof (FeatureSourceType.Imported), 
				jobName + ConfigTags.ConfigSeparator + nameof (FeatureSourceType.Measured), 
				jobName + ConfigTags.ConfigSeparator + nameof (FeatureSourceType.Stakeouted), 
				jobName + ConfigTags.ConfigSeparator + nameof (FeatureSourceType.KeyIn), 
				jobName + ConfigTags.ConfigSeparator + nameof (FeatureSourceType.Calculated), 
				jobName + ConfigTags.ConfigSeparator + FeatureSourceType.Feature.ToString (), 
				jobName + ConfigTags.ConfigSeparator + FeatureSourceType.DXF2D.ToString (), 
				jobName + ConfigTags.ConfigSeparator + FeatureSourceType.DXF3D.ToString (), 
				jobName + ConfigTags.ConfigSeparator + FeatureSourceType.Alignment.ToString () 
			};
			foreach (string setName in reqList) {				
				var dataSet = PlateauService.dataService.CreateDataSet (setName, srid, DataSetType.Features);
				if (dataSet != null) {
					res.Add (dataSet.Id);
				} else {
					foreach (var id in res) {
						PlateauService.dataService.DeleteDataSetWithFeatures (id);
					}
					res.Clear ();
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// Does nothing without an active job or instrument properties. A record is added only when
		/// none exists for this key in the active job, so repeated calls with the same target add
		/// nothing.
		/// </summary>
		public static void SaveTargetRecord(OpticalTarget target)
		{
			if (PlateauService.jobService.ActiveJob != null) {
				var instrumentProperty = PlateauService.instrumentService.InstrumentProperties;
				if (instrumentProperty == null) {
					return;
				}
				// The key is the serial number followed directly by the prism constant and the
				// target height as text, with no separator between them.
				var selectedTargetRecord = PlateauService.dataEnvironmentService.GetTargetRecord (instrumentProperty.SerialNumber + target.PrismConstant + target.TargetHight, PlateauService.jobService.ActiveJob);
				if (selectedTargetRecord == null) {
					// The new record treats the target height as a true height with zero offsets.
					// The prism type comes only from IsDR, and the timestamp is in UTC.
					var newRecord = new TargetRecord {
						TotalStationSerialNumber = instrumentProperty.SerialNumber,
						PrismType = target.IsDR ? "DRTarget" : "UnknownPrism",
						PrismConstant = target.PrismConstant,
						TargetHeight = target.TargetHight,
						RawTargetHeight = new RawTargetHeight {
							MeasurementMethod = "TrueHeight",
							MeasuredHeight = target.TargetHight,
							HorizontalOffset = 0.0,
							VerticalOffset = 0.0
						},
						TimeStamp = DateTime.UtcNow
					};
					PlateauService.dataEnvironmentService.AddTargetRecord (newRecord, PlateauService.jobService.ActiveJob);
				}
			}
		}
	}
}
