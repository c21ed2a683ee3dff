/*
 * Enforces trial-mode quotas, and every check follows one pattern. It returns true and shows a
 * modal OK alert only when LicenseManager reports trial mode and a value has reached its
 * TrialVersionLimitation cap. Otherwise it returns false with no UI. For most checks the value is
 * a count read from PlateauService or the job, which callers can test before adding an item. The
 * Show methods fill a localized template by replacing ConstValue placeholders with the limit. The
 * class holds no state of its own.
 */
using Android.Content;
using App.Droid.License;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System.Globalization;
using System.Linq;
using Trimble.Ems.Definition;

namespace App.Droid.Methods
{
	public static class AtomTrialMethods
	{
		/// <summary>
		/// Uses &gt;= so reaching the cap already blocks the next creation: with a limit of 5 and 5
		/// jobs listed, this returns true. The count covers every job from jobService.List(), not
		/// one job.
		/// </summary>
		public static bool IsJobNumberExceed(Context context)
		{
			// && short-circuits, so in full-license mode the job list is never fetched.
			if (LicenseManager.Instance().IsTrialMode
				&& PlateauService.jobService.List().Count >= TrialVersionLimitation.JobNumber)
			{
				ShowJobNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowJobNumberExceed(Context context)
		{
			// Formatting the limit with InvariantCulture keeps the number's text independent of
			// the device locale before it replaces StringReplaceX.
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.job_number_exceed).Replace(ConstValue.StringReplaceX, TrialVersionLimitation.JobNumber.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsRoadNumberExceed(Context context)
		{
			// ListRoad(false) is counted with LINQ Count(), so the sequence is enumerated each
			// time this runs.
			if (LicenseManager.Instance().IsTrialMode
				&& PlateauService.roadService.ListRoad(false).Count() >= TrialVersionLimitation.RoadNumber)
			{
				ShowRoadNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowRoadNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.road_number_exceed).Replace(ConstValue.StringReplaceX, TrialVersionLimitation.RoadNumber.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsAlignmentNumberExceed(Context context, JobPoco job)
		{
			// Unlike jobs and roads, alignments are counted only within the given job.
			if (LicenseManager.Instance().IsTrialMode
				&& PlateauService.roadService.ListAlignment(job).Count >= TrialVersionLimitation.AlignmentNumberInJob)
			{
				ShowAlignmentNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowAlignmentNumberExceed(Context context)
		{
			// The shared data_exceed template takes two placeholders: X becomes the localized item
			// name and Y the limit. The arc, transition, traverse and cross-section alerts reuse
			// the same template.
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.data_exceed)
				.Replace(ConstValue.StringReplaceX, context.Resources.GetString(Resource.String.helmert_alignment))
				.Replace(ConstValue.StringReplaceY, TrialVersionLimitation.AlignmentNumberInJob.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsCrossSectionNumberExceed(Context context, JobPoco job, string crossSectionName)
		{
			if (LicenseManager.Instance().IsTrialMode
				&& PlateauService.roadService.ListCrossSection(false).Count() >= TrialVersionLimitation.CrossSectionNumber)
			{
				// An existing name passes even at the cap, so an existing cross section can still
				// be saved. With a limit of 3 and names A, B, C, "B" returns false and "D" returns
				// true.
				if (!PlateauService.roadService.ListCrossSection(false).Select(x => x.Name).Contains(crossSectionName))
				{
					ShowCrossSectionNumberExceed(context);
					return true;
				}
			}

			return false;
		}

		public static void ShowCrossSectionNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.data_exceed)
				.Replace(ConstValue.StringReplaceX, context.Resources.GetString(Resource.String.cross_section))
				.Replace(ConstValue.StringReplaceY, TrialVersionLimitation.CrossSectionNumber.ToString(CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// An extension method that compares the station value itself against StationNumberStakeout
		/// rather than counting items. It builds its alert inline instead of through a Show method.
		/// </summary>
		public static bool IsStakeoutStationExceed(this Context context, JobPoco job, double station)
		{
			if (LicenseManager.Instance().IsTrialMode && station >= TrialVersionLimitation.StationNumberStakeout)
			{
				BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.stakeout_exceed).Replace(ConstValue.StringReplaceX, TrialVersionLimitation.StationNumberStakeout.ToString(CultureInfo.InvariantCulture)));
				return true;
			}

			return false;
		}

		public static bool IsDxfNumberExceed(Context context, JobPoco jobPoco)
		{
			// Counts the DxfConfigurations held on the job object rather than querying a service.
			if (LicenseManager.Instance().IsTrialMode
				&& jobPoco.DxfConfigurations.Count() >= TrialVersionLimitation.DxfNumber)
			{
				ShowDXFNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowDXFNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.dxf_exceed).Replace(ConstValue.StringReplaceX, TrialVersionLimitation.DxfNumber.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsPointNumberExceed(this Context context, JobPoco job)
		{
			// The point count comes from dataService using the current sort order, the default
			// CRS, ATOM_ADVANCEDONLY features from both source types and all solution types. It is
			// then compared with the per-job limit.
			if (LicenseManager.Instance().IsTrialMode && PlateauService.dataService
				.GetPointsNumberOfJob(job, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, FeatureFlag.ATOM_ADVANCEDONLY, FeatureSourceType.BOTH, 0, 20, SolutionType.All) >= TrialVersionLimitation.PointNumberInJob)
			{
				ShowPointNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowPointNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.point_number_exceed).Replace(ConstValue.StringReplaceX, TrialVersionLimitation.PointNumberInJob.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsLineNumberExceed(Context context, JobPoco job)
		{
			// Lines, arcs and transitions follow the same dataService pattern without the CRS and
			// solution-type arguments. Each is compared against its own per-job cap.
			if (LicenseManager.Instance().IsTrialMode && PlateauService.dataService
				.GetLinesNumberOfJob(job, AtomMiscMethods.IsDataOrderDesending(), FeatureFlag.ATOM_ADVANCEDONLY, FeatureSourceType.BOTH, 0, 100000000) >= TrialVersionLimitation.LineNumberInJob)
			{
				ShowLineNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowLineNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.line_number_exceed).Replace(ConstValue.StringReplaceX, TrialVersionLimitation.LineNumberInJob.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsArcNumberExceed(Context context, JobPoco job)
		{
			// Arcs are measured against ArcNumberInJob, and the alert goes through the generic
			// data_exceed template via ShowArcNumberExceed.
			if (LicenseManager.Instance().IsTrialMode && PlateauService.dataService
				.GetArcsNumberOfJob(job, AtomMiscMethods.IsDataOrderDesending(), FeatureFlag.ATOM_ADVANCEDONLY, FeatureSourceType.BOTH, 0, 100000000) >= TrialVersionLimitation.ArcNumberInJob)
			{
				ShowArcNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowArcNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.data_exceed)
				.Replace(ConstValue.StringReplaceX, context.Resources.GetString(Resource.String.arc))
				.Replace(ConstValue.StringReplaceY, TrialVersionLimitation.ArcNumberInJob.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsTransitionNumberExceed(Context context, JobPoco job)
		{
			// Transitions use TransitionNumberInJob and report through ShowTransitionNumberExceed
			// with the same generic template.
			if (LicenseManager.Instance().IsTrialMode && PlateauService.dataService
				.GetTransitionsNumberOfJob(job, AtomMiscMethods.IsDataOrderDesending(), FeatureFlag.ATOM_ADVANCEDONLY, FeatureSourceType.BOTH, 0, 100000000) >= TrialVersionLimitation.TransitionNumberInJob)
			{
				ShowTransitionNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowTransitionNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.data_exceed)
				.Replace(ConstValue.StringReplaceX, context.Resources.GetString(Resource.String.transition))
				.Replace(ConstValue.StringReplaceY, TrialVersionLimitation.TransitionNumberInJob.ToString(CultureInfo.InvariantCulture)));
		}

		public static bool IsTraverseNumberExceed(Context context, JobPoco job)
		{
			// Traverses are listed per job through jobService, and ListTraverses(job, false) is
			// enumerated by Count().
			if (LicenseManager.Instance().IsTrialMode
				&& PlateauService.jobService.ListTraverses(job, false).Count() >= TrialVersionLimitation.TraverseNumberInJob)
			{
				ShowTraverseNumberExceed(context);
				return true;
			}

			return false;
		}

		public static void ShowTraverseNumberExceed(Context context)
		{
			BasePopupMethods.AlertOK(context, context.Resources.GetString(Resource.String.data_exceed)
				.Replace(ConstValue.StringReplaceX, context.Resources.GetString(Resource.String.traverse))
				.Replace(ConstValue.StringReplaceY, TrialVersionLimitation.TraverseNumberInJob.ToString(CultureInfo.InvariantCulture)));
		}
	}
}
