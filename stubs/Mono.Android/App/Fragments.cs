// Stand-in of the Android host: fragments (platform Android.App and support v4 share one engine here),
// fragment managers and transactions. A committed transaction runs on the UI thread's queue, as on Android;
// a fragment follows its activity's lifecycle and its view is placed in the container view of its id.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>What the platform and support fragments have in common on the stand-in device.</summary>
    public abstract class FragmentCore : Java.Lang.Object
    {
        internal Activity Host;
        internal FragmentManagerCore Manager;
        internal int ContainerId;
        internal string TagName;
        internal View ViewRoot;
        internal ActivityState State = ActivityState.Initial;
        /// <summary>Detached: still known to its manager, but its view is destroyed until it is attached again.</summary>
        internal bool Detached;
        internal bool Hidden;
        private FragmentManagerCore childCore;
        private List<KeyValuePair<int, object>> savedViewState;

        protected FragmentCore()
        {
        }

        protected FragmentCore(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal FragmentManagerCore ChildCore { get { return childCore ?? (childCore = new FragmentManagerCore(Host, this)); } }

        public Bundle Arguments { get; set; }

        public Context Context { get { return Host; } }

        /// <summary>
        /// Works here whether or not the fragment is attached. Android throws IllegalStateException
        /// when the fragment has no host.
        /// </summary>
        public Resources Resources { get { return Resources.App; } }

        public bool IsAdded { get { return Host != null && Manager != null && State != ActivityState.Destroyed; } }

        /// <summary>
        /// This stub checks only that the fragment is added, not hidden and has a view. Android
        /// also needs that view attached to a window and itself visible.
        /// </summary>
        public bool IsVisible { get { return IsAdded && !Hidden && ViewRoot != null; } }

        public bool IsResumed { get { return State == ActivityState.Resumed; } }

        public bool IsHidden { get { return Hidden; } }

        /// <summary>
        /// True here for a fragment that was never added, or was removed by a transaction not put
        /// on the back stack, since Host is null then. Android reports only whether a transaction
        /// detached the fragment.
        /// </summary>
        public bool IsDetached { get { return Host == null || Detached; } }

        public bool IsRemoving { get; internal set; }

        public View View { get { return ViewRoot; } }

        public string Tag { get { return TagName; } }

        public int Id { get { return ContainerId; } }

        public bool RetainInstance { get; set; }

        public bool HasOptionsMenu { get; private set; }

        public virtual bool UserVisibleHint { get; set; } = true;

        public LayoutInflater LayoutInflater { get { return LayoutInflater.From(Host); } }

        public void SetHasOptionsMenu(bool hasMenu)
        {
            // Only keeps the flag here. When the value changes on an added, shown fragment,
            // Android also invalidates the activity's options menu.
            HasOptionsMenu = hasMenu;
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public string GetString(int resId, params Java.Lang.Object[] formatArgs)
        {
            return Resources.GetString(resId, formatArgs);
        }

        public void StartActivity(Intent intent)
        {
            Device.StartActivity(intent, Host, null, -1);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.StartActivity(intent, Host, this, requestCode);
        }

        public virtual void OnAttach(Activity activity)
        {
        }

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>Makes the fragment's view (a dialog fragment shows it in its dialog instead of a container).</summary>
        internal virtual void CreateView(ViewGroup container)
        {
            ViewRoot = OnCreateView(LayoutInflater.From(Host), container, null);
            if (ViewRoot != null)
            {
                if (container != null)
                {
                    container.AddView(ViewRoot);
                }
                OnViewCreated(ViewRoot, null);
            }
        }

        internal virtual void RemoveView()
        {
            if (ViewRoot != null)
            {
                (ViewRoot.Parent as ViewGroup)?.RemoveView(ViewRoot);
            }
        }

        internal virtual void StartShown()
        {
        }

        internal virtual void StopShown()
        {
        }

        /// <summary>Stops the fragment and destroys its view, as a detach does; the fragment itself stays created.</summary>
        internal void DetachView()
        {
            MoveTo(ActivityState.Stopped);
            if (ViewRoot != null)
            {
                SaveViewState();
                OnDestroyView();
                RemoveView();
                ViewRoot = null;
            }
            State = ActivityState.Created;
            Detached = true;
        }

        /// <summary>Makes the view of a detached fragment again, then brings it to the state.</summary>
        internal void AttachView(ActivityState target)
        {
            Detached = false;
            CreateView(ContainerId == 0 ? null : Manager.FindContainer(ContainerId));
            OnActivityCreated(null);
            RestoreViewState();
            MoveTo(target);
        }

        /// <summary>As Android does when a fragment's view is destroyed while its activity goes on (a pager tab
        /// detached, a page replaced): the state of its views with an id is kept for its next view.</summary>
        private void SaveViewState()
        {
            if (Host != null && !Host.IsFinishing)
            {
                savedViewState = new List<KeyValuePair<int, object>>();
                ViewRoot.SaveHierarchyState(savedViewState);
            }
        }

        /// <summary>Gives the kept state to the views of the new view, after OnActivityCreated, as Android does.</summary>
        private void RestoreViewState()
        {
            if (ViewRoot != null && savedViewState != null)
            {
                ViewRoot.RestoreHierarchyState(savedViewState);
            }
            savedViewState = null;
        }

        /// <summary>Brings the fragment up or down to the state, calling the lifecycle methods on the way.</summary>
        internal void MoveTo(ActivityState target)
        {
            if (Detached && target != ActivityState.Destroyed)
            {
                return;
            }
            if (target == ActivityState.Destroyed)
            {
                if (State == ActivityState.Resumed)
                {
                    OnPause();
                    State = ActivityState.Paused;
                }
                if (State == ActivityState.Paused || State == ActivityState.Started)
                {
                    StopShown();
                    OnStop();
                    State = ActivityState.Stopped;
                }
                if (State != ActivityState.Initial && State != ActivityState.Destroyed)
                {
                    childCore?.MoveTo(ActivityState.Destroyed);
                    if (ViewRoot != null)
                    {
                        SaveViewState();
                        OnDestroyView();
                        RemoveView();
                        ViewRoot = null;
                    }
                    OnDestroy();
                    State = ActivityState.Destroyed;
                    OnDetach();
                }
                return;
            }
            if (State == ActivityState.Initial || State == ActivityState.Destroyed)
            {
                State = ActivityState.Initial;
                OnAttach(Host);
                OnAttach((Context)Host);
                OnCreate(null);
                ViewGroup container = ContainerId == 0 ? null : Manager.FindContainer(ContainerId);
                CreateView(container);
                OnActivityCreated(null);
                RestoreViewState();
                State = ActivityState.Created;
            }
            if (target == ActivityState.Created)
            {
                return;
            }
            if (State == ActivityState.Created || State == ActivityState.Stopped)
            {
                if (target == ActivityState.Started || target == ActivityState.Resumed || target == ActivityState.Paused)
                {
                    OnStart();
                    StartShown();
                    State = ActivityState.Started;
                    childCore?.MoveTo(ActivityState.Started);
                }
            }
            if (target == ActivityState.Resumed && (State == ActivityState.Started || State == ActivityState.Paused))
            {
                OnResume();
                State = ActivityState.Resumed;
                childCore?.MoveTo(ActivityState.Resumed);
            }
            if ((target == ActivityState.Paused || target == ActivityState.Stopped) && State == ActivityState.Resumed)
            {
                childCore?.MoveTo(ActivityState.Paused);
                OnPause();
                State = ActivityState.Paused;
            }
            if (target == ActivityState.Stopped && (State == ActivityState.Paused || State == ActivityState.Started))
            {
                childCore?.MoveTo(ActivityState.Stopped);
                StopShown();
                OnStop();
                State = ActivityState.Stopped;
            }
        }

        internal virtual void DeliverActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
    }

    /// <summary>The fragments of one activity (or of one parent fragment) and their transactions.</summary>
    internal sealed class FragmentManagerCore
    {
        private readonly Activity host;
        private readonly FragmentCore parent;
        private readonly List<FragmentCore> added = new List<FragmentCore>();
        private readonly List<List<Operation>> backStack = new List<List<Operation>>();

        public FragmentManagerCore(Activity host, FragmentCore parent = null)
        {
            this.host = host;
            this.parent = parent;
        }

        public IReadOnlyList<FragmentCore> Fragments { get { return added; } }

        internal enum OperationKind
        {
            Add,
            Replace,
            Remove,
            Show,
            Hide,
            Attach,
            Detach,
        }

        internal sealed class Operation
        {
            public OperationKind Kind;
            public int ContainerId;
            public FragmentCore Fragment;
            public string Tag;
            public List<FragmentCore> Removed = new List<FragmentCore>();
        }

        /// <summary>The state fragments should be in: the host's (or the parent fragment's).</summary>
        private ActivityState HostState
        {
            get
            {
                ActivityState state = parent != null ? parent.State : host.State;
                return state == ActivityState.Initial ? ActivityState.Created : state;
            }
        }

        public ViewGroup FindContainer(int id)
        {
            if (id == Android.Resource.Id.Content)
            {
                return host.Decor;
            }
            View found = parent != null ? parent.View?.FindViewById(id) : null;
            if (found == null)
            {
                found = host.FindViewById(id);
            }
            if (found == null)
            {
                foreach (Dialog dialog in Device.Dialogs)
                {
                    found = dialog.FindViewById(id);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            return found as ViewGroup;
        }

        public FragmentCore FindById(int id)
        {
            return added.LastOrDefault(f => f.ContainerId == id);
        }

        public FragmentCore FindByTag(string tag)
        {
            return added.LastOrDefault(f => f.TagName == tag);
        }

        /// <summary>Commits a transaction: it runs on the UI thread's queue, as Android runs it.</summary>
        public void Commit(List<Operation> operations, bool addToBackStack)
        {
            Device.Post(() => Execute(operations, addToBackStack), 0);
        }

        public void Execute(List<Operation> operations, bool addToBackStack)
        {
            foreach (Operation operation in operations)
            {
                switch (operation.Kind)
                {
                    case OperationKind.Replace:
                        foreach (FragmentCore old in added.Where(f => f.ContainerId == operation.ContainerId && f != operation.Fragment).ToList())
                        {
                            operation.Removed.Add(old);
                            Remove(old, addToBackStack);
                        }
                        Add(operation);
                        break;
                    case OperationKind.Add:
                        Add(operation);
                        break;
                    case OperationKind.Remove:
                        Remove(operation.Fragment, addToBackStack);
                        break;
                    case OperationKind.Detach:
                        Detach(operation.Fragment);
                        break;
                    case OperationKind.Show:
                        SetHidden(operation.Fragment, false);
                        break;
                    case OperationKind.Hide:
                        SetHidden(operation.Fragment, true);
                        break;
                    case OperationKind.Attach:
                        Attach(operation);
                        break;
                }
            }
            if (addToBackStack)
            {
                backStack.Add(operations);
            }
        }

        private void Add(Operation operation)
        {
            FragmentCore fragment = operation.Fragment;
            if (added.Contains(fragment))
            {
                return;
            }
            fragment.Host = host;
            fragment.Manager = this;
            fragment.IsRemoving = false;
            if (operation.ContainerId != 0 || fragment.ContainerId == 0)
            {
                fragment.ContainerId = operation.ContainerId;
            }
            if (operation.Tag != null)
            {
                fragment.TagName = operation.Tag;
            }
            added.Add(fragment);
            fragment.MoveTo(HostState);
        }

        private void Detach(FragmentCore fragment)
        {
            if (added.Contains(fragment) && !fragment.Detached)
            {
                fragment.DetachView();
            }
        }

        private void Attach(Operation operation)
        {
            if (added.Contains(operation.Fragment) && operation.Fragment.Detached)
            {
                operation.Fragment.AttachView(HostState);
                return;
            }
            Add(operation);
        }

        private void Remove(FragmentCore fragment, bool keepInstance)
        {
            if (!added.Remove(fragment))
            {
                return;
            }
            fragment.IsRemoving = true;
            fragment.MoveTo(ActivityState.Destroyed);
            fragment.Manager = null;
            if (!keepInstance)
            {
                fragment.Host = null;
            }
        }

        private static void SetHidden(FragmentCore fragment, bool hidden)
        {
            if (fragment.Hidden == hidden)
            {
                return;
            }
            fragment.Hidden = hidden;
            if (fragment.ViewRoot != null)
            {
                fragment.ViewRoot.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            }
            fragment.OnHiddenChanged(hidden);
        }

        /// <summary>Undoes the last transaction added to the back stack; false when the back stack is empty.</summary>
        public bool PopBackStack()
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            List<Operation> operations = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            foreach (Operation operation in Enumerable.Reverse(operations))
            {
                switch (operation.Kind)
                {
                    case OperationKind.Add:
                        Remove(operation.Fragment, false);
                        break;
                    case OperationKind.Attach:
                        Detach(operation.Fragment);
                        break;
                    case OperationKind.Replace:
                        Remove(operation.Fragment, false);
                        foreach (FragmentCore old in operation.Removed)
                        {
                            Add(new Operation { Kind = OperationKind.Add, ContainerId = old.ContainerId, Fragment = old });
                        }
                        break;
                    case OperationKind.Remove:
                        Add(new Operation { Kind = OperationKind.Add, ContainerId = operation.Fragment.ContainerId, Fragment = operation.Fragment });
                        break;
                    case OperationKind.Detach:
                        Attach(new Operation { Kind = OperationKind.Attach, ContainerId = operation.Fragment.ContainerId, Fragment = operation.Fragment });
                        break;
                    case OperationKind.Show:
                        SetHidden(operation.Fragment, true);
                        break;
                    case OperationKind.Hide:
                        SetHidden(operation.Fragment, false);
                        break;
                }
            }
            return true;
        }

        public int BackStackEntryCount { get { return backStack.Count; } }

        /// <summary>Runs the transactions committed so far (they are queued on the UI thread).</summary>
        public bool ExecutePendingTransactions()
        {
            return Device.RunPending() > 0;
        }

        /// <summary>Brings every added fragment to the state its host has reached.</summary>
        public void MoveTo(ActivityState state)
        {
            foreach (FragmentCore fragment in added.ToList())
            {
                fragment.MoveTo(state);
            }
        }

        /// <summary>Every fragment of this manager and of their child managers, in order.</summary>
        public IEnumerable<FragmentCore> AllFragments()
        {
            foreach (FragmentCore fragment in added.ToList())
            {
                yield return fragment;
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

        public Activity Activity { get { return Host; } }

        public FragmentManager FragmentManager { get { return Manager == null ? null : new FragmentManager(Manager); } }

        public FragmentManager ChildFragmentManager { get { return childManager ?? (childManager = new FragmentManager(ChildCore)); } }
    }

    /// <summary>What the platform and the support library's fragment managers share, typed by their own fragment and transaction.</summary>
    public abstract class FragmentManagerOf<TFragment, TTransaction> : Java.Lang.Object where TFragment : FragmentCore
    {
        internal readonly FragmentManagerCore Core;

        internal FragmentManagerOf(FragmentManagerCore core)
        {
            Core = core;
        }

        internal abstract TTransaction NewTransaction();

        public TTransaction BeginTransaction()
        {
            return NewTransaction();
        }

        public TFragment FindFragmentById(int id)
        {
            return Core.FindById(id) as TFragment;
        }

        public TFragment FindFragmentByTag(string tag)
        {
            return Core.FindByTag(tag) as TFragment;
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

        public IList<TFragment> Fragments { get { return Core.Fragments.OfType<TFragment>().ToList(); } }
    }

    /// <summary>What the platform and the support library's fragment transactions share, typed by their own fragment.</summary>
    public abstract class FragmentTransactionOf<TFragment, TSelf> : Java.Lang.Object where TFragment : FragmentCore where TSelf : FragmentTransactionOf<TFragment, TSelf>
    {
        internal readonly FragmentManagerCore Core;
        internal readonly List<FragmentManagerCore.Operation> Operations = new List<FragmentManagerCore.Operation>();
        internal bool AddsToBackStack;

        internal FragmentTransactionOf(FragmentManagerCore core)
        {
            Core = core;
        }

        internal TSelf AddOperation(FragmentManagerCore.OperationKind kind, int containerId, FragmentCore fragment, string tag)
        {
            Operations.Add(new FragmentManagerCore.Operation { Kind = kind, ContainerId = containerId, Fragment = fragment, Tag = tag });
            return (TSelf)this;
        }

        public TSelf Add(int containerViewId, TFragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Add, containerViewId, fragment, null);
        }

        public TSelf Add(int containerViewId, TFragment fragment, string tag)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Add, containerViewId, fragment, tag);
        }

        public TSelf Add(TFragment fragment, string tag)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Add, 0, fragment, tag);
        }

        public TSelf Replace(int containerViewId, TFragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Replace, containerViewId, fragment, null);
        }

        public TSelf Replace(int containerViewId, TFragment fragment, string tag)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Replace, containerViewId, fragment, tag);
        }

        public TSelf Remove(TFragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Remove, 0, fragment, null);
        }

        public TSelf Show(TFragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Show, 0, fragment, null);
        }

        public TSelf Hide(TFragment fragment)
        {
            return AddOperation(FragmentManagerCore.OperationKind.Hide, 0, fragment, null);
        }

        /// <summary>
        /// The name is dropped here. Android stores it with the back stack entry so the stack can
        /// be popped to it by name.
        /// </summary>
        public TSelf AddToBackStack(string name)
        {
            AddsToBackStack = true;
            return (TSelf)this;
        }

        /// <summary>
        /// This and SetCustomAnimations do nothing here. Android animates fragments entering and
        /// leaving with them.
        /// </summary>
        public TSelf SetTransition(int transit)
        {
            return (TSelf)this;
        }

        public TSelf SetCustomAnimations(int enter, int exit)
        {
            return (TSelf)this;
        }

        /// <summary>
        /// Always returns 0 here and may be called twice. Android returns the back stack entry's
        /// id, or a negative number when the transaction is not on the back stack, and throws
        /// IllegalStateException on a second commit. CommitAllowingStateLoss is the same call here,
        /// since this stub has no saved-state check.
        /// </summary>
        public int Commit()
        {
            Core.Commit(Operations, AddsToBackStack);
            return 0;
        }

        public int CommitAllowingStateLoss()
        {
            return Commit();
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
    }

    public class DialogFragment : Fragment
    {
        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Dialog Dialog { get; private set; }

        public bool Cancelable { get; set; } = true;

        public bool ShowsDialog { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual void Dismiss()
        {
            if (Dialog != null && Dialog.IsShowing)
            {
                Dialog.Dismiss();
            }
            else
            {
                FragmentManager?.BeginTransaction().Remove(this).Commit();
            }
        }

        public virtual void DismissAllowingStateLoss()
        {
            Dismiss();
        }

        public void SetCancelable(bool cancelable)
        {
            // Only the property changes here, so a dialog already made keeps its old setting;
            // CreateView reads the property only when it makes a dialog. Android also passes the
            // value to the current dialog.
            Cancelable = cancelable;
        }

        /// <summary>
        /// Style and theme are ignored here. Android applies them to the dialog that OnCreateDialog
        /// makes.
        /// </summary>
        public void SetStyle(int style, int theme)
        {
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }

        /// <summary>As on Android, a dialog fragment added to a container shows its view there; only Show() makes it a dialog.</summary>
        internal override void CreateView(ViewGroup container)
        {
            ShowsDialog = ContainerId == 0;
            if (!ShowsDialog)
            {
                base.CreateView(container);
                return;
            }
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.CancelEvent += (sender, e) => OnCancel(Dialog);
            Dialog.DismissEvent += (sender, e) =>
            {
                OnDismiss(Dialog);
                if (IsAdded && !IsRemoving)
                {
                    FragmentManager?.BeginTransaction().Remove(this).Commit();
                }
            };
            base.CreateView(null);
            if (View != null)
            {
                Dialog.SetContentView(View);
            }
        }

        internal override void StartShown()
        {
            Dialog?.Show();
        }

        internal override void RemoveView()
        {
            if (!ShowsDialog)
            {
                base.RemoveView();
            }
            else if (Dialog != null && Dialog.IsShowing)
            {
                Dialog.Dismiss();
            }
        }
    }
}
