// Stand-in of the Android host: the user's side of the stand-in device. It starts the app, runs one command a
// line (tap, type, back, wait ...) as the user would on the tablet, and writes the screen as text. The start
// program (stubs/Device) and the tests drive the app through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Commands: tap ID|"text" (also an action-bar item: tap action_receiver), longtap ID, type ID text, check ID, pick ID INDEX, menu ID (menu home: the up button),
    /// home, back, dialog positive|negative|neutral|INDEX, wait MS, screen, start ACTIVITY [key=value ...], quit.
    /// IDs are the names of the app's Resource.Id (ID#N: the Nth shown view of that id); a view under an open dialog can't be touched.
    /// </summary>
    public class DeviceDriver
    {
        /// <summary>Installs the app of that assembly (null: the loaded App.Droid) on a freshly reset device.</summary>
        public DeviceDriver(Assembly app = null)
        {
            Device.Reset();
            if (app != null)
            {
                Device.UseApp(app);
            }
        }

        /// <summary>Starts the app (Application.OnCreate, then the launcher activity) and returns the first screen.</summary>
        public string Start()
        {
            lock (Toast.Shown)
            {
                Toast.Shown.Clear();
            }
            if (!Device.StartApp())
            {
                return "no launcher: the app has no activity marked [Activity(MainLauncher = true)]\n";
            }
            return Screen();
        }

        /// <summary>Runs one command line and returns the screen after it (or the reason the command could not run).</summary>
        public string Run(string commandLine)
        {
            List<string> words = Split(commandLine);
            if (words.Count == 0)
            {
                return string.Empty;
            }
            string trimmed = commandLine.TrimStart();
            int space = trimmed.IndexOfAny(new[] { ' ', '\t' });
            string rest = space < 0 ? string.Empty : trimmed.Substring(space).TrimStart();
            quotedTarget = rest.StartsWith("\"", StringComparison.Ordinal);
            string error;
            try
            {
                error = Execute(words);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            Device.Settle();
            string screen = Screen();
            return error == null ? screen : "! " + error + "\n" + screen;
        }

        private bool quotedTarget;

        /// <summary>True once the command is quit.</summary>
        public bool Quit { get; private set; }

        private string Execute(List<string> words)
        {
            string command = words[0].ToLowerInvariant();
            string argument = words.Count > 1 ? words[1] : null;
            switch (command)
            {
                case "quit":
                case "exit":
                    Quit = true;
                    return null;
                case "screen":
                    return null;
                case "wait":
                    Device.Advance(long.Parse(Need(argument, "wait MS"), CultureInfo.InvariantCulture));
                    return null;
                case "back":
                    Device.Back();
                    return null;
                case "home":
                    Device.Home();
                    return null;
                case "start":
                    return Start(words);
                case "dialog":
                    return PressDialog(Need(argument, "dialog positive|negative|neutral|INDEX"));
                case "menu":
                    return Menu(Need(argument, "menu ID"));
                case "tap":
                case "longtap":
                case "type":
                case "check":
                case "pick":
                    return OnView(command, Need(argument, command + " ID"), words);
                default:
                    return "unknown command: " + command;
            }
        }

        private static string Need(string argument, string usage)
        {
            if (argument == null)
            {
                throw new ArgumentException("usage: " + usage);
            }
            return argument;
        }

        private string Start(List<string> words)
        {
            Type type = Device.ActivityType(Need(words.Count > 1 ? words[1] : null, "start ACTIVITY [key=value ...]"));
            if (type == null)
            {
                return "no activity named " + words[1];
            }
            if (Device.Application == null)
            {
                return "the app has not started";
            }
            Dictionary<string, string> extras = new Dictionary<string, string>();
            foreach (string pair in words.Skip(2))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    extras[pair.Substring(0, equals)] = pair.Substring(equals + 1);
                }
            }
            Device.Run(() => Device.StartActivity(type, extras));
            return null;
        }

        /// <summary>The view trees the user can touch now: the top dialog's alone when one is open, else the activity's bar and content.</summary>
        private static List<View> TouchableRoots()
        {
            List<View> roots = new List<View>();
            Dialog dialog = Device.TopDialog;
            if (dialog != null)
            {
                if (dialog.RootView != null)
                {
                    roots.Add(dialog.RootView);
                }
                return roots;
            }
            Activity activity = Device.CurrentActivity;
            if (activity != null)
            {
                View bar = activity.ActionBar.ShownCustomView;
                if (bar != null)
                {
                    roots.Add(bar);
                }
                roots.AddRange(activity.ActionBar.ShownActionViews);
                roots.Add(activity.Decor);
            }
            return roots;
        }

        /// <summary>The view of that id or text in the bar or the content, the shown one first.</summary>
        private static View FindView(string target, bool byText)
        {
            View first = null;
            foreach (View root in TouchableRoots())
            {
                View view = byText ? ViewDump.FindByText(root, target) : ViewDump.Find(root, target);
                if (view != null && view.IsShown)
                {
                    return view;
                }
                first = first ?? view;
            }
            return first;
        }

        private static bool IsIdName(string target)
        {
            // "ID#N" names the Nth shown view of that id (a screen that holds a layout twice).
            target = target.Split('#')[0];
            return target.All(c => char.IsLetterOrDigit(c) || c == '_') && (Device.FindId("id", target) != 0 || Device.FindId("drawable", target) != 0 || Device.FindId("mipmap", target) != 0);
        }

        private string OnView(string command, string target, List<string> words)
        {
            bool byText = quotedTarget || !IsIdName(target);
            if (command == "tap" && byText && TapDialogText(target))
            {
                return null;
            }
            View view = FindView(target, byText);
            if (view == null)
            {
                return Device.TopDialog != null ? "no view " + target + " in the open dialog" : "no view " + target + " on the screen";
            }
            if (!view.IsShown)
            {
                return "view " + target + " is not shown";
            }
            switch (command)
            {
                case "tap":
                    Device.Run(() => ViewDump.Tap(view));
                    break;
                case "longtap":
                    Device.Run(() => ViewDump.LongTap(view));
                    break;
                case "type":
                    // A disabled field takes no input on Android.
                    if (!view.Enabled)
                    {
                        return "view " + target + " is disabled";
                    }
                    string text = string.Join(" ", words.Skip(2));
                    Device.Run(() => ViewDump.Type(view, text));
                    break;
                case "check":
                    Device.Run(() => ViewDump.Tap(view));
                    break;
                case "pick":
                    int index = int.Parse(Need(words.Count > 2 ? words[2] : null, "pick ID INDEX"), CultureInfo.InvariantCulture);
                    Device.Run(() => ViewDump.Pick(view, index));
                    break;
            }
            return null;
        }

        /// <summary>A tap on a button or item of the open dialog given by its text (for dialogs built with buttons or items).</summary>
        private static bool TapDialogText(string text)
        {
            AlertDialog dialog = Device.TopDialog as AlertDialog;
            if (dialog == null)
            {
                return false;
            }
            foreach (KeyValuePair<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> button in dialog.Buttons)
            {
                if (button.Value.Key == text)
                {
                    Device.Run(() => dialog.PressButton(button.Key));
                    return true;
                }
            }
            int index = dialog.Items == null ? -1 : Array.IndexOf(dialog.Items, text);
            if (index >= 0)
            {
                Device.Run(() => dialog.PickItem(index));
                return true;
            }
            return false;
        }

        /// <summary>Presses a button of the open dialog, or picks its item (or list row) INDEX.</summary>
        private static string PressDialog(string which)
        {
            Dialog dialog = Device.TopDialog;
            if (dialog == null)
            {
                return "no dialog is open";
            }
            AlertDialog alert = dialog as AlertDialog;
            int index;
            if (int.TryParse(which, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                if (alert != null && alert.Items != null)
                {
                    Device.Run(() => alert.PickItem(index));
                    return null;
                }
                AdapterView list = FirstOf<AdapterView>(dialog.RootView);
                if (list == null)
                {
                    return "the dialog has no items";
                }
                Device.Run(() => ViewDump.Pick(list, index));
                return null;
            }
            DialogButtonType type;
            string[] suffixes;
            switch (which.ToLowerInvariant())
            {
                case "positive":
                case "ok":
                    type = DialogButtonType.Positive;
                    suffixes = new[] { "_ok", "_positive", "_confirm", "_yes" };
                    break;
                case "negative":
                case "cancel":
                    type = DialogButtonType.Negative;
                    suffixes = new[] { "_cancel", "_negative", "_no" };
                    break;
                case "neutral":
                    type = DialogButtonType.Neutral;
                    suffixes = new[] { "_neutral" };
                    break;
                default:
                    return "usage: dialog positive|negative|neutral|INDEX";
            }
            if (alert != null && alert.Buttons.ContainsKey(type))
            {
                Device.Run(() => alert.PressButton(type));
                return null;
            }
            View button = FindButton(dialog.RootView, suffixes, "alert_dialog") ?? FindButton(dialog.RootView, suffixes, string.Empty);
            if (button == null)
            {
                return "the dialog has no " + which + " button";
            }
            Device.Run(() => ViewDump.Tap(button));
            return null;
        }

        private static T FirstOf<T>(View view) where T : View
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return null;
            }
            if (view is T found)
            {
                return found;
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    T inner = FirstOf<T>(group.GetChildAt(i));
                    if (inner != null)
                    {
                        return inner;
                    }
                }
            }
            return null;
        }

        /// <summary>The shown button whose id name starts with the prefix and ends with one of the suffixes (the dialog frame's buttons are named alert_dialog_..._ok and so on).</summary>
        private static View FindButton(View view, string[] suffixes, string prefix)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return null;
            }
            string name = view.Id > 0 ? Device.NameOf(view.Id) : null;
            if (name != null && view is TextView && name.StartsWith(prefix, StringComparison.Ordinal) && suffixes.Any(s => name.EndsWith(s, StringComparison.Ordinal)))
            {
                return view;
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    View found = FindButton(group.GetChildAt(i), suffixes, prefix);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>Opens the top activity's options menu and selects the item of that id name ("home": the action bar's up button).</summary>
        private static string Menu(string idName)
        {
            Activity activity = Device.CurrentActivity;
            if (activity == null)
            {
                return "no activity";
            }
            if (Device.TopDialog != null)
            {
                return "a dialog is open";
            }
            int id = Device.FindId("id", idName);
            string error = null;
            Device.Run(() =>
            {
                if (activity.OptionsMenu == null)
                {
                    activity.CreateOptionsMenu();
                }
                Menu menu = activity.OptionsMenu ?? new Menu();
                activity.OnPrepareOptionsMenu(menu);
                IMenuItem item = menu.FindItem(id);
                if (item == null && idName == "home")
                {
                    item = new MenuItem(Android.Resource.Id.Home, activity.ActionBar.Title);
                }
                if (item == null)
                {
                    error = "no menu item " + idName;
                    return;
                }
                if (!activity.OnOptionsItemSelected(item))
                {
                    foreach (FragmentManagerCore manager in activity.FragmentManagers)
                    {
                        foreach (FragmentCore fragment in manager.AllFragments())
                        {
                            if (fragment.HasOptionsMenu && fragment.OnOptionsItemSelected(item))
                            {
                                return;
                            }
                        }
                    }
                }
            });
            return error;
        }

        /// <summary>The screen as text: the activity and its title, its views, an open dialog, toasts and host events since the last screen.</summary>
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string crash in Device.Crashes.Skip(crashesShown))
            {
                string[] lines = crash.Split('\n');
                sb.Append("crash: ").AppendLine(lines[0].Trim());
                foreach (string line in lines.Skip(1).Where(l => l.TrimStart().StartsWith("at ", StringComparison.Ordinal)).Take(3))
                {
                    sb.Append("  ").AppendLine(line.Trim());
                }
            }
            crashesShown = Device.Crashes.Count;
            Activity activity = Device.CurrentActivity;
            if (activity == null)
            {
                sb.AppendLine("== no activity: the app has ended ==");
            }
            else
            {
                ActionBar bar = activity.ActionBar;
                sb.Append("== ").Append(activity.GetType().Name).Append(": ").Append(bar.IsShowing ? bar.Title : activity.Title);
                if (bar.IsShowing && !string.IsNullOrEmpty(bar.Subtitle))
                {
                    sb.Append(" - ").Append(bar.Subtitle);
                }
                sb.AppendLine(" ==");
                View custom = bar.ShownCustomView;
                List<View> actionViews = bar.ShownActionViews;
                if (custom != null || actionViews.Count > 0)
                {
                    sb.AppendLine("  action bar:");
                    ViewDump.Write(custom, sb);
                    foreach (View actionView in actionViews)
                    {
                        ViewDump.Write(actionView, sb);
                    }
                }
                ViewDump.Write(activity.Decor, sb);
            }
            foreach (Dialog dialog in Device.Dialogs)
            {
                WriteDialog(dialog, sb);
            }
            lock (Toast.Shown)
            {
                foreach (string toast in Toast.Shown)
                {
                    sb.Append("toast: ").AppendLine(toast);
                }
                Toast.Shown.Clear();
            }
            foreach (string note in Device.TakeEvents())
            {
                sb.Append("host: ").AppendLine(note);
            }
            return sb.ToString();
        }

        private int crashesShown;

        private static void WriteDialog(Dialog dialog, StringBuilder sb)
        {
            sb.Append("-- dialog");
            if (!string.IsNullOrEmpty(dialog.TitleText))
            {
                sb.Append(": ").Append(dialog.TitleText);
            }
            sb.AppendLine(" --");
            AlertDialog alert = dialog as AlertDialog;
            if (alert != null)
            {
                if (!string.IsNullOrEmpty(alert.MessageText))
                {
                    sb.Append("  message: ").AppendLine(alert.MessageText);
                }
                if (alert.Items != null)
                {
                    for (int i = 0; i < alert.Items.Length; i++)
                    {
                        sb.Append("  [").Append(i).Append("] ").AppendLine(alert.Items[i]);
                    }
                }
            }
            if (dialog.RootView != null)
            {
                ViewDump.Write(dialog.RootView, sb);
            }
            if (alert != null)
            {
                foreach (DialogButtonType type in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                {
                    KeyValuePair<string, EventHandler<DialogClickEventArgs>> button;
                    if (alert.Buttons.TryGetValue(type, out button))
                    {
                        sb.Append("  button ").Append(type.ToString().ToLowerInvariant()).Append(": ").AppendLine(button.Key);
                    }
                }
            }
        }

        /// <summary>Splits a command line into words; "double quotes" keep spaces in one word. A quote that does not
        /// open a word (as the seconds sign of 030°15'20.000000") is kept as a character.</summary>
        private static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            bool quoted = false;
            bool any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"' && (quoted || !any))
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any)
                    {
                        words.Add(word.ToString());
                        word.Clear();
                        any = false;
                    }
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
