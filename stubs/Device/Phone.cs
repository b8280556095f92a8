// Stand-in for the phone: boots the Android stand-in with the app, shows the screen as text and does what the user does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Xamarin.Android.Net;
using Activity = Android.App.Activity;
using Dialog = Android.App.Dialog;

namespace Device
{
    /// <summary>
    /// The phone: it starts the app's process on the Android stand-in, shows what is on the screen
    /// and does what the user does (taps, typing, Back, the options menu, dialog buttons, answers to
    /// pickers, the network switch). One phone per process: the framework, like the app, keeps its
    /// state in statics.
    /// </summary>
    public sealed class Phone
    {
        /// <summary>The name of the app's assembly.</summary>
        public const string AppAssembly = "PrineVanMobileDroid";

        /// <summary>The preferences file in which the app keeps its app-level settings, as strings (AndroidSettingProvider without identifier).</summary>
        private const string AppSettings = "com.velocity.settings";

        private readonly Assembly app;
        private readonly string appFolder;
        private readonly string dataFolder;
        private int toastsShown;
        private int snackbarsShown;
        private int handedOutShown;
        private int crashesShown;

        /// <param name="app">The app's assembly.</param>
        /// <param name="appFolder">The folder with the app's Resources and AndroidManifest.xml.</param>
        /// <param name="dataFolder">The phone's storage.</param>
        public Phone(Assembly app, string appFolder, string dataFolder)
        {
            this.app = app;
            this.appFolder = appFolder;
            this.dataFolder = dataFolder;
        }

        /// <summary>How long a command waits for the app to become idle before the screen is shown.</summary>
        public int SettleTimeout { get; set; } = 30000;

        /// <summary>The class name of the activity on top, what another app shows, or null.</summary>
        public string TopActivity => MainThread.Run(() => ActivityManagerService.Top == null ? null : ActivityManagerService.Top.Activity?.GetType().Name ?? ActivityManagerService.Top.Outside);

        /// <summary>
        /// Boots: the framework with the network given (as the network command takes it), the app's
        /// process (its [Application] with the settings written before OnCreate, as app settings), then
        /// the launcher activity; returns the screen.
        /// </summary>
        public string Start(IEnumerable<KeyValuePair<string, string>> settings, string network = "on")
        {
            ActivityManagerService.Boot(app, Path.Combine(appFolder, "Resources"), Path.Combine(appFolder, "AndroidManifest.xml"), dataFolder);
            Network(network);
            Android.App.Application application = ActivityManagerService.CreateApplication();
            MainThread.Run(() =>
            {
                ISharedPreferencesEditor editor = application.GetSharedPreferences(AppSettings, FileCreationMode.Private).Edit();
                foreach (KeyValuePair<string, string> setting in settings)
                {
                    editor.PutString(setting.Key, setting.Value);
                }
                editor.Commit();
                application.OnCreate();
            });
            ActivityManagerService.LaunchApp();
            Settle();
            return Screen();
        }

