// Stand-in for the app framework (Ifs.Uma.Utility and the namespaces that only need to exist),
// written from the project's calls. A namespace needs one type to reach the app's assembly, hence
// the empty markers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ifs.Uma.Utility
{
    public static class ApplicationInfo
    {
        public static string ApplicationId { get; set; } = "TimeTracker10";

        public static string Version { get; set; } = "10.0.0";
    }

    public interface ILogger
    {
        void Log(string message);
    }

    public interface IPerfLogger
    {
        void Log(string operation, TimeSpan duration);
    }

    /// <summary>Writes log lines to the console's error stream.</summary>
    public class ConsoleLogger : ILogger, IPerfLogger
    {
        public void Log(string message) => Console.Error.WriteLine(message);

        public void Log(string operation, TimeSpan duration) { }
    }

    public interface IParameters
    {
        string Get(string name);
    }

    public interface ISettings
    {
        T Get<T>(string name, T defaultValue);

        ISettings GetSubGroup(string name);
    }

    /// <summary>Settings held in memory; a sub group shares the store under a "group." prefix.</summary>
    public class Settings : ISettings
    {
        private readonly Dictionary<string, object> _values;
        private readonly string _prefix;

        public Settings() : this(new Dictionary<string, object>(), string.Empty) { }

        private Settings(Dictionary<string, object> values, string prefix)
        {
            _values = values;
            _prefix = prefix;
        }

        public T Get<T>(string name, T defaultValue)
        {
            return _values.TryGetValue(_prefix + name, out var v) ? (T)Convert.ChangeType(v, typeof(T)) : defaultValue;
        }

        public ISettings GetSubGroup(string name) => new Settings(_values, _prefix + name + ".");
    }

    public struct UmaColor
    {
        public UmaColor(byte r, byte g, byte b, byte a = 255)
        {
            R = r; G = g; B = b; A = a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        public static UmaColor Transparent => new UmaColor(0, 0, 0, 0);
        public static UmaColor IfsDarkBlue => new UmaColor(0x1F, 0x3A, 0x60);
        public static UmaColor IfsDarkGreen => new UmaColor(0x2E, 0x7D, 0x32);
        public static UmaColor IfsLightPurple => new UmaColor(0xB3, 0x9D, 0xDB);
        public static UmaColor IfsPurple => new UmaColor(0x67, 0x3A, 0xB7);
        public static UmaColor IfsRed => new UmaColor(0xD3, 0x2F, 0x2F);
        public static UmaColor IfsWarnOrange => new UmaColor(0xF5, 0x7C, 0x00);
        public static UmaColor IfsYellow => new UmaColor(0xFB, 0xC0, 0x2D);
        public static UmaColor IndicatorRed => new UmaColor(0xE5, 0x39, 0x35);
        public static UmaColor ApprovedColor => new UmaColor(0x43, 0xA0, 0x47);
        public static UmaColor CancelledColr => new UmaColor(0x9E, 0x9E, 0x9E);
        public static UmaColor ConfrimedColor => new UmaColor(0x1E, 0x88, 0xE5);
        public static UmaColor PendingColor => new UmaColor(0xFF, 0xA0, 0x00);
        public static UmaColor RegisteredColr => new UmaColor(0x78, 0x90, 0x9C);
        public static UmaColor RejectedColor => new UmaColor(0xC6, 0x28, 0x28);
        public static UmaColor SubmittedColor => new UmaColor(0x03, 0x9B, 0xE5);
        public static UmaColor SuspendedColor => new UmaColor(0x8D, 0x6E, 0x63);
    }

    public static class ObjectExtensions
    {
        public static bool In<T>(this T value, params T[] values) => values.Contains(value);

        public static bool IsIn<T>(this T value, IEnumerable<T> values) => values != null && values.Contains(value);
    }
}

namespace Ifs.Uma.Utility.Extensions { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Utility.Compatibility { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Utility.LocalisationFramework { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Comm.TouchApps { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Controls { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Controls.Calendar { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Controls.Calendar.Extensions { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Data.Indexes { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Framework.Messages.Services { internal static class NamespaceMarker { } }
namespace Ifs.Uma.Services { internal static class NamespaceMarker { } }
namespace Ifs.Uma.UI.Commands { internal static class NamespaceMarker { } }
namespace Ifs.Uma.UI.Navigation { internal static class NamespaceMarker { } }
namespace Ifs.Uma.UI.Tables { internal static class NamespaceMarker { } }
