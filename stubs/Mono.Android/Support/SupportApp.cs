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

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentManagerCore Core;

        internal FragmentManager(FragmentManagerCore core)
        {
            Core = core;
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(Core);
        }

        public Fragment FindFragmentById(int id)
        {
            return Core.FindById(id) as Fragment;
        }

        public Fragment FindFragmentByTag(string tag)
        {
            return Core.FindByTag(tag) as Fragment;
        }

        public bool ExecutePendingTransactions()
        {
            return Core.ExecutePendingTransactions();
        }

        public void PopBackStack()
        {
            Device.Post(() => Core.PopBackStack(), 0);
        }

        public bool PopBackStackImmediate()
        {
            return Core.PopBackStack();
        }

        public int BackStackEntryCount { get { return Core.BackStackEntryCount; } }

        public IList<Fragment> Fragments { get { return Core.Fragments.OfType<Fragment>().ToList(); } }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManagerCore core;
        private readonly List<FragmentManagerCore.Operation> operations = new List<FragmentManagerCore.Operation>();
        private bool addToBackStack;

        internal FragmentTransaction(FragmentManagerCore core)
        {
            this.core = core;
        }

        private FragmentTransaction AddOperation(FragmentManagerCore.OperationKind kind, int containerId, FragmentCore fragment, string tag)
        {
            operations.Add(new FragmentManagerCore.Operation { Kind = kind, ContainerId = containerId, Fragment = fragment, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Add, containerViewId, fragment, null);
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Add, containerViewId, fragment, tag);
        }

        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Add, 0, fragment, tag);
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Replace, containerViewId, fragment, null);
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Replace, containerViewId, fragment, tag);
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Remove, 0, fragment, null);
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Show, 0, fragment, null);
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Hide, 0, fragment, null);
        }

        public FragmentTransaction Attach(Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Attach, fragment.ContainerId, fragment, null);
        }

        public FragmentTransaction Detach(Fragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Detach, 0, fragment, null);
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            addToBackStack = true;
            return this;
        }

        public int Commit()
        {
            core.Commit(operations, addToBackStack);
            return 0;
        }

        public int CommitAllowingStateLoss()
        {
            return Commit();
        }

        public void CommitNow()
        {
            core.Execute(operations, addToBackStack);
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