        /// <summary>Performs one command, waits for the app to settle and returns what the phone shows.</summary>
        public string Execute(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            string message;
            try
            {
                switch (parts.FirstOrDefault())
                {
                    case "tap":
                        message = MainThread.Run(() => Tap(argument));
                        break;
                    case "longpress":
                        message = MainThread.Run(() => LongPress(argument));
                        break;
                    case "type":
                        message = MainThread.Run(() => Type(argument));
                        break;
                    case "back":
                        MainThread.Run(ActivityManagerService.Back);
                        message = null;
                        break;
                    case "menu":
                        message = MainThread.Run(() => Menu(argument));
                        break;
                    case "dialog":
                        message = MainThread.Run(() => AnswerDialog(argument));
                        break;
                    case "result":
                        message = MainThread.Run(() => ActivityManagerService.AnswerPick(Path.GetFullPath(argument)) ? null : "no camera or picker is open");
                        break;
                    case "network":
                        message = Network(argument);
                        break;
                    case "wait":
                        message = Wait(argument);
                        break;
                    case "pull":
                        message = MainThread.Run(() => Pull(argument));
                        break;
                    case "scroll":
                        message = MainThread.Run(() => Scroll(argument));
                        break;
                    case "permissions":
                        Android.Support.V4.Content.RuntimePermissions.Deny = argument == "deny";
                        if (argument == "deny")
                        {
                            Android.Support.V4.Content.RuntimePermissions.Withdraw();
                        }
                        message = "permission requests: " + (argument == "deny" ? "denied (grants withdrawn)" : "granted");
                        break;
                    case "store":
                        ActivityManagerService.StoreInstalled = argument != "off";
                        message = "store app: " + (ActivityManagerService.StoreInstalled ? "on" : "off");
                        break;
                    case "open":
                        ActivityManagerService.Start(Android.App.Application.Context, new Intent(Intent.ActionView, Android.Net.Uri.Parse(argument)).AddCategory(Intent.CategoryBrowsable).SetFlags(ActivityFlags.NewTask), -1);
                        message = null;
                        break;
                    case "start":
                        message = Start(argument);
                        break;
                    case "notification":
                        message = MainThread.Run(() => TapNotification(argument));
                        break;
                    case "locale":
                        Java.Util.Locale.Default = new Java.Util.Locale(CultureInfo.GetCultureInfo(argument));
                        ActivityManagerService.SendBroadcast(new Intent(Intent.ActionLocaleChanged));
                        message = "locale: " + argument;
                        break;
                    case "alarms":
                        message = "fired " + ActivityManagerService.FireAlarms(true, argument.Length == 0 ? null : argument) + " alarm(s)";
                        break;
                    case "settle":
                        SettleTimeout = int.Parse(argument, CultureInfo.InvariantCulture);
                        message = "commands wait up to " + SettleTimeout + " ms for the app to go idle";
                        break;
                    case "screen":
                        message = null;
                        break;
                    default:
                        return "commands: tap <#id|@n|text>, longpress <#id|@n|text>, type <#id|@n> <text>, back, menu [item|home], dialog <button|item>, pull <#id>, scroll <#id>, result <file>, open <url>, start <Activity> [name=value]..., network on|off|wifi|mobile|both, permissions grant|deny, store on|off, notification <n|text>, locale <tag>, wait <ms|Activity>, settle <ms>, alarms [service], screen, quit";
                }
            }
            catch (Exception e)
            {
                message = "failed: " + e.Message;
            }
            Settle();
            return (message == null ? string.Empty : message + System.Environment.NewLine) + Screen();
        }

        /// <summary>Waits until the activity is on top (then until the app settles); false on timeout.</summary>
        public bool WaitFor(string activity, int timeoutMillis)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (TopActivity != activity)
            {
                if (watch.ElapsedMilliseconds > timeoutMillis)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            Settle();
            return true;
        }

