/*
 * Holds static state shared across the application: a CheckAppTop reference, a NormalAndMin flag
 * that starts true, and a plugin change flag.
 */
using Clipore.Properties;
using System.IO;
using System.Windows;
using File = System.IO.File;

namespace Clipore
{
    public class dataManager
    {
        internal static CheckAppTop CheckAppTop { get; set; }

        public static bool NormalAndMin = true;

        public class PluginManagerData
        {
            public static bool change;

        }
    }
}
