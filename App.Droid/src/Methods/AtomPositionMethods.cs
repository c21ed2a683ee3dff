/*
 * Turns raw survey readings into stored points through shared static PlateauService services.
 * GPS-style grid coordinates are shifted by a single-point offset and transformed into latitude,
 * longitude and height. Total-station readings are reduced for prism constant, curvature and
 * refraction, and instrument and target heights, then positioned from the station using the
 * backsight azimuth. MeasureWithFace handles two-face measurement: it keeps the reading taken
 * while faceType is FACE_II_1 in the caller's f1Point, then averages it with a later FACE_I_1
 * reading. Other helpers fill in the record names that link a point to receiver, antenna,
 * reference station, total station and target records.
 */
using Android.Content;
using App.Droid.Utils;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Utils.Pcl.Common;
namespace App.Droid.Methods
{
	public static class AtomPositionMethods
	{
		/// <summary>
		/// Mutates position in place. The offsets are subtracted before the transform, so it
		/// receives corrected grid values, e.g. North 1000 with northOffset 2.5 sends 997.5. The
		/// corrected North/East/Elevation stay on the object. The result array is read as latitude,
		/// longitude, height at indices 0, 1 and 2.
		/// </summary>
		public static void TransPositionPoco(PointPoco position, ICrs crs, SinglePointOffset singlePointOffset)
		{
			position.North -= singlePointOffset.northOffset;
			position.East -= singlePointOffset.eastOffset;
			position.Elevation -= singlePointOffset.elevationOffset;
			double[] array = PlateauService.coordSysService.Transform(crs, new double[]
			{
				position.North,
				position.East,
				position.Elevation
			}, CoordinateTypes.EN_WGS84_LL, CoordinateTypes.EN_EN);
			position.Latitude = array[0];
			position.Longitude = array[1];
			position.Height = array[2];
		}
		/// <summary>
		/// Works on a copy so the caller's reading keeps its uncorrected grid values. Only the six
		/// coordinate fields are copied; every other property of the copy keeps its PointPoco
		/// default. With a null crs, latitude, longitude and height stay NaN and the grid fields
		/// stay at defaults.
		/// </summary>
		public static PointPoco TransPositionPocoEx(PointPoco reading, ICrs crs, SinglePointOffset singlePointOffset)
		{
			PointPoco reading2 = new PointPoco
			{
				Latitude = double.NaN,
				Longitude = double.NaN,
				Height = double.NaN
			};
			if (crs == null)
			{
				return reading2;
			}
			reading2.Latitude = reading.Latitude;
			reading2.Longitude = reading.Longitude;
			reading2.Height = reading.Height;
			reading2.North = reading.North;
			reading2.East = reading.East;
			reading2.Elevation = reading.Elevation;
			AtomPositionMethods.TransPositionPoco(reading2, crs, singlePointOffset);
			return reading2;
		}
		public static void MeasureWithFace(Context context, PointPoco position, MeasurementType measurementType, Action actionMeasure, Action<PointPoco> actionAfterMeasure, FaceOrderSurvey faceOrder, FaceType faceType, Action actionChangeFace, ref PointPoco f1Point, double prismconst, double targetHeight, OpticalStation opticalStation, bool isBacksight = false)
		{
			// If the reading does not match the expected face, a FACE_II_1 call stops silently.
			// Any other face is handled as FACE_II_1 with isF2PositionMatch false, which later
			// selects the warning dialog.
			bool isF2PositionMatch = true;
			if (!AtomValidateMethods.IsPositionMatchFace(context, position, faceType))
			{
				if (faceType == FaceType.FACE_II_1)
				{
					return;
				}
				faceType = FaceType.FACE_II_1;
				isF2PositionMatch = false;
			}
			// The reduced point is written to f1Point before the dialog opens because the lambdas
			// cannot capture a ref parameter. On a face mismatch, f1Point is left unchanged.
			if (faceOrder == FaceOrderSurvey.FIRST_F1_THEN_F2 && faceType == FaceType.FACE_II_1)
			{
				int messageId;
				int titleId;
				if (isF2PositionMatch)
				{
					messageId = Resource.String.change_face_to_measure;
					titleId = Resource.String.info;
					f1Point = AtomPositionMethods.GetFinalPoint(measurementType, isBacksight, position, prismconst, targetHeight, opticalStation);
				}
				else
				{
					messageId = Resource.String.face_error_change_face;
					titleId = Resource.String.warning;
				}
				// When the face matched, confirming changes face and then measures. When it did
				// not match, confirming only measures, and the second handler passed to
				// AlertConfirm changes the face instead.
				BasePopupMethods.AlertConfirm(context, titleId, messageId, delegate
				{
					if (isF2PositionMatch)
					{
						actionChangeFace();
					}
					actionMeasure();
					return true;
				}, null, 0, delegate(object o, EventArgs e)
				{
					if (!isF2PositionMatch)
					{
						actionChangeFace();
					}
				}, true, Resource.String.measure, 0);
				return;
			}
			// Needs f1Point set by an earlier FACE_II_1 call. A null f1Point throws inside
			// AverageOpticalPoint when its HA is read. The face is changed before the averaged
			// point is delivered.
			if (faceOrder == FaceOrderSurvey.FIRST_F1_THEN_F2 && faceType == FaceType.FACE_I_1)
			{
				PointPoco position2 = AtomPositionMethods.AverageOpticalPoint(f1Point, AtomPositionMethods.GetFinalPoint(measurementType, isBacksight, position, prismconst, targetHeight, opticalStation), opticalStation);
				position2.FaceType = FaceType.FULL_FACE;
				actionChangeFace();
				actionAfterMeasure(position2);
				return;
			}
			// Every other combination of face order and face type delivers the single reduced
			// reading tagged FACE_II_1.
			PointPoco finalPoint = AtomPositionMethods.GetFinalPoint(measurementType, isBacksight, position, prismconst, targetHeight, opticalStation);
			finalPoint.FaceType = FaceType.FACE_II_1;
			actionAfterMeasure(finalPoint);
		}
		/// <summary>
		/// For MeasurementType.OBSERVATION, both branches return the same instance that was passed
		/// in, without any reduction.
		/// </summary>
		public static PointPoco GetFinalPoint(MeasurementType measurementType, bool isBacksight, PointPoco point, double prismconst, double targetHeight, OpticalStation opticalStation)
		{
			PointPoco result;
			if (isBacksight)
			{
				result = AtomPositionMethods.GetBacksight(measurementType, point, prismconst, targetHeight, opticalStation);
			}
			else
			{
				result = AtomPositionMethods.GetForesight(measurementType, point, prismconst, targetHeight, opticalStation);
			}
			return result;
		}
		/// <summary>
		/// Averages the angles and slope distance of the two faces and rebuilds HD/VD from them.
		/// Instrument height, target height, scale factor and timestamps come only from pointF1.
		/// The height reduction uses pointF1's heights, not the station's. Both inputs come from
		/// GetFinalPoint, so the averaged values are not reduced for prism or refraction again
		/// here. Requires opticalStation.Backsight.BacksightPointMeasured to be set for the
		/// azimuth.
		/// </summary>
		private static PointPoco AverageOpticalPoint(PointPoco pointF1, PointPoco pointF2, OpticalStation opticalStation)
		{
			PointPoco pointPoco = new PointPoco();
			pointPoco.HA = PlateauService.opticalAlgorithService.CalcHAByF1F2(pointF1.HA, pointF2.HA);
			pointPoco.VA = PlateauService.opticalAlgorithService.CalcVAByF1F2(pointF1.VA, pointF2.VA);
			pointPoco.SD = PlateauService.opticalAlgorithService.CalcSDByF1F2(pointF1.SD, pointF2.SD);
			pointPoco.HD = PlateauService.opticalAlgorithService.CalcHorizontalDistance(pointPoco.SD, pointPoco.VA);
			pointPoco.VD = PlateauService.opticalAlgorithService.CalcVerticalDistance(pointPoco.SD, pointPoco.VA);
			double vaFinal = PlateauService.opticalAlgorithService.CalcVaByInstrumentAndTargetHeight(pointPoco.VA, pointPoco.SD, pointF1.InstrumentHeight, pointF1.TargetHeight);
			double sdFinal = PlateauService.opticalAlgorithService.CalcSDByInstrumentAndTargetHeight(pointPoco.VA, pointPoco.SD, pointF1.InstrumentHeight, pointF1.TargetHeight);
			double hdFinal = PlateauService.opticalAlgorithService.CalcHorizontalDistance(sdFinal, vaFinal);
			double vdFinal = PlateauService.opticalAlgorithService.CalcVerticalDistance(sdFinal, vaFinal);
			pointPoco.VAFinal = vaFinal;
			pointPoco.SDFinal = sdFinal;
			pointPoco.HDFinal = hdFinal;
			pointPoco.VDFinal = vdFinal;
			pointPoco.InstrumentHeight = pointF1.InstrumentHeight;
			pointPoco.TargetHeight = pointF1.TargetHeight;
			pointPoco.CombineScaleFactor = pointF1.CombineScaleFactor;
			// The azimuth is derived from the difference between this HA and the measured
			// backsight HA, applied to the known backsight azimuth. The horizontal distance is
			// scaled only for positioning, while HDFinal keeps the unscaled value.
			double azimuth = PlateauService.opticalAlgorithService.CalcForesightAzimuthByBacksight(pointPoco.HA, opticalStation.BacksightAzimuth, opticalStation.Backsight.BacksightPointMeasured.HA);
			PointPoco lastPoint = PlateauService.opticalAlgorithService.CalcNee(opticalStation.station, hdFinal * opticalStation.CombineScaleFactor, vdFinal, azimuth);
			pointPoco.North = lastPoint.North;
			pointPoco.East = lastPoint.East;
			pointPoco.Elevation = lastPoint.Elevation;
			pointPoco.UpdateTime = pointF1.UpdateTime;
			pointPoco.TimeStampStart = pointF1.TimeStampStart;
			pointPoco.TimeStampEnd = pointF1.TimeStampEnd;
			return pointPoco;
		}
		/// <summary>
		/// Order matters: prism and curvature/refraction corrections first, then the
		/// instrument/target height reduction on the corrected values, then horizontal and vertical
		/// components. Example: hdFinal 100 with CombineScaleFactor 0.9996 places the point 99.96
		/// from the station, while HDFinal stores 100. HD/VD hold the components before the height
		/// reduction, and HDFinal/VDFinal hold them after it.
		/// </summary>
		private static PointPoco GetForesight(MeasurementType measurementType, PointPoco point, double prismconst, double targetHeight, OpticalStation opticalStation)
		{
			PointPoco result;
			if (measurementType == MeasurementType.OBSERVATION)
			{
				result = point;
			}
			else
			{
				double azimuth = PlateauService.opticalAlgorithService.CalcForesightAzimuthByBacksight(point.HA, opticalStation.BacksightAzimuth, opticalStation.Backsight.BacksightPointMeasured.HA);
				double reduceVa = PlateauService.opticalAlgorithService.CalcVAByPrismCurvatureAndRefraction(point.VA, point.SD, prismconst, opticalStation.StationCorrections);
				double reduceSd = PlateauService.opticalAlgorithService.CalcSDByPrismCurvatureAndRefraction(point.VA, point.SD, prismconst, opticalStation.StationCorrections);
				double vaFinal = PlateauService.opticalAlgorithService.CalcVaByInstrumentAndTargetHeight(reduceVa, reduceSd, opticalStation.InstrumentHeight, targetHeight);
				double sdFinal = PlateauService.opticalAlgorithService.CalcSDByInstrumentAndTargetHeight(reduceVa, reduceSd, opticalStation.InstrumentHeight, targetHeight);
				double hdFinal = PlateauService.opticalAlgorithService.CalcHorizontalDistance(sdFinal, vaFinal);
				double vdFinal = PlateauService.opticalAlgorithService.CalcVerticalDistance(sdFinal, vaFinal);
				PointPoco pointPoco = PlateauService.opticalAlgorithService.CalcNee(opticalStation.station, hdFinal * opticalStation.CombineScaleFactor, vdFinal, azimuth);
				pointPoco.HA = point.HA;
				pointPoco.VA = reduceVa;
				pointPoco.SD = reduceSd;
				pointPoco.HD = PlateauService.opticalAlgorithService.CalcHorizontalDistance(reduceSd, reduceVa);
				pointPoco.VD = PlateauService.opticalAlgorithService.CalcVerticalDistance(reduceSd, reduceVa);
				pointPoco.VAFinal = vaFinal;
				pointPoco.SDFinal = sdFinal;
				pointPoco.HDFinal = hdFinal;
				pointPoco.VDFinal = vdFinal;
				pointPoco.InstrumentHeight = opticalStation.InstrumentHeight;
				pointPoco.TargetHeight = targetHeight;
				pointPoco.CombineScaleFactor = opticalStation.CombineScaleFactor;
				pointPoco.UpdateTime = point.UpdateTime;
				pointPoco.TimeStampStart = point.TimeStampStart;
				pointPoco.TimeStampEnd = point.TimeStampEnd;
				result = pointPoco;
			}
			return result;
		}
		/// <summary>
		/// A backsight only needs reduced observations, so no height reduction, azimuth or
		/// coordinates are computed. The Final fields and North/East/Elevation keep PointPoco
		/// defaults.
		/// </summary>
		private static PointPoco GetBacksight(MeasurementType measurementType, PointPoco point, double prismconst, double targetHeight, OpticalStation opticalStation)
		{
			PointPoco result;
			if (measurementType == MeasurementType.OBSERVATION)
			{
				result = point;
			}
			else
			{
				PointPoco pointPoco = new PointPoco();
				double reduceVa = PlateauService.opticalAlgorithService.CalcVAByPrismCurvatureAndRefraction(point.VA, point.SD, prismconst, opticalStation.StationCorrections);
				double reduceSd = PlateauService.opticalAlgorithService.CalcSDByPrismCurvatureAndRefraction(point.VA, point.SD, prismconst, opticalStation.StationCorrections);
				pointPoco.HA = point.HA;
				pointPoco.VA = reduceVa;
				pointPoco.SD = reduceSd;
				pointPoco.HD = PlateauService.opticalAlgorithService.CalcHorizontalDistance(reduceSd, reduceVa);
				pointPoco.VD = PlateauService.opticalAlgorithService.CalcVerticalDistance(reduceSd, reduceVa);
				pointPoco.InstrumentHeight = opticalStation.InstrumentHeight;
				pointPoco.TargetHeight = targetHeight;
				pointPoco.CombineScaleFactor = opticalStation.CombineScaleFactor;
				pointPoco.UpdateTime = point.UpdateTime;
				pointPoco.TimeStampStart = point.TimeStampStart;
				pointPoco.TimeStampEnd = point.TimeStampEnd;
				result = pointPoco;
			}
			return result;
		}
		/// <summary>
		/// Uses plane distance in North/East only and skips points whose Name equals
		/// currentPoint.Name. Strict &lt; keeps the earlier index on ties. An empty list, or one
		/// where every point shares the name, returns 0, the same as a genuine match at index 0.
		/// Example: distances 5, 3, 3 return index 1.
		/// </summary>
		public static int GetNearestPoint(List<PointPoco> points, PointPoco currentPoint)
		{
			double num = 1.7976931348623157E+308;
			int num2 = 0;
			for (int i = 0; i < points.Count; i++)
			{
				if (!(points[i].Name == currentPoint.Name))
				{
					double num3 = Math.Sqrt(Math.Pow(currentPoint.North - points[i].North, 2.0) + Math.Pow(currentPoint.East - points[i].East, 2.0));
					if (num3 < num)
					{
						num = num3;
						num2 = i;
					}
				}
			}
			return num2;
		}
		public static bool ConfigGpsPositionLinkNames(Context context, PointPoco point, AntennaPoco antennaPoco)
		{
			bool result;
			try
			{
				// When the solution type needs a reference station but no base data has arrived,
				// the user is alerted and false is returned before any name is written.
				if (ServiceMethod.hasReferenceStation(ServiceMethod.GetSolutionType(point.SolutionType)))
				{
					if (PlateauService.receiverService.ReferenceStation == null)
					{
						BasePopupMethods.AlertOK(context, Resource.String.not_receive_base_info);
						result = false;
						return result;
					}
					point.ReferenceStationRecordName = ServiceMethod.GetReferenceStationRecordName(PlateauService.receiverService.ReferenceStation);
					point.BaseAntennaRecordName = ServiceMethod.GetAntennaRecordName(string.Empty, StringExts.ToInvariantString(PlateauService.receiverService.ReferenceStation.AntennaID), new double?(PlateauService.receiverService.ReferenceStation.AntennaHeight));
				}
				// The receiver name is always set. The antenna name is set only when instrument
				// properties exist, and it takes the negated antenna height offset.
				point.ReceiverRecordName = AtomPositionMethods.GetReceiverRecordName(PlateauService.instrumentService.UsedDevice);
				if (PlateauService.instrumentService.InstrumentProperties != null)
				{
					point.AntennaRecordName = ServiceMethod.GetAntennaRecordName(PlateauService.instrumentService.InstrumentProperties.SerialNumber, AtomAntennaMethods.GetAntennaId(antennaPoco.antenna).ToString(CultureInfo.InvariantCulture), new double?(-PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco)));
				}
				result = true;
			}
			catch (Exception ex)
			{
				Log.Logger("ConfigGpsPositionLinkNames").Error(ex.ToString());
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Returns the ReceiverSerialNumber of the first receiver record whose Name equals the
		/// device name. Returns an empty string when there is no device or no match. The query is
		/// enumerated twice, once by Count and once by ElementAt.
		/// </summary>
		private static string GetReceiverRecordName(DevicePoco device)
		{
			if (device == null)
			{
				return string.Empty;
			}
			IEnumerable<ReceiverRecord> source = from x in PlateauService.dataEnvironmentService.ListReceiverRecords()
			where x.Name == device.Name
			select x;
			if (source != null && source.Count<ReceiverRecord>() > 0)
			{
				return source.ElementAt(0).ReceiverSerialNumber;
			}
			return string.Empty;
		}
		/// <summary>
		/// Extension method. stationSetup is read only when hasStation is true, and target only
		/// when instrument properties exist. Exceptions are logged and swallowed, so the point may
		/// be left partly filled.
		/// </summary>
		public static void ConfigTotalStationPositionLinkNames(this PointPoco point, OpticalStation stationSetup, OpticalTarget target, bool hasStation = true)
		{
			try
			{
				point.TotalStationRecordName = AtomPositionMethods.GetTotalStationRecordName(PlateauService.instrumentService.UsedDevice);
				if (hasStation)
				{
					point.StationRecordName = ServiceMethod.GetStationRecordName(stationSetup.station.Name, stationSetup.BacksightAzimuth);
				}
				if (PlateauService.instrumentService.InstrumentProperties != null)
				{
					point.TargetRecordName = ServiceMethod.GetTargetRecordName(PlateauService.instrumentService.InstrumentProperties.SerialNumber, target.PrismConstant, target.TargetHight);
				}
			}
			catch (Exception ex)
			{
				Log.Logger("ConfigTotalStationPositionLinkNames").Error(ex.ToString());
			}
		}
		/// <summary>
		/// Same lookup as the receiver case, over total station records. Returns the matching
		/// record's SerialNumber, or an empty string for a null device or no match.
		/// </summary>
		public static string GetTotalStationRecordName(this DevicePoco device)
		{
			if (device == null)
			{
				return string.Empty;
			}
			IEnumerable<TotalStationRecord> source = from x in PlateauService.dataEnvironmentService.ListTotalStationRecords()
			where x.Name == device.Name
			select x;
			if (source != null && source.Count<TotalStationRecord>() > 0)
			{
				return source.ElementAt(0).SerialNumber;
			}
			return string.Empty;
		}
	}
}
