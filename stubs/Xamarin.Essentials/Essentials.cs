// Small working replacement for Xamarin.Essentials, which no registry serves here: the app's version from the
// entry assembly, preferences kept in a file in the data folder, and a launcher that prints the address a
// browser would open (a browser is a device here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        static Version Version => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;

        public static void Track() { }

        public static string CurrentVersion => Version.ToString(3);

        public static string CurrentBuild => Version.Revision.ToString();
    }

    public static class Preferences
    {
        // Used while the data folder can't be written, as a phone's preferences never fail.
        static readonly Dictionary<string, string> Unsaved = new Dictionary<string, string>();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            "PTTracker", "preferences.txt");

        static Dictionary<string, string> Load()
        {
            try
            {
                return File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
            }
            catch (IOException)
            {
                return new Dictionary<string, string>(Unsaved);
            }
            catch (UnauthorizedAccessException)
            {
                return new Dictionary<string, string>(Unsaved);
            }
        }

        public static bool Get(string key, bool defaultValue)
        {
            return Load().TryGetValue(key, out var value) ? bool.Parse(value) : defaultValue;
        }

        public static void Set(string key, bool value)
        {
            var values = Load();
            values[key] = value.ToString();
            Unsaved[key] = value.ToString();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }

    public static class Launcher
    {
        public static Task<bool> TryOpenAsync(string uri)
        {
            Console.WriteLine("BROWSER would open " + uri);
            return Task.FromResult(true);
        }
    }
}
