// Stand-in for Android.Content and Android.Content.PM: the members the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.PM;

namespace Android.Content
{
    public class Context
    {
        public Context ApplicationContext => Android.App.Application.Context;

        public Java.IO.File FilesDir
        {
            get
            {
                Directory.CreateDirectory(Device.DataDir);
                return new Java.IO.File(Device.DataDir);
            }
        }

        public string PackageName => (string)Device.Manifest.Attribute("package");

        public PackageManager PackageManager { get; } = new PackageManager();

        public string GetString(int resId) => Device.GetString(resId);

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            new SharedPreferences(Path.Combine(FilesDir.AbsolutePath, name + ".prefs"));
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        long GetLong(string key, long defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutLong(string key, long value);
        bool Commit();
    }

    /// <summary>Preferences kept as key=value lines in a file in the device's files folder.</summary>
    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string file;
        private readonly Dictionary<string, string> values;

        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
        }

        public bool Contains(string key) => values.ContainsKey(key);

        public long GetLong(string key, long defValue) => values.TryGetValue(key, out string v) ? long.Parse(v) : defValue;

        /// <summary>
        /// Edit returns the same object, so PutLong is visible to GetLong before Commit. On
        /// Android, edits take effect only when they are committed or applied.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutLong(string key, long value)
        {
            values[key] = value.ToString();
            return this;
        }

        public bool Commit()
        {
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
            return true;
        }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            Extras[name] = value;
            return this;
        }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        /// <summary>
        /// Both packageName and flags are ignored here, and versionName is read from the manifest.
        /// Android throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo
        {
            VersionName = (string)Device.Manifest.Attribute(Device.AndroidNs + "versionName")
        };
    }
}
