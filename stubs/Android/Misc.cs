// Stand-in for the smaller Android and Java namespaces the app uses.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            public static string Release => "10";
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Sp = 2
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string uriString;

        private Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uriString;
    }
}

namespace Android.Text
{
    /// <summary>Only here so that the app's using directive resolves: the app calls nothing in it.</summary>
    public static class TextUtils
    {
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Only here so that the app's using directive resolves: the app calls nothing in it.</summary>
    public static class ContextCompat
    {
    }
}

namespace Java.IO
{
    public class File
    {
        public string AbsolutePath { get; }

        public File(string path)
        {
            AbsolutePath = path;
        }
    }

    public class IOException : Exception
    {
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Lang
{
    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }
}
