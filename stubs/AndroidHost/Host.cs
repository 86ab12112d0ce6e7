// Stand-in for Android's launcher and screen: starts the app's MainLauncher activity on the Android
// stand-in (Device), prints the screen after each command, and reads a person's commands:
// tap N|TEXT, type N TEXT, ok, back, wait SECONDS, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android;
using Android.Hardware;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class Host
    {
        private static int browserSeen;

        public static int Main(string[] args)
        {
            string app = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClockInOut.dll");
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": Device.DataDir = Path.GetFullPath(args[++i]); break;
                    case "--cameras":
                        Device.Cameras.Clear();
                        Device.Cameras.AddRange(args[++i].Split(',').Where(c => c != "none")
                            .Select(c => c == "front" ? CameraFacing.Front : CameraFacing.Back));
                        break;
                    case "--camera-fails": Device.CameraFails = true; break;
                    case "--rotation": Device.Rotation = (SurfaceOrientation)(int.Parse(args[++i]) / 90); break;
                    case "--screen":
                        string[] size = args[++i].Split('x');
                        Device.ScreenWidth = int.Parse(size[0]);
                        Device.ScreenHeight = int.Parse(size[1]);
                        break;
                    case "--app": app = Path.GetFullPath(args[++i]); break;
                    default:
                        Console.Error.WriteLine("usage: AndroidHost.exe [--data DIR] [--cameras front|back|front,back|none] [--camera-fails] [--rotation 0|90|180|270] [--screen WxH] [--app ClockInOut.dll]");
                        return 2;
                }
            }
            Device.Launch(Assembly.LoadFrom(app));
            Console.Write(Screen());
            string line;
            while (Device.Top != null && Device.Crash == null && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.Write(Command(line));
            Device.Stop();
            return Device.Crash == null ? 0 : 1;
        }

        /// <summary>Runs one command as a person would and returns what the screen then shows.</summary>
        public static string Command(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts.Length > 0 ? parts[0] : "";
            string refusal = null;
            try
            {
                switch (verb)
                {
                    case "tap":
                    case "type":
                        View view = parts.Length > 1 ? Find(verb == "tap" ? line.Trim().Substring(4).Trim() : parts[1]) : null;
                        refusal = view == null ? "no such view"
                            : Device.Dialogs.Count > 0 ? "a dialog is open: answer it with 'ok' or 'back'"
                            : !Shown(view) ? "that view is not shown"
                            : !view.Enabled ? "that view is disabled"
                            : verb == "type" && !(view is EditText && view.Focusable) ? "that view takes no typing (no keyboard opens)"
                            : null;
                        // A type command replaces the field's whole text, so type with no text
                        // clears it, whereas keys typed on an Android keyboard insert at the
                        // cursor.
                        if (refusal == null && verb == "tap")
                            Device.Run(() => view.PerformClick());
                        else if (refusal == null)
                            Device.Run(() => ((EditText)view).Text = parts.Length > 2 ? parts[2] : "");
                        break;
                    case "ok":
                        if (Device.Dialogs.Count == 0) refusal = "no dialog is open";
                        else Device.Run(() => Device.Dialogs.Last().PressPositive());
                        break;
                    case "back":
                        if (Device.Dialogs.Count > 0) Device.Run(() => Device.Dialogs.Last().Dismiss());
                        else Device.Run(() => Device.Top.Finish());
                        break;
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(parts[1])));
                        Device.WaitIdle();
                        break;
                    default:
                        refusal = "commands: tap N|TEXT, type N TEXT, ok, back, wait SECONDS, quit";
                        break;
                }
            }
            catch (InvalidOperationException ex) when (Device.Crash != null)
            {
                return $"The app has stopped: {ex.InnerException}{Environment.NewLine}";
            }
            return (refusal == null ? "" : $"({refusal}){Environment.NewLine}") + Screen();
        }

        /// <summary>The views on the top activity's screen that are not layouts, in order.</summary>
        public static List<View> Views() => Device.Views(Device.Top?.Content).Where(v => !(v is ViewGroup)).ToList();

        private static View Find(string key)
        {
            List<View> views = Views();
            if (int.TryParse(key, out int n))
                return n >= 1 && n <= views.Count ? views[n - 1] : null;
            key = key.Trim('"');
            return views.FirstOrDefault(v => Shown(v) && v is TextView t && !(v is EditText) && string.Equals(t.Text, key, StringComparison.OrdinalIgnoreCase));
        }

        private static bool Shown(View view)
        {
            for (View v = view; v != null; v = v.Parent)
                if (v.Visibility != ViewStates.Visible) return false;
            return view.Parent != null || view == Device.Top.Content;
        }

        public static string Screen()
        {
            var screen = new StringBuilder();
            while (browserSeen < Device.Browser.Count)
                screen.AppendLine($"[browser] opened {Device.Browser[browserSeen++]}");
            if (Device.Top == null)
                return screen.AppendLine("(the app is closed)").ToString();
            screen.AppendLine($"== {Device.Top.Label} ==");
            List<View> views = Views();
            for (int i = 0; i < views.Count; i++)
            {
                View view = views[i];
                screen.Append($"{i + 1,3} {view.GetType().Name}");
                if (view.Id != 0) screen.Append($" #{Device.ResourceName("Id", view.Id)}");
                if (view is TextView text)
                {
                    screen.Append($" \"{text.Text}\"");
                    if (string.IsNullOrEmpty(text.Text) && text.Hint != null) screen.Append($" (hint: {text.Hint})");
                }
                if (view is CompoundButton toggle) screen.Append(toggle.Checked ? " [checked]" : " [unchecked]");
                if (view is TextureView texture) screen.Append(texture.SurfaceTexture.Camera?.Previewing == true ? " [camera preview running]" : " [no camera preview]");
                if (view.Background != null) screen.Append($" [background {view.Background}]");
                if (!view.Enabled) screen.Append(" [disabled]");
                if (!Shown(view)) screen.Append(" [hidden]");
                screen.AppendLine();
            }
            foreach (var dialog in Device.Dialogs)
                screen.AppendLine($"[dialog] {dialog.Title}: {dialog.Message} [{dialog.PositiveButton}]");
            return screen.ToString();
        }
    }
}