        /// <summary>
        /// Waits until the app is idle for a moment: nothing queued on the main thread, no intent
        /// service working, no request in flight, no thread-pool work; false on timeout.
        /// </summary>
        public bool Settle()
        {
            Stopwatch watch = Stopwatch.StartNew();
            int quiet = 0;
            while (watch.ElapsedMilliseconds < SettleTimeout)
            {
                Thread.Sleep(25);
                ThreadPool.GetAvailableThreads(out int available, out int ports);
                ThreadPool.GetMaxThreads(out int maximum, out ports);
                bool busy = !MainThread.Idle || !ActivityManagerService.ServicesIdle || AndroidClientHandler.InFlight > 0
                    || ThreadPool.PendingWorkItemCount > 0 || available < maximum;
                quiet = busy ? 0 : quiet + 1;
                if (quiet >= 8)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The screen as text: the activity with its views, dialogs, and what appeared since the last look.</summary>
        public string Screen()
        {
            return MainThread.Run(() =>
            {
                StringBuilder screen = new StringBuilder();
                ActivityManagerService.Record top = ActivityManagerService.Top;
                if (top == null)
                {
                    screen.AppendLine("[launcher] the app shows no activity");
                }
                else if (top.Activity == null)
                {
                    screen.AppendLine("[" + Shorten(top.Outside) + "] another app; back returns");
                }
                else
                {
                    string label = top.Activity.GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
                    string title = (top.Activity as AppCompatActivity)?.SupportActionBar?.Title ?? (label == null ? null : ResourceTable.Resolve(label, "String"));
                    screen.AppendLine("[" + top.Activity.GetType().Name + "]" + (string.IsNullOrEmpty(title) ? string.Empty : " " + title));
                }
                NumberedViews(screen);
                lock (Toast.Shown)
                {
                    Toast.Shown.Skip(toastsShown).ToList().ForEach(toast => screen.AppendLine("toast: " + toast.Text));
                    toastsShown = Toast.Shown.Count;
                }
                lock (Snackbar.Shown)
                {
                    Snackbar.Shown.Skip(snackbarsShown).ToList().ForEach(bar => screen.AppendLine("snackbar: " + bar.Text + (bar.ActionTextId == 0 ? string.Empty : " [" + bar.View.Context.Resources.GetText(bar.ActionTextId) + "]")));
                    snackbarsShown = Snackbar.Shown.Count;
                }
                lock (ActivityManagerService.HandedOut)
                {
                    ActivityManagerService.HandedOut.Skip(handedOutShown).ToList().ForEach(item => screen.AppendLine("handed out: " + Shorten(item)));
                    handedOutShown = ActivityManagerService.HandedOut.Count;
                }
                NotificationManager notifications = (NotificationManager)ContextWrapper.SystemServices[Context.NotificationService];
                lock (notifications.Posted)
                {
                    notifications.Posted.ToList().ForEach(n => screen.AppendLine("notification " + n.Key + ": " + n.Value.ContentTitle + " - " + n.Value.ContentText));
                }
                lock (MainThread.Crashes)
                {
                    MainThread.Crashes.Skip(crashesShown).ToList().ForEach(e => screen.AppendLine("! exception: " + e.GetType().Name + ": " + e.Message + System.Environment.NewLine + e.StackTrace));
                    crashesShown = MainThread.Crashes.Count;
                }
                return screen.ToString().TrimEnd();
            });
        }

        /// <summary>
        /// Writes the view and its shown descendants, one a line: #id (or @n, its number on the
        /// screen, for one without id), class, text or hint, state. Views without id, text or input
        /// are left out; a hidden view's children too.
        /// </summary>
        private static void Describe(View view, StringBuilder screen, int depth, List<View> numbered)
        {
            bool hidden = view.Visibility != ViewStates.Visible;
            string id = view.Id == 0 ? null : ResourceTable.GetName(view.Id);
            TextView text = view as TextView;
            // A tappable image without id (an image button) is shown by the name of its image.
            string image = id == null && view is ImageView && view.Clickable && ((view as ImageView).Drawable ?? view.Background) is Android.Graphics.Drawables.StandInDrawable drawable ? ResourceTable.GetName(drawable.ResourceId) : null;
            // An image shown from a bitmap (a photo) is shown by its size.
            Android.Graphics.Bitmap bitmap = ((view as ImageView)?.Drawable as Android.Graphics.Drawables.StandInDrawable)?.Bitmap;
            image = bitmap != null ? "bitmap " + bitmap.Width + "x" + bitmap.Height : image;
            bool shown = id != null || !string.IsNullOrEmpty(text?.Text) || view is EditText || view is CompoundButton || image != null;
            if (shown)
            {
                if (id == null && !hidden)
                {
                    numbered.Add(view);
                }
                screen.Append(' ', depth * 2).Append(id != null ? "#" + id + " " : hidden ? string.Empty : "@" + numbered.Count + " ").Append(view.GetType().Name);
                if (text != null && (text.Text.Length > 0 || text is EditText))
                {
                    bool password = ((int)text.InputType & 0xFFF) == 0x81;
                    screen.Append(text.Text.Length == 0 && text.Hint != null ? " hint \"" + text.Hint + "\"" : " \"" + (password ? new string('*', text.Text.Length) : Shorten(text.Text)) + "\"");
                }
                if (view is CompoundButton button)
                {
                    screen.Append(button.Checked ? " [on]" : " [off]");
                }
                if (image != null)
                {
                    screen.Append(" [" + image + "]");
                }
                screen.AppendLine(hidden ? " (hidden)" : string.Empty);
            }
            if (!hidden && view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Describe(group.GetChildAt(i), screen, shown ? depth + 1 : depth, numbered);
                }
            }
        }

        /// <summary>The text on one line, cut after 160 characters.</summary>
        private static string Shorten(string text)
        {
            text = text.Replace("\n", "\\n");
            return text.Length > 160 ? text.Substring(0, 160) + "..." : text;
        }

        private static void DescribeDialog(Dialog dialog, StringBuilder screen, List<View> numbered)
        {
            Resources resources = dialog.Context.Resources;
            AlertParams alert = dialog.Alert;
            string title = dialog.Title ?? (dialog.TitleId != 0 ? resources.GetText(dialog.TitleId) : null);
            string message = alert == null ? null : alert.Message ?? (alert.MessageId != 0 ? resources.GetText(alert.MessageId) : null);
            screen.AppendLine("dialog: " + dialog.GetType().Name + (title == null ? string.Empty : " \"" + title + "\"") + (message == null ? string.Empty : " " + Shorten(message)));
            if (dialog is DatePickerDialog date)
            {
                screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "  date {0:D4}-{1:D2}-{2:D2} (dialog ok|yyyy-mm-dd|cancel)", date.Year, date.Month + 1, date.DayOfMonth));
            }
            if (dialog is TimePickerDialog time)
            {
                screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "  time {0:D2}:{1:D2} (dialog ok|hh:mm|cancel)", time.HourOfDay, time.Minute));
            }
            for (int i = 0; alert?.Items != null && i < alert.Items.Length; i++)
            {
                bool chosen = alert.CheckedItems != null ? alert.CheckedItems[i] : alert.CheckedItem == i;
                screen.AppendLine("  item " + i + ": " + alert.Items[i] + (chosen ? " [x]" : string.Empty));
            }
            View content = DialogContent(dialog);
            if (content != null)
            {
                Describe(content, screen, 1, numbered);
            }
            if (alert != null && alert.Buttons.Count > 0)
            {
                screen.AppendLine("  buttons: " + string.Join(" ", alert.Buttons.OrderBy(b => b.Key).Select(b => "[" + ButtonText(resources, b.Value) + "]")));
            }
        }

        private static string ButtonText(Resources resources, AlertButton button)
        {
            return button.Text ?? resources.GetText(button.TextId);
        }

        /// <summary>The dialog's own view, or the content of its window.</summary>
        private static View DialogContent(Dialog dialog)
        {
            return dialog.Alert?.View ?? (dialog.Window.DecorView as ViewGroup)?.GetChildAt(0);
        }

        /// <summary>Writes the top activity's views and the open dialogs; returns the views numbered @1, @2... in that order.</summary>
        private static List<View> NumberedViews(StringBuilder screen)
        {
            List<View> numbered = new List<View>();
            if (ActivityManagerService.Top?.Activity != null)
            {
                Describe(ActivityManagerService.Top.Activity.Window.DecorView, screen, 1, numbered);
            }
            lock (Dialog.Open)
            {
                Dialog.Open.ForEach(dialog => DescribeDialog(dialog, screen, numbered));
            }
            return numbered;
        }

        /// <summary>The top dialog's content, or the top activity's window.</summary>
        private static View ScreenRoot()
        {
            Dialog dialog = Dialog.TopShowing();
            View content = dialog == null ? null : DialogContent(dialog);
            return content ?? (dialog == null ? ActivityManagerService.Top?.Activity?.Window.DecorView : null);
        }

        /// <summary>The view numbered @n on the screen, else the first shown view with the id name (in its case, else in any case), else with the text (or hint), ignoring case.</summary>
        private static View FindView(string target)
        {
            if (target.StartsWith("@") && int.TryParse(target.Substring(1), out int number))
            {
                List<View> numbered = NumberedViews(new StringBuilder());
                return number >= 1 && number <= numbered.Count ? numbered[number - 1] : null;
            }
            target = target.StartsWith("#") ? target.Substring(1) : target;
            List<View> views = new List<View>();
            Collect(ScreenRoot(), views);
            return views.FirstOrDefault(v => v.Id != 0 && ResourceTable.GetName(v.Id) == target)
                ?? views.FirstOrDefault(v => v.Id != 0 && string.Equals(ResourceTable.GetName(v.Id), target, StringComparison.OrdinalIgnoreCase))
                ?? views.FirstOrDefault(v => v is TextView t && (string.Equals(t.Text?.Trim(), target, StringComparison.OrdinalIgnoreCase) || (t.Text.Length == 0 && string.Equals(t.Hint, target, StringComparison.OrdinalIgnoreCase))));
        }

        private static void Collect(View view, List<View> views)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            views.Add(view);
            for (int i = 0; view is ViewGroup group && i < group.ChildCount; i++)
            {
                Collect(group.GetChildAt(i), views);
            }
        }

        /// <summary>
        /// Taps the view: the touch, then the click, goes to it or to the nearest enclosing view that
        /// takes them; a dialog's button or item can be tapped too.
        /// </summary>
        private static string Tap(string target)
        {
            View view = FindView(target);
            if (view == null)
            {
                return Dialog.TopShowing() != null ? AnswerDialog(target) : "no view \"" + target + "\" on the screen";
            }
            for (View v = view; v != null; v = v.ParentView)
            {
                if (v.DispatchTouchEvent(new MotionEvent(0f)) || v.PerformClick() || v is CompoundButton)
                {
                    return null;
                }
            }
            return "nothing takes a tap on \"" + target + "\"";
        }

        /// <summary>Holds a finger on the view: the long press goes to it or to the nearest enclosing long-clickable view.</summary>
        private static string LongPress(string target)
        {
            View view = Enclosing(FindView(target), v => v.LongClickable);
            if (view == null)
            {
                return "nothing takes a long press on \"" + target + "\"";
            }
            view.PerformLongClick();
            return null;
        }

        /// <summary>Pulls the list down (swipe to refresh) in the refresh layout, or in the one that holds the view.</summary>
        private static string Pull(string target)
        {
            View view = Enclosing(FindView(target), v => v is Android.Support.V4.Widget.SwipeRefreshLayout);
            if (view == null)
            {
                return "nothing to pull at \"" + target + "\"";
            }
            ((Android.Support.V4.Widget.SwipeRefreshLayout)view).PerformRefresh();
            return null;
        }

        /// <summary>Scrolls the list (the view, or the one that holds it) down to its last item.</summary>
        private static string Scroll(string target)
        {
            View view = Enclosing(FindView(target), v => v is Android.Support.V7.Widget.RecyclerView);
            if (view == null)
            {
                return "no list at \"" + target + "\"";
            }
            ((Android.Support.V7.Widget.RecyclerView)view).ScrollToEnd();
            return null;
        }

        /// <summary>The view, or the nearest view that holds it, that matches; or null.</summary>
        private static View Enclosing(View view, Func<View, bool> matches)
        {
            while (view != null && !matches(view))
            {
                view = view.ParentView;
            }
            return view;
        }

        private static string Type(string argument)
        {
            string[] parts = argument.Split(new[] { ' ' }, 2);
            TextView view = FindView(parts[0]) as TextView;
            if (view == null)
            {
                return "no text field \"" + parts[0] + "\" on the screen";
            }
            view.RequestFocus();
            view.Text = parts.Length > 1 ? parts[1] : string.Empty;
            return null;
        }

        /// <summary>Lists the options menu, or selects an item of it (home/up: the action bar's Up button, which goes to the parent activity when the activity does not handle it).</summary>
        private static string Menu(string argument)
        {
            Activity activity = ActivityManagerService.Top?.Activity;
            if (activity == null)
            {
                return "no activity";
            }
            Android.Views.Menu menu = new Android.Views.Menu();
            activity.OnCreateOptionsMenu(menu);
            if (argument.Length == 0)
            {
                return "menu: " + string.Join(", ", menu.Items.Select(i => i.Title).Concat(new[] { "home" }));
            }
            bool home = argument == "home" || argument == "up";
            IMenuItem item = home ? new MenuItem(Android.Resource.Id.Home, "home") : menu.Items.FirstOrDefault(i => string.Equals(i.Title, argument, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                return "no menu item \"" + argument + "\"";
            }
            Type parent = activity.GetType().GetCustomAttribute<ActivityAttribute>()?.ParentActivity;
            if (!activity.OnOptionsItemSelected(item) && home && parent != null)
            {
                activity.StartActivity(new Intent(activity, parent).AddFlags(ActivityFlags.ClearTop));
                activity.Finish();
            }
            return null;
        }

        /// <summary>Answers the top dialog: a button or an item by its text or number; a date or time picker takes ok, a value, or cancel.</summary>
        private static string AnswerDialog(string argument)
        {
            Dialog dialog = Dialog.TopShowing();
            if (dialog == null)
            {
                return "no dialog";
            }
            bool cancel = string.Equals(argument, "cancel", StringComparison.OrdinalIgnoreCase);
            if (dialog is DatePickerDialog date && !cancel)
            {
                DateTime chosen = argument == "ok" ? new DateTime(date.Year, date.Month + 1, date.DayOfMonth) : DateTime.ParseExact(argument, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                dialog.Close();
                date.Listener.OnDateSet(new DatePicker(dialog.Context), chosen.Year, chosen.Month - 1, chosen.Day);
                return null;
            }
            if (dialog is TimePickerDialog time && !cancel)
            {
                TimeSpan chosen = argument == "ok" ? new TimeSpan(time.HourOfDay, time.Minute, 0) : TimeSpan.ParseExact(argument, "hh\\:mm", CultureInfo.InvariantCulture);
                dialog.Close();
                time.Listener.OnTimeSet(new TimePicker(dialog.Context), chosen.Hours, chosen.Minutes);
                return null;
            }
            AlertParams alert = dialog.Alert;
            KeyValuePair<int, AlertButton> button = alert?.Buttons.FirstOrDefault(b => string.Equals(ButtonText(dialog.Context.Resources, b.Value), argument, StringComparison.OrdinalIgnoreCase)) ?? default(KeyValuePair<int, AlertButton>);
            if (button.Value != null)
            {
                dialog.Close();
                button.Value.Handler?.Invoke(dialog, new DialogClickEventArgs(button.Key));
                return null;
            }
            int index = alert?.Items == null ? -1 : Array.FindIndex(alert.Items, i => string.Equals(i, argument, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && alert?.Items != null && int.TryParse(argument, out int number) && number >= 0 && number < alert.Items.Length)
            {
                index = number;
            }
            if (index >= 0 && alert.CheckedItems != null)
            {
                alert.CheckedItems[index] = !alert.CheckedItems[index];
                alert.MultiChoiceHandler?.Invoke(dialog, new DialogMultiChoiceClickEventArgs(index, alert.CheckedItems[index]));
                return null;
            }
            if (index >= 0)
            {
                if (alert.SingleChoice)
                {
                    alert.CheckedItem = index;
                }
                else
                {
                    dialog.Close();
                }
                alert.ItemsHandler?.Invoke(dialog, new DialogClickEventArgs(index));
                return null;
            }
            if (cancel && (alert == null || alert.Cancelable))
            {
                dialog.Close();
                return null;
            }
            return "the dialog has no button or item \"" + argument + "\"";
        }

        /// <summary>Starts an activity of the app in a new task, as adb's am start does; extras are name=value (a whole number is an int).</summary>
        private string Start(string argument)
        {
            string[] parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Type type = app.GetTypes().FirstOrDefault(t => t.Name == parts.FirstOrDefault() && typeof(Activity).IsAssignableFrom(t));
            if (type == null)
            {
                return "no activity \"" + parts.FirstOrDefault() + "\" in the app";
            }
            Intent intent = new Intent(Android.App.Application.Context, type).SetFlags(ActivityFlags.NewTask);
            foreach (string[] extra in parts.Skip(1).Select(p => p.Split(new[] { '=' }, 2)).Where(e => e.Length == 2))
            {
                if (int.TryParse(extra[1], out int number))
                {
                    intent.PutExtra(extra[0], number);
                }
                else
                {
                    intent.PutExtra(extra[0], extra[1]);
                }
            }
            ActivityManagerService.Start(Android.App.Application.Context, intent, -1);
            return null;
        }

        /// <summary>Taps a posted notification (by its number, or by text in its title or text): its content intent is sent.</summary>
        private static string TapNotification(string argument)
        {
            NotificationManager notifications = (NotificationManager)ContextWrapper.SystemServices[Context.NotificationService];
            Notification notification;
            lock (notifications.Posted)
            {
                notification = int.TryParse(argument, out int id) && notifications.Posted.ContainsKey(id) ? notifications.Posted[id]
                    : notifications.Posted.Values.FirstOrDefault(n => (n.ContentTitle + " - " + n.ContentText).Contains(argument, StringComparison.OrdinalIgnoreCase));
            }
            if (notification?.ContentIntent == null)
            {
                return "no notification \"" + argument + "\" to tap";
            }
            notification.ContentIntent.Send();
            return null;
        }

        private static string Network(string argument)
        {
            ConnectivityManager connectivity = (ConnectivityManager)ContextWrapper.SystemServices[Context.ConnectivityService];
            switch (argument)
            {
                case "on":
                case "wifi":
                    connectivity.SetNetwork(TransportType.Wifi);
                    return "network: wifi";
                case "mobile":
                    connectivity.SetNetwork(TransportType.Cellular);
                    return "network: mobile";
                case "both":
                    connectivity.SetNetwork(TransportType.Wifi, TransportType.Cellular);
                    return "network: wifi and mobile";
                case "off":
                    connectivity.SetNetwork();
                    return "network: off";
                default:
                    return "network on|off|wifi|mobile|both";
            }
        }

        private string Wait(string argument)
        {
            if (int.TryParse(argument, out int millis))
            {
                Thread.Sleep(millis);
                return null;
            }
            return WaitFor(argument, SettleTimeout) ? null : "timed out waiting for " + argument;
        }
    }
}
