// Stand-in of the Android host: the support library's fragment activity, fragments and compat helpers
// (Android.Support.V4.App, Android.Support.V4.Content). They share the platform fragments' engine.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        private FragmentManager supportFragmentManager;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public FragmentManager SupportFragmentManager
        {
            get { return supportFragmentManager ?? (supportFragmentManager = new FragmentManager(new FragmentManagerCore(this))); }
        }

        internal override IEnumerable<FragmentManagerCore> FragmentManagers
        {
            get
            {
                foreach (FragmentManagerCore manager in base.FragmentManagers)
                {
                    yield return manager;
                }
                if (supportFragmentManager != null)
                {
                    yield return supportFragmentManager.Core;
                }
            }
        }
    }

    public class Fragment : FragmentCore
    {
        private FragmentManager childManager;

        public Fragment()
        {
        }

        protected Fragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public FragmentActivity Activity { get { return Host as FragmentActivity; } }

        /// <summary>
        /// Each read wraps the manager's core in a new FragmentManager, so two reads do not give
        /// the same object. Android returns the one manager.
        /// </summary>
        public FragmentManager FragmentManager { get { return Manager == null ? null : new FragmentManager(Manager); } }

        public FragmentManager ChildFragmentManager { get { return childManager ?? (childManager = new FragmentManager(ChildCore)); } }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, (int)resultCode, data);
        }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }
    }

    public class FragmentManager : FragmentManagerOf<Fragment, FragmentTransaction>
    {
        internal FragmentManager(FragmentManagerCore core) : base(core)
        {
        }

        internal override FragmentTransaction NewTransaction()
        {
            return new FragmentTransaction(Core);
        }
    }

    public class FragmentTransaction : FragmentTransactionOf<Fragment, FragmentTransaction>
    {
        internal FragmentTransaction(FragmentManagerCore core) : base(core)
        {
        }

        public FragmentTransaction Attach(Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Attach, fragment.ContainerId, fragment, null);
        }

        public FragmentTransaction Detach(Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Detach, 0, fragment, null);
        }

        /// <summary>
        /// The back-stack flag is passed on, unlike Android, where CommitNow throws when the
        /// transaction was added to the back stack.
        /// </summary>
        public void CommitNow()
        {
            Core.Execute(Operations, AddsToBackStack);
        }
    }

    public static class ActivityCompat
    {
        /// <summary>The stand-in device asks no user: every permission asked for is granted.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Device.RequestPermissions(activity, permissions, requestCode);
        }

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            return activity.ShouldShowRequestPermissionRationale(permission);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }

        public static int GetColor(Context context, int id)
        {
            return context.Resources.GetColor(id).ToArgb();
        }

        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id)
        {
            return context.Resources.GetDrawable(id);
        }
    }
}
