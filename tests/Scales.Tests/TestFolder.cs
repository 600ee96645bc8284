using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scales.Tests
{
    /// <summary>
    /// A fresh temporary folder that is the current directory while a test runs: the program works with relative paths.
    /// </summary>
    public sealed class TestFolder : IDisposable
    {
        private readonly string _previous = Environment.CurrentDirectory;

        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "scales-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = Path;
        }

        public string Path { get; }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previous;
            try
            {
                Directory.Delete(Path, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// A test that needs SQLite's native library, which is served for linux-x64 (and Windows) only.
    /// </summary>
    public sealed class DbFactAttribute : FactAttribute
    {
        public DbFactAttribute()
        {
            if (RuntimeInformation.OSArchitecture == Architecture.Arm64)
            {
                Skip = "SQLite's native interop library is not served for Arm";
            }
        }
    }
}
