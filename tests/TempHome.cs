/*
 * Gives each test a fresh temporary folder, holding Documents/Clipore, as HOME and working
 * directory, then restores both on disposal; these settings are process-wide, so the assembly runs
 * tests serially.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// 每个测试使用新的临时HOME（含Documents\Clipore）并以它为工作目录，结束后还原
    /// </summary>
    public class TempHome : IDisposable
    {
        protected string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Field initializers run before the constructor body, so this captures HOME before it is
        /// overwritten.
        /// </summary>
        string oldHome = Environment.GetEnvironmentVariable("HOME");
        string oldDirectory = Environment.CurrentDirectory;

        public TempHome()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Documents", "Clipore"));
            Environment.SetEnvironmentVariable("HOME", Folder);
            Environment.CurrentDirectory = Folder;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Environment.CurrentDirectory = oldDirectory;
            // Deleted last, after the working directory has left it, recursively removing
            // everything tests wrote.
            Directory.Delete(Folder, true);
        }
    }
}
