// Stand-in for the Android framework: the system side of the app's process (activities, services, broadcasts, alarms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Support.V4.Content;

namespace Android.App
{
    /// <summary>
    /// Runs the app as Android does: one task of activities with their lifecycle on the main thread,
    /// results, the NoHistory/ClearTask/ClearTop rules, intent services on worker threads, global
    /// broadcasts to registered and manifest receivers, alarms, and the screens of other apps
    /// (browser, store, share sheet, pickers) that the app's intents open.
    /// </summary>
    internal static class ActivityManagerService
    {
        /// <summary>The activities of the task, bottom first; touched on the main thread only.</summary>
        internal static readonly List<Record> Stack = new List<Record>();

        /// <summary>What the app handed to other apps (URLs, shares, picks), oldest first.</summary>
        internal static readonly List<string> HandedOut = new List<string>();

        /// <summary>Whether the phone has a store app that takes market links.</summary>
        internal static bool StoreInstalled = true;

        private static readonly Dictionary<Type, Queue<Intent>> Services = new Dictionary<Type, Queue<Intent>>();
        private static Timer alarmTimer;

        /// <summary>The app's manifest.</summary>
        internal static XDocument Manifest { get; private set; }

        /// <summary>The app's assembly: its activities, receivers and Resource class.</summary>
        internal static Assembly App { get; private set; }

        internal static Record Top => Stack.LastOrDefault();

        /// <summary>True when no intent service is working.</summary>
        internal static bool ServicesIdle
        {
            get
            {
                lock (Services)
                {
                    return Services.Count == 0;
                }
            }
        }

