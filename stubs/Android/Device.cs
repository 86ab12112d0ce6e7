// Stand-in for the Android device and system (no Android code): what the host sets (data folder,
// cameras, rotation, screen), the app's one UI thread, the activity stack, the open dialogs, the
// browser, and the app's resources read from its Resources/ folder and its manifest.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Views;

namespace Android
{
    public static class Device
    {
        public static string DataDir { get; set; } = Path.GetFullPath("device-data");
        public static List<CameraFacing> Cameras { get; } = new List<CameraFacing> { CameraFacing.Front };
        /// <summary>The ids of the cameras that are open and not yet released.</summary>
        internal static HashSet<int> OpenCameras { get; } = new HashSet<int>();
        /// <summary>Another app has taken the camera over, so TakePicture fails.</summary>
        public static bool CameraFails { get; set; }
        public static SurfaceOrientation Rotation { get; set; } = SurfaceOrientation.Rotation0;
        public static int ScreenWidth { get; set; } = 1280;
        public static int ScreenHeight { get; set; } = 800;

        public static Assembly App { get; private set; }
        public static List<Activity> Activities { get; } = new List<Activity>();
        public static Activity Top => Activities.LastOrDefault();
        public static List<AlertDialog> Dialogs { get; } = new List<AlertDialog>();
        /// <summary>Every URI the browser opened.</summary>
        public static List<string> Browser { get; } = new List<string>();
        /// <summary>An exception that escaped the app: on Android the app stops.</summary>
        public static Exception Crash { get; private set; }

        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static BlockingCollection<Action> queue;
        private static Thread uiThread;
        private static int busy;
        private static readonly List<Action> navigation = new List<Action>();
        private static Dictionary<string, string> strings;

        /// <summary>Starts the UI thread and the activity marked MainLauncher in the app.</summary>
        public static void Launch(Assembly app)
        {
            App = app;
            Crash = null;
            strings = XDocument.Load(AppFile("Resources", "values", "Strings.xml")).Root.Elements("string")
                .ToDictionary(s => (string)s.Attribute("name"), s => s.Value.Replace("\\'", "'"));
            Directory.CreateDirectory(DataDir);
            queue = new BlockingCollection<Action>();
            uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            uiThread.Start();
            Type main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() => Push(main));
        }

        /// <summary>Ends the app: the UI thread stops and the activities, dialogs and browser are cleared.</summary>
        public static void Stop()
        {
            queue?.CompleteAdding();
            uiThread?.Join();
            Activities.Clear();
            Dialogs.Clear();
            Browser.Clear();
            OpenCameras.Clear();
            navigation.Clear();
            busy = 0;
        }

        /// <summary>Runs the action on the UI thread and waits until the app is idle.</summary>
        public static void Run(Action action)
        {
            Post(action);
            WaitIdle();
        }

        /// <summary>Waits until no work is queued and no async void operation is open.</summary>
        public static void WaitIdle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (Volatile.Read(ref busy) > 0 && Crash == null)
            {
                if (DateTime.UtcNow > deadline) throw new TimeoutException("The app did not become idle.");
                Thread.Sleep(5);
            }
            if (Crash != null) throw new InvalidOperationException("The app stopped: " + Crash.Message, Crash);
        }

        internal static bool OnUiThread => Thread.CurrentThread == uiThread;

        internal static void Post(Action action)
        {
            Interlocked.Increment(ref busy);
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The app has stopped: late work, such as a timer's, is dropped.
                Interlocked.Decrement(ref busy);
            }
        }

        internal static void OperationStarted() => Interlocked.Increment(ref busy);

        internal static void OperationCompleted() => Interlocked.Decrement(ref busy);

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    // StartActivity and Finish take effect after the handler that called them returns.
                    while (navigation.Count > 0)
                    {
                        Action step = navigation[0];
                        navigation.RemoveAt(0);
                        step();
                    }
                }
                catch (Exception ex)
                {
                    Crash = Crash ?? ex;
                }
                Interlocked.Decrement(ref busy);
            }
        }

        internal static void StartActivity(Type type) => navigation.Add(() => Push(type));

        internal static void Finish(Activity activity) => navigation.Add(() =>
        {
            bool wasTop = activity == Top;
            activity.SetSurfaces(false);
            Activities.Remove(activity);
            Dialogs.RemoveAll(d => d.Context == activity);
            if (wasTop && Top != null)
                Top.Restart();
        });

        private static void Push(Type type)
        {
            Top?.SetSurfaces(false);
            var activity = (Activity)Activator.CreateInstance(type);
            Activities.Add(activity);
            activity.Launch();
        }

        // A preview surface exists once a frame is drawn after OnResume, and only on the activity on top.
        internal static void ShowSurfaces(Activity activity) => Post(() =>
        {
            if (activity == Top)
                activity.SetSurfaces(true);
        });

        internal static string AppFile(params string[] path) =>
            Path.Combine(new[] { Path.GetDirectoryName(new Uri(App.CodeBase).LocalPath) }.Concat(path).ToArray());

        /// <summary>The name of the app's Resource.{kind} field with the value id, e.g. "txtLogs".</summary>
        public static string ResourceName(string kind, int id) =>
            ResourceClass(kind).GetFields()
                .FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;

        internal static int ResourceId(string kind, string name) =>
            (int)ResourceClass(kind).GetField(name).GetRawConstantValue();

        private static Type ResourceClass(string kind) => App.GetTypes().First(t => t.Name == "Resource").GetNestedType(kind);

        /// <summary>The app's Properties/AndroidManifest.xml, which stands in for the installed package.</summary>
        internal static XElement Manifest => XDocument.Load(AppFile("Properties", "AndroidManifest.xml")).Root;

        internal static string GetString(int id) => strings[ResourceName("String", id)];

        /// <summary>The view and all views below it, in order.</summary>
        public static IEnumerable<View> Views(View view)
        {
            if (view == null) yield break;
            yield return view;
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (View child in Views(group.GetChildAt(i)))
                        yield return child;
        }

        internal static View Inflate(int layoutId, Context context) =>
            Inflate(XDocument.Load(AppFile("Resources", "layout", ResourceName("Layout", layoutId) + ".xml")).Root, context);

        private static View Inflate(XElement element, Context context)
        {
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName), context);
            string Attr(string name) => (string)element.Attribute(AndroidNs + name);
            if (Attr("id") != null) view.Id = ResourceId("Id", Attr("id").Split('/')[1]);
            if (Attr("visibility") == "invisible") view.Visibility = ViewStates.Invisible;
            if (view is Widget.TextView text)
            {
                text.Text = Attr("text") ?? "";
                text.Hint = Attr("hint");
            }
            if (view is Widget.ToggleButton toggle)
            {
                toggle.TextOn = Attr("textOn") ?? toggle.TextOn;
                toggle.TextOff = Attr("textOff") ?? toggle.TextOff;
            }
            if (view is Widget.LinearLayout layout && Attr("orientation") == "vertical")
                layout.Orientation = Widget.Orientation.Vertical;
            foreach (XElement child in element.Elements())
                ((ViewGroup)view).AddView(Inflate(child, context));
            return view;
        }

        private class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (OnUiThread) d(state);
                else Run(() => d(state));
            }

            public override void OperationStarted() => Device.OperationStarted();

            public override void OperationCompleted() => Device.OperationCompleted();

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
