using System;
using Android.Views;
using Android.Widget;
using Base.Droid.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// Camera aiming, shown over the bubble when the camera setting is on. OK measures (or ends a
    /// stakeout point), Cancel leaves the camera and Calibrate levels the bubble; the owner does
    /// the work through the three events.
    /// </summary>
    public class CameraFragment : AtomBaseFragment
    {
        public event Action OnCancel;

        /// <summary>
        /// Passes IsContinuousSurvey and IsMultipleEpochs, or for a stakeout SaveStakeoutPoint and
        /// IsStakeout.
        /// </summary>
        public event Action<bool, bool> OnOK;

        public event Action OnCalibrate;

        public bool IsContinuousSurvey { get; set; }

        public bool IsMultipleEpochs { get; set; }

        public bool IsStakeout { get; set; }

        public bool SaveStakeoutPoint { get; set; }

        public bool IsCameraStarted { get; private set; }

        private Button ok;
        private Button cancel;
        private Button calibrate;

        public void StartCamera()
        {
            IsCameraStarted = true;
        }

        public void StopCamera()
        {
            IsCameraStarted = false;
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.camera_fragment, container, false);
        }

        protected override void FindViews()
        {
            ok = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.camera_view_ok);
            cancel = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.camera_view_cancel);
            calibrate = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.camera_view_calibrate);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
        }

        protected override void InitViews()
        {
            ok.Click += ok_Click;
            cancel.Click += cancel_Click;
            calibrate.Click += calibrate_Click;
        }

        protected override void DestroyEvents()
        {
            if (ok != null)
            {
                ok.Click -= ok_Click;
            }
            if (cancel != null)
            {
                cancel.Click -= cancel_Click;
            }
            if (calibrate != null)
            {
                calibrate.Click -= calibrate_Click;
            }
        }

        protected override void DestroyObjects()
        {
            StopCamera();
        }

        private void ok_Click(object sender, EventArgs e)
        {
            if (IsStakeout)
            {
                OnOK?.Invoke(SaveStakeoutPoint, IsStakeout);
            }
            else
            {
                OnOK?.Invoke(IsContinuousSurvey, IsMultipleEpochs);
            }
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            OnCancel?.Invoke();
        }

        private void calibrate_Click(object sender, EventArgs e)
        {
            OnCalibrate?.Invoke();
        }
    }
}