        /// <summary>
        /// Prepares the device for the app: its package name and resources, storage in the data folder
        /// (preferences, key store, files, external storage), a Wi-Fi network, the main thread and the alarm clock.
        /// </summary>
        internal static void Boot(Assembly app, string resourcesFolder, string manifestFile, string dataFolder)
        {
            App = app;
            Manifest = XDocument.Load(manifestFile);
            ContextWrapper.ProcessPackageName = (string)Manifest.Root.Attribute("package");
            ResourceTable.Load(app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null), resourcesFolder);
            ContextWrapper.DataFolder = Directory.CreateDirectory(dataFolder).FullName;
            Directory.CreateDirectory(Path.Combine(ContextWrapper.DataFolder, "files"));
            Android.OS.Environment.ExternalStorageRoot = new Java.IO.File(Directory.CreateDirectory(Path.Combine(ContextWrapper.DataFolder, "external")).FullName);
            // On Android .NET's Personal folder (where the app keeps its databases) is the files folder; here it is XDG's documents folder.
            System.Environment.SetEnvironmentVariable("HOME", ContextWrapper.DataFolder);
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(ContextWrapper.DataFolder, "files"));
            SharedPreferences.Folder = Path.Combine(ContextWrapper.DataFolder, "shared_prefs");
            Java.Security.KeyStore.Folder = Path.Combine(ContextWrapper.DataFolder, "keystore");
            foreach (Util.DisplayMetrics metrics in new[] { ContextWrapper.ProcessResources.DisplayMetrics, ((Views.WindowManager)ContextWrapper.SystemServices[Context.WindowService]).DefaultDisplay.Metrics })
            {
                metrics.WidthPixels = 720;
                metrics.HeightPixels = 1280;
                metrics.DensityDpi = (Util.DisplayMetricsDensity)320;
                metrics.Xdpi = metrics.Ydpi = 320f;
            }
            ((ConnectivityManager)ContextWrapper.SystemServices[Context.ConnectivityService]).SetNetwork(TransportType.Wifi);
            MainThread.Start();
            alarmTimer = new Timer(state => FireAlarms(false), null, 1000, 1000);
        }

        /// <summary>Constructs the app's [Application] class on the main thread, as the process starts (OnCreate is left to the caller).</summary>
        internal static Application CreateApplication()
        {
            Type type = App.GetTypes().First(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
            return MainThread.Run(() => (Application)Activator.CreateInstance(type, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer));
        }

        /// <summary>Starts the MAIN/LAUNCHER activity in a new task, as the launcher does.</summary>
        internal static void LaunchApp()
        {
            Type launcher = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Intent intent = new Intent(Application.Context, launcher).SetAction(Intent.ActionMain).AddCategory("android.intent.category.LAUNCHER");
            Start(Application.Context, intent.SetFlags(ActivityFlags.NewTask), -1);
        }

        /// <summary>
        /// Starts an activity of the app, or hands the intent to another app. Resolving happens at
        /// once (an intent nobody handles throws ActivityNotFoundException to the caller); the start
        /// itself is a message for the main thread, as on Android.
        /// </summary>
        internal static void Start(Context from, Intent intent, int requestCode)
        {
            Type type = intent.ComponentType ?? OwnActivity(intent);
            string outside = null;
            if (type == null)
            {
                outside = Outside(intent) ?? throw new ActivityNotFoundException("No Activity found to handle Intent { act=" + intent.Action + " dat=" + intent.Data + " }");
                lock (HandedOut)
                {
                    HandedOut.Add(outside);
                }
            }
            MainThread.Post(() => Launch(from as Activity, intent, requestCode, type, outside));
        }

        /// <summary>Finishes the activity (a message for the main thread); its result goes to the activity that asked for it.</summary>
        internal static void Finish(Activity activity)
        {
            MainThread.Post(() => Finish(Stack.FirstOrDefault(r => r.Activity == activity), activity.ResultCode, activity.ResultData));
        }

        /// <summary>The user pressed Back: a cancelable dialog closes, another app's screen closes, else the activity handles it.</summary>
        internal static void Back()
        {
            Dialog dialog = Dialog.TopShowing();
            if (dialog != null)
            {
                if (dialog.Alert == null || dialog.Alert.Cancelable)
                {
                    dialog.Close();
                }
                return;
            }
            Record top = Top;
            if (top?.Activity != null)
            {
                top.Activity.OnBackPressed();
            }
            else if (top != null)
            {
                Finish(top, Result.Canceled, null);
            }
        }

        /// <summary>
        /// Answers the camera or picker on top with the file: the camera writes it to the output URI
        /// it was given; a picker copies it to shared storage (Download) and returns its document URI.
        /// </summary>
        internal static bool AnswerPick(string file)
        {
            Record top = Top;
            if (top?.Activity != null || top?.Intent == null)
            {
                return false;
            }
            Intent data = null;
            Android.Net.Uri output = top.Intent.Extras?.Get<Android.Net.Uri>(Provider.MediaStore.ExtraOutput, null);
            if (top.Intent.Action == Provider.MediaStore.ActionImageCapture && output != null)
            {
                File.Copy(file, ContentResolver.GetPath(output) ?? output.Path, true);
            }
            else
            {
                string downloads = Directory.CreateDirectory(Path.Combine(Android.OS.Environment.ExternalStorageRoot.Path, Android.OS.Environment.DirectoryDownloads)).FullName;
                File.Copy(file, Path.Combine(downloads, Path.GetFileName(file)), true);
                string id = System.Uri.EscapeDataString("primary:" + Android.OS.Environment.DirectoryDownloads + "/" + Path.GetFileName(file));
                // The grants the app asked for come with the document, as the picker gives them.
                data = new Intent().SetData(Android.Net.Uri.Parse("content://" + ContentResolver.ExternalDocuments + "/document/" + id))
                    .SetFlags(top.Intent.Flags & (ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantPersistableUriPermission));
            }
            Finish(top, Result.Ok, data);
            return true;
        }

        /// <summary>
        /// Starts an intent service: as on a device, the intent reaches the service through the main
        /// thread, after the work running there now, and each intent is handled in turn on the
        /// service's worker thread.
        /// </summary>
        internal static ComponentName StartService(Intent intent)
        {
            Type type = intent.ComponentType;
            if (type == null || !typeof(IntentService).IsAssignableFrom(type))
            {
                return null;
            }
            MainThread.Post(() => Deliver(type, intent));
            return new ComponentName(ContextWrapper.ProcessPackageName, type.FullName);
        }

        private static void Deliver(Type type, Intent intent)
        {
            lock (Services)
            {
                if (Services.TryGetValue(type, out Queue<Intent> queue))
                {
                    queue.Enqueue(intent);
                }
                else
                {
                    queue = new Queue<Intent>();
                    queue.Enqueue(intent);
                    Services[type] = queue;
                    new Thread(() => RunService(type, queue)) { IsBackground = true, Name = "IntentService[" + type.Name + "]" }.Start();
                }
            }
        }

        /// <summary>
        /// Sends a global broadcast: to the receivers registered with a context and to the app's
        /// manifest receivers ([BroadcastReceiver] with a matching [IntentFilter], or the one an
        /// explicit intent names), highest priority first, on the main thread.
        /// </summary>
        internal static void SendBroadcast(Intent intent)
        {
            MainThread.Post(() =>
            {
                List<KeyValuePair<BroadcastReceiver, int>> targets = new List<KeyValuePair<BroadcastReceiver, int>>();
                if (intent.ComponentType == null)
                {
                    lock (ContextWrapper.Receivers)
                    {
                        targets.AddRange(ContextWrapper.Receivers.Where(r => r.Value.Actions.Contains(intent.Action)).Select(r => new KeyValuePair<BroadcastReceiver, int>(r.Key, r.Value.Priority)));
                    }
                }
                foreach (Type type in App.GetTypes().Where(t => t.GetCustomAttribute<BroadcastReceiverAttribute>() != null))
                {
                    IntentFilterAttribute filter = type.GetCustomAttributes<IntentFilterAttribute>().FirstOrDefault(f => f.Actions.Contains(intent.Action));
                    if (intent.ComponentType == type || (intent.ComponentType == null && filter != null))
                    {
                        targets.Add(new KeyValuePair<BroadcastReceiver, int>((BroadcastReceiver)Activator.CreateInstance(type), filter?.Priority ?? 0));
                    }
                }
                foreach (KeyValuePair<BroadcastReceiver, int> target in targets.OrderByDescending(t => t.Value))
                {
                    target.Key.OnReceive(Application.Context, intent);
                }
            });
        }

        /// <summary>
        /// Fires the alarms that are due (or all of them, or all that start the named component),
        /// rescheduling each by its interval; returns how many fired.
        /// </summary>
        internal static int FireAlarms(bool all, string component = null)
        {
            AlarmManager alarms = (AlarmManager)ContextWrapper.SystemServices[Context.AlarmService];
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            List<PendingIntent> due = new List<PendingIntent>();
            lock (alarms.Alarms)
            {
                foreach (AlarmManager.Alarm alarm in alarms.Alarms.Where(a => (all || a.TriggerAtMillis <= now) && (component == null || a.Operation.Intent.ComponentType?.Name == component)))
                {
                    due.Add(alarm.Operation);
                    alarm.TriggerAtMillis = now + Math.Max(alarm.IntervalMillis, 1000);
                }
            }
            due.ForEach(operation => operation.Send());
            return due.Count;
        }

        private static void Launch(Activity from, Intent intent, int requestCode, Type type, string outside)
        {
            Record caller = Stack.FirstOrDefault(r => r.Activity == from && from != null);
            List<Record> cleared = new List<Record>();
            if ((intent.Flags & ActivityFlags.NewTask) != 0 && (intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                cleared.AddRange(Stack);
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0 && type != null)
            {
                int index = Stack.FindLastIndex(r => r.Activity?.GetType() == type);
                cleared.AddRange(index < 0 ? Enumerable.Empty<Record>() : Stack.Skip(index));
            }
            Record previous = Top;
            Pause(previous);
            Record record = new Record
            {
                Intent = intent,
                Outside = outside,
                RequestCode = requestCode,
                ResultTo = requestCode >= 0 ? caller : null,
                NoHistory = (intent.Flags & ActivityFlags.NoHistory) != 0 || type?.GetCustomAttribute<ActivityAttribute>()?.NoHistory == true
            };
            Stack.Add(record);
            if (type != null)
            {
                record.Activity = (Activity)Activator.CreateInstance(type);
                record.Activity.Intent = intent;
                record.Activity.OnCreate(null);
                record.Activity.OnStart();
            }
            Resume(record);
            if (previous != null && !cleared.Contains(previous))
            {
                Stop(previous);
                if (previous.NoHistory)
                {
                    Destroy(previous);
                }
            }
            cleared.ForEach(Destroy);
        }

        private static void Finish(Record record, Result resultCode, Intent data)
        {
            if (record == null || !Stack.Contains(record))
            {
                return;
            }
            Record target = record.ResultTo;
            if (target != null)
            {
                target.PendingResults.Add(() => target.Activity?.OnActivityResult(record.RequestCode, resultCode, data));
            }
            Pause(record);
            if (record == Top)
            {
                Stack.Remove(record);
                if (Top != null)
                {
                    Resume(Top);
                }
            }
            Destroy(record);
        }

        /// <summary>Brings the record to the foreground: OnStart again when it was stopped, pending results, then OnResume.</summary>
        private static void Resume(Record record)
        {
            if (record.Stopped)
            {
                record.Stopped = false;
                record.Activity?.OnStart();
            }
            List<Action> results = record.PendingResults.ToList();
            record.PendingResults.Clear();
            results.ForEach(result => result());
            record.Resumed = true;
            record.Activity?.OnResume();
        }

        private static void Pause(Record record)
        {
            if (record != null && record.Resumed)
            {
                record.Resumed = false;
                record.Activity?.OnPause();
            }
        }

        private static void Stop(Record record)
        {
            Pause(record);
            if (!record.Stopped)
            {
                record.Stopped = true;
                record.Activity?.OnStop();
            }
        }

        private static void Destroy(Record record)
        {
            Stop(record);
            Stack.Remove(record);
            if (record.Activity != null)
            {
                record.Activity.Finishing = true;
                Dialog.CloseAll(record.Activity);
                record.Activity.OnDestroy();
            }
        }

        /// <summary>The app's own activity whose [IntentFilter] takes the intent's action and data scheme, or null.</summary>
        private static Type OwnActivity(Intent intent)
        {
            return App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>() != null && t.GetCustomAttributes<IntentFilterAttribute>()
                .Any(f => f.Actions.Contains(intent.Action) && f.DataSchemes != null && f.DataSchemes.Contains(intent.Data?.Scheme)));
        }

        /// <summary>What another app shows for the intent (browser, store, share sheet, camera, picker), or null when no app takes it.</summary>
        private static string Outside(Intent intent)
        {
            string data = intent.Data?.ToString();
            switch (intent.Action)
            {
                case "android.intent.action.CHOOSER":
                    Intent target = intent.Extras?.Get<Intent>("android.intent.extra.INTENT", null);
                    return target == null ? null : Outside(target);
                case Intent.ActionSend:
                    return "share: " + string.Join(" | ", new[] { intent.Extras?.GetString(Intent.ExtraSubject), intent.Extras?.GetString(Intent.ExtraText) }.Where(s => s != null));
                case Intent.ActionOpenDocument:
                case "android.intent.action.GET_CONTENT":
                    return "document picker: " + intent.MimeType;
                case Provider.MediaStore.ActionImageCapture:
                    return "camera: " + intent.Extras?.Get<Android.Net.Uri>(Provider.MediaStore.ExtraOutput, null);
                case Intent.ActionView:
                    string scheme = intent.Data?.Scheme;
                    if (scheme == "market")
                    {
                        return StoreInstalled ? "store: " + data : null;
                    }
                    if (scheme == "http" || scheme == "https")
                    {
                        return (intent.Package != null ? "custom tab (" + intent.Package + "): " : "browser: ") + data;
                    }
                    return data == null ? null : "viewer: " + data + (intent.MimeType == null ? string.Empty : " (" + intent.MimeType + ")");
                default:
                    return null;
            }
        }

        private static void RunService(Type type, Queue<Intent> queue)
        {
            IntentService service = (IntentService)Activator.CreateInstance(type);
            while (true)
            {
                Intent next;
                lock (Services)
                {
                    if (queue.Count == 0)
                    {
                        Services.Remove(type);
                        return;
                    }
                    next = queue.Dequeue();
                }
                try
                {
                    service.OnHandleIntent(next);
                }
                catch (Exception e)
                {
                    lock (MainThread.Crashes)
                    {
                        MainThread.Crashes.Add(e);
                    }
                }
            }
        }

        /// <summary>An activity of the task, or another app's screen (Activity null, Outside set).</summary>
        internal sealed class Record
        {
            internal Activity Activity;
            internal Intent Intent;
            internal string Outside;
            internal Record ResultTo;
            internal int RequestCode = -1;
            internal bool NoHistory;
            internal bool Resumed;
            internal bool Stopped;
            internal readonly List<Action> PendingResults = new List<Action>();
        }
    }
}
