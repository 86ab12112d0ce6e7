using Android.App;
using Android.Content;

namespace ClockInOut.Classes
{
    public class FileSystem
    {
        /// <summary>
        /// The version name from the app's manifest.
        /// </summary>
        public string GetVersionInfo()
        {
            Context context = Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
    }
}
