/*
 * Holds two process-wide flags about the current copy, kept in static fields shared by all
 * callers.
 */
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows;

namespace Clipore
{
    public class CopyCheck
    {
        static bool _copyFromApp = false;

        public static bool copyFromApp
        {
            get { return _copyFromApp; }
            set { _copyFromApp = value; }
        }

        static bool _copyIsFiles = false;

        public static bool copyIsFiles
        {
            get { return _copyIsFiles; }
            // Setting this also sets copyFromApp to the same value, true or false.
            set 
            { 
                _copyIsFiles = value;
                _copyFromApp = value;
            }
        }
    }
}
