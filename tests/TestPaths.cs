using System;
using System.IO;

namespace EvleRen.Tests
{
    /// <summary>
    /// Temporary folders for a test, and the checkout's own folders.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public readonly string Path;

        public TempFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "evleren-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Combine(params string[] parts)
        {
            string path = Path;
            foreach (string part in parts)
            {
                path = System.IO.Path.Combine(path, part);
            }
            return path;
        }

        public string Write(string relative, string text)
        {
            string path = Combine(relative);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Path, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The checkout's root: the folder above the tests' output that holds stubs/.
        /// </summary>
        public static string Checkout()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(System.IO.Path.Combine(dir.FullName, "stubs")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
