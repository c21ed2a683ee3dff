/*
 * Shows the results of measuring several rounds of face-one and face-two observations, either for
 * a backsight station setup or for a foresight traverse leg. The navigation parameter is read from
 * the intent, and the spinner then lists an "average" entry followed by one numbered entry per
 * round. Choosing an entry goes through the SelectedRoundItem setter, which calls LoadRound or
 * LoadAverageResult; both rebuild measureRoundsResultPointList in place, and the list adapter
 * shares that list. Deleting a round flags it and records its index. Ok either saves the averaged
 * points or writes angles back into the traverse point, while add round, back and home return an
 * MRResultFeedback as JSON to param.typeActivity through SetResult.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Cross;
using Trimble.Ems.Cross.Mathematic;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, 
        Icon = "@drawable/ic_action_atom",
        Label = "MeasureRoundsResultActivity", 
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class MeasureRoundsResultActivity : AtomBaseActivity
    {
        #region Fields
        /// <summary>
        /// Entry 0 is the localized "average" text and the rest are round numbers; a change of
        /// selection reaches SelectedRoundItem through Round_ItemSelected.
        /// </summary>
        private Spinner round;
        private ListView pointResult;

        private Button deleteRound;
        private Button addRound;
        private Button ok;

        /// <summary>
        /// Wraps the RoundItems list. RoundItems is only changed through the BaseCollectionMethods
        /// helpers that take this adapter, which keeps the spinner in step with the list.
        /// </summary>
        private ArrayAdapter<string> roundAdapter;
        /// <summary>
        /// Wraps measureRoundsResultPointList itself, so that list is cleared and refilled rather
        /// than replaced, and NotifyDataSetChanged makes the view show the new rows.
        /// </summary>
        private ListViewMeasureRoundsPointListAdapter pointResultAdapter;

        /// <summary>
        /// Deserialized from the intent in Initialize. It holds the rounds, the result type
        /// (backsight or foresight), the activity type to return to and, in foresight mode, the
        /// traverse point.
        /// </summary>
        private MeasureRoundsResultParam param;
        private JobPoco jobPoco;
        /// <summary>
        /// Used only in backsight mode: its measured backsight HA, its backsight azimuth and its
        /// station point feed the coordinate calculation.
        /// </summary>
        private OpticalStation stationSetup;
        
        /// <summary>
        /// Filled through the ref argument of AtomMiscMethods.GetCrs together with crs, and passed
        /// to SavePoints with it.
        /// </summary>
        private bool isGridCoor;
        private ICrs crs;

        /// <summary>
        /// Zero-based positions in param.MeasureRoundsDatas of the rounds deleted on this screen,
        /// kept in descending order and returned to the caller on add round, back and home.
        /// </summary>
        private List<int> deleteIndexes;

        /// <summary>
        /// Rows shown in the list. When the first counted round includes a backsight, row 0 is the
        /// backsight, and each foresight follows in order.
        /// </summary>
        private List<MeasureRoundsResultPoint> measureRoundsResultPointList = new List<MeasureRoundsResultPoint>();

        private List<string> roundItems = new List<string>();
        /// <summary>
        /// Either the localized "average" string or a round number as text, such as "2"; the number
        /// is parsed back into an index, so the label is also the key.
        /// </summary>
        private string selectedRoundItem;
        #endregion

        #region Common
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_measure_rounds_result);
        }
        protected override void Initialize()
        {
            // Every later step reads param, so it is deserialized before base.Initialize is
            // called.
            param = JsonConvert.DeserializeObject<MeasureRoundsResultParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));

            if (ActionBar != null)
            {
                // The title names a backsight or a foresight observation result according to the
                // result type in the parameter.
                if (param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight)
                {
                    ActionBar.SetTitle(Resources.GetString(Resource.String.back_sight_observation_result), PlateauService.jobService.ActiveJob ?? null);
                }
                else
                {
                    ActionBar.SetTitle(Resources.GetString(Resource.String.foresight_observation_result), PlateauService.jobService.ActiveJob ?? null);
                }
            }

            base.Initialize();
        }
        protected override void DestroyEvents()
        {
            // Each handler is removed only when its view field was assigned.
            if (round != null)
            {
                round.ItemSelected -= Round_ItemSelected;
            }
            if (deleteRound != null)
            {
                deleteRound.Click -= DeleteRound_Click;
            }
            if (addRound != null)
            {
                addRound.Click -= AddRound_Click;
            }
            if (ok != null)
            {
                ok.Click -= Ok_Click;
            }
        }
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(roundAdapter);
        }
        protected override void FindViews()
        {
            round = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.sMeasureRoundsResultRound);
            // The adapter holds the same list instance that RoundItems returns, so later edits
            // made through the helpers appear in the spinner.
            roundAdapter = new ArrayAdapter<string>(this, Resource.Layout.part_spinner, RoundItems);
            roundAdapter.SetDropDownViewResource(Resource.Layout.part_spinner_dropdown);
            round.Adapter = roundAdapter;
            pointResult = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.lvMeasureRoundsResultPointList);
            pointResultAdapter = new ListViewMeasureRoundsPointListAdapter(this, measureRoundsResultPointList);
            pointResult.Adapter = pointResultAdapter;
            deleteRound = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btMeasureRoundsResultDeleteRound);
            addRound = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btMeasureRoundsAddRound);
            ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btMeasureRoundsResultOk);
        }
        protected override void InitFields()
        {
            // Rebuilds the entries. With three rounds the list becomes ["average","1","2","3"].
            // Rounds already flagged Deleted still get an entry, because the loop counts every
            // element of MeasureRoundsDatas.
            BaseCollectionMethods.CollectionViewClear(RoundItems, roundAdapter);
            BaseCollectionMethods.CollectionViewAdd(RoundItems, roundAdapter, Resources.GetString(Resource.String.average));
            for (int i = 1; i <= param.MeasureRoundsDatas.Count; i++)
            {
                BaseCollectionMethods.CollectionViewAdd(RoundItems, roundAdapter, i.ToString());
            }

            // Starts each screen with no recorded deletions.
            deleteIndexes = new List<int>();
        }
        protected override void InitConfig()
        {
            try
            {
                // With no active job, stationSetup and crs stay unset and nothing is selected;
                // CalcAverage and LoadRound both return early while jobPoco is null.
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    stationSetup = PlateauService.jobService.GetStationSetup(jobPoco);
                    // Choosing entry 0 runs the SelectedRoundItem setter, which loads the average.
                    // That is why stationSetup is read first: CalcAverage in backsight mode reads
                    // it.
                    SelectedRoundItem = RoundItems[0];

                    // crs and isGridCoor are needed only when Ok saves points.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, false);
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }
        protected override void InitViews()
        {
            round.ItemSelected += Round_ItemSelected;
            deleteRound.Click += DeleteRound_Click;
            addRound.Click += AddRound_Click;
            ok.Click += Ok_Click;
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// The confirmation text is "confirm save" for a backsight and "confirm calculate" for a
        /// foresight; the work happens only in the callback run on confirmation.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            try
            {
                int messageId = 0;

                if (param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight)
                {
                    messageId = Resource.String.confirm_save;
                }
                else
                {
                    messageId = Resource.String.confirm_calculate;
                }


                BasePopupMethods.AlertConfirm(this, 
                    Resource.String.caption_info,
                    messageId,
                    () => {
                    // If every round is flagged Deleted, or there are none, the callback returns
                    // without saving, returning a result or closing.
                    if (!param.MeasureRoundsDatas.Any(x => !x.Deleted))
                    {
                        return true;
                    }
                    // Recomputes the average even when a single round is on screen, so what is
                    // saved or written back always comes from all rounds not flagged Deleted.
                    CalcAverage();

                    if (param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight)
                    {
                        // The backsight row is removed before saving, so only foresight rows
                        // become stored points; the check reads the flag of the first element of
                        // MeasureRoundsDatas.
                        if (param.MeasureRoundsDatas.Count > 0 && param.MeasureRoundsDatas[0].BacksightIncluded)
                        {
                            measureRoundsResultPointList.RemoveAt(0);
                        }

                        OpticalTarget target = PlateauService.targetService.GetTarget();

                        // Each averaged point is stamped as measured, adjusted and created by a
                        // total station, with the current UTC time. OnlyOpticalLine points get
                        // NoPosition, because CalcNee fills coordinates only for Normal points.
                        List<PointPoco> pp = measureRoundsResultPointList.Select(x =>
                        {
                            x.Point.SourceType = FeatureSourceType.Measured;
                            x.Point.Flags = x.Point.MeasurementType == MeasurementType.OnlyOpticalLine ? FeatureFlag.NoPosition : FeatureFlag.Default;
                            x.Point.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(x.Point.SourceType, jobPoco.DataSetList);
                            x.Point.CoordinateType = CoordinateType.Adjusted;
                            x.Point.UpdateTime = DateTime.UtcNow;                        
                            x.Point.TimeStampStart = DateTime.UtcNow;
                            x.Point.TimeStampEnd = DateTime.UtcNow;
                            x.Point.PointCreationType = PointCreationType.TotalStation2;
                       
                            AtomPositionMethods.ConfigTotalStationPositionLinkNames(x.Point, stationSetup, target, true);
                            return x.Point;
                        }).ToList();
                        
                        // Points are saved with the job's CRS, the default CRS and the grid flag.
                        // On success a toast is shown and RoundsCompleted is returned before
                        // closing; otherwise the insufficient-storage message is shown and the
                        // screen stays open.
                        if (PlateauService.dataService.SavePoints(pp, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor).Status.IsSuccess())
                        {
                            BasePopupMethods.ToastShow(this, Resource.String.stakeout_done, ToastLength.Short);
                            BackToMeasureRounds(MRResultOprationType.RoundsCompleted);
                            Close();
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.storageinsufficientcapacity);
                        }
                    }
                    else
                    {
                        // In foresight mode row 0 is taken as the backsight and row 1 as the
                        // foresight, so at least two rows are needed. Only the averaged angles and
                        // distances are copied into the existing backsight, while the whole row-1
                        // point replaces Foresight.
                        param.TraversePoint.Backsight.HA = measureRoundsResultPointList[0].Point.HA;
                        param.TraversePoint.Backsight.VA = measureRoundsResultPointList[0].Point.VA;
                        param.TraversePoint.Backsight.SD = measureRoundsResultPointList[0].Point.SD;
                        param.TraversePoint.Backsight.HD = measureRoundsResultPointList[0].Point.HD;
                        param.TraversePoint.Backsight.VD = measureRoundsResultPointList[0].Point.VD;

                        param.TraversePoint.Foresight = measureRoundsResultPointList[1].Point;
                        
                        // The backsight azimuth comes from the station and backsight coordinates,
                        // and the foresight azimuth turns from it by the foresight HA relative to
                        // the backsight HA.
                        double backsightAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(param.TraversePoint.Station, param.TraversePoint.Backsight);
                        double foresightAzimuth = PlateauService.opticalAlgorithService.CalcForesightAzimuthByBacksight(param.TraversePoint.Foresight.HA, backsightAzimuth, param.TraversePoint.Backsight.HA);
                        
                        // The stored backsight azimuth points the opposite way, for example 350 +
                        // 180 = 530, and 530 mod 360 gives 170.
                        param.TraversePoint.BacksightAzimuth = MathTool.ModPositive(backsightAzimuth + 180, 360);
                        param.TraversePoint.ForesightAzimuth = foresightAzimuth;

                        // The interior angle is the left or the right angle between the two
                        // azimuths, as set by the traverse settings' turn angle type.
                        param.TraversePoint.Interior = PlateauService.surveyService.GetTraverseSettings().TurnAngleType == TurnAngleType.LeftAngle ?  
                            PlateauService.opticalAlgorithService.CalcLeftInteriorByTwoAzimuth(backsightAzimuth, foresightAzimuth) : PlateauService.opticalAlgorithService.CalcRightInteriorByTwoAzimuth(backsightAzimuth, foresightAzimuth);

                        // This branch saves no points; the updated traverse point goes back to the
                        // calling activity with RoundsCompleted.
                        Intent intent = new Intent(this, param.typeActivity);
                        intent.PutExtra(Base.Droid.Utils.ConstValue.NavBackKey, JsonConvert.SerializeObject(new MRResultFeedback { MRResultOprType = MRResultOprationType.RoundsCompleted, TraversePoint = param.TraversePoint}));
                        SetResult(Result.Ok, intent);
                        Close();
                    }
                    return true;
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                // An exception raised while the confirmation is being set up is logged and
                // reported with the insufficient-storage message.
                BasePopupMethods.AlertOK(this, Resource.String.storageinsufficientcapacity);
            }
        }
        private void AddRound_Click(object sender, EventArgs e)
        {
            try
            {
                // After confirmation the caller gets AddRound and the current deleteIndexes, and
                // this screen closes without saving anything.
                BasePopupMethods.AlertConfirm(this,
                    Resource.String.caption_info,
                    Resource.String.confirm_retest_fail_angle,
                    () => {
                    Intent intent = new Intent(this, param.typeActivity);
                    intent.PutExtra(Base.Droid.Utils.ConstValue.NavBackKey, JsonConvert.SerializeObject(new MRResultFeedback { MRResultOprType = MRResultOprationType.AddRound, DeleteIndexes = deleteIndexes }));
                    SetResult(Result.Ok, intent);
                    Close();
                    return true;
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        private void DeleteRound_Click(object sender, EventArgs e)
        {
            try
            {
                // The average entry is not a round, so the user is asked to pick a numbered round
                // instead.
                if (SelectedRoundItem == Resources.GetString(Resource.String.average))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.please_select_delete_round);
                    return;
                }

                BasePopupMethods.AlertConfirm(this,
                    Resource.String.caption_info,
                    Resource.String.confirm_delete_round,
                    () => {
                    // The label is parsed before the selection is reset to average at the end of
                    // this callback; reversing that order would lose the index to delete.
                    BaseCollectionMethods.CollectionViewRemove(RoundItems, roundAdapter, SelectedRoundItem);
                    // Deleting "2" records index 1, and a later deletion of "3" makes the list
                    // [2,1]. The other labels keep their original numbers, so "3" still maps to
                    // index 2.
                    deleteIndexes.Add(ValueParseMethods.IntParse(SelectedRoundItem) - 1);
                    deleteIndexes.Sort((x, y) => { return y - x; });// Sort for delete (delete item one by one, whole index need reduce 1)
                    // Flagging the round makes CalcAverage skip it, and resetting the selection to
                    // average immediately shows the recomputed average without it.
                    param.MeasureRoundsDatas[ValueParseMethods.IntParse(SelectedRoundItem) - 1].Deleted = true;
                    SelectedRoundItem = Resources.GetString(Resource.String.average);
                    return true;
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        private void Round_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The spinner's Tag is compared with the new position, and only when they differ
                // is the entry loaded through SelectedRoundItem.
                if (((int)(sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)// Init filter
                {
                    SelectedRoundItem = RoundItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// A plain list property. The spinner adapter keeps the instance it received in FindViews,
        /// so assigning a new list here would not reach the spinner.
        /// </summary>
        public List<string> RoundItems
        {
            get { return roundItems; }
            set
            {
                roundItems = value;
            }
        }
        /// <summary>
        /// The setter first moves the spinner to the entry's index, and only if that succeeds does
        /// it store the value and load data: "average" calls LoadAverageResult, while "2" becomes
        /// index 1 and calls LoadRound(1).
        /// </summary>
        public string SelectedRoundItem
        {
            get { return selectedRoundItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(round, BaseCollectionMethods.GetConstIndex(RoundItems, value)))
                {
                    selectedRoundItem = value;
                    if (SelectedRoundItem == Resources.GetString(Resource.String.average))
                    {
                        LoadAverageResult();
                    }
                    else
                    {
                        LoadRound(ValueParseMethods.IntParse(SelectedRoundItem) - 1);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the rows as averages over the rounds not flagged Deleted, then refreshes the
        /// list; errors are only logged.
        /// </summary>
        private void LoadAverageResult()
        {
            try
            {
                CalcAverage();
                pointResultAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// Leaves the list untouched when there is no job. Otherwise each surviving round is
        /// reduced to one value per target, the values are summed and divided by the round count,
        /// and standard deviations and coordinates are added.
        /// </summary>
        private void CalcAverage()
        {
            if (jobPoco == null)
            {
                return;
            }

            // Calculate every round to (F1 + F2) / 2
            List<MeasureRoundsResultData> temp = new List<MeasureRoundsResultData>();
            // Rounds flagged Deleted are skipped, so temp can be shorter than MeasureRoundsDatas,
            // and positions in temp are not round numbers.
            foreach (var item in param.MeasureRoundsDatas)
            {
                if (item.Deleted)// Delete this round
                {
                    continue;
                }
                temp.Add(CalculateMeasureRoundResultByF1F2(item));
            }

            // Clear 
            measureRoundsResultPointList.Clear();

            // The row layout is taken from the first surviving round. Later rounds are added by
            // position, so they are expected to have the same backsight flag and the same
            // foresight count and order.
            if (temp.Count > 0)// Has more than one result content
            {
                // Confirm point element count and clear data
                if (temp[0].BacksightIncluded)
                {
                    MeasureRoundsResultPoint backsight = new MeasureRoundsResultPoint();
                    backsight.Point.Name = temp[0].Backsight.Name;
                    backsight.Point.Code = temp[0].Backsight.Code;
                    backsight.Point.InstrumentHeight = temp[0].Backsight.InstrumentHeight;
                    backsight.Point.TargetHeight = temp[0].Backsight.TargetHeight;
                    backsight.Point.CombineScaleFactor = temp[0].Backsight.CombineScaleFactor;
                    backsight.Point.MeasurementType = temp[0].Backsight.MeasurementType;
                    
                    backsight.IsBacksight = true;

                    measureRoundsResultPointList.Add(backsight);
                }
                foreach (var item in temp[0].Foresights)
                {
                    MeasureRoundsResultPoint foresight = new MeasureRoundsResultPoint();
                    foresight.Point.Name = item.Name;
                    foresight.Point.Code = item.Code;
                    foresight.Point.InstrumentHeight = item.InstrumentHeight;
                    foresight.Point.TargetHeight = item.TargetHeight;
                    foresight.Point.CombineScaleFactor = item.CombineScaleFactor;
                    foresight.Point.MeasurementType = item.MeasurementType;

                    foresight.IsBacksight = false;

                    measureRoundsResultPointList.Add(foresight);
                }
            }

            // For calculate Average result
            List<StdRawData> stdRawDatas = new List<StdRawData>();
            // For each row the HA, VA and SD are summed, and the raw values are kept for the
            // deviation. For example, two rounds with foresight HA 10.0 and 10.2 give a sum of
            // 20.2 and an HAList of [10.0,10.2].
            for (int i = 0; i < temp.Count; i++)
            {
                // Backsight
                if (temp[i].BacksightIncluded)
                {
                    measureRoundsResultPointList[0].Point.HA += temp[i].Backsight.HA;
                    measureRoundsResultPointList[0].Point.VA += temp[i].Backsight.VA;
                    measureRoundsResultPointList[0].Point.SD += temp[i].Backsight.SD;

                    // Deviation entries are created only while reading the first round, one per
                    // row, so stdRawDatas[k] matches row k of measureRoundsResultPointList.
                    if (i == 0)
                    {
                        stdRawDatas.Add(new StdRawData());
                    }
                    stdRawDatas[0].HAList.Add(temp[i].Backsight.HA);
                    stdRawDatas[0].VAList.Add(temp[i].Backsight.VA);
                    stdRawDatas[0].SDList.Add(temp[i].Backsight.SD);
                }
                // Foresight
                for (int j = 0; j < temp[i].Foresights.Count; j++)
                {
                    // The foresight rows sit one place lower when row 0 holds the backsight.
                    int index = temp[i].BacksightIncluded ? j + 1 : j;
                    measureRoundsResultPointList[index].Point.HA += temp[i].Foresights[j].HA;
                    measureRoundsResultPointList[index].Point.VA += temp[i].Foresights[j].VA;
                    measureRoundsResultPointList[index].Point.SD += temp[i].Foresights[j].SD;

                    if (i == 0)
                    {
                        stdRawDatas.Add(new StdRawData());
                    }
                    stdRawDatas[index].HAList.Add(temp[i].Foresights[j].HA);
                    stdRawDatas[index].VAList.Add(temp[i].Foresights[j].VA);
                    stdRawDatas[index].SDList.Add(temp[i].Foresights[j].SD);
                }
            }

            double haBacksight = 0;
            if (param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight)
            {
                // In backsight mode the reference HA starts as the station setup's measured
                // backsight HA, and the backsight row can change it inside the loop below.
                haBacksight = stationSetup.Backsight.BacksightPointMeasured.HA;
            }
            else
            {
                // This is read before the division loop below, so row 0's summed HA is divided by
                // the round count here.
                haBacksight = measureRoundsResultPointList[0].Point.HA / temp.Count;
            }
            // Calculate Average
            // HAFinal = Sum(F1+F2)/2/(Round_1 + Round_2 + ...) 
            // VAFinal = Sum(F1+F2)/2/(Round_1 + Round_2 + ...) 
            // SDFinal = Sum(F1+F2)/2/(Round_1 + Round_2 + ...)
            int roundCount = temp.Count;
            // Dividing the sums gives the mean; with the sums above, 20.2 / 2 = 10.1. HD and VD
            // are then derived from the mean SD and VA.
            for (int i = 0; i < measureRoundsResultPointList.Count; i++)
            {
                measureRoundsResultPointList[i].Point.HA = measureRoundsResultPointList[i].Point.HA / roundCount;
                measureRoundsResultPointList[i].Point.VA = measureRoundsResultPointList[i].Point.VA / roundCount;
                measureRoundsResultPointList[i].Point.SD = measureRoundsResultPointList[i].Point.SD / roundCount;

                measureRoundsResultPointList[i].Point.HD = PlateauService.opticalAlgorithService.CalcHorizontalDistance(measureRoundsResultPointList[i].Point.SD, measureRoundsResultPointList[i].Point.VA);
                measureRoundsResultPointList[i].Point.VD = PlateauService.opticalAlgorithService.CalcVerticalDistance(measureRoundsResultPointList[i].Point.SD, measureRoundsResultPointList[i].Point.VA);

                // Only backsight or foresight calculate azimuth
                if (i == 0 && temp[0].BacksightIncluded)
                {
                    // The backsight row's mean HA is averaged with the station setup's measured
                    // HA, so 0.000 and 0.002 give 0.001. Row 0 is handled first, so every
                    // foresight row below uses the updated value.
                    if (param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight)
                    {
                        haBacksight = (stationSetup.Backsight.BacksightPointMeasured.HA + measureRoundsResultPointList[i].Point.HA) / 2;//Calculate new backsight azimuth
                    }
                }
                // Nee
                if (jobPoco != null)
                {
                    // The backsight row gets no coordinates, and only Normal foresight rows get
                    // north, east and elevation.
                    if (!(i == 0 && temp[0].BacksightIncluded))// First is Backsight
                    {
                        if (measureRoundsResultPointList[i].Point.MeasurementType == MeasurementType.Normal)
                        {
                            CalcNee(measureRoundsResultPointList[i], haBacksight);
                        }
                    }
                }

                // Rows built here carry deviations and HasStd is true; rows built by LoadRound set
                // HasStd to false.
                measureRoundsResultPointList[i].HasStd = true;
                measureRoundsResultPointList[i].HAStd = PlateauService.opticalAlgorithService.CalcStd(stdRawDatas[i].HAList);
                measureRoundsResultPointList[i].VAStd = PlateauService.opticalAlgorithService.CalcStd(stdRawDatas[i].VAList);
                measureRoundsResultPointList[i].SDStd = PlateauService.opticalAlgorithService.CalcStd(stdRawDatas[i].SDList);
            }
        }
        /// <summary>
        /// Writes coordinates and height-corrected finals into the given row in place. In backsight
        /// mode the backsight azimuth comes from the station setup; in foresight mode it is
        /// computed from the traverse station and backsight.
        /// </summary>
        private void CalcNee(MeasureRoundsResultPoint item, double haBacksight)
        {
            double backsightAzimuth = param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight ? stationSetup.BacksightAzimuth : PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(param.TraversePoint.Station, param.TraversePoint.Backsight);
            // The foresight azimuth turns from the backsight azimuth by the row's HA relative to
            // haBacksight, which is why both callers compute haBacksight first.
            double foresightAzimuth = PlateauService.opticalAlgorithService.CalcForesightAzimuthByBacksight(item.Point.HA, backsightAzimuth, haBacksight);
            // VA and SD are corrected for instrument and target height before horizontal and
            // vertical distances are taken from them.
            double targetVaFinal = PlateauService.opticalAlgorithService.CalcVaByInstrumentAndTargetHeight(item.Point.VA, item.Point.SD, item.Point.InstrumentHeight, item.Point.TargetHeight);
            double targetSDFinal = PlateauService.opticalAlgorithService.CalcSDByInstrumentAndTargetHeight(item.Point.VA, item.Point.SD, item.Point.InstrumentHeight, item.Point.TargetHeight);
            double targetHDFinal = PlateauService.opticalAlgorithService.CalcHorizontalDistance(targetSDFinal, targetVaFinal);
            double targetVDFinal = PlateauService.opticalAlgorithService.CalcVerticalDistance(targetSDFinal, targetVaFinal);


            // The coordinates are taken from the setup station in backsight mode and from the
            // traverse station otherwise.
            PointPoco station = param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight ? stationSetup.station : param.TraversePoint.Station;
            // The horizontal distance is scaled by the combined scale factor before use, so an HD
            // of 100.000 with a factor of 0.9996 becomes 99.960.
            PointPoco result = PlateauService.opticalAlgorithService.CalcNee(station, targetHDFinal * item.Point.CombineScaleFactor, targetVDFinal, foresightAzimuth);

            item.Point.North = result.North;
            item.Point.East = result.East;
            item.Point.Elevation = result.Elevation;

            item.Point.VAFinal = targetVaFinal;
            item.Point.SDFinal = targetSDFinal;		
            item.Point.HDFinal = targetHDFinal;
            item.Point.VDFinal = targetVDFinal;
        }

        /// <summary>
        /// Shows one round without averaging. The index is a position in param.MeasureRoundsDatas,
        /// from the label minus one, so it still points to the original round after others are
        /// deleted.
        /// </summary>
        private void LoadRound(int index)
        {
            try
            {
                if (jobPoco == null)
                {
                    return;
                }
                // The round's two faces are reduced first, and the rows copy the HA, VA and SD
                // directly.
                MeasureRoundsResultData temp = CalculateMeasureRoundResultByF1F2(param.MeasureRoundsDatas[index]);
                // Clear
                measureRoundsResultPointList.Clear();
                // Add Backsight and Foresight
                if (temp.BacksightIncluded)
                {
                    MeasureRoundsResultPoint backsight = new MeasureRoundsResultPoint();
                    backsight.Point.Name = temp.Backsight.Name;
                    backsight.Point.Code = temp.Backsight.Code;                    
                    backsight.Point.HA = temp.Backsight.HA;
                    backsight.Point.VA = temp.Backsight.VA;
                    backsight.Point.SD = temp.Backsight.SD;
                    backsight.Point.InstrumentHeight = temp.Backsight.InstrumentHeight;
                    backsight.Point.TargetHeight = temp.Backsight.TargetHeight;
                    backsight.Point.CombineScaleFactor = temp.Backsight.CombineScaleFactor;
                    backsight.Point.MeasurementType = temp.Backsight.MeasurementType;

                    backsight.IsBacksight = true;
                    backsight.HasStd = false;

                    measureRoundsResultPointList.Add(backsight);
                }                                              

                foreach (var item in temp.Foresights)
                {
                    MeasureRoundsResultPoint foresight = new MeasureRoundsResultPoint();
                    foresight.Point.Name = item.Name;
                    foresight.Point.Code = item.Code;
                    foresight.Point.HA = item.HA;
                    foresight.Point.VA = item.VA;
                    foresight.Point.SD = item.SD;
                    foresight.Point.InstrumentHeight = item.InstrumentHeight;
                    foresight.Point.TargetHeight = item.TargetHeight;
                    foresight.Point.CombineScaleFactor = item.CombineScaleFactor;
                    foresight.Point.MeasurementType = item.MeasurementType;
                    foresight.IsBacksight = false;
                    foresight.HasStd = false;

                    measureRoundsResultPointList.Add(foresight);
                }

                double haBacksight = 0;
                if (param.ViewMeasureRoundsResultType == ViewMeasureRoundsResultType.Backsight)
                {
                    // In backsight mode with a backsight in the round, the reference is the mean
                    // of the setup's measured HA and this round's backsight HA, so 0.000 and 0.004
                    // give 0.002. Without a backsight it is the setup value alone.
                    haBacksight = temp.BacksightIncluded ? (stationSetup.Backsight.BacksightPointMeasured.HA + temp.Backsight.HA)/2 : stationSetup.Backsight.BacksightPointMeasured.HA;
                }
                else
                {
                    // In foresight mode row 0 is the round's backsight observation, and its HA is
                    // the reference for the foresight rows.
                    haBacksight = measureRoundsResultPointList[0].Point.HA;
                }

                // Calculate Nee
                for (int i = temp.BacksightIncluded ? 1 : 0; i < measureRoundsResultPointList.Count; i++)
                {
                    if (jobPoco != null)
                    {
                        if (measureRoundsResultPointList[i].Point.MeasurementType == MeasurementType.Normal)
                        {
                            CalcNee(measureRoundsResultPointList[i], haBacksight);
                        }
                    }
                }  
                
                pointResultAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Reduces one round to one value per target. Name, code, heights, scale factor and type
        /// always come from face one, and the HA, VA and SD are combined from both faces by the
        /// Calc*ByF1F2 services.
        /// </summary>
        private MeasureRoundsResultData CalculateMeasureRoundResultByF1F2(MeasureRoundsData item)
        {
            MeasureRoundsResultData mrrd = new MeasureRoundsResultData();
            mrrd.BacksightIncluded = item.BacksightIncluded;

            if (mrrd.BacksightIncluded)
            {
                mrrd.Backsight.Name = item.BacksightF1.Name;
                mrrd.Backsight.Code = item.BacksightF1.Code;
                mrrd.Backsight.InstrumentHeight = item.BacksightF1.InstrumentHeight;
                mrrd.Backsight.TargetHeight = item.BacksightF1.TargetHeight;
                mrrd.Backsight.CombineScaleFactor = item.BacksightF1.CombineScaleFactor;
                mrrd.Backsight.MeasurementType = item.BacksightF1.MeasurementType;

                // With no face-two backsight, the face-one values are used alone.
                if (item.BacksightF2 == null)
                {
                    mrrd.Backsight.HA = item.BacksightF1.HA;
                    mrrd.Backsight.VA = item.BacksightF1.VA;
                    mrrd.Backsight.SD = item.BacksightF1.SD;
                }
                else
                {
                    mrrd.Backsight.HA = PlateauService.opticalAlgorithService.CalcHAByF1F2(item.BacksightF1.HA, item.BacksightF2.HA);
                    mrrd.Backsight.VA = PlateauService.opticalAlgorithService.CalcVAByF1F2(item.BacksightF1.VA, item.BacksightF2.VA);
                    mrrd.Backsight.SD = PlateauService.opticalAlgorithService.CalcSDByF1F2(item.BacksightF1.SD, item.BacksightF2.SD);
                }
            }
            for (int i = 0; i < item.ForesightsF1.Count; i++)
            {
                PointPoco temp = new PointPoco();
                temp.Name = item.ForesightsF1[i].Name;
                temp.Code = item.ForesightsF1[i].Code;
                temp.InstrumentHeight = item.ForesightsF1[i].InstrumentHeight;
                temp.TargetHeight = item.ForesightsF1[i].TargetHeight;
                temp.CombineScaleFactor = item.ForesightsF1[i].CombineScaleFactor;
                temp.MeasurementType = item.ForesightsF1[i].MeasurementType;
                // An empty face-two list means face one is used alone; otherwise face two is
                // indexed in parallel with face one, so it must have at least as many entries.
                if (item.ForesightsF2.Count == 0)
                {
                    temp.HA = item.ForesightsF1[i].HA;
                    temp.VA = item.ForesightsF1[i].VA;
                    temp.SD = item.ForesightsF1[i].SD;
                }
                else
                {
                    temp.HA = PlateauService.opticalAlgorithService.CalcHAByF1F2(item.ForesightsF1[i].HA, item.ForesightsF2[i].HA);
                    temp.VA = PlateauService.opticalAlgorithService.CalcVAByF1F2(item.ForesightsF1[i].VA, item.ForesightsF2[i].VA);
                    temp.SD = PlateauService.opticalAlgorithService.CalcSDByF1F2(item.ForesightsF1[i].SD, item.ForesightsF2[i].SD);
                }
                mrrd.Foresights.Add(temp);
            }

            return mrrd;
        }
        /// <summary>
        /// Home sets a Cancle result carrying the deletions, then leaves navigation to the base
        /// class; nothing is closed here.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            try
            {
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    BackToMeasureRounds(MRResultOprationType.Cancle);
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Back does the same as Home: it sets a Cancle result with deleteIndexes before the base
        /// handling runs.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    BackToMeasureRounds(MRResultOprationType.Cancle);
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Only sets the result intent with the given operation type and the current deleteIndexes;
        /// callers close the screen themselves or rely on the base handling.
        /// </summary>
        private void BackToMeasureRounds(MRResultOprationType mRResultOprationType)
        {
            Intent intent = new Intent(this, param.typeActivity);
            intent.PutExtra(Base.Droid.Utils.ConstValue.NavBackKey, JsonConvert.SerializeObject(new MRResultFeedback { MRResultOprType = mRResultOprationType, DeleteIndexes = deleteIndexes}));
            SetResult(Result.Ok, intent);
        }
        #endregion
    }
}
