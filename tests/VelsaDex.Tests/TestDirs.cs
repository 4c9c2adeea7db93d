using System;
using System.IO;

namespace VelsaDex.Tests
{
    /// <summary>
    /// A fresh directory under the system temp folder for one test.
    /// </summary>
    static class TestDirs
    {
        public static string New()
        {
            string dir = Path.Combine(Path.GetTempPath(), "velsadex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
