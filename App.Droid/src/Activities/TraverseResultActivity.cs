/*
 * Shows the computed result of a stored traverse and saves its stations as points. The traverse
 * named in the JSON parameter from the calling screen is found in the active job, and its type
 * picks one of three handlers. Each handler fills the shared pointsResult list that the table
 * adapter displays. An open traverse is only listed, while connected and closed traverses get
 * closure errors, corrected angles and recomputed coordinates from the optical algorithm service.
 * Confirming OK saves the stations between the known end points, and leaving through a successful
 * save, the Home item or the Back key writes pointsResult back into the stored traverse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;

using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;

using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Locked to portrait, and the listed configuration changes are declared as handled, so Android
    /// does not restart the activity for them and the computed lists are kept.
    /// </summary>
    [Activity(Label = "TraverseResultActivity",
        Icon = "@drawable/ic_action_atom",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.LayoutDirection)]
    public class TraverseResultActivity : AtomBaseActivity
    {
        /// <summary>
        /// Result views for angle, distance and relative closure error; only the connected and
        /// closed handlers fill them.
        /// </summary>
        private AngleTextView angleClosureErrorView;
        private DistanceTextView distanceClosureErrorView;
        private TextView distanceRelativeClosureErrorView;
        private ListView traverseDetailTable;
        private Button ok;
        private ListViewTraverseDetailListAdapter traversePointTableAdapter;
        private JobPoco jobPoco;
        private TraversePoco traversePoco;
        /// <summary>
        /// Navigation parameter from the caller: param.poco.Name selects the traverse, and
        /// param.typeActivity is the activity the result intent is addressed to.
        /// </summary>
        private TraverseParam param;
        /// <summary>
        /// Set together with crs by AtomMiscMethods.GetCrs through a ref argument; both are passed
        /// to the save calls, which store the points from the job's coordinate system into the
        /// default one.
        /// </summary>
        private bool isGridCoor;
        private ICrs crs;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.TraverseResultView);
        }

        protected override void Initialize()
        {
            if (this.ActionBar != null)
                AtomActionBarMethods.SetTitle(this.ActionBar, Resources.GetString(Resource.String.traverse_result_title), PlateauService.jobService.ActiveJob);
            // Read before the base setup continues, since InitConfig relies on param.poco.Name to
            // find the traverse.
            param = JsonConvert.DeserializeObject<TraverseParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void DestroyEvents()
        {

        }

        protected override void DestroyObjects()
        {

        }

        protected override void FindViews()
        {
            angleClosureErrorView = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.angle_closure_error);
            distanceClosureErrorView = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.distance_closure_error);
            distanceRelativeClosureErrorView = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.distance_relative_closure_error);
            traverseDetailTable = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.traverse_detail_table);
            ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.ok);
        }

        protected override void InitFields()
        {

        }

        protected override void InitConfig()
        {
            try
            {
                // Without an active job nothing is computed and the table stays empty; only an
                // alert is shown.
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
                    // Takes the first traverse in the job whose name matches the parameter; the
                    // listing order, ascending or descending per the app setting, decides which
                    // one wins when names repeat. If none matches, ElementAt(0) throws and the
                    // catch below only logs it, leaving the screen blank.
                    traversePoco = PlateauService.jobService.ListTraverses(jobPoco, AtomMiscMethods.IsDataOrderDesending()).Where(x => x.Name == param.poco.Name).ElementAt(0);

                    // The adapter is bound to the pointsResult list itself, so the handlers below
                    // only fill that list and call NotifyDataSetChanged; the adapter has to exist
                    // before they run.
                    traversePointTableAdapter = new ListViewTraverseDetailListAdapter(this, pointsResult, traversePoco.TurnAngleType);
                    traverseDetailTable.Adapter = traversePointTableAdapter;

                    // Any other traverse type leaves the table empty and the closure views unset.
                    if (traversePoco.TraverseType == TraverseType.OpenTraverse)
                    {
                        OpenTraverseHandler();
                    }
                    else if (traversePoco.TraverseType == TraverseType.Connected)
                    {
                        ConnectingTraverseHandler();
                    }
                    else if (traversePoco.TraverseType == TraverseType.ClosedTraverse)
                    {
                        ClosedTraverseHandler();
                    }
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.no_active_job);
                }
            }
            catch (Exception e)
            {
                Log.Logger<TraverseResultActivity>(this).Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            ok.Click += new EventHandler(Ok_Click);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            try
            {
                // The save runs only after the user confirms; the callback returns true on both
                // the success and the failure path.
                BasePopupMethods.AlertConfirm(this, Resource.String.save_traverse, Resource.String.save_traverse_selete, () =>
                {
                    try
                    {
                        // Row 0 is the known start station and is never saved. For connected and
                        // closed traverses the last row is the known end point or the start
                        // station again, so it is skipped too. An open traverse keeps its appended
                        // last row, the final foresight point. Example: three stored open rows
                        // give four result rows, and rows 1 to 3 are saved; a closed traverse with
                        // five rows saves rows 1 to 3.
                        int startIndex = 1;
                        int endIndex = 0;
                        if (traversePoco.TraverseType == TraverseType.ClosedTraverse ||
                            traversePoco.TraverseType == TraverseType.Connected)
                        {
                            endIndex = pointsResult.Count - 1;
                        }
                        else
                        {
                            endIndex = pointsResult.Count;
                        }

                        // Cleared so a second confirmation does not save the earlier batch again.
                        pointsSave.Clear();

                        for (int i = startIndex; i < endIndex; i++)
                        {
                            // The source type is set first because the dataset id on the next line
                            // is looked up from it.
                            pointsResult[i].Station.SourceType = FeatureSourceType.Measured;
                            pointsResult[i].Station.Flags = 0;
                            pointsResult[i].Station.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(pointsResult[i].Station.SourceType, jobPoco.DataSetList);
                            pointsResult[i].Station.CoordinateType = Trimble.Ems.Definition.CoordinateType.Grid;
                            pointsResult[i].Station.UpdateTime = DateTime.UtcNow;
                            pointsResult[i].Station.TimeStampStart = DateTime.UtcNow;
                            pointsResult[i].Station.TimeStampEnd = DateTime.UtcNow;
                            pointsResult[i].Station.PointCreationType = PointCreationType.Direct;
                            // Record names come from the preceding row rather than from the row's
                            // own setup.
                            pointsResult[i].Station.TotalStationRecordName = pointsResult[i - 1].TotalStationRecordName;
                            pointsResult[i].Station.StationRecordName = pointsResult[i - 1].StationRecordName;
                            pointsResult[i].Station.TargetRecordName = pointsResult[i - 1].TargetRecordName;
                            pointsSave.Add(pointsResult[i].Station);
                        }

                        SavePoints(pointsSave);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Log.Logger<TraverseResultActivity>(this).Error(ex.ToString());
                        return true;
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Logger<TraverseResultActivity>(this).Error(ex.ToString());
            }
        }

        private void SavePoints(List<PointPoco> pointsSave)
        {
            // Saves the whole batch in one call; only on success does the screen report Completed
            // and close, otherwise it stays open so the user can confirm again.
            var result = PlateauService.dataService.SavePoints(pointsSave, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
            if (result.Status.IsSuccess())
            {
                BasePopupMethods.ToastShow(this, Resource.String.save_success, ToastLength.Short);
                BackToTraversePoints(TraverseResultOprationType.Completed);
                Close();
            }
            else
            {
                BasePopupMethods.AlertOK(this, Resource.String.save_failed);
            }
        }

        /// <summary>
        /// Stamps a single point as a traverse point and sets its total station link names from the
        /// current target with no station argument. It then saves the point with the same
        /// coordinate settings as the batch save.
        /// </summary>
        private void SavePoint(PointPoco point)
        {
            point.TimeStampStart = DateTime.UtcNow;
            point.TimeStampEnd = DateTime.UtcNow;
            point.PointCreationType = PointCreationType.Traverse;
            AtomPositionMethods.ConfigTotalStationPositionLinkNames(point, null, PlateauService.targetService.GetTarget());
            PlateauService.dataService.SavePoint(point, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
        }

        /// <summary>
        /// An open traverse has no closing observation, so no correction is made and the closure
        /// views are not set; the stored rows are listed as measured.
        /// </summary>
        private void OpenTraverseHandler()
        {
            try
            {
                // At least one row is needed because the last row is indexed below.
                if (traversePoco.Points.Count < 1)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.two_traverse);
                    return;
                }

                //Update pointsResult
                pointsResult.Clear();
                pointsResult.AddRange(traversePoco.Points);
                // Appends a row for the last foresight point. Its backsight is the last station,
                // and the azimuth from that station to it becomes its backsight azimuth. Interior
                // and foresight azimuth are NaN because nothing was measured from it. Example:
                // rows A→B and B→C yield a third row for C with backsight B.
                pointsResult.Add(new TraversePoint
                {
                    Station = traversePoco.Points[traversePoco.Points.Count - 1].Foresight,
                    Backsight = traversePoco.Points[traversePoco.Points.Count - 1].Station,
                    Foresight = null,
                    Interior = double.NaN,
                    BacksightAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(
                                                traversePoco.Points[traversePoco.Points.Count - 1].Station,
                                                traversePoco.Points[traversePoco.Points.Count - 1].Foresight),
                    ForesightAzimuth = double.NaN
                });
                traversePointTableAdapter.NotifyDataSetChanged();
            }
            catch (Exception e)
            {
                Log.Logger<TraverseResultActivity>(this).Error(e.ToString());
            }
        }

        private void ConnectingTraverseHandler()
        {
            try
            {
                // Fewer than three rows leave no intermediate station to adjust.
                if (traversePoco.Points.Count < 3)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.three_traverse);
                    return;
                }

                // One interior angle per row, in row order; this list goes through the correction
                // call and is then used for the azimuths.
                List<double> interiors = traversePoco.Points.Select(x => x.Interior).ToList();
                double startAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoco.StartPointBacksight, traversePoco.StartPoint);
                // The known end orientation, from the end point toward its foresight; together
                // with the start azimuth it bounds the carried azimuths for the angle closure.
                double endAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoco.EndPoint, traversePoco.EndPointForesight);

                double angleClosureError = PlateauService.opticalAlgorithService.CalcConnectingTraverseAngleClosureError(
                    interiors,traversePoco.TurnAngleType == TurnAngleType.LeftAngle,
                    startAzimuth,
                    endAzimuth);
                // The error is the carried end azimuth's excess. Right angles turn the azimuth the
                // other way, so for them it is an angle shortfall and is corrected with its sign
                // turned.
                DoAngleClosureErrorCorrection(interiors,traversePoco.TurnAngleType == TurnAngleType.LeftAngle ? angleClosureError : -angleClosureError,false);

                List<double> azimuths = CalcAzimuth(interiors);
                // One distance per leg, so n rows give n-1 legs, and the azimuth list is indexed
                // up to n-2 below.
                List<double> distances = CalcDistances(false);
                Tuple<List<double>, List<double>> deltaCoors = PlateauService.opticalAlgorithService.CalcTraverseDeltaCoordinate(distances, azimuths);
                // Closure is measured against the known coordinates already stored on the first
                // and last rows.
                double distanceClosureError = PlateauService.opticalAlgorithService.CalcConnectingTravreseDistanceClosureError(
                    deltaCoors.Item1,
                    deltaCoors.Item2,
                    traversePoco.Points[0].Station.North,
                    traversePoco.Points[traversePoco.Points.Count - 1].Station.North,
                    traversePoco.Points[0].Station.East,
                    traversePoco.Points[traversePoco.Points.Count - 1].Station.East);
                double distanceRelativeClosureError = PlateauService.opticalAlgorithService.CalcTraverseDistanceRelativeClosureError(
                    distances, distanceClosureError);
                List<PointPoco> coordinates = PlateauService.opticalAlgorithService.CalcConnectingTraverseCoordinates(traversePoco.Points[0].Station,
                    deltaCoors.Item1, deltaCoors.Item2, distances,
                    traversePoco.Points[0].Station.North,
                    traversePoco.Points[traversePoco.Points.Count - 1].Station.North,
                    traversePoco.Points[0].Station.East,
                    traversePoco.Points[traversePoco.Points.Count - 1].Station.East);

                // Results go into a deep copy made by a JSON round trip, so the stored rows keep
                // their measured values; only members that serialize are copied.
                List<TraversePoint> copyPoints = CopyTraversePoints(traversePoco.Points);
                for (int i = 0; i < copyPoints.Count; i++)
                {
                    // The first and last rows are the known end stations and keep their stored
                    // coordinates; only the rows between take the adjusted ones.
                    if (i == 0)
                    {
                        copyPoints[i].BacksightAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoco.StartPointBacksight, traversePoco.StartPoint);
                        copyPoints[i].ForesightAzimuth = azimuths[i];
                    }
                    else if (i == copyPoints.Count - 1)
                    {
                        copyPoints[i].BacksightAzimuth = azimuths[i - 1];
                        copyPoints[i].ForesightAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoco.EndPoint, traversePoco.EndPointForesight);
                        // The last row takes the name of the known end point.
                        copyPoints[i].Station.Name = traversePoco.EndPoint.Name;
                    }
                    else
                    {
                        copyPoints[i].Station.North = coordinates[i].North;
                        copyPoints[i].Station.East = coordinates[i].East;
                        copyPoints[i].BacksightAzimuth = azimuths[i - 1];
                        copyPoints[i].ForesightAzimuth = azimuths[i];
                    }
                    // Every row, both ends included, gets its angle from the corrected list, which
                    // has one entry per row.
                    copyPoints[i].Interior = interiors[i];
                }

                pointsResult.AddRange(copyPoints);
                traversePointTableAdapter.NotifyDataSetChanged();
                angleClosureErrorView.AngleText = angleClosureError.ToString(CultureInfo.InvariantCulture);
                distanceClosureErrorView.DistanceText = distanceClosureError.ToString(CultureInfo.InvariantCulture);
                // Relative closure is shown as 1/N with N truncated to an integer, then the ratio
                // to six decimals. Example: 0.000213 gives 1/4694 (0.000213).
                int denominator = (int)(1 / distanceRelativeClosureError);
                distanceRelativeClosureErrorView.Text = "1/" +
                    denominator + " (" +
                    distanceRelativeClosureError.ToString("F6", CultureInfo.InvariantCulture) + ")";
            }
            catch (Exception e)
            {
                Log.Logger<TraverseResultActivity>(this).Error(e.ToString());
            }
        }

        private List<TraversePoint> CopyTraversePoints(List<TraversePoint> from)
        {
            return JsonConvert.DeserializeObject<List<TraversePoint>>(JsonConvert.SerializeObject(from));
        }

        private void ClosedTraverseHandler()
        {
            try
            {
                // Four rows are required: the last row repeats the start station, which leaves at
                // least three distinct stations.
                if (traversePoco.Points.Count < 4)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.four_traverse);
                    return;
                }

                List<double> interiors = traversePoco.Points.Select(x => x.Interior).ToList();
                // The angles are brought to whichever sense has the smaller sum, and transformed
                // records whether they were complemented so later steps can turn them back.
                bool transformed = TransfomrInteriors(interiors);
                // The angle at the last row, back at the start station, replaces the first row's
                // angle, and the list loses one element, leaving one angle per polygon vertex.
                // Example: five rows with angles a0 to a4 give [a4, a1, a2, a3].
                interiors[0] = interiors[interiors.Count - 1];
                interiors.RemoveAt(interiors.Count - 1);

                double angleClosureError = PlateauService.opticalAlgorithService.CalcClosureTraverseAngleClosureError(interiors);
                // Correction uses the pairs of the first Count-1 rows, matching the shortened
                // list.
                DoAngleClosureErrorCorrection(interiors, angleClosureError, true);

                // interior1 keeps the corrected angle at the start vertex for the last row. Slot 0
                // then gets the first row's own angle, in the same sense as the rest, and that
                // angle turns the known backsight azimuth onto the first leg.
                double interior1 = interiors[0];
                interiors[0] = transformed ? 360 - traversePoco.Points[0].Interior : traversePoco.Points[0].Interior;
                List<double> azimuths = CalcAzimuth(interiors, transformed);
                // The closed flag does not change the legs: distances again come from the
                // foresight of every row but the last.
                List<double> distances = CalcDistances(true);
                Tuple<List<double>, List<double>> deltaCoors = PlateauService.opticalAlgorithService.CalcTraverseDeltaCoordinate(distances, azimuths);
                // Around a loop the deltas alone should sum to zero, so no known end coordinates
                // are passed.
                double distanceClosureError = PlateauService.opticalAlgorithService.CalcClosureTravreseDistanceClosureError(
                    deltaCoors.Item1,
                    deltaCoors.Item2);
                double distanceRelativeClosureError = PlateauService.opticalAlgorithService.CalcTraverseDistanceRelativeClosureError(
                    distances, distanceClosureError);
                List<PointPoco> coordinates = PlateauService.opticalAlgorithService.CalcClosureTraverseCoordinates(traversePoco.Points[0].Station,
                    deltaCoors.Item1, deltaCoors.Item2, distances);

                List<TraversePoint> copyPoints = CopyTraversePoints(traversePoco.Points);
                for (int i = 0; i < copyPoints.Count; i++)
                {
                    // Row 0 keeps its known coordinates, and its corrected angle appears on the
                    // last row.
                    if (i == 0)
                    {
                        copyPoints[i].BacksightAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoco.StartPointBacksight, traversePoco.StartPoint);
                        copyPoints[i].Interior = double.NaN;//No interior for first point
                    }
                    else
                    {
                        copyPoints[i].Station.North = coordinates[i].North;
                        copyPoints[i].Station.East = coordinates[i].East;
                        copyPoints[i].BacksightAzimuth = azimuths[i - 1];
                        // Displayed interiors are returned to the measured sense, complemented
                        // again when the list was transformed.
                        if (transformed)
                        {
                            if (i == copyPoints.Count - 1)
                            {
                                copyPoints[i].Interior = 360 - interior1;
                            }
                            else
                            {
                                copyPoints[i].Interior = 360 - interiors[i];
                            }
                        }
                        else
                        {
                            if (i == copyPoints.Count - 1)
                            {
                                copyPoints[i].Interior = interior1;
                            }
                            else
                            {
                                copyPoints[i].Interior = interiors[i];
                            }
                        }
                    }
                    //Last point azimuth
                    if (i == copyPoints.Count - 1)
                    {
                        // The last row is the start station again, so its foresight azimuth is the
                        // first leg's, and it takes the start point's name.
                        copyPoints[i].ForesightAzimuth = azimuths[0];
                        copyPoints[i].Station.Name = traversePoco.StartPoint.Name;
                    }
                    else
                    {
                        copyPoints[i].ForesightAzimuth = azimuths[i];
                    }
                }

                pointsResult.AddRange(copyPoints);
                traversePointTableAdapter.NotifyDataSetChanged();
                angleClosureErrorView.AngleText = angleClosureError.ToString(CultureInfo.InvariantCulture);
                distanceClosureErrorView.DistanceText = distanceClosureError.ToString(CultureInfo.InvariantCulture);
                // Same 1/N display as in the connected case.
                int denominator = (int)(1 / distanceRelativeClosureError);
                distanceRelativeClosureErrorView.Text = "1/" +
                    denominator + " (" +
                    distanceRelativeClosureError.ToString("F6", CultureInfo.InvariantCulture) + ")";
            }
            catch (Exception e)
            {
                Log.Logger<TraverseResultActivity>(this).Error(e.ToString());
            }
        }

        //Transfrom interiors from CCW to CW
        private bool TransfomrInteriors(List<double> interiors)
        {
            // Keeps whichever of the angles or their complements has the smaller sum. Example:
            // four 270° angles sum to 1080 and their complements to 360, so the list becomes four
            // 90° values and true is returned; four 90° values are kept and false is returned.
            // Equal sums, as with all 180°, count as transformed.
            double sum = interiors.Sum();
            List<double> newInteriors = interiors.Select(x => 360 - x).ToList();
            double newSum = newInteriors.Sum();
            if (sum < newSum)
            {
                return false;
            }
            // Written in place so the caller's list holds the chosen angles.
            for (int i = 0; i < interiors.Count; i++)
            {
                interiors[i] = newInteriors[i];
            }
            return true;
        }

        /// <summary>
        /// Pairs each row's station with its foresight, one pair per leg, and hands them with the
        /// error and the caller's interiors list to the service; the caller goes on using that same
        /// list afterwards.
        /// </summary>
        private void DoAngleClosureErrorCorrection(List<double> interiors, double angleClosureError, bool isClosed)
        {
            List<Tuple<PointPoco, PointPoco>> stationForesightPairs = new List<Tuple<PointPoco, PointPoco>>();

            // Closed: Count-1 pairs, because the last row repeats the start station; connected:
            // one pair per row, matching its full angle list.
            int loopCount = isClosed ? traversePoco.Points.Count - 1 : traversePoco.Points.Count;
            for (int i = 0; i < loopCount; i++)
            {
                PointPoco station = traversePoco.Points[i].Station;
                PointPoco foresihgt = traversePoco.Points[i].Foresight;
                stationForesightPairs.Add(new Tuple<PointPoco, PointPoco>(station, foresihgt));
            }

            PlateauService.opticalAlgorithService.CorrectTraverseInteriors(interiors, angleClosureError, stationForesightPairs);
        }

        private List<double> CalcAzimuth(List<double> interiors, bool transformed = false)
        {
            PointPoco point0Backsight = traversePoco.Points[0].Backsight;
            PointPoco point0Station = traversePoco.Points[0].Station;
            // Azimuths are carried from the first row's backsight-to-station direction.
            double initialAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(point0Backsight, point0Station);
            // A complemented angle (360 - a) turns the other way, left angles becoming right ones
            // and right angles left ones, so the left flag is flipped for transformed lists.
            return PlateauService.opticalAlgorithService.CalcTraverseAzimuths((traversePoco.TurnAngleType == TurnAngleType.LeftAngle) != transformed, initialAzimuth, interiors);
        }

        private List<double> CalcDistances(bool isClosed)
        {
            // One horizontal distance per leg, from each row except the last to its foresight;
            // isClosed does not affect the result.
            List<double> distances = new List<double>();
            for (int i = 0; i < traversePoco.Points.Count - 1; i++)
            {
                distances.Add(traversePoco.Points[i].Foresight.HD);
            }
            return distances;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Home writes back the current rows with a cancel result before the base class
                // handles the item; an exception reports the item as not handled.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    BackToTraversePoints(TraverseResultOprationType.Cancle);
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception e)
            {
                Log.Logger<TraverseResultActivity>(this).Error(e.ToString());
                return false;
            }
        }
        public override bool OnKeyUp(Android.Views.Keycode keyCode, KeyEvent e)
        {
            try
            {
                // Back does the same write-back as Home, and the base handler still runs
                // afterwards, even after an exception.
                if (keyCode == Android.Views.Keycode.Back)
                {
                    BackToTraversePoints(TraverseResultOprationType.Cancle);
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception exce)
            {
                Log.Logger<TraverseResultActivity>(this).Error(exce.ToString());
                return base.OnKeyUp(keyCode, e);
            }
        }

        private void BackToTraversePoints(TraverseResultOprationType traverseResultOprationType)
        {
            // Both paths write the current results back into the stored traverse, so its detail
            // lists the stations.
            traversePoco.PointsResult = pointsResult;
            // Does not finish the activity itself; SavePoints closes it after this call, and the
            // other callers leave that to the base handlers.
            PlateauService.jobService.UpdateTraverse(traversePoco, jobPoco);

            Android.Content.Intent intent = new Android.Content.Intent(this, param.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(new TraverseResultFeedback { TraverseResultOprationType = traverseResultOprationType }));
            // Result.Ok is used for both outcomes; the caller tells completion from cancel by the
            // feedback JSON under NavBackKey.
            SetResult(Result.Ok, intent);
        }

        /// <summary>
        /// Rows shown by the adapter and written back to the traverse; the handlers fill this list
        /// in place, so the instance must not be replaced.
        /// </summary>
        List<TraversePoint> pointsResult = new List<TraversePoint>();
        /// <summary>
        /// Reused buffer for the stations of the current save.
        /// </summary>
        List<PointPoco> pointsSave = new List<PointPoco>();
    }
}
