using System;
using Android.Views;
using Android.Widget;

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

        /// <summary>
        /// The camera view itself does nothing here, so only its three buttons are built, with the
        /// ids of the camera screen.
        /// </summary>
        protected override View Inflat(ViewGroup container)
        {
            LinearLayout layout = new LinearLayout(context);
            ok = NewButton(layout, Resource.Id.camera_view_ok, context.GetString(Resource.String.measure));
            cancel = NewButton(layout, Resource.Id.camera_view_cancel, context.GetString(Resource.String.cancel));
            calibrate = NewButton(layout, Resource.Id.camera_view_calibrate, "Calibrate");
            return layout;
        }

        private Button NewButton(LinearLayout layout, int id, string text)
        {
            Button button = new Button(context);
            button.Id = id;
            button.Text = text;
            layout.AddView(button);
            return button;
        }

        protected override void FindViews()
        {
            viewList.Add(ok);
            viewList.Add(cancel);
            viewList.Add(calibrate);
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
